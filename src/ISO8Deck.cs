/*
 * Holds one equipment deck of eight slots, each storing an item serial number, where 0 is read as
 * empty, together with the ID of the set the deck is built for. Slots are filled from JSON or
 * through Equip, which also updates the player's global inventory. Set bonuses are worked out in
 * two steps: GetSetItemList matches deck items to the set's required types, taking the highest
 * grade first, and GetSetBuff adds up their grades as the points used to look up the buff.
 */
using System;
using System.Collections.Generic;

[CustomBuffContract]
public class ISO8Deck
{
    [CustomBuffMember(1)]
    public int no = 1;
    [CustomBuffMember(2)]
    public long[] slots = new long[SLOT_LENGTH];
    [CustomBuffMember(3)]
    public int SetID = 0; //장착된 iso Set의 ID (setTable에서 찾으면 사용 )

    public static readonly int SLOT_LENGTH = 8;
    public static readonly int DECK_MAX = 3;

    /// <summary>
    /// Makes a new deck with its own slot array, so changing the copy's slots leaves this deck
    /// unchanged.
    /// </summary>
    public ISO8Deck Copy()
    {
        ISO8Deck deck = new ISO8Deck();
        deck.SetID = SetID;
        deck.no = no;
        for (int i = 0; i < SLOT_LENGTH; i++)
            deck.slots[i] = slots[i];
        return deck;
    }

    /// <summary>
    /// Copies the set ID and slots but keeps this deck's own no.
    /// </summary>
    public void SetData(ISO8Deck p)
    {
        SetID = p.SetID;
        for (int i = 0; i < SLOT_LENGTH; i++)
            slots[i] = p.slots[i];
    }

    public bool SetISO8(int slot, long isn)
    {
        if (slots.Invalid(slot) == true)
            return false;

        slots[slot] = isn;
        return true;
    }

    /// <summary>
    /// An invalid slot index reads as 0, the same as an empty slot.
    /// </summary>
    public long GetISO8(int slot)
    {
        if (slots.Invalid(slot) == true)
            return 0;

        return slots[slot];
    }

