/*
 * Shows a converter result item: its icon from the database entry, a background only for the
 * Biometrics type, and tooltip data for any attached ItemTooltip.
 */
using UnityEngine;

public class ConverterResultBiometricsSlot : cUIScrollListBase
{
	public UITexture texture;
    public UISprite bg;

    public void Init(int itemId, SHIELDCONVERTER_TYPE convertType)
	{
		ItemData itemData = Global.db.GetItemData(itemId);
		if (texture && itemData != null)
		{
			CommonUtil.SetExtendTexture(texture, itemData.Icon, itemData.Icon_Alpha);
		}
        if(bg)
        {
			bool isSpecialItem = (convertType == SHIELDCONVERTER_TYPE.Biometrics);
			bg.gameObject.SetActive(isSpecialItem);
        }
		// The tooltip receives itemData even when the id isn't found, in which case the value is
		// null.
		ItemTooltip itemTooltip = gameObject.GetComponent<ItemTooltip>();
		if (itemTooltip != null)
			itemTooltip.SetData(itemData);
	}
}
