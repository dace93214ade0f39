/*
 * Defines the JSON key names for dimension shop entries and loads two CSV tables. The first holds
 * sellable goods keyed by goodsId. The second holds shop levels with their upgrade costs, goods
 * count, timer and goods group. The level loader also reports the highest level for the
 * DIMENSION_SHOP lab and the largest goods count, as slot capacity, to the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class DimensionShopJsonProperty
{
    public static readonly string key = "key";
    public static readonly string itemId = "itemId";
    public static readonly string itemQty = "itemQty";
    public static readonly string priceType = "priceType";
    public static readonly string price = "price";
    public static readonly string purchaseYN = "purchaseYN";
}

public class DimensionShopItemData
{
    public int groupId;
    public int goodsId;
    public int itemId;
    public int itemQty;
    
    public REWARD_TYPE priceRewardType;
    public int priceValue;

    public float prob;
    
    /// <summary>
    /// Looked up on every read. A missing item gives an empty string.
    /// </summary>
    public string name
    {
        get
        {
            ItemData itemData = Global.db.GetItemData(itemId);
            if (itemData != null)
            {
                return itemData.Name;
            }
            return string.Empty;
        }
    }
    
    public int priceTotal
    {
        get
        {
            return priceValue;
        }
    }
    
    public int priceItemcode
    {
        get
        {
            // Always 0 for these goods, regardless of the price type.
            return 0;
        }
    }
    
    public PRICE_TYPE priceType
    {
        get
        {
            // Maps the reward type used as currency to the matching price type. Any type not
            // listed gives PRICE_TYPE.NONE.
            if (priceRewardType == REWARD_TYPE.CASH)
            {
                return PRICE_TYPE.CASH;
            }
            else if (priceRewardType == REWARD_TYPE.GOLD)
            {
                return PRICE_TYPE.GOLD;
            }
            else if (priceRewardType == REWARD_TYPE.FRIENDSHIPPOINT)
            {
                return PRICE_TYPE.FRIENDSHIPPOINT;
            }
            else if (priceRewardType == REWARD_TYPE.TROPHY)
            {
                return PRICE_TYPE.TROPHY;
            }
            else if (priceRewardType == REWARD_TYPE.CHAOTIC)
            {
                return PRICE_TYPE.CHAOTIC;
            }
            else if (priceRewardType == REWARD_TYPE.ANTIMATTER)
            {
                return PRICE_TYPE.ANTIMATTER;
            }
            else if (priceRewardType == REWARD_TYPE.ITEM)
            {
                return PRICE_TYPE.ITEM;
            }
            return PRICE_TYPE.NONE;
        }
    }

    public RewardData goods
    {
        get
        {
            // A new RewardData is made on each read, so changing the returned object does not
            // affect this item.
            return new RewardData {type = REWARD_TYPE.ITEM, value = itemId, qty = itemQty};
        }
    }
    
    public static void LoadCSV(string path, ref Dictionary<int, DimensionShopItemData> table)
    {
        var loadData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if(loader.Load(ref loadData, path) == false)
            return;
        while (!loadData.IsEOF())
        {
            int i = 0;
            DimensionShopItemData data = new DimensionShopItemData();

            // groupId comes from column 0 and goodsId from column 1.
            data.groupId = loadData.GetInt( i );
            data.goodsId = loadData.GetInt( ++i );
            data.itemId = loadData.GetInt( ++i );
            data.itemQty = loadData.GetInt( ++i );
            data.priceRewardType = (REWARD_TYPE)loadData.GetInt( ++i );
            data.priceValue = loadData.GetInt( ++i );
            data.prob = loadData.GetNormalizedPermillage(++i);

            // Keyed by goodsId, and the first row wins. groupId is only stored on the record.
            if (!table.ContainsKey(data.goodsId))
            {
                table.Add(data.goodsId, data);
            }

            loadData.MoveNext();
        }
    }
}

public class DimensionShopData
{
    public int level;
    public int reqShieldLv;
    public int reqAntimatter;
    public int reqGold;
    public List<ShieldUpgradeMaterialItem> reqItemList = new List<ShieldUpgradeMaterialItem>();
    public int goodsCount;
    public int time;
    public int goodsGroupId;
    public int cash;

    public string spriteName;

    public string TimeString
    {
        get
        {
            return TimerManager.GetRemainTimeString(time);
        }
    }
    public static void LoadCSV(string path, ref Dictionary<int, DimensionShopData> table, ref Dictionary<SHIELD_LAB,int> shieldLabMaxLevel_,ref int maxSlot)
    {
        var loadData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        int maxLevel = 0;
        if (loader.Load(ref loadData, path) == false)
            return;

        while (!loadData.IsEOF())
        {
            int i = 0;
            DimensionShopData data = new DimensionShopData();
            data.level = loadData.GetInt(i);
            // Unlike the shifting loader, this keeps the true maximum regardless of row order.
            maxLevel = Mathf.Max(maxLevel, data.level);
            data.reqShieldLv = loadData.GetInt(++i);
            data.reqAntimatter = loadData.GetInt(++i);
            data.reqGold = loadData.GetInt(++i);
            // Three fixed id/qty column pairs, as in the shifting table. An id of 0 or less adds
            // no material.
            for (int j = 0; j < 3; ++j)
            {
                int reqItemId = loadData.GetInt(++i);
                int reqItemQty = loadData.GetInt(++i);

                if (reqItemId > 0)
                {
                    ShieldUpgradeMaterialItem dimensionMaterialItem = new ShieldUpgradeMaterialItem();
                    dimensionMaterialItem.itemId = reqItemId;
                    dimensionMaterialItem.itemQty = reqItemQty;
                    data.reqItemList.Add(dimensionMaterialItem);
                }
            }
            
            data.goodsCount = loadData.GetInt(++i);
            data.time = loadData.GetInt(++i);
            data.goodsGroupId = loadData.GetInt(++i);
            data.cash = loadData.GetInt(++i);
            data.spriteName = loadData.GetValue(++i);
            
            if (!table.ContainsKey(data.level))
            {
                table.Add(data.level, data);
            }
            
            // maxSlot only ever grows, so the value the caller passes in acts as a floor.
            maxSlot = Math.Max(maxSlot,data.goodsCount);

            loadData.MoveNext();
        }
        // Added only if the lab has no entry yet, and skipped entirely when the load fails.
        if(!shieldLabMaxLevel_.ContainsKey(SHIELD_LAB.DIMENSION_SHOP))
        {
            shieldLabMaxLevel_.Add(SHIELD_LAB.DIMENSION_SHOP, maxLevel);
        }
    }
}
