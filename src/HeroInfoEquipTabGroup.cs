/*
 * Fills a list of equipment slot widgets from a hero's worn equipment. SetData stores the hero and
 * optional user info and then rebuilds every slot. The position in equipSlotList is used as the
 * hero's equip slot number, so the list order must match that numbering. Alarms and the My flag
 * are turned on only when no user info data is given.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoEquipTabGroup : MonoBehaviour
{
	private MyHeroInfo heroInfo;
	private UserInfoData userInfoData;

	public List<EquipSlot> equipSlotList = new List<EquipSlot>();

	public void SetData(MyHeroInfo _heroInfo, UserInfoData _userInfoData)
	{
		// A null hero is logged and the previous hero and user data are kept.
		if (_heroInfo == null)
		{
			Debug.LogError("[Error] HeroInfoEquipTabGroup, heroInfo is null", LogFilter.SYSTEM);
			return;
		}

		heroInfo = _heroInfo;
		userInfoData = _userInfoData;

		Refresh();
	}

	private void Refresh()
	{
		if (equipSlotList == null) return;

        bool hasAlarm = (userInfoData == null);
        int slotCnt = equipSlotList.Count;
		if (slotCnt > 0)
		{
            for (int equipSlot = 0; equipSlot < slotCnt; equipSlot++)
            {
                int equipRank = 0;
                EquipSlot slot = equipSlotList[equipSlot];

                ITEM_TYPE itemType = heroInfo.GetItemTypeForWearWithEquipSlot(equipSlot);
                EquipmentInfo equipInfo = heroInfo.GetEquipmentForWearWithEquipSlot(equipSlot);

                if (equipInfo != null && equipInfo.Data != null)
                {
                    EquipmentData data = Global.db.GetEquipmentData(equipInfo.ItemId);
                    // An equipment id missing from the database gives rank 0, and the slot is
                    // still filled.
                    equipRank = (data != null) ? data.equipRank : 0;
                    slot.SetData(equipInfo, equipRank, heroInfo);
                }
                else
                {
                    slot.InitData();
                }

                if (itemType == ITEM_TYPE.EquipSpecial)
                {
                    int equipLockLevel = Global.constant.SPECIAL_ITEM_EQUIP_LEVEL;

                    // Special slots are locked while the hero's level is below the constant, e.g.
                    // level 20 against a limit of 30 stays locked.
                    slot.SetLock((heroInfo.Level < equipLockLevel), equipLockLevel);
                }

                slot.Alarm = hasAlarm && EquipmentInfo.HasAlarm(equipInfo, heroInfo, equipRank, itemType);
                slot.My = hasAlarm;
            }
		}
	}
}
