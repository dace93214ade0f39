/*
 * A confirmation popup for upgrading equipment toward its top rank. Show picks a mode from the
 * next grade's rank. Above 15, it lists only the kinds of materials needed across every rank up to
 * the constant max. At 15 or below, it simulates the upgrade rank by rank up to 15 against hero
 * level, inventory, antimatter and coins, then shows the rank reached and the total gold. Both
 * modes walk the rank chain with GetNextRankEquipmentData. OnClickUpgrade runs the stored delegate
 * and hides the popup.
 */
using System.Collections.Generic;

public class EquipMaxUpgradeConfirmPopup : PopupBase
{
    public UILabel lbNotice;
    public UILabel lbUpgradable;
    public UILabel lbCost;
    public UnityEngine.GameObject btnGradeOver;
    public UnityEngine.GameObject btnGradeUnder;
    public ItemIcon[] materialSlots;

    OnDelegate onOkDelegate = null;

    /// <summary>
    /// Walks from data through each next rank while the rank is at most maxRank, and collects each
    /// distinct material item id once. It adds a single ANTIMATTER entry and a single GOLD entry if
    /// any rank needs them. No quantities are set, and the material list of each rank ends at its
    /// first itemId of 0.
    /// </summary>
    List<RewardData> GetMaterialTypeList(EquipmentData data, int maxRank)
    {
        var rewardList = new List<RewardData>();

        while (data != null && data.equipRank <= maxRank)
        {
            RewardData exist = null;

            for (int i = 0, material_length = data.listMaterial.Length; i < material_length; ++i)
            {
                MaterialData material = data.listMaterial[i];

                if ((int)material.itemId == 0)
                    break;

                exist = rewardList.Find(element => element.type == REWARD_TYPE.ITEM && element.value == material.itemId);
                if (exist == null)
                {
                    rewardList.Add(new RewardData() { type = REWARD_TYPE.ITEM, value = material.itemId });
                }
            }

            if (data.rankUpAntimatter > 0)
            {
                exist = rewardList.Find(element => element.type == REWARD_TYPE.ANTIMATTER);
                if (exist == null)
                {
                    rewardList.Add(new RewardData() { type = REWARD_TYPE.ANTIMATTER });
                }
            }

            if (data.rankUpPrice > 0)
            {
                exist = rewardList.Find(element => element.type == REWARD_TYPE.GOLD);
                if (exist == null)
                {
                    rewardList.Add(new RewardData() { type = REWARD_TYPE.GOLD });
                }
            }

            data = Global.db.GetNextRankEquipmentData(data.equipItemId);
        }

        return rewardList;
    }

