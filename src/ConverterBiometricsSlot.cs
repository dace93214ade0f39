/*
 * Shows one owned item in the shield lab converter list, and asks the owning panel whether a click
 * may select it.
 */
using UnityEngine;

public class ConverterBiometricsSlot : cUIScrollListBase
{
	public UITexture texture;
	public UILabel lbCount;
	public UISprite spriteSelected;
	public UISprite bg;

	ShieldLabConverterPanel panel;
	ItemData itemData;
	long isn = 0;

	public int ItemId { get { return (itemData == null) ? 0 : itemData.itemID; } }
	public long Isn { get { return isn; } }

	public void Init(ShieldLabConverterPanel panel, MyItem itemInfo, bool isSelected, SHIELDCONVERTER_TYPE convertType)
	{
		// Reset first, so a null itemInfo leaves Isn at 0 while ItemId and the panel keep their
		// earlier values.
		isn = 0;
		if (itemInfo == null)
			return;
		
		isn = itemInfo.isn;
		itemData = itemInfo.Data;
		this.panel = panel;
		if (spriteSelected)
			spriteSelected.gameObject.SetActive(isSelected);

		if (texture)
			CommonUtil.SetExtendTexture(texture, itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha);

        if (bg)
        {
			// The background shows only for the Biometrics converter type.
			bool isSpecialItem = (convertType == SHIELDCONVERTER_TYPE.Biometrics);
			bg.gameObject.SetActive(isSpecialItem);
		}
		UpdateCount(itemInfo.itemCount);
	}

	public void UpdateCount(int count)
	{
		if(lbCount)
			lbCount.text = count.ToString();
	}

	public void OnClick()
	{
		// The highlight is turned on only when the panel accepts the item; a rejected click leaves
		// it as it was.
		if (panel.OnClickMyItemSlot(itemData))
		{
			Select(true);
		}

	}

	public void Select(bool bSelect)
	{
		if (spriteSelected)
			spriteSelected.gameObject.SetActive(bSelect);
	}

}
