/*
 * Fills slot views from a hero's ISO8 items: each slot index below ISO8Deck.SLOT_LENGTH looks up
 * the hero's stored id in the inventory and shows the item, or an empty slot that is locked or
 * opened by the hero's unlock count.
 */
using UnityEngine;
using System.Collections.Generic;

public class Iso8EquipSlotList : MonoBehaviour
{
	public List<HeroInfoEquipSlot> iso8SlotList = new List<HeroInfoEquipSlot>();

    public void SetData(MyHeroInfo heroInfo, MyInventory inventory, UserInfoData userInfoData)
    {
        if (iso8SlotList != null)
		{
            // A null userInfoData marks the slots as the viewer's own and is the only case where
            // the alarm can be switched on.
            var isMy = userInfoData == null;
			
			var i = 0;
			var iCount = iso8SlotList.Count;
            if (iCount > 0)
			{
				var slotCount = ISO8Deck.SLOT_LENGTH;
				for(i = 0; i < iCount;i++)
				{
					var info = iso8SlotList[i];
                    if (i < slotCount)
					{
                        var uniqueId = heroInfo.GetISO8(i);
                        var item = inventory.GetItem(uniqueId);
                        if (item != null)
						{
							info.SetData ( item.itemId, item.EnchantLv, false, item );
						}
						else
						{
                            info.InitData();

                            // Lock first, then open when UnlockISO8 exceeds the index; UnlockISO8
                            // = 2 opens slots 0 and 1.
                            info.SetLock( true, Global.db.GetLvUnlockISO8(i) );
							//0개 이상 해당된 칸만 열려있으면 enable
							if( heroInfo.UnlockISO8 > i )
							{
								info.SetLock(false , 0);

                                var heroDesc = Global.heroList.GetHeroDesc(heroInfo.HeroGroupId, false);
								if ( heroDesc != null && heroDesc.iso == false ) info.Alarm = false;
								else if ( isMy && inventory.GetItemCountRange(ITEM_TYPE.IsoStart, ITEM_TYPE.IsoEnd,false) > 0 ) info.Alarm = true;
							}
						}
						info.My = isMy;
					}
				}
			}
		}
	}
}
