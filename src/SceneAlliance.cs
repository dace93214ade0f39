/*
 * Runs the alliance screen. It chooses a tab set by whether the player is in an alliance, has a
 * pending join request, or neither, and shows one panel for the selected tab. UpdateUI either asks
 * the server for alliance info or, while the static prevRefreshTime is still recent, redraws from
 * the cached Global.me.myAlliance data. Server replies come back to the ...Ok and ...Fail handlers
 * and to OnError. These update myAlliance, rebuild the tabs through UpdateTabMenu, and often set
 * prevRefreshTime to 0 so the next UpdateUI fetches again. gotoPanel carries a panel requested
 * through Show's opt across that server round trip.
 */
using UnityEngine;
using Monster;

public class SceneAlliance : SceneBase<SceneAlliance>
{
	public enum Panel
	{
		None,
		Creation,	
		Manage,	
		Member,		
		Search,	
		Awaiter,
		Mission,
		AllianceWar,
	}

	[System.Serializable]
	public class Menu
	{
		public UIToggle tab;
		public UISprite alarm;
		/// <summary>
		/// Set at runtime by SetTabMenu, so a tab shows whichever panel it currently holds and not
		/// a fixed one.
		/// </summary>
		[HideInInspector] public Panel panel;
	}
	
	// Member Fields
	public AllianceCreationPanel creationPanel;
	public AllianceManagePanel managePanel;
	public AllianceMemberPanel memberPanel;
	public AllianceMemberPanel awaiterPanel;
	public AllianceSearchPanel searchPanel;
	public AllianceMissionPanel missionPanel;
	public AllianceLevelUpPopup levelupPopup;
	public Menu[] menu;
	/// <summary>
	/// Panel requested through Show's opt. None means "open the first tab".
	/// </summary>
	private Panel gotoPanel;
	
	// Public Methods
	static float prevRefreshTime = 0;
	/// <summary>
	/// With prevRefreshTime at 0, the next UpdateUI fetches from the server instead of using cached
	/// data. The field is static, so this holds even after the scene is hidden.
	/// </summary>
	public static void ClearRefreshTime()
	{
		prevRefreshTime = 0;
	}

	#region MonoBehaviour
	private void Awake()
	{
		AddScene(SCENE.Alliance);
		prevRefreshTime = 0;
	}

	private void Start() 
	{
		// Handlers are given by method name as strings, so these strings must match the method
		// names below.
		Global.Event.addEventListener(CUSTOM_EVENT.NEW_MARK_CHANGED, gameObject, "UpdateMark", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.ALLIANCE_KICKED, gameObject, "OnKicked", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.MAINHERO_CHANGED, gameObject, "UpdateMainHero", 9999999);
	}
	#endregion
	
	public override void Show( bool isBack, object opt )
	{
		base.Show(isBack, opt);

		// Cleared on every Show so that a panel requested on an earlier visit is not reused.
		// Coming back through the back button only refreshes the alarm marks.
		gotoPanel = Panel.None;
		if (isBack == false)
			this.UpdateUI(opt);
		else
			this.UpdateMark();
	}

	private void OnKicked()
	{
		this.UpdateUI(null);
	}
	
	public void UpdateUI(object opt)
	{
		MyAlliance myAlliance = Global.me.myAlliance;

		if (myAlliance.myAllianceId > 0)
		{
			if (opt != null)
				gotoPanel = (Panel)opt;
            
            // A fetch happens on the first call, after ServerInfo.AllianceRefreshInterval has
            // passed, or after a kick. For example, with an interval of 60 and a last fetch at
            // 100s, a call at 130s redraws from cache, while a call at 161s fetches again. The
            // reply arrives in GetMyAllianceInfoOk or GetMyAllianceInfoFail.
            if (prevRefreshTime == 0 || (RealTime.time - prevRefreshTime) > ServerInfo.AllianceRefreshInterval ||
			    Global.me.myAlliance.kicked)
            {
                prevRefreshTime = RealTime.time;
                Global.packetTransfer.GetMyAllianceInfo(gameObject, myAlliance.myAllianceId, 0);
            }
            else
            {
                // 첫 입장이 아닌경우
                if (gotoPanel != Panel.None)
                {
                    // CheckGotoPanel may redirect the requested panel before it is turned into a
                    // tab index.
                    gotoPanel = CheckGotoPanel();
                    UpdateTabMenu(GetSelectTabIndex(gotoPanel));
                }
                else
                {
                    Refresh();
                }
            }
		}
		else if (myAlliance.allianceIdToJoin > 0)
		{
            // Applicant case. The kick flag is not checked here, and the request sends 0 as the
            // alliance id together with the id of the alliance being joined.
            if (prevRefreshTime == 0 || (RealTime.time - prevRefreshTime) > ServerInfo.AllianceRefreshInterval)
            {
                prevRefreshTime = RealTime.time;
                Global.packetTransfer.GetMyAllianceInfo(gameObject, 0, myAlliance.allianceIdToJoin);
            }
            else
            {
                Refresh();
            }
		}
		else
		{
			// Neither member nor applicant: the Search and Creation tabs are built with no server
			// call.
			UpdateTabMenu();
		}
	}
	
