/*
 * Shows one ISO8 set in a scroll list: its name, its buff description for the preview hero, and an
 * icon with a tooltip for each item type the set uses.
 */
using System.Collections.Generic;
using UnityEngine;


public class ISOSetItem : cUIScrollListBase
{
	public UILabel lbSetName;
	public UILabel lbSetDesc;

	private List<UITexture> listTexture = new List<UITexture>();

	public void SetData(ISO8Set setData)
	{
		if (setData == null)
		{
			return;
		}
		ISO8SetBuff iso8SetBuff = Global.db.GetISO8SetBuff(setData.setID);
		if (iso8SetBuff == null)
		{
			Debug.LogError("ISO8SetBuff is null", LogFilter.SYSTEM);
			return;
		}
		this.lbSetName.text = setData.Name;
		this.lbSetDesc.text = iso8SetBuff.GetDesc(HeroData.ComputeHeroGroupId(LobbyPreviewManager.PreviewHeroId), true);
		// The child textures are gathered once and reused. Texture i stands for
		// setData.itemType[i], and its parent object is the slot, which is hidden when that entry
		// is None.
		if (this.listTexture.Count == 0)
		{
			UITexture[] textures = base.GetComponentsInChildren<UITexture>(true);
			this.listTexture.AddRange(textures);
		}
		for (int i = 0; i < this.listTexture.Count; i++)
		{
			ITEM_TYPE itemType = setData.itemType[i];
			GameObject slot = this.listTexture[i].parent.gameObject;
			slot.SetActive(itemType != ITEM_TYPE.None);
			if (itemType != ITEM_TYPE.None)
			{
				ItemData itemData = Global.db.GetItemData(setData.itemType[i]);
				if (itemData != null)
				{
					CommonUtil.SetExtendTexture(this.listTexture[i], itemData.Icon, itemData.Icon_Alpha, false);
					Tooltip component = slot.GetComponent<Tooltip>();
					if (component)
					{
						component.SetData(itemData.Name, string.Empty, null);
					}
				}
			}
		}
	}
}
