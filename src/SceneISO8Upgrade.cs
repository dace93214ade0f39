/*
 * Screen for upgrading ISO8 items for the current preview hero, in a default or awaken mode picked
 * by the show option. The sell and set tabs switch to the ISO8 scene with that tab as the option.
 * Awake finds the sell list among the sell panel's children, and ChangeTab puts that list into or
 * out of sell mode.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;


public class SceneISO8Upgrade : SceneBase<SceneISO8Upgrade>
{
    public List<UIToggle> listToggle = new List<UIToggle>();

    public GameObject upgradeISO8;
    public GameObject sellISO8;

    public ISO8UpgradeResultPopup popupResult;

    public UITexture textureHero;

    public GameObject defaultTarget;
    public GameObject awakenTarget;

    public GameObject newTier;

    public GameObject autoSelectButton;

    /// <summary>
    /// First PanelISO8List under the sell panel, found in Awake including inactive children.
    /// </summary>
    private PanelISO8List panelSellItemList;


    private enum TAB
    {
        UPGRADE,
        SELL,
    }

    private TAB curTab = TAB.UPGRADE;

    /// <summary>
    /// Keeps its last value when Show is called with a null option.
    /// </summary>
    private ISO8UpgradeType type = ISO8UpgradeType.DEFAULT;


    private void Awake()
    {
        AddScene(SCENE.ISO8Upgrade);

        // The true argument also searches inactive children, so the list is found while the sell
        // panel is hidden.
        PanelISO8List[] sellItemListArray = this.sellISO8.GetComponentsInChildren<PanelISO8List>(true);
        if (sellItemListArray.Length > 0)
        {
            panelSellItemList = sellItemListArray[0];
        }
    }

    /// <summary>
    /// The result popup starts hidden every time the scene is enabled.
    /// </summary>
    private void OnEnable()
    {
        popupResult.gameObject.SetActive(false);
    }

    override public void Show(bool isBack, object opt)
    {
        for (int i = 0; i < listToggle.Count; ++i)
        {
            listToggle[i].SetState(i == 0 ? true : false);
        }

        ChangeTab(TAB.UPGRADE);

        MyHeroInfo HeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
        if (HeroInfo != null)
        {
            CommonUtil.SetCharacterTexture(textureHero, HeroInfo.Data);

            if (newTier)
            {
                newTier.SetActive(HeroInfo.IsNewTier);
            }
        }

        // 초월 상태등에 따라서 결정.
        if (opt != null)
        {
            // opt must be a boxed int; unboxing any other type throws InvalidCastException.
            this.type = (ISO8UpgradeType)(int)opt;
        }

        // The awaken mode swaps the target view and hides the auto-select button.
        defaultTarget.SetActive(type == ISO8UpgradeType.DEFAULT);
        awakenTarget.SetActive(type == ISO8UpgradeType.AWAKEN);

        autoSelectButton.SetActive(type == ISO8UpgradeType.DEFAULT);

        base.Show(isBack,opt);
    }

	/// <summary>
	/// Adds the mode name to the scene name only in awaken mode; the default mode adds nothing.
	/// </summary>
	override public string GetSceneNameAppend()
	{
		if(type == ISO8UpgradeType.AWAKEN)
			return type.ToString ();
		else
		{
			return null;
		}
	}


    void OnBack()
    {
        CommonUtil.ResetToggles(this.gameObject);
    }

    public void OnClickTab1()
    {
        ChangeTab(TAB.UPGRADE);
    }

    public void OnClickTab2()
    {
        Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8, SceneIso8.TAB.SELL, true);
    }

    public void OnClickTab3()
    {
        Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8, SceneIso8.TAB.SET, true);
    }

    /// <summary>
    /// A move to SELL turns on sell mode; a move away from SELL cancels it. curTab is recorded last
    /// so the next call can tell whether the list was selling.
    /// </summary>
    void ChangeTab(TAB tab)
    {
        if (tab == TAB.SELL)
        {
            panelSellItemList.OnClickSell();
        }
        else if (curTab == TAB.SELL)
        {
            panelSellItemList.OnClickSellCancel();
        }

        upgradeISO8.gameObject.SetActive(tab == TAB.UPGRADE);
        sellISO8.gameObject.SetActive(tab == TAB.SELL);

        curTab = tab;
    }
}