	public override void Hide( bool isBack )
	{
		if (isBack == true)
		{
			// Leaving through back resets the toggles and hides every panel, so the next visit
			// starts with nothing selected.
			CommonUtil.ResetToggles(gameObject);
			ShowPanel(Panel.None);
		}
		
		base.Hide(isBack);
	}
	
	public void Refresh()
	{
		CommonUtil.ResetToggles(gameObject);
		UpdateTabMenu(0);
	}
	
	public void ReShow()
	{
		Show(false, null);
	}
	
	/// <summary>
	/// AllianceWar leaves this scene instead of showing a panel. Otherwise every panel except the
	/// matching one is hidden, so None hides them all. Member and awaiter views are the same panel
	/// type, told apart by the Kind argument.
	/// </summary>
	private void ShowPanel(Panel panel)
	{
		// 연맹전 가기.
		if (Panel.AllianceWar == panel) {
			Global.sceneMgr.SwitchScene(SCENE.AllianceWarList, false);
			return;
		}

		AllianceInfo info = Global.me.myAlliance.myInfo;

		if (panel == Panel.Manage)
			managePanel.Show(info);
		else
			managePanel.Hide();

		if (panel == Panel.Mission)
			missionPanel.Show();
		else
			missionPanel.Hide();

		if (panel == Panel.Member)
			memberPanel.Show(info, AllianceMemberListItem.Kind.ForManage);
		else
			memberPanel.Hide();

		if (panel == Panel.Awaiter)
			awaiterPanel.Show(info, AllianceMemberListItem.Kind.ForJoin);
		else
			awaiterPanel.Hide();
		
		if (panel == Panel.Creation)
			creationPanel.Show();
		else
			creationPanel.Hide();
			
		if (panel == Panel.Search)
			searchPanel.Show();
		else
			searchPanel.Hide();
	}
	
	// 버튼 이벤트		
	public void OnClickTab1()
	{
		// Tab handlers use fixed indexes 0 to 4, so menu needs at least five entries.
		ShowPanel(menu[0].panel);
	}
	
	public void OnClickTab2()
	{
		ShowPanel(menu[1].panel);
	}
	
	public void OnClickTab3()
	{
		ShowPanel(menu[2].panel);
	}

	public void OnClickTab4()
	{
		ShowPanel(menu[3].panel);
	}

	public void OnClickTab5()
	{
		ShowPanel(menu[4].panel);
	}
	
	public void ShowAllianceInfo(AllianceInfo alliance)
	{
		AllianceInfoPopup.Show(alliance, SCENE.None);
	}

	/// <summary>
	/// Tabs are filled in order as idx counts up, so skipping an optional tab shifts the later ones
	/// left. For example, a non-manager gets Manage 0, Member 1, Mission 2, war or blank 3, blank
	/// 4. A manager gets Awaiter at 2 and Mission at 3. A sixth call only takes effect if menu has
	/// that index, because SetTabMenu skips invalid indexes.
	/// </summary>
	void UpdateTabMenu(int selectTab = 0)
	{
		bool has = Global.me.myAlliance.Has;
		int idx = 0;
		if (has == true)
		{
			SetTabMenu(idx++, Localization.Get("ALLIANCE_TAB1"), Panel.Manage);
			SetTabMenu(idx++, Localization.Get("ALLIANCE_TAB2"), Panel.Member);
			
			// 이미 가입완료된 연맹에 가입신청 목록을 볼수 없다.
			if( Global.me.myAlliance.IsManageEnable() )
				SetTabMenu(idx++, Localization.Get("ALLIANCE_TAB7"), Panel.Awaiter);
			
			SetTabMenu(idx++, Localization.Get("ALLIANCE_TAB4"), Panel.Mission);

			// 연맹전 버튼.
			if (Global.constant.AllianceWarActive)
				SetTabMenu (idx++, Localization.Get ("ALLIANCE_BATTLE_NAME"), Panel.AllianceWar, false);
			else
				SetTabMenu(idx++, null, Panel.None);

			SetTabMenu(idx++, null, Panel.None);
		}
		else
		{
			SetTabMenu(idx++, Localization.Get("ALLIANCE_TAB5"), Panel.Search);
			SetTabMenu(idx++, Localization.Get("ALLIANCE_TAB6"), Panel.Creation);
			SetTabMenu(idx++, null, Panel.None);
			SetTabMenu(idx++, null, Panel.None);
			SetTabMenu(idx++, null, Panel.None);
		}

		// selectTab must be a valid menu index, or menu[selectTab] fails.
		for (int i=0, end=menu.Length; i<end; ++i)
			menu[i].tab.value = (i == selectTab);
		
		ShowPanel(menu[selectTab].panel);
	}

