/*
 * One ISO8 slot widget: it shows the lock sprite and the icon of the item with the given ISN, and
 * on click asks its panel to show that slot's details.
 */
using UnityEngine;

public class HeroInfoISO8Slot : MonoBehaviour
{
	public UISprite spriteLock;
	public ItemIcon itemIcon;

	private HeroInfoISO8 panel = null;
	private int slotIndex = 0;

    public void Init(HeroInfoISO8 _panel, int index, bool isUnlcok, long isn)
	{
        var itemInfo = Global.me.inventory.GetItem(isn);

        panel           = _panel;
        slotIndex       = index;

        if(spriteLock)
	        spriteLock.gameObject.SetActive(!isUnlcok);

		if (itemIcon != null)
		{
			if (itemInfo != null)
			    itemIcon.Init(itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha, itemInfo.Data.grade, itemInfo.EnchantLv);
			else
				itemIcon.Init();
		}
	}

	void OnClick()
	{
        if (panel)
            panel.SetSelectedItem(slotIndex);
	}
}
