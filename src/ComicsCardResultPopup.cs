/*
 * Shows a comics card before and after a conversion or upgrade: Show calls the base Show, switches
 * on the matching title and fills the previous and current slots through SetItem.
 */
using UnityEngine;

/// <summary>
/// The result of converting or upgrading a comics card: the card before and after.
/// </summary>
public class ComicsCardResultPopup : PopupBase
{
	public enum TYPE
	{
		Convert,
		Upgrade,
	}

	public GameObject convertTitle;
	public GameObject upgradeTitle;
	public ItemIcon prevIcon;
	public UILabel prevName;
	public UILabel prevDesc;
	public ItemIcon curIcon;
	public UILabel curName;
	public UILabel curDesc;

	public void Show(MyItem prevItem, MyItem curItem, TYPE type)
	{
		base.Show();
		// Each title is active only for its own type.
		convertTitle.SetActive(type == TYPE.Convert);
		upgradeTitle.SetActive(type == TYPE.Upgrade);
		SetItem(prevItem, prevIcon, prevName, prevDesc);
		SetItem(curItem, curIcon, curName, curDesc);
	}

	static void SetItem(MyItem item, ItemIcon icon, UILabel nameLabel, UILabel descLabel)
	{
		// A missing item or one without data blanks the slot, so text from an earlier showing does
		// not remain.
		if (item == null || item.Data == null)
		{
			icon.Init();
			nameLabel.text = descLabel.text = string.Empty;
			return;
		}
		icon.Init(item.Data.Icon, item.Data.Icon_Alpha, item.Data.grade, item.EnchantLv);
		nameLabel.text = item.Name;
		descLabel.text = item.Desc;
	}
}
