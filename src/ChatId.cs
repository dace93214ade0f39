using UnityEngine;

public class ChatId: MonoBehaviour
{
	public UILabel label;
	public UISprite lineSprite;
	
	private string nick;
	private ChatItemSystem chatItem;
	// Set by the owning list item for a preview line: its name is no link.
	[System.NonSerialized] public bool disableClick;

	/// <summary>
	/// A name link is off when disableClick is set, there is no owning item, the item is a preview or
	/// disabled, or the sender is the local user.
	/// </summary>
	public bool IsLinkUnavailable()
	{
		if (disableClick || chatItem == null) {
			return true;
		}

		if (chatItem.isPreview ||
			chatItem.IsDisabled) {
			return true;
		}

		if (Global.me.userId == chatItem.UID) {
			return true;
		}
			
		return false;
	}

	public void DisableClick()
	{
		if(lineSprite.gameObject.activeSelf) {
			lineSprite.gameObject.SetActive(false);
			BoxCollider2D col = GetComponent<BoxCollider2D>();
			col.enabled = false;
		}
	}

	void OnClick()
	{
		if (IsLinkUnavailable()) {
			return;
		}

		// Places the user menu at the right edge of the name label.
		Vector3 posOfs = Vector3.zero;
		posOfs.x = label.width;

		if (this.chatItem.IsSystem) {
			UserMenu.Show(nick, string.Empty, base.gameObject, posOfs);
		} else {
			string reportMsg = string.Empty;
			if (chatItem) {
				reportMsg = chatItem.reportMsg;
			}

			UserMenu.Show(nick, reportMsg, base.gameObject, posOfs);
		}
	}
	
	/// <summary>
	/// Returns the printed size so the owning ChatItemSystem can advance its layout cursor.
	/// </summary>
	public Vector2 SetId(ChatItemSystem chatItem, string id)
	{
		this.chatItem = chatItem;
		this.nick = id;
		
		label.text = GetString(this.chatItem.UID, id, this.chatItem.IsSystem);
			
		Vector2 ret = CommonUtil.CalculatePrintedSize(label);
		if(IsLinkUnavailable()) {
			DisableClick();
		} else {
			// Collider is 1.5 times the text height to make the tap target taller; the center is
			// offset by half the width because the label is left-anchored.
			Vector2 ygSize = new Vector2(ret.x, ret.y*1.5f);
			BoxCollider2D col = GetComponent<BoxCollider2D>();
			col.center = new Vector2(ygSize.x*0.5f, 0);
			col.size = new Vector2(ygSize.x, ygSize.y);
			lineSprite.gameObject.SetActive(true);
		}
		
		return ret;
	}
	
	/// <summary>
	/// The form ChatListItem uses: with no owning ChatItemSystem the name is never a link.
	/// </summary>
	public Vector2 SetId(long uid, string id, bool isSystem)
	{
		this.nick = id;
		label.text = GetString(uid, id, isSystem);
		DisableClick();
		return CommonUtil.CalculatePrintedSize(label);
	}

	private string GetString(long uid, string id, bool isSystem)
	{
		// Own non-system messages use the CHAT_ME format; system names are shown as given.
		if(Global.me.userId == uid && isSystem == false) {
			return string.Format(Localization.Get("CHAT_ME"), id);
		}
		
		if(isSystem == true) {
			return id;
		}
		
		UserData userData = Global.userMgr.FindUserData(uid);
		if(userData != null) {
			// Real friends show their friend nickname in brackets, e.g. "abc (Bob)".
			if (userData.IsRealFriend) {
				return string.Format("{0} ({1})", id, userData.friendData.nickName);
			} else if (userData.state == USER_STATE.FRIEND) {
				return string.Format(Localization.Get ("CHAT_FRIEND"), id);
			}
		}

		return id;
	}
}
