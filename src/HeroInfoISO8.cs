/*
 * Shows a hero's ISO8 slots and the details of one selected slot. SetInfo rebuilds a cache of
 * inventory items, one per slot index, initializes each slot widget and selects slot 0. Slot
 * clicks call SetSelectedItem with their index, which reads this cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoISO8 : MonoBehaviour
{
	public ItemIcon selectedItemIcon;
	public UILabel labelItemName;
	public UILabel labelItemDesc;
    public HeroInfoISO8Slot[] listSlot;

    private List<MyItem> listISO8Info = new List<MyItem>();
    
    public void SetInfo(MyHeroInfo heroInfo)
	{
        listISO8Info.Clear();

		for (int i = 0; i < listSlot.Length; ++i)
		{
			// Slots with an index below the hero's UnlockISO8 count are unlocked; e.g. a count of
			// 2 unlocks slots 0 and 1.
			bool isUnlock = (i < heroInfo.UnlockISO8);

            HeroInfoISO8Slot slot = listSlot[i];
		    listISO8Info.Add(Global.me.inventory.GetItem(heroInfo.GetISO8(i)));
            slot.Init(this, i, isUnlock, heroInfo.GetISO8(i));
		}

		SetSelectedItem(0);
	}

	public void SetSelectedItem(int index)
	{
        // An index beyond the cached slots leaves the current details unchanged.
        if (listISO8Info.Count <= index)
            return;

        MyItem info = listISO8Info[index];
	    // An empty slot shows "..." for the name and description and a blank icon.
	    if (info == null)
	    {
            labelItemName.text = "...";
            labelItemDesc.text = "...";
            selectedItemIcon.Init();

	        return;
	    }

        ItemData itemData = info.Data;
	    
        if (labelItemName)
            labelItemName.text = itemData.Name;
        
        if(selectedItemIcon != null)
            selectedItemIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade, info.EnchantLv);

        if (labelItemDesc)
            labelItemDesc.text = info.Desc;
	}

	public void OnClickManage()
	{
        Global.sceneMgr.SwitchScene(SCENE.ISO8);
	}
}