	void SetTabMenu(int idx, string text, Panel panel, bool enabled = true)
	{
		if (menu.Valid(idx))
		{
			// A null text hides the tab entirely.
			if (text == null)
			{
				menu[idx].tab.gameObject.SetActive(false);
			}
			else
			{
				menu[idx].tab.gameObject.SetActive(true);
				menu[idx].tab.enabled = enabled;
				menu[idx].tab.ActiveSprite(enabled);
				UILabel[] labels = menu[idx].tab.gameObject.GetComponentsInChildren<UILabel>(true);
				if (labels != null) {
					for (int i = 0, end = labels.Length; i < end; ++i) {
						labels[i].text = text;
					}
				}
				menu[idx].panel = panel;
				
				// Runs after panel is assigned, because UpdateMark decides by the tab's panel.
				UpdateMark((int)idx);
			}
		}
	} 

	#region Success
	/// <summary>
	/// The branches are checked in priority order: banished, join accepted, earlier pending
	/// request, member, none. The ids are copied and kicked is cleared first, so a later UpdateUI
	/// no longer refetches just because of a kick.
	/// </summary>
	void GetMyAllianceInfoOk(AllianceMyInfoResult result) 
	{
		// Captured before it is overwritten, because the third branch tests the old value.
		long prevAllianceIdToJoin = Global.me.myAlliance.allianceIdToJoin;
		
		Global.me.myAlliance.allianceIdToJoin = result.allianceIdToJoin;
		Global.me.myAlliance.myAllianceId = result.allianceId;
		Global.me.myAlliance.kicked = false;

		if( result.banished )
		{
			Global.me.myAlliance.SetMyAlliance( null );
			Global.me.myAlliance.SetPenaltyTime( result.penaltyTime );

			Global.popup.ShowOk( Localization.Get( "ALLIANCE_E190026" ),
			() =>
			{
				Refresh();
			});						

			prevRefreshTime = 0;
		}			
		else if( result.acceptJoin )
		{
			Global.me.myAlliance.SetMyAlliance( result.alliance );
			
			Global.popup.ShowOk( string.Format(Localization.Get("ALLIANCE_SYS_28"), result.alliance.name ),
			() => 
			{
				Refresh();
			});
		}
		else if( prevAllianceIdToJoin != 0 )
		{
			// A pending request that is now 0 ended without joining, so the alliance is cleared
			// and the penalty applied. The popup reads result.alliance.name.
			if( result.allianceIdToJoin == 0 )
			{
				Global.me.myAlliance.SetMyAlliance( null );
				Global.me.myAlliance.SetPenaltyTime( result.penaltyTime );
					
				Global.popup.ShowOk( string.Format(Localization.Get("ALLIANCE_SYS_41"), result.alliance.name ),
				() =>
				{
					Refresh();
				});						

				prevRefreshTime = 0;
			}
			else
			{
				// 추방된후 가입신청
				Refresh();
			}
		}
		else if( result.allianceId != 0 )
		{
			Global.me.myAlliance.SetMyAlliance( result.alliance );
			
			// 첫 입장이 아닌경우
			if( gotoPanel != Panel.None )
			{
				gotoPanel = CheckGotoPanel();
				UpdateTabMenu(GetSelectTabIndex(gotoPanel));	
			
			}
			else
			{
				Refresh();
			}
		
			// 동맹 데이터 갱신.
            if ((int)result.allianceId != ConfigUI.AllianceId)
            {
                ConfigUI.AllianceId = (int)result.allianceId;
                ConfigUI.AllianceLevel = result.alliance.level;
            }
			// 레벨업시 팝업창 띄우기.
			else if (ConfigUI.AllianceLevel < result.alliance.level)
			{
				levelupPopup.Show(result.alliance, true);
			}
            
		}
		else
		{
			Refresh();
		}
	}

