/*
 * Renders one alliance member row and handles its buttons. SetData fills the row for one of three
 * contexts. ForManage adds the grade, a detail button for the master and last-login text. ForList
 * shows only the grade. ForJoin hides the grade and, for players with manage rights, shows approve
 * and refuse buttons. Info requests and join decisions go to the server with this GameObject, and
 * join results make eventTarget refresh so the list is rebuilt.
 */
using UnityEngine;

public class AllianceMemberListItem : cUIScrollListBase
{
	/// <summary>
	/// The kind.
	/// ForManage --> For ManageScene
	/// ForList --> For NormalList
	/// ForJoin --> For ApplyScene 
	/// </summary>
	public enum Kind
	{
		ForManage = 0, 
		ForList,
		ForJoin
	}
	public UITexture icon ;
	public UILabel nick ;
	public UILabel level ;
	public UILabel lastLogout ;
	public UILabel grade ;
	public UISprite master ;
	public UIButton approvalBtn ;
	public UIButton refuseBtn ;
	public UIButton manageBtn ;
	public UIButton infoBtn ;

	public UILabel contribution;
	public UILabel contributionTotal;
	public UISprite rank;

	public GameObject newTier;

	AllianceMenuPopup popup ;

	UserData member ;
	UserInfoData memberInfo ;
	GameObject eventTarget ;

