/*
 * Shows a confirmation popup before a hero upgrade item is used, with the current hero card next
 * to a preview of the result. Show sorts the selected item into one of three kinds: evolution,
 * awakening or tier evolution. For that kind it fills nextHeroData, the preview level and grade,
 * and the "before" value that the result step forwards later. OnClickRankup sends the matching
 * packet request with this popup's gameObject. The OnUse...Ok methods switch to the HeroResult
 * scene and send it a message carrying prevData or prevHeroInfo. OnClickCancel opens a hero item
 * selection popup, whose callbacks either show this popup again for another item or return to the
 * matching hero panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroRankupConfirmPopup : PopupBase
{
    public HeroCard curHeroCard;
    public HeroCard nextHeroCard;
    public UILabel labelDesc;
    public UILabel labelRankup;

    private MyHeroInfo myHeroInfo;
    private HeroData nextHeroData;
    private MyItem selectedItem;
    private List<MyItem> rankupItems;

    /// <summary>
    /// Set in Show only for tier evolution items, and forwarded whole by OnUseTierEvoluteHeroOk
    /// instead of prevData.
    /// </summary>
    private MyHeroInfo prevHeroInfo;    // for tierevolution

    /// <summary>
    /// Holds the hero id before an evolution, or the awaken grade before an awakening, depending on
    /// the item kind. It stays -1 until Show sets it, and tier items leave whatever value an
    /// earlier call stored.
    /// </summary>
    private int prevData = -1;

    public void Show(MyHeroInfo heroInfo, MyItem selectedItem, List<MyItem> rankupItems)
    {
        // With no item, Show returns before the popup is shown or any field is assigned.
        if (selectedItem == null)
        {
            Debug.LogError("invalid condition : selectedItem is null", LogFilter.SYSTEM);
            return;
        }

        this.Show();

        myHeroInfo = heroInfo;
        this.selectedItem = selectedItem;
        this.rankupItems = rankupItems;
        // Cleared so that an unhandled item type gives the next card null data rather than a
        // preview left over from an earlier call on this instance.
        nextHeroData = null;

        var grade = 0;
        var level = 0;

        if (selectedItem != null)
        {
            if (selectedItem.itemType == ITEM_TYPE.ConsumableEvoluteHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryEvoluteHero)
            {
                // Evolution previews the same group at the grade held in the item's useValue,
                // keeping costume and tier. The card keeps the current level and awaken grade.
                nextHeroData = Global.db.FindHeroData(myHeroInfo.HeroGroupId, selectedItem.Data.useValue, myHeroInfo.Data.costumeId, myHeroInfo.TierGrade);
                grade = myHeroInfo.AwakenGrade;
                level = myHeroInfo.Level;
                prevData = myHeroInfo.HeroId;

                labelDesc.text = Localization.Get("POPUP_RANKUP_USE_INFO");
                labelRankup.text = Localization.Get("BTN_RANKUP_USE_ITEM_2");
            }
            else if (selectedItem.itemType == ITEM_TYPE.ConsumableAwakeHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryAwakeHero)
            {
                // Awakening keeps the hero data and level and previews the item's useValue as the
                // new awaken grade.
                nextHeroData = myHeroInfo.Data;
                grade = selectedItem.Data.useValue;
                level = myHeroInfo.Level;
                prevData = myHeroInfo.AwakenGrade;

                labelDesc.text = Localization.Get("POPUP_MASTERYUP_USE_INFO");
                labelRankup.text = Localization.Get("BTN_MASTERYUP_USE_ITEM_2");
            }
            else if (selectedItem.itemType == ITEM_TYPE.ConsumableTierEvoluteHero ||
                     selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryTierEvoluteHero)
            {
                // Tier evolution previews the group's highest grade at tier two and at the hero's
                // maximum level, whatever the current grade is.
                int maxGrade = Global.db.GetHeroMaxGradeFromGroupId(myHeroInfo.HeroGroupId);
                nextHeroData = Global.db.FindHeroData(myHeroInfo.HeroGroupId, maxGrade, myHeroInfo.Data.costumeId, TIER.TWO);
                grade = maxGrade;
                level = myHeroInfo.LevelMax;

                // Copied now, so the result scene can compare against the hero as it was when the
                // player confirmed.
                prevHeroInfo = myHeroInfo.Copy(true, true, true);
                
                labelDesc.text = Localization.Get("POPUP_TIERUP_USE_INFO");
                labelRankup.text = Localization.Get("BTN_TIERUP_USE_ITEM_2");
            }
            else
            {
                Debug.LogError("invalid condition : unhandled type -> " + selectedItem.itemType, LogFilter.SYSTEM);
            }
        }
        else
        {
            Debug.LogError("invalid condition : usedItem is null", LogFilter.SYSTEM);
        }

        // The current card uses the hero's own level and awaken grade, not the preview values.
        curHeroCard.SetData(heroInfo, heroInfo.Level, heroInfo.AwakenGrade, false);
        curHeroCard.Clickable = false;

        nextHeroCard.SetData(nextHeroData, level, grade, false);
        nextHeroCard.Clickable = false;
    }

    public override void OnClickCancel()
    {
        base.OnClickCancel();

        SelectHeroMapPopup popup = Global.GetPrefab<SelectHeroMapPopup>();
        popup.SetDelegate_OnSelect(delegate(RewardData selected, ItemSelectChosenType chosenType, int index)
        {
            // An index outside rankupItems gives a null item, so the Show call below logs an error
            // and returns without showing the popup.
            MyItem item = rankupItems.Valid(index) ? rankupItems[index] : null;
            HeroRankupConfirmPopup popupNext = Global.GetPrefab<HeroRankupConfirmPopup>();
            popupNext.Show(myHeroInfo, item, rankupItems);

            Global.GetPrefab<SelectHeroMapPopup>().Close();
        });
        popup.SetDelegate_OnCancel(delegate()
        {
            // The selection is cancelled, so control returns to the panel for the item kind. Tier
            // items have no panel to return to.
            if (selectedItem.itemType == ITEM_TYPE.ConsumableEvoluteHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryEvoluteHero)
            {
                Global.GetPrefab<HeroInfoEvolutionPanel>().Show(myHeroInfo);
            }
            else if (selectedItem.itemType == ITEM_TYPE.ConsumableAwakeHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryAwakeHero)
            {
                Global.GetPrefab<HeroInfoAwakeningPanel>().Show(myHeroInfo);
            }
            else if (selectedItem.itemType == ITEM_TYPE.ConsumableTierEvoluteHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryTierEvoluteHero)
            {
            }
            else
            {
                Debug.LogError("invalid condition : unhandled type -> " + selectedItem.itemType, LogFilter.SYSTEM);
            }
        });
        popup.Show(Localization.Get("POPUP_LB_TITLE_MASTERYUP"), rankupItems);
    }

    public void OnClickRankup()
    {
        // Evolution and awakening items share one request. The item serial and the hero's group
        // and id identify what is used and on which hero.
        if (selectedItem.itemType == ITEM_TYPE.ConsumableEvoluteHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryEvoluteHero ||
            selectedItem.itemType == ITEM_TYPE.ConsumableAwakeHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryAwakeHero)
        {
            Global.packetTransfer.UseItemEvoluteAwakeHero(gameObject, selectedItem.isn, selectedItem.itemType, myHeroInfo.HeroGroupId, myHeroInfo.HeroId);
        }
        else if (selectedItem.itemType == ITEM_TYPE.ConsumableTierEvoluteHero || selectedItem.itemType == ITEM_TYPE.ConsumableLuxuryTierEvoluteHero)
        {
            Global.packetTransfer.UseItemTierEvoluteHero(gameObject, selectedItem.isn, selectedItem.itemType, myHeroInfo.HeroGroupId, myHeroInfo.HeroId);
        }
        else
        {
            Debug.LogError("invalid condition : unhandled type -> " + selectedItem.itemType, LogFilter.SYSTEM);
        }
    }

    public void OnUseAwakeHeroOk(MyHeroInfo newHeroInfo)
    {
        // The preview manager is pointed at the upgraded hero before the scene switch.
        LobbyPreviewManager.PreviewHeroId = newHeroInfo.HeroId;

        Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
        // The callback sends the earlier awaken grade and then drops the item. Close runs right
        // after the callback is registered, not after it fires.
        Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
        {
            scene.SendMessage("ShowAwaken", prevData);

            selectedItem = null;
        });

        Close();
    }

    public void OnUseEvoluteHeroOk(MyHeroInfo newHeroInfo)
    {
        LobbyPreviewManager.PreviewHeroId = newHeroInfo.HeroId;

        Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
        Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
        {
            // The result scene receives the hero id from before the evolution, as stored in Show.
            scene.SendMessage("ShowEvolution", prevData);

            selectedItem = null;
        });

        Close();
    }

    public void OnUseTierEvoluteHeroOk(MyHeroInfo newHeroInfo)
    {
        LobbyPreviewManager.PreviewHeroId = newHeroInfo.HeroId;

        Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
        Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
        {
            // The tier result gets the hero copy instead of prevData, and selectedItem is not
            // cleared here.
            scene.SendMessage("ShowTierEvolution", prevHeroInfo);
        });

        Close();
    }
}
