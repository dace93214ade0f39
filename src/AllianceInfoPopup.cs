/*
 * Displays one alliance's details in a single shared popup and picks its buttons from the player's
 * own alliance state. Show stores the alliance and the opening scene and clears the
 * close-from-user-info flag. CloseFromUserInfo closes the popup and sets that flag, so ShowStore
 * can later reopen the same alliance, but only when asked for the scene it was opened from. Join
 * and cancel-join requests pass this popup's GameObject, and the result handlers close it.
 */
using UnityEngine;

public class AllianceInfoPopup : AbstractPopupUI_NonDestroy<AllianceInfoPopup>
{
	public AllianceManagePanel panel;

	public UIButton closeButton;

	public UIButton cancelButton;

	public UIButton joinButton;

	public UIButton cancelToJoinButton;

	private SCENE openScene;

	private bool closeFromUserInfo;

	private AllianceInfo alliance;

	public static void Show(AllianceInfo alliance, SCENE openScene = SCENE.None)
	{
		AbstractSigletonUI<AllianceInfoPopup>.instance.Show_(alliance);
		// Set after Show_ so the stored scene belongs to this showing; ShowStore compares against
		// it.
		AbstractSigletonUI<AllianceInfoPopup>.instance.openScene = openScene;
		// Cleared on every normal show so a stale flag cannot trigger a reopen from ShowStore.
		AbstractSigletonUI<AllianceInfoPopup>.instance.closeFromUserInfo = false;
	}

	public static void CloseFromUserInfo()
	{
		AbstractSigletonUI<AllianceInfoPopup>.instance.OnClose();
		// Set after OnClose, and only here, so ShowStore reopens only popups closed this way.
		AbstractSigletonUI<AllianceInfoPopup>.instance.closeFromUserInfo = true;
	}

	public static void ShowStore(SCENE scene)
	{
		if (!AbstractSigletonUI<AllianceInfoPopup>.IsExist())
		{
			return;
		}
		// Both conditions must hold, for example opened from scene A and closed via
		// CloseFromUserInfo, then ShowStore(A) reopens it while ShowStore(B) does nothing.
		if (AbstractSigletonUI<AllianceInfoPopup>.instance.openScene == scene && AbstractSigletonUI<AllianceInfoPopup>.instance.closeFromUserInfo)
		{
			AllianceInfoPopup.Show(AbstractSigletonUI<AllianceInfoPopup>.instance.alliance, scene);
		}
	}

	private void Show_(AllianceInfo alliance)
	{
		this.alliance = alliance;
		base.OnShow(null, string.Empty);
		this.panel.Show(alliance);
		// A player already in an alliance can only close; otherwise cancel plus exactly one of
		// join or cancel-join is shown.
		if (Global.me.myAlliance.Has)
		{
			this.closeButton.gameObject.SetActive(true);
			this.cancelButton.gameObject.SetActive(false);
			this.joinButton.gameObject.SetActive(false);
			this.cancelToJoinButton.gameObject.SetActive(false);
		}
		else
		{
			this.closeButton.gameObject.SetActive(false);
			this.cancelButton.gameObject.SetActive(true);
			this.cancelToJoinButton.gameObject.SetActive(Global.me.myAlliance.allianceIdToJoin == alliance.id);
			// Reads the state set on the line above, so join and cancel-to-join are never both
			// visible.
			this.joinButton.gameObject.SetActive(!this.cancelToJoinButton.gameObject.activeSelf);
		}
	}

	public void OnClickCancel()
	{
		this.OnClose();
	}

	public void OnClickJoin()
	{
		Global.me.myAlliance.Join(this.alliance, base.gameObject);
		SceneAlliance.ClearRefreshTime();
	}

	public void OnClickCancelToJoin()
	{
		Global.popup.ShowOkCancel(Localization.Get("ALLIANCE_SYS_37"), delegate
		{
			Global.packetTransfer.CancelJoinAlliance(base.gameObject, this.alliance.id);
			SceneAlliance.ClearRefreshTime();
		}, null, null);
	}

	private void CancelJoinAllianceOk()
	{
		this.OnClose();
		Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_39"), null, string.Empty, NGUIText.Alignment.Automatic);
		Global.sceneMgr.SendMessageToCurrentScene("CancelJoinAllianceOk", null);
	}

	private void JoinAllianceOk(AllianceInfo alliance)
	{
		this.OnClose();
	}
}
