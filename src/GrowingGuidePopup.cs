/*
 * A guide popup with three panels, of which SetActivePanel keeps exactly one active. The panel in
 * view decides the move button's label and where it leads: the add-hero panel leads to the shop's
 * gacha category, and the others lead to hero management. Moving closes the popup, reports a stage
 * failure through the level result panel and sets the exit scene. The "don't show" checkbox
 * appears only when the popup opened on its own, and its state is saved on close.
 */
using UnityEngine;

public class GrowingGuidePopup : PopupBase
{
    public GameObject upgradeEquipmentPanel;
    public GameObject addHeroPanel;
    public GameObject iso8Panel;
    public UILabel moveButtonLabel;
    public GameObject dontShowCheckImage;
    public GameObject dontShowWidget;

    public void Show(bool byClick)
    {
        base.Show();

        // The checkbox is offered only when the popup was not opened by a click. The popup always
        // starts on the upgrade-equipment panel.
        dontShowWidget.SetActive(!byClick);

        OnClickUpgradeEquipment();
    }

    public void OnClickUpgradeEquipment()
    {
        SetActivePanel(upgradeEquipmentPanel);
        moveButtonLabel.text = Localization.Get("BTN_MOVE_HERO");
    }

    public void OnClickAddHero()
    {
        SetActivePanel(addHeroPanel);
        moveButtonLabel.text = Localization.Get("BTN_MOVE_SHOP");
    }

    public void OnClickIso8()
    {
        SetActivePanel(iso8Panel);
        moveButtonLabel.text = Localization.Get("BTN_MOVE_HERO");
    }

    public void OnClickDontShow()
    {
        dontShowCheckImage.SetActive(!dontShowCheckImage.activeSelf);
    }

    public void OnClickMove()
    {
        if (addHeroPanel.activeSelf)
        {
            Global.popup.ShowOkCancel(Localization.Get("GUIDE_MOVE_02"), MoveToShop);
        }
        else
        {
            Global.popup.ShowOkCancel(Localization.Get("GUIDE_MOVE_01"), MoveToHeroManage);
        }
    }

    public override void Close()
    {
        // The preference is stored only while the checkbox is shown, so a popup opened by a click
        // never changes it.
        if (dontShowWidget != null && dontShowWidget.activeSelf && dontShowCheckImage != null)
        {
            ConfigUI.DontShowGrowingGuide = dontShowCheckImage.activeSelf;
        }

        base.Close();
    }

    void SetActivePanel(GameObject panel)
    {
        upgradeEquipmentPanel.SetActive(upgradeEquipmentPanel == panel);
        addHeroPanel.SetActive(addHeroPanel == panel);
        iso8Panel.SetActive(iso8Panel == panel);
    }

    public void MoveToShop()
    {
        Close();

        LevelUIManager.Instance.ResultPanel.SendFinishStageFail();
        LevelUIManager.Instance.exitScene = SCENE.Shop;
        // Sets the shop argument so that the shop opens on the gacha category when the exit scene
        // loads.
        ShopViewController.Arg.category = SHOP_CATEGORY.GACHA;
    }

    public void MoveToHeroManage()
    {
        Close();

        LevelUIManager.Instance.ResultPanel.SendFinishStageFail();
        LevelUIManager.Instance.exitScene = SCENE.HeroManage;
    }
}
