/*
 * Tracks the cards held in equip slots and applies the results of equipping, unequipping,
 * upgrading and converting cards to the player's inventory. The slots are filled at load from a
 * JSON array of item serials, and each slot holds whatever item the inventory lookup returned for
 * its serial. EquipCard and UnequipCard only overwrite existing entries and never add new ones, so
 * the slot count is fixed by that load. The mutating methods return the changed item and hand back
 * copies of any items they replace or consume, taken before removal. Static helpers gather the
 * skills of equipped cards and sort card lists.
 */
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine;
using System.Linq;

public class ComicsCardSystem
{
    public enum SORT_ORDER
    { 
        NONE = 0,
        GRADE_FIRST,
        QUALITY_FIRST,
    }

    /// <summary>
    /// Loaded on first use by CreateAndAttachCard and reused afterwards.
    /// </summary>
    private GameObject cardPrefab;
    /// <summary>
    /// Holds one entry per slot; an entry is null for an empty slot, or when the load found no
    /// inventory item for a serial.
    /// </summary>
    private List<MyItem> equipCards = new List<MyItem>();
    
    public ComicsCardSystem() { }

    public void LoadJson_EquipCard(JsonReader reader)
    {
        while (reader.Read())
        {
            if (JsonUtil.IsArrayEndToken(reader))
            {
                break;
            }
            else if (JsonUtil.IsArrayStartToken(reader))
            {
                // The opening bracket is skipped; every other token up to the closing bracket is
                // read as one item serial and becomes one slot.
                continue;
            }
            long isn = JsonUtil.GetValueLong(reader);
            equipCards.Add(Global.me.inventory.GetItem(isn));
        }
    }

    public MyItem EquipCard(int index, long isn, out MyItem prevItem)
    {
        prevItem = null;

        if (!equipCards.Valid(index))
        {
            Debug.LogError(string.Format("invalid index : {0}", index), LogFilter.SYSTEM);
            return null;
        }

        MyItem equipItem = Global.me.inventory.GetItem(isn);
        if (equipItem == null)
        {
            Debug.LogError(string.Format("item is not exist. isn : {0}", isn), LogFilter.SYSTEM);
            return null;
        }

        // The replaced card is copied before it is removed from the inventory, so the caller still
        // gets its details through prevItem.
        MyItem prev = equipCards[index];
        if(prev != null)
        {
            prevItem = prev.Copy(true);
            Global.me.inventory.RemoveItem(prev.isn);
        }

        equipItem.equipped = true;
        equipCards[index] = equipItem;

        return equipItem;
    }

    public MyItem UnequipCard(int index, long isn)
    {
        if (!equipCards.Valid(index))
        {
            Debug.LogError(string.Format("invalid index : {0}", index), LogFilter.SYSTEM);
            return null;
        }

        MyItem unequipItem = Global.me.inventory.GetItem(isn);
        if (unequipItem == null)
        {
            Debug.LogError(string.Format("item is not exist. isn : {0}", isn), LogFilter.SYSTEM);
            return null;
        }

        unequipItem.equipped = false;
        equipCards[index] = null;

        return unequipItem;
    }

    public MyItem UpgradeCard(long isn, int itemId, int quality, string opt, List<long> materialISN,
                                out MyItem prevItem, out List<MyItem> materialItems)
    {
        prevItem = null;
        materialItems = new List<MyItem>();

        MyItem targetItem = Global.me.inventory.GetItem(isn);
        if (targetItem == null)
        {
            Debug.LogError(string.Format("targetItem is not exist. isn : {0}", isn), LogFilter.SYSTEM);
            return null;
        }

        // The copy is taken before the item id, quality and options are overwritten in place, so
        // prevItem keeps the state from before the upgrade.
        prevItem = targetItem.Copy(true);

        targetItem.itemId = itemId;
        targetItem.Quality = quality;
        targetItem.initOption.ReadOption(opt);

        if (materialISN != null)
        {
            for (int i = materialISN.Count, j = 0; j < i; j++)
            {
                MyItem material = Global.me.inventory.GetItem(materialISN[j]);
                if (material != null)
                {
                    materialItems.Add(material.Copy(true));
                }
                // Removal runs even when the lookup returned null, but only found materials are
                // copied, so materialItems can be shorter than materialISN.
                Global.me.inventory.RemoveItem(materialISN[j]);
            }
        }

        return targetItem;
    }