	/// <summary>
	/// Falls back to Search when there is no alliance info. Non-managers who request Awaiter get
	/// Manage instead.
	/// </summary>
	private Panel CheckGotoPanel()
	{
		AllianceInfo myInfo = Global.me.myAlliance.myInfo;

		if (myInfo == null)
		{
			return Panel.Search;
		}
		
		// 괸리자 아닐때 가입 신청 보낼 수 없음.
		if (!Global.me.myAlliance.IsManageEnable() && gotoPanel == Panel.Awaiter)
			return Panel.Manage;
		
		return gotoPanel;
	}
	
	void GetMyAllianceInfoFail() 
	{
		Global.me.myAlliance.SetMyAlliance(null);
		Refresh();
		
		// Reset so that the next visit retries the fetch.
		prevRefreshTime = 0;
	}
	
	void CancelJoinAllianceOk() 
	{
		// The search list is refreshed only while visible. Resetting the timer makes the next
		// UpdateUI fetch the new request state.
		if (searchPanel.gameObject.activeSelf == true)
			searchPanel.UpdateUI();
		
		prevRefreshTime = 0;
	}
	
	void JoinAllianceOk() 
	{
		if (searchPanel.gameObject.activeSelf == true)
			searchPanel.UpdateUI();	
		
		prevRefreshTime = 0;
	}
	
	void CreateAllianceOk(AllianceInfo alliance) 
	{
		Global.me.myAlliance.SetMyAlliance(alliance);
		Refresh();
		levelupPopup.Show(alliance, false);

		prevRefreshTime = 0;
	}
	
	void ChangeAllianceMemberGradeOk(AllianceInfo alliance) 
	{
		Global.me.myAlliance.SetMyAlliance(alliance);
		// The tabs are rebuilt because a grade change can add or remove the Awaiter tab, and the
		// Member tab stays selected.
		UpdateTabMenu(GetSelectTabIndex(Panel.Member));
		
		prevRefreshTime = 0;
	}
	#endregion

	private void OnError(int errorNo)
	{
		// The first group of errors clears the timer and reshows, which forces a fresh fetch. The
		// second group refreshes the awaiter list if it is open, and otherwise reshows without
		// clearing the timer.
		switch(errorNo) {
		case 190012:
		case 190015:
		case 190020:
		case 190021:
		case 190026:
		case 190027:
		case 190032:
		{
			ClearRefreshTime();
			this.Show(false, null);
		} break;
		case 190007:
		case 190010:
		case 190013:
		case 190002:
		{
			if( awaiterPanel.gameObject.activeSelf )
			{
				awaiterPanel.Refresh();
			}
			else
			{
				this.Show(false, null);
			}
		} break;
		}
	}
	
	/// <summary>
	/// Returns 0 for None or for a panel that no tab holds, so the caller falls back to the first
	/// tab.
	/// </summary>
	private int GetSelectTabIndex(Panel panel)
	{
		if (panel != Panel.None)
		{
			for (int i=0; i<menu.Length; ++i)
			{
				if (panel == menu[i].panel)
					return i;
			}
		}
		
		return 0;
	}

	public void UpdateMark()
	{
		for (int i=0; i<menu.Length; ++i)
			UpdateMark(i);
	}

	/// <summary>
	/// Only a Mission tab can show an alarm: when the player is in an alliance and mission 100 or
	/// 101 exists. Every other tab has its alarm turned off.
	/// </summary>
	public void UpdateMark(int idx)
	{
		if (menu[idx].panel == Panel.None)
			return;
		
		switch (menu[idx].panel) {
		case Panel.Mission:
		{
			// 연맹미션에 대한 new마크 (우측상단에 표시해도 됨)
			if (Global.me.myAlliance.Has == true &&
				(Global.me.IsExistAchiveMission(100) ||
				 Global.me.IsExistAchiveMission(101)))
				menu[idx].alarm.gameObject.SetActive(true);
			else
				menu[idx].alarm.gameObject.SetActive(false);
		} break;

		default:
		{
			menu[idx].alarm.gameObject.SetActive(false);
		} break;
		}
	}

	private void UpdateMainHero(CustomEventObj obj)
	{
		// Only a visible member panel is refreshed.
		if (memberPanel != null && memberPanel.gameObject.activeSelf) {
			memberPanel.Refresh();
		}
	}
}
