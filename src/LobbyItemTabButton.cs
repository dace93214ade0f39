/*
 * Runs a tab button with an item icon, whose name label and widened background appear only while
 * it is selected. Awake records the background's normal width and a wider width equal to the
 * label's local x plus its width, then hides the label. SetItemData picks what the icon shows, and
 * OnSelected applies the selected look only when an item is set.
 */
using UnityEngine;
using System.Diagnostics;

public class LobbyItemTabButton : TabButton
{
	public ItemIcon itemIcon;
	public UILabel labelItemName;
	public UISprite spriteBackGround;
	
	public GameObject alarm;
	
	private ItemData itemData;
	
	private bool bSelected;
	
	private int originWidth;
	private int expandWidth;
	
	public bool Alarm
	{
		set
		{
			if(alarm != null)
				alarm.SetActive(value);
		}
	}

	private void Awake()
	{
		if(labelItemName)
		{
			originWidth = spriteBackGround.width;
			
			// For a label at local x 40 with width 120, the expanded width is 160.
			expandWidth = (int)labelItemName.transform.localPosition.x + labelItemName.width;
			
			labelItemName.gameObject.SetActive(false);
		}
		
		Alarm = false;
	}
	
	public void SetItemData(EquipmentInfo equipInfo, int equipRank, MyHeroInfo heroInfo)
	{
		if(equipInfo == null || equipInfo.ItemId == 0)
		{
			itemData = null;
			EquipmentInfo.SetIcon(itemIcon, labelItemName, null, equipRank, heroInfo);
		}
		else
		{
			// Prefers the next rank's item data and falls back to the equipped item's own data.
			itemData = Global.db.GetNextRankItemData(equipInfo.ItemId);
			if(itemData == null)
				itemData = Global.db.GetItemData(equipInfo.ItemId);
			
			EquipmentInfo.SetIcon(itemIcon, labelItemName, itemData, equipRank, heroInfo);
		}
	}

	public override void OnSelected(bool _bSelected)
	{
		if(itemData == null)
			return;
		
		try
		{
			if(labelItemName)
			{
				if(_bSelected)
				{
					labelItemName.text = itemData.Name;
				}
				labelItemName.gameObject.SetActive(_bSelected);
			}
			
			if(bSelected != _bSelected)
			{
				if(spriteBackGround)
				{
					spriteBackGround.width = _bSelected ? expandWidth : originWidth;
				}
			}
			
			if(this.gameObject.activeInHierarchy)
			{
				gameObject.SetActive(false);
				gameObject.SetActive(true);
			}
			
			bSelected = _bSelected;
		}
		catch(System.Exception e)
		{   
			Debug.LogError("[E] OnSelected exception:" + e.ToString(), LogFilter.SYSTEM);
		}
	}
}