    /// <summary>
    /// Simulates successive upgrades and stops at the first rank that is too high for the preview
    /// hero's level, or whose running totals of materials, antimatter or price exceed what the
    /// player owns. upgradableRank starts at the starting rank, so it reports that rank even when
    /// nothing can be afforded, with totalCost 0.
    /// </summary>
    List<RewardData> GetMaterialListOfUpgradableRank(EquipmentData data, int maxRank, out int totalCost, out int upgradableRank)
    {
        var heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
        totalCost = 0;
        
        int totalAntimatter = 0;
        upgradableRank = data.equipRank;

        List<RewardData> rewardList = new List<RewardData>();
        Dictionary<int, int> itemCountList = new Dictionary<int, int>();
        Dictionary<int, int> materialList = new Dictionary<int, int>();

        while (data != null && data.equipRank <= maxRank)
        {
            RewardData exist = null;

            if (data.equipLevel > heroInfo.Level)
            {
                break;
            }

            var itemCount = data.listMaterial.Length;
            bool isContening = true;
            for (var i = 0; i < itemCount; i++)
            {
                var itemId = data.listMaterial[i].itemId;
                var requiredQty = (int)data.listMaterial[i].quantity;

                if (itemId == 0)
                    break;

                var inventoryItemCount = Global.me.inventory.GetItemCount(itemId);
                int currItemCount = 0;

                // materialList keeps running totals across ranks. If a rank needs 3 of an item and
                // 5 are owned, the first rank totals 3 and passes, and the second totals 6 and
                // stops the walk.
                if (materialList.ContainsKey(itemId))
                    currItemCount = materialList[itemId] + requiredQty;
                else
                    currItemCount = requiredQty;

                if (currItemCount > inventoryItemCount)
                {
                    isContening = false;
                    break;
                }

                if (materialList.ContainsKey(itemId))
                    materialList[itemId] += requiredQty;
                else
                    materialList.Add(itemId, requiredQty);
            }

            // The antimatter is added before the check, but the loop breaks, so the overshoot is
            // never used.
            if (data.rankUpAntimatter > 0)
            {
                totalAntimatter += data.rankUpAntimatter;
                if (totalAntimatter > Global.me.shieldLabInfo.Antimatter)
                    break;
            }

            if (totalCost + data.rankUpPrice > Global.me.Coin)
                break;

            // itemCountList takes only ranks that passed every check, and its totals become the
            // item entries shown.
            if (isContening)
            {
                for (var i = 0; i < itemCount; i++)
                {
                    var itemId = data.listMaterial[i].itemId;
                    var requiredQty = (int)data.listMaterial[i].quantity;

                    if (itemId == 0)
                        break;

                    if (itemCountList.ContainsKey(itemId))
                        itemCountList[itemId] += requiredQty;
                    else
                        itemCountList.Add(itemId, requiredQty);
                }
            }
            else
            {
                break;
            }

            if (data.rankUpAntimatter > 0)
            {
                exist = rewardList.Find(element => element.type == REWARD_TYPE.ANTIMATTER);
                if (exist != null)
                {
                    exist.qty += data.rankUpAntimatter;
                }
                else
                {
                    rewardList.Add(new RewardData() { qty = data.rankUpAntimatter, type = REWARD_TYPE.ANTIMATTER });
                }
            }

            totalCost += data.rankUpPrice;
            upgradableRank = data.equipRank;

            data = Global.db.GetNextRankEquipmentData(data.equipItemId);
        }

        // Item entries go after any antimatter entry, so antimatter takes the first slot. Gold
        // goes into totalCost rather than this list.
        foreach (var itemCount in itemCountList)
        {
            rewardList.Add(new RewardData() { qty = itemCount.Value, type = REWARD_TYPE.ITEM, value = itemCount.Key });
        }

        return rewardList;
    }

    public void Show(EquipmentData nextGradeData, OnDelegate onOkDelegate)
    {
        this.onOkDelegate = onOkDelegate;

        // Ranks above 15 use the type-only material list; 15 and below use the affordability
        // simulation, which is capped at rank 15.
        bool canNormalUpgrade = nextGradeData.equipRank > 15;
        btnGradeOver.SetActive(canNormalUpgrade);
        btnGradeUnder.SetActive(!canNormalUpgrade);

        int maxRank = Global.constant.MaxEquipmentRank;
        List<RewardData> materialList = null;

        if (canNormalUpgrade)
        {
            materialList = GetMaterialTypeList(nextGradeData, maxRank);
            lbNotice.text = Localization.Get("POPUP_EQUIP_ENCHANT_2");
            lbUpgradable.text = Localization.Get("POPUP_EQUIP_ENCHANT_AVAILABLE_RANK_NORMAL_2");
        }
        else
        {
            int totalCost, upgradableRank;
            maxRank = 15;
            materialList = GetMaterialListOfUpgradableRank(nextGradeData, maxRank, out totalCost, out upgradableRank);

            lbNotice.text = Localization.Get("POPUP_EQUIP_ENCHANT_1");
            lbUpgradable.text = string.Format(Localization.Get("POPUP_EQUIP_ENCHANT_AVAILABLE_RANK_NORMAL_1"), upgradableRank);
            lbCost.text = CommonUtil.GetRequiredCoin(totalCost, false);
        }

        // Slots beyond the end of the list are reset with the empty Init.
        for (int i = 0, material_slots_length = materialSlots.Length; i < material_slots_length; ++i)
        {
            if (materialList.Valid(i))
            {
                materialSlots[i].Init(materialList[i], false);
            }
            else
            {
                materialSlots[i].Init();
            }
        }

        // The base popup is shown only after every label and slot is filled.
        base.Show();
    }

    public void OnClickUpgrade()
    {
        if (onOkDelegate != null)
            onOkDelegate();

        Hide();
    }
}