    public void LoadPropertyJson(string propertyName, LitJson.JsonReader reader)
    {
        if (propertyName.Equals("no"))
        {
            no = JsonUtil.GetValueInt(reader);
            return;
        }
        else if (propertyName.Equals("setID"))
        {
            SetID = JsonUtil.GetValueInt(reader);
            return;
        }

        // Slots are given as one comma-separated string filled from index 0 in order, and empty
        // tokens are dropped first. A token that fails to parse is logged and its slot becomes 0,
        // because TryParse writes 0 on failure.
        if (propertyName.Equals("slots"))
        {
            string slots_str = JsonUtil.GetValue(reader);
            string[] slots_tokens = slots_str.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < slots_tokens.Length; i++)
            {
                if (!long.TryParse(slots_tokens[i], out slots[i]))
                    Debug.LogError("iso8 isn parsing error : " + slots_tokens[i], LogFilter.SYSTEM);
            }
        }
    }

    /// <summary>
    /// Nothing in the inventory changes if the slot index is invalid. The replaced item is removed
    /// from the inventory only when a positive serial is passed.
    /// </summary>
    public void Equip(int slotIndex, long isn, long removeIsn = 0)
    {
        if (!SetISO8(slotIndex, isn))
            return;
        Global.me.inventory.EquipISO(isn);
        if (removeIsn > 0)
            Global.me.inventory.RemoveItem(removeIsn);
    }

    /// <summary>
    /// Returns the first matching slot or -1, so passing 0 finds the first empty slot.
    /// </summary>
    public int GetEquippedSlotIndex(long isn)
    {
        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i] == isn)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Returns null when the deck has no set or the set is not in the table. Otherwise it returns
    /// one entry per required item type, read until the first NONE.
    /// </summary>
    public List<ISO8SetSlotData> GetSetItemList(MyInventory inventory)
    {
        if (SetID == 0)
            return null;
        if (Global.db.iso8SetTable.ContainsKey(SetID) == false)
            return null;
        int length = slots.Length;
        //ISO8Slot 아이템들을 종류 별로 세분화
        Dictionary<ITEM_TYPE, List<MyItem>> slot_items = new Dictionary<ITEM_TYPE, List<MyItem>>();
        for (int i = 0; i < length; i++)
        {
            MyItem item = inventory.GetItem(slots[i]);
            if (item == null)
                continue;
            //해당 타입이 없으면 새로 생성
            if (slot_items.ContainsKey(item.itemType) == false)
                slot_items.Add(item.itemType, new List<MyItem>());
            slot_items[item.itemType].Add(item);
        }
        //종류별로 grade가 높은 아이템 순으로 정렬
        var etr = slot_items.GetEnumerator();
        while (etr.MoveNext())
            etr.Current.Value.Sort((s1, s2) =>
            {
                if (s1.Data.grade == s2.Data.grade)
                    return 0;
                else if (s1.Data.grade < s2.Data.grade)
                    return 1;
                else
                    return -1;
            });
        //Set 아이템 리스트를 조회해서 가장 grade가 높은 아이템을 집어넣음
        List<ISO8SetSlotData> resultList = new List<ISO8SetSlotData>();
        // Each required type takes the highest-grade remaining deck item of that type and removes
        // it, so repeated types get the next best. For example, if the set needs two A-type items
        // and the deck holds A items of grades 5 and 3 with no B, the result is A 5, A 3, and then
        // B with serial 0.
        ITEM_TYPE[] setItemList = Global.db.iso8SetTable[SetID].itemType;
        for (int i = 0; i < setItemList.Length; i++)
        {
            ISO8SetSlotData data = new ISO8SetSlotData();
            ITEM_TYPE type = setItemList[i];
            if (type == ITEM_TYPE.NONE)
                break;
            data.itemType = type;
            //해당 아이템이 인벤에 남아있지 않으면 0
            if (slot_items.ContainsKey(type) == false || slot_items[type].Count == 0)
            {
                data.isn = 0;
            }
            //해당 아이템을 집어넣고 해당 아이템을 제거
            else
            {
                data.isn = slot_items[type][0].isn;
                slot_items[type].RemoveAt(0);
            }
            resultList.Add(data);
        }
        return resultList;
    }

    //가장 높은 grade를 합산한 점수로 계산
    public ISO8SetBuff GetSetBuff(MyInventory inventory, int heroGroupId)
    {
        if (SetID == 0)
            return null;

        if (Global.db.iso8SetTable.ContainsKey(SetID) == false)
            return null;

        int point = 0;

        // In the editor test-player path the real items are skipped, and the points are 4 for each
        // set type in the ISO8 range, or 4 if there are none.
        if (Global.TestPlayer.IsTestPlayerForEditor)
        {
            if (Global.TestPlayer.IsTestIso8(heroGroupId))
            {
                int iso8setCount = 0;
                ISO8Set iso8Table = Global.db.GetISO8Set(SetID);
                if (null != iso8Table)
                {
                    for (int i = 0; i < iso8Table.itemType.Length; ++i)
                    {
                        int itemTypeValue = (int)iso8Table.itemType[i];
                        if (itemTypeValue >= (int)ITEM_TYPE.ISO8_WEAPON && itemTypeValue <= (int)ITEM_TYPE.ISO8_ORNGAN)
                        {
                            iso8setCount++;
                        }
                    }
                    if (iso8setCount > 0)
                    {
                        point = iso8setCount * 4;
                    }
                    else
                    {
                        point = 4;
                    }
                    return Global.db.GetISO8SetBuff(SetID, point);
                }
            }
        }


        // Every required slot must be filled, or there is no buff. Points are the sum of the
        // matched items' grades, so grades 2, 3 and 4 give 9 points.
        if (inventory == null)
            return null;

        List<ISO8SetSlotData> itemList = GetSetItemList(inventory);
        if (itemList == null)
            return null;
        for (int i = 0, count = itemList.Count; i < count; i++)
        {
            //하나라도 비어있으면 null
            if (itemList[i].isn == 0)
                return null;
            //존재하지 않는 isn이면 null
            MyItem item = inventory.GetItem(itemList[i].isn);
            if (item != null)
                point += item.Data.grade; //여기선 Grade를 그대로 포인트로 사용
        }
        //Grade는 1부터 시작이나 혹시 모를 버그에 대비
        if (point == 0)
            return null;
        return Global.db.GetISO8SetBuff(SetID, point);
    }

    //Set 세트에 속하는 Item Type인가?
    public bool IsSet(ITEM_TYPE type)
    {
        if (Global.db.iso8SetTable.ContainsKey(SetID) == false)
            return false;

        ISO8Set setItems = Global.db.iso8SetTable[SetID];
        foreach (ITEM_TYPE setItemType in setItems.itemType)
        {
            if (setItemType == ITEM_TYPE.NONE)
                continue;
                
            if (setItemType == type)
                return true;
        }
        return false;
    }
}
