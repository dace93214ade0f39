/*
 * Shows where an item can be obtained. Show fills the header from the item table, then shows
 * either a localized obtain text or the item's gather stages, split into Normal, daily and special
 * tabs that feed a reusable scroll view. InitTabLabel counts the stages of each type, labels the
 * tabs and picks the first non-empty one. The tab handlers then call ShowData, which rebuilds the
 * list only when the stage type changes. A button group chosen from the item and its hero data
 * offers follow-up actions, and clicking a stage row routes to the stage ready scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class ItemGatherInfoPopup : PopupBase
{
    public UIReuseScrollView scrollView;

    public InvenSlot invenSlot;
    public UILabel itemName;
    public UILabel itemCount;
    public UILabel obtainText;

    public UIToggle tab1;
    public UIToggle tab2;
    public UIToggle tab3;
    public UIToggle tab4;

    public GameObject btnHeroBook;
    public UILabel itemDesc;

    public GameObject[] buttonGroups;
    private ItemGatherData itemGatherData;
    private HeroData heroData;
    private STAGE_TYPE currentStageType;
    private bool isHeroMap;
    private int itemID;

    /// <summary>
    /// Returns true when the item has an obtain text id. Otherwise it returns true only if at least
    /// one gather stage with stage data is Normal, daily or special. An unknown item or missing
    /// gather data gives false; for example, a list holding one Raid stage and one stage with null
    /// data also gives false.
    /// </summary>
    public static bool HaveInfo(int itemId)
    {
        ItemData itemData = Global.db.GetItemData(itemId);
        if (itemData == null) return false;
        if (itemData.obtainText != 0) return true;

        ItemGatherData itemGatherData = Global.db.GetItemGatherData(itemId);
        if (itemGatherData == null) return false;

        int countNormal = 0;
        int countDaily = 0;
        int countSpecial = 0;

        for (int i = 0, cnt = itemGatherData.stageList.Count; i < cnt; ++i)
        {
            ItemGatherData.Stage stage = itemGatherData.stageList[i];
            if (stage.Data != null)
            {
                if (stage.Data.stageType == STAGE_TYPE.Normal)
                {
                    countNormal++;
                }
                else if (stage.Data.stageType == STAGE_TYPE.DailyMission)
                {
                    countDaily++;
                }
                else if (stage.Data.stageType == STAGE_TYPE.SpecialMission)
                {
                    countSpecial++;
                }
            }
        }

        return (countNormal + countDaily + countSpecial) > 0;
    }

    public void Show(int itemId)
    {
        base.Show();
        itemID = itemId;
        scrollView.RemoveAll();
        scrollView.ResetPosition();
        // Reset to None so that the tab InitTabLabel selects always rebuilds the list, even when
        // it is the same type as last time.
        currentStageType = STAGE_TYPE.None;

        ItemData itemData = Global.db.GetItemData(itemId);
        if (itemData != null)
        {
            isHeroMap = itemData.IsHeroMap();

            if (invenSlot != null)
            {
                invenSlot.SetData(itemId, itemData.itemType);
            }

            itemName.text = itemData.Name;
            itemCount.text = ComposeItemCountText(itemId, itemData.IsHeroMap());
            itemDesc.gameObject.SetActive(true);

            itemDesc.text = itemData.Desc;

            // Gather stages are loaded only when there is no obtain text. While the obtain text is
            // shown, the tab handlers and CountStage return early, so every tab shows its bare
            // label.
            if (itemData.obtainText == 0)
            {
                obtainText.gameObject.SetActive(false);
                itemGatherData = Global.db.GetItemGatherData(itemId);
            }
            else
            {
                obtainText.gameObject.SetActive(true);
                obtainText.text = Localization.Get("OBTAIN_TEXT_" + itemData.obtainText);
            }

            if (itemData.IsHeroMap())
            {
                if (btnHeroBook != null)
                    btnHeroBook.SetActive(true);

                // heroData drives both the button group chosen below and the navigation in
                // OnClickHeroBook; it is null for any item that is not a hero map.
                this.heroData = Global.db.GetHeroDataByHeroMapId(itemData.itemID);
            }
            else
            {
                if (btnHeroBook != null)
                    btnHeroBook.SetActive(false);

                this.heroData = null;
            }

            ButtonGroupType buttonGroupType = GetButtonType(itemData, heroData);
            EnableButton(buttonGroupType);
        }
        else
        {
            // Unknown item: the description is hidden and the generic button group is shown.
            itemDesc.gameObject.SetActive(false);
            EnableButton(ButtonGroupType.Generic);
        }

        // Runs last because CountStage reads itemGatherData and the obtain text's active state,
        // both set above.
        InitTabLabel();
    }

    public void OnClickTab1()
    {
        if (obtainText.gameObject.activeSelf)
            return;

        // Acts only when tab1 is on, so a call made while the toggle is switching off loads
        // nothing.
        if (tab1.value == true)
        {
            ShowData(STAGE_TYPE.Normal);
        }
    }

    public void OnClickTab2()
    {
    }

    public void OnClickTab3()
    {
        if (obtainText.gameObject.activeSelf)
            return;

        if (tab3.value == true)
        {
            ShowData(STAGE_TYPE.DailyMission);
        }
    }

    public void OnClickTab4()
    {
        if (obtainText.gameObject.activeSelf)
            return;

        if (tab4.value == true)
        {
            ShowData(STAGE_TYPE.SpecialMission);
        }
    }

    public void OnClickHeroBook()
    {
        Hide();

        if (heroData != null)
        {
            LobbyPreviewManager.PreviewHeroId = heroData.heroId;
            Global.sceneMgr.SwitchScene(SCENE.BookHeroInfo, false);
        }
    }

    /// <summary>
    /// A daily mission whose chapter is not open today only shows a message and leaves the popup
    /// open. Otherwise the stage index is stored, and either the open stage ready scene refreshes
    /// its UI or the scene switches to it; then the popup hides.
    /// </summary>
    public void OnClickItemGatherInfo(int stageId)
    {
        var stageData = Global.db.GetStageData(stageId);
        if (stageData == null)
            return;

        switch (stageData.stageType)
        {
            case STAGE_TYPE.DailyMission:
                if (!Global.me.stagePlayInfo.IsTodayOpened(stageData.chapter))
                {
                    // The chapter picks the day key; for example, chapter 3 gives DAY_3, which
                    // fills the placeholder of SYS_NOTDAY_STAGE.
                    var localizeReplaceStr = Localization.Get(string.Format("DAY_{0}", stageData.chapter));
                    var popupMessage = string.Format(Localization.Get("SYS_NOTDAY_STAGE"), localizeReplaceStr);
                    Global.popup.ShowOk(popupMessage);
                    return;
                }
                break;
        }

        LevelPlayData.StageIndex = stageId;

        if (Global.sceneMgr.CurScene == SCENE.StageReady)
        {
            var scene = Global.sceneMgr.GetCurrentScene().GetComponent<SceneStageReady>();
            if (scene)
                scene.UpdateUI();
        }
        else
        {
            Global.sceneMgr.SwitchScene(SCENE.StageReady, false);
        }

        Hide();
    }

    public void OnClickMoveToShop()
    {
        Global.sceneMgr.MoveShop(SHOP_CATEGORY.GACHA, REWARD_TYPE.GACHA);
        Hide();
    }

    public void OnClickMoveRaid()
    {
        Hide();
        Global.sceneMgr.SwitchSceneWithOption(SCENE.StageList, STAGE_TYPE.Raid);
    }

    public void OnClickMixMaterial()
    {
        Hide();
        NewTierMaterialMixPopup.Show(itemID);
    }

    private void ShowData(STAGE_TYPE stageType)
    {
        // Asking again for the current type returns at once. The type is recorded even when there
        // is no gather data, so later calls for that type also return early.
        if (stageType == currentStageType)
            return;

        currentStageType = stageType;

        if (itemGatherData == null || itemGatherData.stageList == null)
            return;

        List<ItemGatherData.Stage> stageList = new List<ItemGatherData.Stage>();
        for (int i = 0, cnt = itemGatherData.stageList.Count; i < cnt; ++i)
        {
            ItemGatherData.Stage stage = itemGatherData.stageList[i];
            if (stage.Data != null && stage.Data.stageType == stageType)
            {
                stageList.Add(stage);
            }
        }

        scrollView.RemoveAll();
        // Rows are bound by index as the scroll view requests them. Each row gets this popup's
        // GameObject and the hero map flag.
        scrollView.Init(stageList.Count, (item, index) =>
        {
            var script = item.GetContent<ItemGatherInfoItem>();
            if (script != null)
            {
                if (index < stageList.Count)
                {
                    script.SetData(stageList[index], gameObject, this.isHeroMap);
                }
            }
        });
    }

    /// <summary>
    /// Tab 2 gets no label. Selection prefers Normal, then daily, then special, and falls back to
    /// tab 1 when every count is zero; for example, counts 0, 2 and 5 select tab 3.
    /// </summary>
    private void InitTabLabel()
    {
        int normalCount = CountStage(STAGE_TYPE.Normal);
        int dailyCount = CountStage(STAGE_TYPE.DailyMission);
        int specialCount = CountStage(STAGE_TYPE.SpecialMission);

        SetTabLabel(tab1, Localization.Get("BTN_MISSION_NORMAL"), normalCount);
        SetTabLabel(tab3, Localization.Get("BTN_MISSION_DAILY"), dailyCount);
        SetTabLabel(tab4, Localization.Get("LIBRARY_TAB_2"), specialCount);


        if (normalCount > 0)
        {
            SelectTab(1);
            return;
        }

        if (dailyCount > 0)
        {
            SelectTab(3);
            return;
        }

        if (specialCount > 0)
        {
            SelectTab(4);
            return;
        }

        SelectTab(1);
    }

    /// <summary>
    /// Setting a toggle that is already on changes nothing, so its handler is called directly
    /// instead. Any number other than 1, 2 or 3 selects tab 4.
    /// </summary>
    private void SelectTab(int n)
    {
        switch (n)
        {
            case 1:
                if (tab1.value == true)
                    OnClickTab1();
                else
                    tab1.value = true;
                return;

            case 2:
                if (tab2.value == true)
                    OnClickTab2();
                else
                    tab2.value = true;
                return;

            case 3:
                if (tab3.value == true)
                    OnClickTab3();
                else
                    tab3.value = true;
                return;

            default:
                if (tab4.value == true)
                    OnClickTab4();
                else
                    tab4.value = true;
                return;
        }
    }

    /// <summary>
    /// The count is appended only when positive, as in "label (2)". Every UILabel under the toggle,
    /// inactive ones included, gets the same text.
    /// </summary>
    private void SetTabLabel(UIToggle toggle, string text, int count = 0)
    {
        if (count > 0)
        {
            text += string.Format(" ({0})", count);
        }

        var labels = toggle.gameObject.GetComponentsInChildren<UILabel>(true);
        for (int i = 0, cnt = labels.Length; i < cnt; ++i)
        {
            UILabel label = labels[i];
            label.text = text;
        }
    }

    private int CountStage(STAGE_TYPE stageType)
    {
        if (itemGatherData == null || itemGatherData.stageList == null || obtainText.gameObject.activeSelf)
            return 0;

        int count = 0;
        for (int i = 0, cnt = itemGatherData.stageList.Count; i < cnt; ++i)
        {
            ItemGatherData.Stage stage = itemGatherData.stageList[i];
            if (stage.Data != null && stage.Data.stageType == stageType)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Walks the keys of the hero list, looks each one up with FindHeroDataByStart and returns the
    /// first whose heroMapId matches, or null when none does.
    /// </summary>
    private HeroData FindHeroDataWithHeroMapId(int heroMapId)
    {
        var enumerator = Global.heroList.table.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int heroId = enumerator.Current.Key;

            HeroData heroData = Global.db.FindHeroDataByStart(heroId);
            if (heroData != null && heroData.heroMapId == heroMapId)
                return heroData;
        }

        return null;
    }

    /// <summary>
    /// For a hero map whose hero group the player does not own, LB_HEROMAP_TOTAL gets "owned /
    /// required", such as "30 / 50". For an owned hero below the group's max grade, the result is
    /// the raw pair for the next grade's map item. Every other case, including a max-grade hero,
    /// formats LB_HEROMAP_TOTAL with the plain owned count.
    /// </summary>
    private String ComposeItemCountText(int itemId, bool isHeroMap)
    {
        int count = Global.me.inventory.GetItemCount(itemId);

        if (isHeroMap)
        {
            HeroData targetHero = FindHeroDataWithHeroMapId(itemId);
            if (targetHero != null)
            {
                MyHeroInfo myCurrentHero = Global.me.GetHeroByGroupId(targetHero.groupId);

                if (myCurrentHero == null)
                {
                    return String.Format(Localization.Get("LB_HEROMAP_TOTAL"), String.Format("{0} / {1}", count, targetHero.heroMapCount));
                }
                else if (myCurrentHero.Grade < Global.db.GetHeroMaxGradeFromGroupId(targetHero.groupId))
                {
                    HeroData nextData = Global.db.FindHeroData(myCurrentHero.HeroGroupId, myCurrentHero.Grade + 1, 0, myCurrentHero.TierGrade);
                    if (nextData != null)
                        return String.Format("{0} / {1}", Global.me.inventory.GetItemCount(nextData.heroMapId), nextData.heroMapCount);
                }
            }
        }

        return String.Format(Localization.Get("LB_HEROMAP_TOTAL"), count);
    }

    /// <summary>
    /// Shows exactly one group: the enum value is the index into buttonGroups, so the array must
    /// follow the enum order. A value beyond the array hides every group.
    /// </summary>
    void EnableButton(ButtonGroupType type)
    {
        int targetBtnIdx = (int)type;

        for (int i = 0; i < buttonGroups.Length; ++i)
        {
            buttonGroups[i].SetActive(targetBtnIdx == i);
        }
    }

    ButtonGroupType GetButtonType(ItemData itemData, HeroData heroData)
    {
        if (itemData == null)
            return ButtonGroupType.Generic;

        if (heroData == null)
        {
            // 이 아이템이 화신재료인지 확인하여 체크한다
            if (itemData.itemType == ITEM_TYPE.NewTierEvolutionMaterial)
            {
                if (Global.db.GetRankupComposeDataWithItemID(itemData.itemID) != null)
                {
                    return ButtonGroupType.NewTierEvolutionMaterial;
                }
            }

            return ButtonGroupType.Generic;
        }

        // 1 and 2 are HeroMap and NewTierHeroMap in the enum below.
        return (ButtonGroupType)(heroData.IsNewTier ? 2 : 1);
    }

    enum ButtonGroupType
    {
        Generic,
        HeroMap,
        NewTierHeroMap,
        NewTierEvolutionMaterial,
    }
}
