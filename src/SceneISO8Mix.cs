/*
 * Screen for mixing ISO8 items for the current preview hero. The sell and set tabs switch to the
 * ISO8 scene with that tab as the option rather than showing them here.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;


public class SceneISO8Mix : SceneBase<SceneISO8Mix>
{
    public UICamera cameraResultPopup;

    public List<UIToggle> listToggle = new List<UIToggle>();

    public GameObject mixISO8;
    public GameObject sellISO8;

    public PanelISO8List panelItemList;

    public UITexture textureHero;

    public GameObject newTier;

    private enum TAB
    {
        MIX,
        SELL,
    }

    private TAB curTab = TAB.MIX;

    private void Awake()
    {
        AddScene(SCENE.ISO8Mix);

        if (cameraResultPopup)
        {
            cameraResultPopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the toggles so only the first is on and switches to the mix tab. The hero texture and
    /// new-tier marker come from the preview hero before base.Show runs.
    /// </summary>
    override public void Show(bool isBack, object opt)
    {
        for (int i = 0; i < listToggle.Count; ++i)
        {
            listToggle[i].SetState(i == 0 ? true : false);
        }

        ChangeTab(TAB.MIX);

        MyHeroInfo HeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
        if (HeroInfo != null)
        {
            CommonUtil.SetCharacterTexture(textureHero, HeroInfo.Data);

            if (newTier)
            {
                newTier.SetActive(HeroInfo.IsNewTier);
            }
        }

        base.Show(isBack, opt);
    }

    void OnBack()
    {
        CommonUtil.ResetToggles(this.gameObject);
    }

    public void OnClickTabMix()
    {
        ChangeTab(TAB.MIX);
    }

    public void OnClickTabSell()
    {
        Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8, SceneIso8.TAB.SELL, true);
    }

    public void OnClickTabSet()
    {
        Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8, SceneIso8.TAB.SET, true);
    }

    /// <summary>
    /// A move to SELL puts the item list into sell mode. When curTab is SELL and the new tab is
    /// not, sell mode is cancelled. Only the panel matching the tab stays active.
    /// </summary>
    void ChangeTab(TAB tab)
    {
        if (tab == TAB.SELL)
        {
            panelItemList.OnClickSell();
        }
        else if (curTab == TAB.SELL)
        {
            panelItemList.OnClickSellCancel();
        }

        mixISO8.gameObject.SetActive(tab == TAB.MIX);
        sellISO8.gameObject.SetActive(tab == TAB.SELL);
    }
}
