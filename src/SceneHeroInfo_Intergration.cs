/*
 * Shows one owned hero with Info, Skill, ISO8 and Costume tabs plus a 3D preview, and steps
 * between owned heroes by hero group. Show first corrects LobbyPreviewManager.PreviewHeroId to an
 * owned hero. When coming back, it may switch to the owned hero of the last viewed group.
 * RefreshInfo then rebuilds the tab header, preview and alarms and reselects curTab. curTab is
 * static, so the chosen tab outlives a visit. lastHeroGroupId, written by SelectTab, lets Show
 * drop back to Info when the group changed. Prev/next clicks refresh through the ShowHero
 * coroutine, while ISO8 deck events refresh only the ISO8 panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneHeroInfo_Intergration : SceneBase<SceneHeroInfo_Intergration>
{
	//상단 탭
	public HeroInfoEquipTabGroup equipTabGroup;

	//그냥 정보
	public LobbyCharacterView preview;
	public HeroInfoStatPanel statPanel;

	//버튼
	public HeroInfoButtonPanel statButtonPanel;
	//시전 쓰던거
	public HeroInfoSkill skillPanel;
	public Iso8EquipSlotList iso8EquipList;
	public ISO8SetInfo iso8setInfo;
	public ISO8DeckPanel iso8DeckPanel;
	public HeroInfoCostumeSlotList costumePanel;
	public UITexture costumeImage;
	public HeroSubTypeSkillList subTypeSkillList;

	/// <summary>
	/// Indexed by TAB and sized TAB.Max. SelectTab activates only the entry whose index matches the
	/// selected tab.
	/// </summary>
	public GameObject[] pannelRoot = new GameObject[(int)TAB.Max];
	public UIToggle[] btnTabs = new UIToggle[(int)TAB.Max];

	public GameObject alramInfo;
	public GameObject alramISO8;
	public GameObject changeTeamAlarm;

	/// <summary>
	/// Static, so it is shared by every instance and kept between visits. The scene reopens on the
	/// last tab unless Show resets it to Info.
	/// </summary>
	public static TAB curTab = TAB.Info;

	public enum TAB
	{
		Info,
		Skill,
		Iso8,
		Costume,
		Max,
	}

	MyHeroInfo HeroInfo
	{
		get
		{
			return Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		}
	}

	UserInfoData UserInfo
	{
		get
		{
			return null;
		}
	}

	MyInventory Inventory
	{
		get
		{
			return Global.me.inventory;
		}
	}

	/// <summary>
	/// Group of the hero last shown by SelectTab, or 0 if there was none. Show uses it to restore
	/// that group on back navigation and to detect a group change.
	/// </summary>
	private int lastHeroGroupId = 0;

	private void Awake()
	{
		AddScene(SCENE.heroinfo_intergration);
		changeTeamAlarm.SetActive(false);
		Global.Event.addEventListener(CUSTOM_EVENT.HEROALARAM_CHANGED, this.gameObject, "OnHeroAlarmChanged", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.ENTER_HEROINFO_ZOOM_MODE, this.gameObject, "OnEnterZoomMode", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.LEAVE_HEROINFO_ZOOM_MODE, this.gameObject, "OnLeaveZoomMode", 9999999);
		Global.Event.addEventListener(CUSTOM_EVENT.ISO8_DECK_CHANGED, this.gameObject, "OnISO8DeckChanged", 9999999);
	}

	private void CheckValidPreviewHeroId()
	{
		// 현재 프리뷰 영웅이 내 보유가 아니다
		if (Global.me.GetHero(LobbyPreviewManager.PreviewHeroId) == null)
		{
			// 같은 그룹의 다른 영웅을 보유중이면 그 영웅을 띄어줌
			MyHeroInfo heroInfo = null;
			// Finding the group needs the hero's static data, so an id with no HeroData goes
			// straight to the deck fallback.
			HeroData heroData = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
			if (heroData != null)
			{
				heroInfo = Global.me.GetHeroByGroupId(heroData.HeroGroupId);
			}

			if (heroInfo != null)
			{
				LobbyPreviewManager.PreviewHeroId = heroInfo.HeroId;
			}

			// 같은 그룹의 히어로도 없으면 첫 번째 편성된 영웅 띄어줌
			else
			{
				LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHeroId(0);

				// 그마저도 가지고 있지 않다면 가지고 있는 첫번째 영웅을 띄어줌
				if (Global.me.GetHero(LobbyPreviewManager.PreviewHeroId) == null)
					LobbyPreviewManager.PreviewHeroId = Global.me.GetHeroAt(0).HeroId;
			}
		}
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		CheckValidPreviewHeroId();

		// Only applies when coming back from a scene other than HeroManage and when the player
		// owns a hero of the recorded group.
		if (isBack && lastHeroGroupId > 0 && Global.sceneMgr.IsPrevScene(SCENE.HeroManage) == false)
		{
			MyHeroInfo myHero = Global.me.GetHeroByGroupId(lastHeroGroupId);
			if (myHero != null)
			{
				LobbyPreviewManager.PreviewHeroId = myHero.HeroId;
			}
		}

		if (lastHeroGroupId > 0)
		{
			// Runs after the id correction above. A different hero group resets the static tab to
			// Info, while the same group keeps the last tab.
			if (HeroInfo != null && HeroInfo.HeroGroupId != lastHeroGroupId)
			{
				curTab = TAB.Info;
			}
		}

		RefreshInfo();
	}

	public override void Hide(bool isBack)
	{
		changeTeamAlarm.SetActive(false);
		base.Hide(isBack);
	}

	private void RefreshInfo()
	{
		equipTabGroup.SetData(HeroInfo, UserInfo);

		if (subTypeSkillList != null && HeroInfo != null)
			subTypeSkillList.SetData(HeroInfo.Data, false);

		LoadPreviewHero();
		// Passing false makes SelectTab also sync the tab toggles to curTab.
		SelectTab(curTab, false);

		bool showInfoAlram = false;
		bool showISO8Alram = false;
		if (HeroInfo != null)
		{
			var desc = Global.heroList.GetHeroDesc(HeroInfo.HeroGroupId, false);

			if (desc != null && desc.Own)
			{
				// The Info alarm needs an owned hero that is awakenable or evolvable. The ISO8
				// alarm needs an owned hero with HasIso8Alram set.
				if (desc.Awakenable || desc.Evolution)
					showInfoAlram = true;

				if (desc.HasIso8Alram)
					showISO8Alram = true;
			}
		}

		if (alramInfo != null)
			alramInfo.SetActive(showInfoAlram);

		if (alramISO8 != null)
			alramISO8.SetActive(showISO8Alram);
	}

	private void SelectTab(TAB _tab, bool byTabButton)
	{
		int tab = (int)_tab;

		//탭 패널 오브젝트 숨기기
		for (int i = 0; i < pannelRoot.Length; i++)
		{
			pannelRoot[i].SetActive(tab == i);
		}

		// curTab still holds the old tab here, so costumePanel.OnHide runs only when leaving
		// Costume for another tab, not when reselecting it.
		if (curTab == TAB.Costume && _tab != curTab)
		{
			costumePanel.OnHide();
		}

		//기본적으로 최고 스탯을 변경한다. 
		//변경이 될 필요가 없는경우 내부에서 취소함
		statPanel.SetDataBestCondition(HeroInfo);

		switch (_tab)
		{
			case TAB.Info:
				statPanel.SetData(HeroInfo, false);//전용패시브
				statButtonPanel.SetData(HeroInfo);
				break;
			case TAB.Skill:
				skillPanel.Show(HeroInfo, true);
				break;
			case TAB.Iso8:
				SetISO8();
				break;
			case TAB.Costume:
				costumePanel.SetData(HeroInfo, this.gameObject);
				break;
		}
		// Recorded on every selection, so the next Show can tell whether the hero group changed.
		lastHeroGroupId = (HeroInfo != null) ? HeroInfo.HeroGroupId : 0;

		curTab = _tab;

		// Clicks come from the toggles themselves, so only selections made in code push the state
		// to the toggles.
		if (byTabButton == false)
		{
			RefreshTabButtons();
		}
	}
	void SetISO8()
	{
		iso8EquipList.SetData(HeroInfo, Inventory, UserInfo);

		iso8setInfo.SetData(HeroInfo);
		iso8DeckPanel.SetData(HeroInfo);
	}
	/// <summary>
	/// Refreshes only the ISO8 panels and then shows the team-change notice, leaving the other tabs
	/// untouched.
	/// </summary>
	void OnISO8DeckChanged()
	{
		SetISO8();
		ShowTeamChangeAlarm();
	}
	public void ShowTeamChangeAlarm()
	{
		// Of the labels found, inactive ones included, only the first gets the formatted deck
		// number.
		var labels = changeTeamAlarm.GetComponentsInChildren<UILabel>(true);
		if (labels != null)
		{
			labels[0].text = string.Format(Localization.Get("SYS_14_1"), HeroInfo.iso8DeckCurrentNo);

		}
		// Turning the notice off and then on re-enables it even when it is already active, so
		// anything driven by enabling runs again.
		changeTeamAlarm.SetActive(false);
		changeTeamAlarm.SetActive(true);

		Global.audioMgr.PlaySFX("ui_change");
	}
	private void RefreshTabButtons()
	{
		int tab = (int)curTab;
		for (int i = 0; i < btnTabs.Length; i++)
		{
			btnTabs[i].SetState(tab == i);
		}
	}


	private void Refresh(bool playBestConditionExp)
	{
		RefreshInfo();

		if (playBestConditionExp)
			statPanel.PlayBestConditionExp();
	}

	public void OnClickEquipTabButton(int index)
	{
		Global.sceneMgr.SwitchScene(SCENE.EquipUpgrade);
	}

	public void OnClickTab_Info()
	{
		SelectTab(TAB.Info, true);
	}

	public void OnClickTab_Skill()
	{
		SelectTab(TAB.Skill, true);
	}

	public void OnClickTab_ISO8()
	{
		SelectTab(TAB.Iso8, true);
	}

	public void OnClickTab_Costume()
	{
		SelectTab(TAB.Costume, true);
	}

	public void OnClickISO8Manage()
	{
		SceneIso8.GoSceneWithTab(SceneIso8.TAB.MANAGE);
	}
	public void OnClickISO8Manage_SetInfo()
	{
		SceneIso8.GoSceneWithTab(SceneIso8.TAB.SET);
	}

	public void OnClickPrevHero()
	{
		StopCoroutine("ShowHero");
		var data = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
		if (data == null)
			return;

		// Stepping is by hero group, so the first hero in myHeroes with this group sets the
		// starting index. A hero id with no data stops here.
		int groupId = data.HeroGroupId;

		var myHeroes = Global.me.myHeroes;

		int cnt = myHeroes.Count;
		for (int i = 0; i < cnt; ++i)
		{
			if (myHeroes[i].HeroGroupId == groupId)
			{
				// Wraps backward; with 5 heroes, index 0 becomes 4.
				if ((i -= 1) < 0)
				{
					i = cnt - 1;
				}

				StartCoroutine("ShowHero", myHeroes[i].HeroId);
				break;
			}
		}
	}

	public void OnClickNextHero()
	{
		StopCoroutine("ShowHero");

		var data = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
		if (data == null)
			return;

		int groupId = data.HeroGroupId;

		var myHeroes = Global.me.myHeroes;

		int cnt = myHeroes.Count;
		for (int i = 0; i < cnt; ++i)
		{
			if (myHeroes[i].HeroGroupId == groupId)
			{
				// Wraps forward; with 5 heroes, index 4 becomes 0.
				if ((i += 1) >= cnt)
				{
					i = 0;
				}

				StartCoroutine("ShowHero", myHeroes[i].HeroId);
				break;
			}
		}
	}

	public void OnClickSkillPreview()
	{
		HeroData heroData = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
		if (heroData != null)
		{
			LevelPlayData.SkillPreview.ReserveInfo(SCENE.heroinfo_intergration, heroData.heroId);
			LevelPlayData.SkillPreview.SetData(heroData);
			SceneLoading.LoadLevel("skillpreview", SCENE.None);
		}
	}

	private IEnumerator ShowHero(int heroId)
	{
		// The id is set before LoadPreviewMyHero so the preview loads the new hero. A null result
		// stops without refreshing.
		LobbyPreviewManager.PreviewHeroId = heroId;
		MyHeroInfo heroInfo = preview.LoadPreviewMyHero();

		if (heroInfo == null)
			yield break;

		try
		{
			// Errors from rebuilding the panels are logged and end the coroutine instead of
			// propagating.
			RefreshInfo();
		}
		catch (System.Exception e)
		{
			Debug.LogError(e.ToString(), LogFilter.SYSTEM);
			yield break;
		}
		yield return null;
	}

	public void OnEvent_ReloadPreviewHero()
	{
		LoadPreviewHero();
	}

	private void LoadPreviewHero()
	{
		preview.LoadPreviewHero(8);
		preview.PlayAnimation(0, "idle");

		// Stays 0 when there is no preview desc or no hero data for it, and that value is passed
		// to SetUniformImage.
		int costumeID = 0;
		LobbyPreviewManager.PreviewDesc desc = preview.GetHeroPreviewDesc(0);
		if (desc != null)
		{
			HeroData previewHeroData = Global.db.GetHeroData(desc.heroId);
			if (previewHeroData != null) 
				costumeID = previewHeroData.costumeId;
		}

		UniformData.SetUniformImage(costumeID, costumeImage);
	}

	void OnHeroAlarmChanged(CustomEvent e)
	{
		statButtonPanel.UpdateAlarmNoti(HeroInfo);
		statPanel.SetData(HeroInfo, true);
	}

	public void OnEnterZoomMode(CustomEvent evt)
	{
		// The preview hero is checked for null before its heroId is read. Only a positive
		// costumeId changes the lobby background.
		if (Global.lobbyPreviewMgr.GetPreviewHero() != null)
		{
			int Id = Global.lobbyPreviewMgr.GetPreviewHero().heroId;
			HeroData hero = Global.db.GetHeroData(Id);
			if (hero != null && hero.costumeId > 0)
				UniformData.SetUniformImageLobbyBg(hero.costumeId);
		}
	}

	public void OnLeaveZoomMode(CustomEvent evt)
	{
		Global.sceneMgr.EnableBackGround(backGroundImgae, string.Empty, true, false);
	}

}
