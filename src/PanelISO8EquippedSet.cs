/*
 * Shows the preview hero's ISO8 equipment slots and flags which equipped items belong to the
 * hero's ISO8 set list. UpdateList caches the child slot components once, sets each slot's index,
 * open state and item ISN, and then sets IsSetISO. OnChangeSetID recomputes only the IsSetISO
 * flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelISO8EquippedSet : MonoBehaviour
{
	/// <summary>
	/// Filled lazily, one time only. An empty list means the slots haven't been loaded yet.
	/// </summary>
	private List<ISO8EquippedSlot> listSlot = new List<ISO8EquippedSlot>();

	// Loads the list of ISO8EquippedSlot objects from its children.
	private void LoadSlotList()
	{
		if (listSlot.Count == 0)
		{
			// Includes inactive children. Their hierarchy order gives each slot its index.
			var components = GetComponentsInChildren<ISO8EquippedSlot>(true);
			for (var i = 0; i < components.Length; i++)
			{
				listSlot.Add(components[i]);
			}
		}
	}

	private void UpdateList()
	{
		LoadSlotList();

		var heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (heroInfo == null)
		{
			return;
		}

		var slotQty = listSlot.Count;
		var listItem = heroInfo.GetISO8SetItemList(Global.me.inventory);
		for (var i = 0; i < slotQty; i++)
		{
			var isSetISO = false;
			// Slots with an index below UnlockISO8 are open.
			var isIsoOpened = i < heroInfo.UnlockISO8;
			var isIsoSet = heroInfo.GetISO8(i);
			listSlot[i].Init(i, isIsoOpened, heroInfo.GetISO8(i));
			// A value of zero or less from GetISO8 is treated as an empty slot.
			if (isIsoSet > 0 && listItem != null)
			{
				for (var j = 0; j < listItem.Count; j++)
				{
					if (listItem[j].isn == isIsoSet)
					{
						isSetISO = true;
						break;
					}
				}
			}
			listSlot[i].IsSetISO = isSetISO;
		}
	}

	public void Init()
	{
		UpdateList();
	}

	public void OnClickAllSet()
	{
		var prefab = Global.GetPrefab<ISOSetPopup>();
		prefab.Show();
	}

	/// <summary>
	/// This does not call LoadSlotList, so it changes nothing until Init has filled listSlot.
	/// </summary>
	public void OnChangeSetID()
	{
		var heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (heroInfo == null)
		{
			return;
		}

		var slotQty = listSlot.Count;
		var listItem = heroInfo.GetISO8SetItemList(Global.me.inventory);
		for (var i = 0; i < slotQty; i++)
		{
			var isSetISO = false;
			var isIsoSet = heroInfo.GetISO8(i);
			if (isIsoSet > 0 && listItem != null)
			{
				for (var j = 0; j < listItem.Count; j++)
				{
					if (listItem[j].isn == isIsoSet)
					{
						isSetISO = true;
						break;
					}
				}
			}
			listSlot[i].IsSetISO = isSetISO;
		}
	}

}