    /// <summary>
    /// Follows the same flow as UpgradeCard, except that the item id is left as it is; only the
    /// quality and options are replaced.
    /// </summary>
    public MyItem ConvertQuality(long isn, int quality, string opt, List<long> materialISN,
                                    out MyItem prevItem, out List<MyItem> materialItems)
    {
        prevItem = null;
        materialItems = new List<MyItem>();

        MyItem targetItem = Global.me.inventory.GetItem(isn);
        if (targetItem == null)
        {
            Debug.LogError(string.Format("item is not exist. isn : {0}", isn), LogFilter.SYSTEM);
            return null;
        }

        prevItem = targetItem.Copy(true);

        targetItem.Quality = quality;
        targetItem.initOption.ReadOption(opt);

        if (materialISN != null)
        {
            for (int i = materialISN.Count, j = 0; j < i; j++)
            {
                MyItem material = Global.me.inventory.GetItem(materialISN[j]);
                if (material != null)
                {
                    materialItems.Add(material.Copy(true));
                }
                Global.me.inventory.RemoveItem(materialISN[j]);
            }
        }

        return targetItem;
    }

    public List<MyItem> GetEquipCards()
    {
        // Returns a new list, so adding or removing entries in it leaves the slots unchanged; the
        // items in it are the ones the slots hold.
        return new List<MyItem>(equipCards);
    }

    public List<MyItem> GetUneqipCards(int grade = 0)
    {
        List<MyItem> uneqipCards = new List<MyItem>();
        
        List<MyItem> items = Global.me.inventory.myItems;
        if (items == null)
            return uneqipCards;

        for (int i = 0, cnt = items.Count; i < cnt; i++)
        {
            MyItem item = items[i];

            if (item == null || item.Data == null)
                continue;

            if (item.Data.itemType == ITEM_TYPE.ComicsCard)
            {
                if (item.equipped)
                    continue;

                // A grade of 0 or less turns off the grade filter; with grade 3, only unequipped
                // grade-3 cards are kept.
                if (grade > 0 && item.Data.grade != grade)
                    continue;

                uneqipCards.Add(item);
            }
        }
        return uneqipCards;
    }

    public bool IsExistNextUpgrade(MyItem item)
    {
        if (item == null || item.Data == null)
            return false;

        // A price of zero or less for the card's current grade means the card has no further
        // upgrade.
        int nextUpgradePrice = Global.db.GetComicsCardUpgradeGoldPrice(item.Data.grade);
        if (nextUpgradePrice <= 0)
            return false;

        return true;
    }

    public bool CanUpgrade(MyItem item)
    {
        if (!IsExistNextUpgrade(item))
            return false;

        int needMaterials = Global.db.GetComicsCardUpgradeMaterialCount(item.Data.grade);
        List<MyItem> materialList = new List<MyItem>();
        // Materials come from the inventory's card list, and at least the table's material count
        // of them must share the target's grade; for example, needing 3 with only 2 cards of that
        // grade returns false.
        Global.me.inventory.GetItemList(ref materialList, ITEM_TYPE.ComicsCard, false);

        int materialCount = materialList.Count;
        if (materialCount < needMaterials)
            return false;

        int gradeCnt = 0;
        for (int i = 0; i < materialCount; i++)
        {
            if (materialList[i].Data.grade == item.Data.grade)
                gradeCnt++;

        }

        if (gradeCnt < needMaterials)
            return false;

        return true;
    }

    public int GetSlotIndex(MyItem item)
    {
        int index = -1;

        if (item == null)
            return index;

        for (int i = equipCards.Count, j = 0; j < i; j++)
        {
            if (equipCards[j] == item)
            {
                index = j;
                break;
            }
        }

        return index;
    }

    public bool IsEquipCard(MyItem item)
    {
        return GetSlotIndex(item) != -1 ? true : false;
    }

