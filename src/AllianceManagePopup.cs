/*
 * Lets the player change alliance settings (auto-join, notice, country flag) on local copies, and
 * leave or disband the alliance. Show snapshots the current values and enables editing only for
 * the master. Cancelling with changed values asks whether to send them. Confirm dialogs name their
 * handlers as strings matching methods here, so renaming a handler requires changing the matching
 * string.
 */
using UnityEngine;


public class AllianceManagePopup : PopupBase
{
	public UIButton autoJoinButton ;
	public UIButton leaveButton ;
	public UIButton noticeButton ;
	public UIButton nationalFlagButton ;
	public UIButton emblemButton ;
	public UILabel warning ;
	public UILabel autoJoinButtonText ;
	public AllianceNoticePopup noticePopup ;
	public AllianceNationalFlagPopup nationalFlagPopup ;

	// 원래상태 
	string countryCode ;
	string notice ;
	bool autoJoin ;
	AllianceInfo alliance ;

	GameObject eventTarget ;

	/// <summary>
	/// eventTarget is the object told to Refresh after the settings are saved.
	/// </summary>
	public void Show(AllianceInfo alliance, GameObject eventTarget)
	{
		this.alliance = alliance ;
		this.eventTarget = eventTarget ;
		countryCode = alliance.countryCode ;
		notice = alliance.notice ;
		autoJoin = alliance.autoJoin ;

		nationalFlagButton.gameObject.SetActive(Global.service.IsMultiLanguageEnable());

		if (Global.me.myAlliance.IsMaster())
		{
			leaveButton.SetButtonText(Localization.Get("ALLIANCE_18")) ;
			autoJoinButton.Enable() ;
			noticeButton.Enable() ;
			nationalFlagButton.Enable() ;
			emblemButton.Disable() ;
		}
		else
		{
			leaveButton.SetButtonText(Localization.Get("ALLIANCE_34")) ;
			autoJoinButton.Disable() ;
			noticeButton.Disable() ;
			nationalFlagButton.Disable() ;
			emblemButton.Disable() ;
		}

		UpdateAutoJoinButtonText() ;

		Show() ;
	}
	public override void OnClickCancel()
	{
		if (Global.me.myAlliance.IsMaster())
		{
			// Compares the edited copies with the AllianceInfo. Confirming sends them through
			// DoChangeAttribute, while declining hides the popup and drops the edits.
			if (autoJoin != alliance.autoJoin || notice != alliance.notice || countryCode != alliance.countryCode)
			{
				Global.popup.ShowOkCancel(Localization.Get("ALLIANCE_SYS_36"), gameObject, "DoChangeAttribute", "Hide") ;
			}
			else
			{
				Hide() ;
			}
		}
		else
		{
			Hide() ;
		}
	}
	public void OnClickAutoJoin()
	{
		// Toggles only the local copy. Nothing is sent until cancelling confirms the change.
		autoJoin = !autoJoin ;
		UpdateAutoJoinButtonText() ;
	}
	public void OnClickLeave()
	{
		if (Global.me.myAlliance.IsMaster())
		{
			// A master leaving disbands the whole alliance, while any other member simply leaves.
			Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_13"), alliance.name), gameObject, "DoDisband", string.Empty) ;
		}
		else
		{
			Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_19"), alliance.name), gameObject, "DoLeave", string.Empty) ;
		}
	}
	public void OnClickNationalFlag()
	{
		nationalFlagPopup.Show(countryCode, gameObject, false) ;
	}
	public void OnClickEmblem()
	{
	}
	public void OnClickNotice()
	{
		noticePopup.Show(gameObject, notice) ;
	}
	/// <summary>
	/// Updates only the local copy, which OnClickCancel later compares against the alliance.
	/// </summary>
	void SetCountryCode(string countryCode)
	{
		this.countryCode = countryCode ;
	}
	void SetNotice(string notice)
	{
		this.notice = notice ;
	}

	void DoLeave()
	{
		Global.packetTransfer.LeaveAlliance(gameObject, alliance.id) ;
	}
	void DoDisband()
	{
		Global.packetTransfer.DisbandAlliance(gameObject, alliance.id) ;
	}

	/// <summary>
	/// Closes the popup, then tells the current scene to Refresh once the player dismisses the
	/// message.
	/// </summary>
	void LeaveAllianceOk()
	{
		Hide() ;
		Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_40"), () =>
		                    {
			Global.sceneMgr.SendMessageToCurrentScene("Refresh") ;
		}) ;
	}
	void DisbandAllianceOk()
	{
		Hide() ;
		Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_38"), () =>
		                    {
			Global.sceneMgr.SendMessageToCurrentScene("Refresh") ;
		}) ;
	}

	void UpdateAutoJoinButtonText()
	{
		autoJoinButtonText.text = autoJoin ? Localization.Get("ALLIANCE_22") : Localization.Get("ALLIANCE_23") ;
	}
	void DoChangeAttribute()
	{
		Global.packetTransfer.ChangeAllianceSetting(gameObject, alliance.id, notice, countryCode, autoJoin) ;
	}
	/// <summary>
	/// Asks the panel that opened this popup to redraw with the saved settings, then closes.
	/// </summary>
	void ChangeAllianceSettingOk()
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver) ;
		}
		Hide() ;
	}
}