	/// <summary>
	/// The optional buttons are hidden first and switched on only by the matching Kind, so a reused
	/// row never keeps buttons from its previous member. With a null member only this reset happens
	/// and the labels keep their old text. popup is used only by OnClickManage.
	/// </summary>
	public void SetData(GameObject eventTarget, UserData member, Kind kind, AllianceMenuPopup popup = null, bool contributionVisible = false )
	{
		this.eventTarget = eventTarget ;
		this.member = member ;
		this.popup = popup ;

		if (approvalBtn != null)
			approvalBtn.gameObject.SetActive(false) ;

		if (refuseBtn != null)
			refuseBtn.gameObject.SetActive(false) ;

		if (manageBtn != null)
			manageBtn.gameObject.SetActive(false) ;

		if (member != null)
		{
			nick.text = member.nick ;
			level.text = string.Format(Localization.Get("COMMON_LV"), member.ShieldLevel) ;
			if (master != null)
				master.gameObject.SetActive(member.allianceGrade == ALLIANCE_GRADE.Master) ;
			
			// The player's own row gets no info button.
			infoBtn.gameObject.SetActive(member.userId != Global.me.userId);

			if(contributionVisible)
			{
				if(contributionTotal!=null)
				{
					// A zero total clears the label instead of showing 0.
					contributionTotal.SetText(member.allianceContributionTotal==0 ? null : string.Format(Localization.Get("ALLIANCE_40"),member.allianceContributionTotal));
				}

				if(contribution!=null)
				{
					contribution.SetText(!contributionVisible || member.allianceContributionDaily==0 ? null : string.Format(Localization.Get("ALLIANCE_41"),member.allianceContributionDaily));

					if(contribution.gameObject.activeSelf)
					{
						var tooltip = contribution.gameObject.GetComponent<Tooltip>();
						if(tooltip!=null)
						{
							// The tooltip text is built each time it is requested, so the time
							// remaining until the next midnight is current whenever it opens.
							tooltip.SetData(null, null, (ref string name, ref string desc) => {
								Global.timerManager.UpdateWeeklyRankTimer();
								name = string.Format(Localization.Get("ALLIANCE_TOOLTIP_2"),TimerManager.GetRemainTimeString((int)Global.timerManager.GetNextMidnightRemainSeconds(),true));
							});
						}					
					}
				}

				if(rank!=null)
				{
					rank.gameObject.SetActive(member.allianceContributionRank!=0);
					if(rank.gameObject.activeSelf)
					{
						// Ranks 1 to 3 map to sprites Rank3 down to Rank1; for example, rank 1
						// gives "Rank3". Rank 0 hides the sprite instead.
						rank.spriteName = "Rank" + (4-member.allianceContributionRank);
					}
				}
			}
			else
			{
				if(contributionTotal!=null)
				{
					contributionTotal.SetText(null);
				}

				if(contribution!=null)
				{
					contribution.SetText(null);
				}

				if(rank!=null)
				{
					rank.gameObject.SetActive(false);
				}
			}

			// Without hero data, the portrait and new-tier marker keep whatever the row showed
			// before.
			HeroData hero = member.HeroData;

			if(hero!=null)
			{
				CommonUtil.SetCharacterTexture(icon, hero);

				if(newTier)
				{
					newTier.SetActive(hero.IsNewTier);
				}
			}
			
			if (lastLogout != null)
				lastLogout.gameObject.SetActive(false) ;

			switch (kind)
			{
			case Kind.ForManage:
			{
				grade.gameObject.SetActive(true) ;
				grade.text = member.AllianceGradeString ;

				// manageBtn = Detail button
				if (manageBtn != null && Global.me.myAlliance.IsMaster())
				{
					// Master Can not manage master data
					if (member.allianceGrade != ALLIANCE_GRADE.Master)
					{
						manageBtn.gameObject.SetActive(true) ;
					}
				}
				if (lastLogout != null)
				{
					// An empty time string leaves the last-logout label hidden.
					string lastLogoutString = TimerManager.GetVeryShortRemainTimeString(member.LoginTime) ; 
					if (!string.IsNullOrEmpty(lastLogoutString))
					{ 
						lastLogout.gameObject.SetActive(true) ;

						//last_logout
						lastLogout.text = string.Format(Localization.Get("FRIEND_01"), lastLogoutString) ;
					}
				}
			}
				break ;
			case Kind.ForList:
			{
				grade.gameObject.SetActive(true) ;
				grade.text = member.AllianceGradeString ;
			}
				break ;
			case Kind.ForJoin:
			{
				grade.gameObject.SetActive(false) ;
				// 권한 흭득하면 가입/거절 Set
				if (Global.me.myAlliance.IsManageEnable())
				{
					// These buttons appear only in ForJoin rows, and only for players whose
					// alliance role allows managing.
					refuseBtn.gameObject.SetActive(true) ;
					approvalBtn.gameObject.SetActive(true) ; 
				}
			}
			break ;
			}
		}
	}
	public void OnClickShowInfo()
	{
		if (member != null)
		{
			Global.packetTransfer.ViewBuddyInfo(gameObject, member.userId) ;
		}
	}
	/// <summary>
	/// Builds memberInfo from the server reply and opens the user-info scene. Once that scene is
	/// available, it passes the data to the scene and closes the alliance info popup.
	/// </summary>
	public void ViewBuddyInfoOK(string text)
	{
		if (member != null)
		{
			memberInfo = new UserInfoData(member, text) ;
			Global.sceneMgr.SwitchScene(SCENE.UserInfo, false) ;
			Global.sceneMgr.GetCurrentScene((GameObject scene) =>
			                                {
				scene.SendMessage("Show", memberInfo) ;
				AllianceInfoPopup.CloseFromUserInfo() ;
			}) ;
		}
	}
	public void OnClickManage()
	{
		if (popup != null)
		{
			popup.Show(member, transform.position) ;
		}
	}
	public void OnClickApprovalJoin()
	{
		// Capacity is checked before asking for confirmation, so no approval request is sent for a
		// full alliance.
		AllianceInfo info = Global.me.myAlliance.myInfo ;
		if (info == null)
			return ;

		//Full Capacity?
		if (info.currentNum >= info.maxNum)
		{
			Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_25")) ;
			return ;
		}

		if(member!=null)
		{
			Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_23"),member.nick), gameObject, "DoApproval", string.Empty) ;
		}

	}
	public void OnClickRefuseJoin()
	{
		if(member!=null)
		{
			Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_24"),member.nick), gameObject, "DoRefuse", string.Empty) ;
		}
	}
	/// <summary>
	/// Re-reads the alliance info at confirm time. The request carries the alliance id, master id
	/// and applicant id, plus true to approve or false to refuse.
	/// </summary>
	void DoApproval()
	{
		AllianceInfo info = Global.me.myAlliance.myInfo ;
		if (member != null && info != null)
			Global.packetTransfer.DecideAllianceJoin(gameObject, info.id, info.masterId, member.userId, true) ;
	}
	void DoRefuse()
	{
		AllianceInfo info = Global.me.myAlliance.myInfo ;
		if (member != null && info != null)
			Global.packetTransfer.DecideAllianceJoin(gameObject, info.id, info.masterId, member.userId, false) ;
	}
	void DecideAllianceJoinOk()
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver) ;
		}
	}
	/// <summary>
	/// A failed decision also triggers Refresh, so the list is rebuilt whatever the outcome.
	/// </summary>
	void DecideAllianceJoinFail()
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver) ;
		}
	}
}