    /// <summary>
    /// True when some slot holds a card of the same item group. Passing the slot being filled as
    /// index leaves that slot out, so replacing a card with one of its own group is not a
    /// duplicate; with -1, every slot counts.
    /// </summary>
    public bool IsDuplicate(MyItem item, int index = -1)
    {
        bool duplicate = false;

        if (item == null || item.Data == null || equipCards == null)
            return duplicate;

        for (int i = equipCards.Count, j = 0; j < i; j++)
        {
            MyItem target = equipCards[j];
            
            if (target == null)
                continue;

            if (target.Data.itemGroup == item.Data.itemGroup)
            {
                if (index == -1 || index != j)
                {
                    duplicate = true;
                    break;
                }
            }
        }

        return duplicate;
    }

    public ComicsCard CreateAndAttachCard(GameObject parent)
    {
        ComicsCard card = null;

        if (cardPrefab == null)
            cardPrefab = AssetBundleLoader.Load<GameObject>("ui/ComicsCard.prefab");

        if (cardPrefab != null)
        {
            GameObject go = (GameObject)GameObject.Instantiate(cardPrefab);
            // The instance is parented and reset to the parent's origin with unit scale, then
            // given the parent's layer.
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            CommonUtil.ChangeLayer(go, parent.layer);

            // The search includes inactive children, and the first ComicsCard found is returned;
            // the result is null if the prefab did not load or has no such component.
            ComicsCard[] cards = go.GetComponentsInChildren<ComicsCard>(true);
            if (cards != null && cards.Length > 0)
            {
                card = cards[0];
            }
        }
        return card;
    }

    public static List<int> GetEquipCardSkills(List<MyItem> equipCards)
    {
        List<int> list = new List<int>();

        if (equipCards == null)
            return list;

        for (int i = 0, cnt = equipCards.Count; i < cnt; i++)
        {
            MyItem card = equipCards[i];
            if (card == null || card.initOption == null)
                continue;

            // The skills of each equipped card are appended in slot order, and a skill repeated
            // across cards appears more than once.
            list.AddRange(card.initOption.randomSkills);
        }

        return list;
    }

    public static void Sort(List<MyItem> items, ComicsCardSystem.SORT_ORDER sortOrder, bool gradeDesc, bool qualityDesc)
    {
        if (items == null || sortOrder == SORT_ORDER.NONE)
            return;

        // List.Sort is not stable, but the comparer ends on the item serial, so distinct items
        // still get a fixed order.
        items.Sort((MyItem lhs, MyItem rhs) => { return CompareComicsCard(lhs, rhs, sortOrder, gradeDesc, qualityDesc); });
    }

    public static int CompareComicsCard(MyItem lhs, MyItem rhs, ComicsCardSystem.SORT_ORDER sortOrder, bool gradeDesc, bool qualityDesc)
    {
        int result = 0;

        if (sortOrder == ComicsCardSystem.SORT_ORDER.GRADE_FIRST)
        {
            // The difference of two ints gives the sign, and negating it flips the direction: with
            // gradeDesc set, grades 5 and 3 give -2, so the grade-5 card sorts first.
            result = lhs.Data.grade - rhs.Data.grade;
            if (result != 0)
            {
                return gradeDesc ? result * -1 : result;
            }

            result = lhs.Quality - rhs.Quality;
            if (result != 0)
            {
                return qualityDesc ? result * -1 : result;
            }
        }
        else if (sortOrder == ComicsCardSystem.SORT_ORDER.QUALITY_FIRST)
        {
            result = lhs.Quality - rhs.Quality;
            if (result != 0)
            {
                return qualityDesc ? result * -1 : result;
            }

            result = lhs.Data.grade - rhs.Data.grade;
            if (result != 0)
            {
                return gradeDesc ? result * -1 : result;
            }
        }

        // Ties on the chosen keys fall back to ascending item id and then to the serial.
        result = lhs.itemId - rhs.itemId;
        if (result != 0)
        {
            return result;
        }

        // itemId가 같을 경우, isn 값으로 확인 (오름차순)
        long isnEval = lhs.isn - rhs.isn;
        // The long difference is reduced to -1, 0 or 1 rather than cast to int, because a cast
        // could lose the sign when serials are far apart.
        if (isnEval < 0)
        {
            result = -1;
        }
        else if (isnEval > 0)
        {
            result = 1;
        }
        else{
            result = 0;
        }

        return result;
    }
}
