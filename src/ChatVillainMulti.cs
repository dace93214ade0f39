/*
 * Join link inside a chat item for a multiplay villain siege invitation. SetVillainSiegeMultiInfo
 * decodes the request from base64 and sizes the click collider to the label. It also sets the
 * item's key to the request hash, which ChatSystem.DisableInviteVillainMulti matches later.
 * IsLinkUnavailable gates both setup and each click. A usable click marks the request accepted,
 * stores it and moves to, or notifies, the multiplay ready scene.
 */
using UnityEngine;

public class ChatVillainMulti : MonoBehaviour
{
	private VillainSiegeInviteUrlRequest mUrlRequest;
	public VillainSiegeInviteUrlRequest UrlRequest
	{
		get { return mUrlRequest; }
	}

	private ChatItemSystem chatItem;

	public UILabel label;
	public UISprite lineSprite;

	/// <summary>
	/// 사용할 수 없는 상태라면 true 를 리턴한다.
	/// </summary>
	public bool IsLinkUnavailable(bool grayScale = false)
	{
		// Each check is a reason the link cannot be used: no item, a disabled or preview item, no
		// request, the player's own invitation, not in the lobby, or already in a room.
		if (chatItem == null)
		{
			return true;
		}

		if (chatItem.IsDisabled || chatItem.isPreview)
		{
			return true;
		}

		if (mUrlRequest == null)
		{
			return true;
		}

		if (mUrlRequest.userid == Global.me.userId)
		{
			return true;
		}

		if (!CommonUtil.IsInLobby())
		{
			return true;
		}

		if (Monster.MonsterNetwork.isInRoom)
		{
			return true;
		}

		return false;
	}

	public void DisableClick()
	{
		// The visible underline marks the link as still clickable; hiding it and disabling the
		// collider happens at most once.
		if (lineSprite.gameObject.activeSelf)
		{
			lineSprite.gameObject.SetActive(false);
			BoxCollider2D collider = GetComponent<BoxCollider2D>();
			collider.enabled = false;
		}
	}

	private void OnClick()
	{
		if (IsLinkUnavailable())
		{
			return;
		}

		// Without any hero eligible for multiplay, the limit popup shows instead of joining.
		if (Global.me.GetTotalHeroCountForVillainSiegeMulti() > 0)
		{
			mUrlRequest.accept = true;
			UrlRequestDataManager.AddUrlRequestData(VillainSiegeInviteUrlRequest.RequestName, mUrlRequest, true);

			// Inside the ready scene, chat closes and an invitation-check event fires instead of a
			// scene switch.
			if (Global.sceneMgr.IsCurrentScene(SCENE.ChaoticMultiReady))
			{
				ChatPopup.Close();
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.MULTI_CHECK_GAME_INVITATION));
			}
			else
			{
				Global.sceneMgr.SwitchScene(SCENE.ChaoticMultiReady, false);
			}
		}
		else
		{
			Global.popup.ShowMultiLimitLevelGrade();
		}
	}

	public Vector2 SetVillainSiegeMultiInfo(ChatItemSystem chatItem, string base64)
	{
		this.chatItem = chatItem;

		mUrlRequest = VillainSiegeInviteUrlRequest.Load(base64);

		label.text = Localization.Get("BTN_JOIN");
		Vector2 size = CommonUtil.CalculatePrintedSize(label);

		if (IsLinkUnavailable())
		{
			DisableClick();
		}
		else
		{
			// The collider spans the label's width and 1.5 times its height, with its center at
			// half the width from the left. Example: an 80x20 label gives an 80x30 collider
			// centered at x 40.
			Vector2 colliderSize = new Vector2(size.x, size.y * 1.5f);

			BoxCollider2D collider = GetComponent<BoxCollider2D>();
			collider.center = new Vector2(colliderSize.x * 0.5f, 0.0f);
			collider.size = new Vector2(colliderSize.x, colliderSize.y);
			lineSprite.gameObject.SetActive(true);
		}

		// An existing key is kept; only an empty one is replaced by the hash.
		if (string.IsNullOrEmpty(chatItem.Key))
		{
			chatItem.Key = mUrlRequest.GetMd5Hash();
		}

		// Preview items never gray out; other items gray out when the link is unusable.
		if (chatItem.isPreview)
		{
			chatItem.GrayScaleWhenDisabled = false;
		}
		else
		{
			chatItem.GrayScaleWhenDisabled = IsLinkUnavailable();
		}

		return size;
	}
}
