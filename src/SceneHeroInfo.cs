/*
 * Shows one owned hero's 3D preview with stat, button and skill panels, and steps back and forth
 * through the owned hero list. Show settles LobbyPreviewManager.PreviewHeroId on an owned hero and
 * starts the ShowHero coroutine. ShowHero loads that hero and re-applies the current panel through
 * ShowPanel. Prev/next clicks stop any running ShowHero by name before starting a new one, and
 * Hide stops it too. Zoom-mode and alarm changes arrive as events registered in Awake, and every
 * handler reads the shared PreviewHeroId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneHeroInfo : SceneBase<SceneHeroInfo>
{
	public LobbyCharacterView preview;
	public HeroInfoStatPanel statPanel;
	public HeroInfoButtonPanel buttonPanel;
	public HeroInfoEvolutionPanel evolutionPanel;
	public HeroInfoAwakeningPanel awakeningPanel;
	public HeroInfoSkill skillPanel;
	public HeroInfoPanelChange panelChange;
	public UICamera frontUICamera;
	
	/// <summary>
	/// Reset to None on each Show. ShowPanel reads the old value before overwriting it, to choose
	/// the panelChange transition.
	/// </summary>
	private HEROINFO_PANEL curPanel;
	/// <summary>
	/// Found among the children in Start and may be null, in which case EnableDragRotationModel
	/// only toggles the preview.
	/// </summary>
	private DragRotateModel dragRotateModel;

	public void ShowPanel(HEROINFO_PANEL panel)
	{
		// The front UI camera stays on only for the Info and None panels.
		EnableFrontUICamera (panel == HEROINFO_PANEL.Info || HEROINFO_PANEL.None == panel);

		MyHeroInfo heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		preview.PlayAnimation(0, "idle");
		skillPanel.Show(heroInfo, panel == HEROINFO_PANEL.Skill);
		buttonPanel.UpdateAlarmNoti(heroInfo);
		statPanel.SetData(heroInfo, true);

        // This compares against the previous curPanel, so it must run before the assignment below.
        // None, or Skill to Info, runs Run(false); entering Skill runs Run(true); other changes,
        // such as Info to Info, run neither.
        if (panel == HEROINFO_PANEL.None || (curPanel == HEROINFO_PANEL.Skill && panel == HEROINFO_PANEL.Info))
        {
			panelChange.Run(this, false);
        }
        else if (panel == HEROINFO_PANEL.Skill)
        {
            panelChange.Run(this, true);
        }

		curPanel = panel;

		// Info and None enable the model with zoom, Skill enables it without zoom, and any other
		// panel hides both the model and the preview.
		if (panel == HEROINFO_PANEL.None || panel == HEROINFO_PANEL.Info)
			EnableDragRotationModel(true, true);
		else if (panel == HEROINFO_PANEL.Skill)
			EnableDragRotationModel(true, false);
		else
			EnableDragRotationModel(false, false);
	}

    public void OnClickGuide()
    {
        Global.sceneMgr.SwitchScene(SCENE.GrowingGuideMenu);
    }

	public void OnClickZoomMode()
	{
		if (Global.sceneMgr.IsHeroInfoZoomMode())
			Global.sceneMgr.DispatchEvent_LeaveZoomMode();
		else
			Global.sceneMgr.DispatchEvent_EnterZoomMode();
	}

	public void OnClickPrevHero()
    {

        // Stopping by string name only affects coroutines started by name, which is why every
        // StartCoroutine here also passes "ShowHero" as a string.
        StopCoroutine("ShowHero");

        var myHeroes = Global.me.myHeroes;
        int heroId = LobbyPreviewManager.PreviewHeroId;
        int cnt = myHeroes.Count;
        // Finds the current hero's index and steps back one with wraparound; with 5 heroes, index
        // 0 goes to 4. If the current id is not in myHeroes, nothing is started.
        for (int i = 0; i < cnt; ++i)
        {
            if (myHeroes[i].HeroId == heroId)
            {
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

        var myHeroes = Global.me.myHeroes;
        int heroId = LobbyPreviewManager.PreviewHeroId;
        int cnt = myHeroes.Count;
        for (int i = 0; i < cnt; ++i)
        {
            if (myHeroes[i].HeroId == heroId)
            {
                // The pre-increment steps forward with wraparound; with 5 heroes, index 4 goes to
                // 0.
                if (++i >= cnt)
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
            LevelPlayData.SkillPreview.ReserveInfo(SCENE.None);
            LevelPlayData.SkillPreview.SetData(heroData);
            SceneLoading.LoadLevel("skillpreview", SCENE.None);
        }
    }

	public void EnableDragRotationModel(bool enable, bool featureZoomMode)
	{
		if (dragRotateModel != null)
		{
			dragRotateModel.gameObject.SetActive(enable);
			dragRotateModel.featureZoomMode = featureZoomMode;
		}

		// The preview is toggled even when no DragRotateModel was found.
		preview.gameObject.SetActive(enable);
	}
	
	public void EnableFrontUICamera(bool enable)
	{
		NGUITools.SetActive(frontUICamera.gameObject, enable);
	}

	private void Awake()
	{
		AddScene(SCENE.heroinfo_intergration);
		// Handlers are given by method name, so these strings must stay in step with the method
		// names below.
		Global.Event.addEventListener(CUSTOM_EVENT.HEROALARAM_CHANGED, this.gameObject, "OnHeroAlarmChanged", 9999999);
		Global.Event.addEventListener( CUSTOM_EVENT.ENTER_HEROINFO_ZOOM_MODE, this.gameObject, "OnEnterZoomMode", 9999999 );
		Global.Event.addEventListener( CUSTOM_EVENT.LEAVE_HEROINFO_ZOOM_MODE, this.gameObject, "OnLeaveZoomMode", 9999999 );
	}


	private void Start()
	{
		dragRotateModel = this.gameObject.GetComponentInChildren<DragRotateModel>();
	}
	
	private IEnumerator ShowHero(int heroId)
	{
		LobbyPreviewManager.PreviewHeroId = heroId;
		// LoadPreviewMyHero runs after PreviewHeroId is set just above. A null result ends the
		// coroutine without touching the panels.
		MyHeroInfo heroInfo = preview.LoadPreviewMyHero();
		
		if (heroInfo == null)
			yield break;

		// An exception from the refresh is logged and ends the coroutine instead of propagating.
		try
		{
			preview.PlayAnimation(0, "idle");
			buttonPanel.SetData(heroInfo);
			ShowPanel(curPanel);
		}
		catch (System.Exception e)
		{
			Debug.LogError(e.ToString(), LogFilter.SYSTEM);
			yield break;
		}

		yield return null;
	}

    public void OnClickShowSynastry()
    {
        Global.synastry.Show();   
    }

    public void OnClickTeamSetBuff()
    {
        HeroData heroData = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
        if (heroData != null)
        {
            TeamSetBuffPopup popup =  Global.GetPrefab<TeamSetBuffPopup>();
            popup.Show(TeamSetBuffPopup.TAB.CLASSIFIED_TEAM, heroData.groupId);
        }
    }

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		// Starting from None makes the first ShowPanel run panelChange.Run(false) and enable
		// zoom-capable rotation.
		curPanel = HEROINFO_PANEL.None;

		// Fallback order for an unowned id is the hero in deck slot 0, then the first owned hero.
		if (Global.me.GetHero(LobbyPreviewManager.PreviewHeroId) == null)
		{
			LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHeroId(0);

			if ( Global.me.GetHero(LobbyPreviewManager.PreviewHeroId) == null )
			{
				LobbyPreviewManager.PreviewHeroId = Global.me.GetHeroAt(0).HeroId;
			}
		}

		StartCoroutine("ShowHero", LobbyPreviewManager.PreviewHeroId);

		//튜토리얼용
		Global.Tutorial.Show( SCENE.heroinfo_intergration, null );
	}

	private void Refresh(bool playBestConditionExp)
	{
		ShowPanel(curPanel);

		if (playBestConditionExp)
			statPanel.PlayBestConditionExp();
	}

	public override void Hide(bool isBack)
	{
		StopCoroutine("ShowHero");
		base.Hide(isBack);
	}

	public override bool OnPrevSceneClick()
	{
        // Back from Info or None returns false. From any other panel it shows Info and returns
        // true.
        if (curPanel == HEROINFO_PANEL.Info || curPanel == HEROINFO_PANEL.None)
            return false;
		
		ShowPanel(HEROINFO_PANEL.Info);
		return true;
	}

	void OnHeroAlarmChanged(CustomEvent e)
	{
        // Takes the hero info from preview.LoadPreviewMyHero, the same way ShowHero does.
        var heroInfo = preview.LoadPreviewMyHero();
		buttonPanel.UpdateAlarmNoti(heroInfo);
        statPanel.SetData(heroInfo, true);
	}

	public void OnEnterZoomMode(CustomEvent evt)
	{
		HeroData hero = Global.db.GetHeroData( LobbyPreviewManager.PreviewHeroId );
		// Only a hero with a positive costumeId changes the lobby background.
		if( hero != null && hero.costumeId > 0 )
			UniformData.SetUniformImageLobbyBg( hero.costumeId );
	}

	public void OnLeaveZoomMode(CustomEvent evt)
	{
		Global.sceneMgr.EnableBackGround( backGroundImgae, string.Empty, true, false );
	}
}
