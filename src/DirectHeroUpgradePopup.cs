/*
 * Asks the player to confirm either receiving a hero's starting form or evolving an owned hero to
 * its next grade, then moves to the hero result scene. Show fills the popup for one of the two
 * modes and stores heroGroupId. The two click handlers read that id again, disable all four
 * buttons, and send a request through Global.packetTransfer with this gameObject as the listener.
 * OnEvolutionOk and OnUseItemOk lead to GotoSceneHeroResult, which hides the stage UI and
 * registers EndDirectHeroUpgrade with Global.executor to restore that UI and close the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectHeroUpgradePopup : PopupBase
{

    public UILabel lbDesc;
    public UILabel lbHeroName;
    public UITexture textureHero;
    public GameObject getHero;
    public GameObject upgradeHero;
    public UILabel lbUpgradePrice;
    public HeroGrade heroGrade;

    public UIButton btnCancel;
    public UIButton btnOk;
    public UIButton btnCancel2;
    public UIButton btnUpgrade;
    public GameObject newTier;

    /// <summary>
    /// Set only by Show and read again by OnClickEvolution, OnClickGetHero and OnUseItemOk, so Show
    /// must run before any of them.
    /// </summary>
    int heroGroupId;

	public enum TYPE{
		GET_HERO,
		EVOLUTION_HERO
	}

	public void ShowGetHero(int heroGroupId, OnDelegate onCloseDelegate){
		Show(TYPE.GET_HERO, heroGroupId, onCloseDelegate);
	}

	public void ShowEvolutionHero(int heroGroupId, OnDelegate onCloseDelegate){
		Show(TYPE.EVOLUTION_HERO, heroGroupId, onCloseDelegate);
	}

    void Show(TYPE popupType, int heroGroupId, OnDelegate onCloseDelegate) {
        // The base popup opens before any validation, so each early return below closes it again.
        Show();

        SetOnCloseDelegate(onCloseDelegate);

        string desc = string.Empty;
        this.heroGroupId = heroGroupId;
        HeroData heroData = null;
        HeroData nextHeroData = null;
        switch (popupType)
        {
            case TYPE.GET_HERO:
                desc = "MSG_DIRECT_HERO_1";
                // A grant needs two things: a hero list entry, which supplies the displayed start
                // grade, and start hero data. If either is missing, the popup closes.
                HeroList.Desc heroListDesc = Global.heroList.GetHeroDesc(heroGroupId, false);
                if (heroListDesc == null)
                {
                    Close();
                    return;
                }
                heroData = Global.db.FindHeroDataByStart(heroGroupId, -1);
                if (heroData == null)
                {
                    Close();
                    return;
                }
                if (heroGrade)
                    heroGrade.SetGrade(heroListDesc.startGrade);
                break;
            case TYPE.EVOLUTION_HERO:
                desc = "MSG_DIRECT_HERO_2";
                MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroGroupId);
                if (myHeroInfo == null)
                {
                    Close();
                    return;
                }
                nextHeroData = myHeroInfo.nextGradeData;
                // Evolution needs a next grade and enough coin. For example, an evolvePrice of 500
                // with 400 Coin closes the popup without showing anything.
                if (nextHeroData == null || nextHeroData.evolvePrice > Global.me.Coin)
                {
                    Close();
                    return;
                }

                heroData = myHeroInfo.Data;
                if (lbUpgradePrice)
                    lbUpgradePrice.text = CommonUtil.GetRequiredCoin(nextHeroData.evolvePrice);
                if (heroGrade)
                    heroGrade.SetGrade(nextHeroData.grade, myHeroInfo.AwakenGrade);
                break;
        }

        if (lbDesc)
            lbDesc.text = Localization.Get(desc);

        if (textureHero)
            CommonUtil.SetCharacterTexture(textureHero, heroData);

        // For both TYPE values heroData is non-null here, because each case returns when it cannot
        // find data.
        if (lbHeroName)
            lbHeroName.text = heroData.Name;

        if (getHero)
            getHero.SetActive(popupType == TYPE.GET_HERO);
        if (upgradeHero)
            upgradeHero.SetActive(popupType == TYPE.EVOLUTION_HERO);

        // Turns the buttons back on after the click handlers disabled them, so a popup that is
        // shown again starts out clickable.
        if (btnCancel)
            btnCancel.isEnabled = true;
        if (btnOk)
            btnOk.isEnabled = true;

        if (btnCancel2)
            btnCancel2.isEnabled = true;
        if (btnUpgrade)
            btnUpgrade.isEnabled = true;

        if (newTier)
            newTier.SetActive(heroData.IsNewTier);
    }

    /// <summary>
    /// [진화.확인]
    /// </summary>
    public void	OnClickEvolution()	{
        // Looks the hero up again instead of keeping it from Show. If the group is no longer
        // owned, the popup closes.
        MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroGroupId);
        if (myHeroInfo == null)
        {
            Close();
            return;
        }

        // Buttons are disabled before the request is sent. They stay disabled until Show runs
        // again.
        if (btnCancel)
            btnCancel.isEnabled = false;
        if (btnOk)
            btnOk.isEnabled = false;

        if (btnCancel2)
            btnCancel2.isEnabled = false;
        if (btnUpgrade)
            btnUpgrade.isEnabled = false;

		// The evolution request identifies the hero's map item by the ISN that the inventory
		// returns for heroMapId.
		long itemIsn	= Global.me.inventory.GetItemISN(myHeroInfo.Data.heroMapId);
		Global.packetTransfer.Evolution(gameObject, itemIsn, myHeroInfo.Data.heroId, myHeroInfo.Data.groupId);
    }

	public void OnEvolutionOk(MyHeroInfo newHeroInfo) {
		// A null result closes the popup without changing scene.
		if (newHeroInfo == null)
        {
			Close();
			return;
		}

		GotoSceneHeroResult(newHeroInfo.HeroId, SceneHeroResult.RESULT.Evolution);
	}

	/// <summary>
	/// [시작영웅 획득 확인]
	/// </summary>
	public void OnClickGetHero() {
        HeroData startHeroData = Global.db.FindHeroDataByStart(heroGroupId, -1);
        if (startHeroData == null)
        {
            Close();
            return;
        }

        if (btnCancel)
            btnCancel.isEnabled = false;
        if (btnOk)
            btnOk.isEnabled = false;

        if (btnCancel2)
            btnCancel2.isEnabled = false;
        if (btnUpgrade)
            btnUpgrade.isEnabled = false;

        // Needs an item matching both the hero map id and the required count. If none is found,
        // only an error is logged and the buttons remain disabled.
        MyItem itemData = Global.me.inventory.GetItem(startHeroData.heroMapId, startHeroData.heroMapCount);
        if (itemData != null)
        {
            Global.packetTransfer.UseItemHeroMap(gameObject, itemData.isn, itemData.itemType, startHeroData.groupId);
        }
        else
        {
            Debug.LogError("[E] GotHero item doesn't exist> itemId:" + startHeroData.heroMapId + " count:" + startHeroData.heroMapCount, LogFilter.SYSTEM);
        }
	}

	public void OnUseItemOk(string result) {
		// The result string is not read. The hero shown is the start hero of the stored group.
		HeroData startHeroData = Global.db.FindHeroDataByStart(heroGroupId, -1);
		if (startHeroData == null)
        {
			Close();
			return;
		}

		GotoSceneHeroResult(startHeroData.heroId, SceneHeroResult.RESULT.GotHero);
	}

    public void GotoSceneHeroResult(int heroId, SceneHeroResult.RESULT result) {
		// Only deactivates the popup here. Close happens later, in EndDirectHeroUpgrade.
		gameObject.SetActive(false); 
		LobbyPreviewManager.PreviewHeroId = heroId;
		Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
		// If the current scene has no SceneHeroResult, nothing further runs, including the
		// executor registration, so the popup stays inactive without being closed.
		Global.sceneMgr.GetCurrentScene(delegate(GameObject scene) {
			SceneHeroResult sceneHeroResult = scene.GetComponent<SceneHeroResult>();
			if (sceneHeroResult) {
				HeroData heroData		= Global.db.GetHeroData(heroId);
				string prefabName	= string.Empty;
				if (heroData != null)
                    prefabName		= heroData.prefabName;
				// The prefab name is empty when no hero data exists. The bundle is loaded before
				// sceneHeroResult.Show and unloaded right after it.
				AssetBundleInfo abi	= Global.assetBundleMgr.LoadMonsterAssetBundle(prefabName);

				sceneHeroResult.Show(result);
				if (abi != null) abi.Unload();

				int layer	= Layer.Character2;
				NGUITools.SetLayer(sceneHeroResult.preview.gameObject, layer);
				// The preview is moved to the Character2 layer, and 1 << layer gives a mask in
				// which the camera renders only that layer.
				sceneHeroResult.preview.mainCamera.cullingMask = 1 << layer;

                VisibleStageUI(false);

                // Ending is deferred until the executor runs its DIRECT_HEROUPGRADE entries.
                Global.executor.Register(delegate() {
                    EndDirectHeroUpgrade();
                    return;
                }, EXECUTOR_TIME.DIRECT_HEROUPGRADE);
			}
		});
	}

    /// <summary>
    /// Filled when the stage UI is hidden, so that the same panels are shown again when it is
    /// restored.
    /// </summary>
    List<UIPanel> activeStagePanelList;
    void VisibleStageUI(bool visible)
    {
        if (LevelUIManager.Instance == null)
            return;

        // Only hiding takes a new snapshot; showing reuses the last one. GetComponentsInChildren
        // without includeInactive skips inactive objects, so panels that were already hidden are
        // not captured and are not turned on later.
        if (visible == false)
        {
            activeStagePanelList = new List<UIPanel>();
            UIPanel[] panels = LevelUIManager.Instance.frontPanelRoot.GetComponentsInChildren<UIPanel>();
            if (panels != null)
            {
                for (int i=0; i<panels.Length; i++)
                    activeStagePanelList.Add(panels[i]);
            }
        }

        if (activeStagePanelList != null)
        {
            for (int i = 0; i < activeStagePanelList.Count; i++)
            {
                activeStagePanelList[i].gameObject.SetActive(visible);
            }
        }

        if (LevelManager.Instance)
        {
            // The stage's audio listener is switched together with the panels.
            AudioListener listener = LevelManager.Instance.UnitGroup.GetComponentInChildren<AudioListener>();
            if (listener)
            {
                listener.enabled = visible;
            }
        }
    }

    void EndDirectHeroUpgrade()
    {
        // Clears the background, restores the stage UI, runs the STAGE_CLEAR executor entries,
        // then closes the popup.
        Global.sceneMgr.EnableBackGround(SCENE_BG.None, "");
        VisibleStageUI(true);
        Global.executor.Exec(EXECUTOR_TIME.STAGE_CLEAR);

        Close();
    }

}
