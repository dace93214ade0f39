/*
 * Shows the cost of enhancing a special item and forwards the confirmed choice to another object.
 * Show fills in the icon, the name and the same gold cost on both enhance options, loads the boost
 * material icon and enables or disables the hero enhance button. Each button checks the player's
 * coin against that cost: when short it offers the gold shop, otherwise it names
 * OnClickNormalEnhanceOk or OnClickHeroEnhanceOk on the target object as the OK callback.
 */
using UnityEngine;
public class SpecialEquipEnhancePopup : PopupBase
{
	public ItemIcon itemIcon;
	public UILabel itemName;
	public UILabel normalEnhanceGoldLabel;
	public UILabel heroEnhanceGoldLabel;
	public UITexture materialTexture;
	public UIButton heroEnhanceBtn;
	private int requireGold;
	private GameObject targetObj;
	public void Show(ItemData itemData, int totalGold, GameObject target, bool enableHeroEnhance)
	{
		base.Show();
		this.targetObj = target;
		// With null itemData, the icon and name keep whatever they showed before.
		if (itemData != null)
		{
			this.itemIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade, itemData.GetSpecialEquipGrade(), 0, false, false, true);
			this.itemName.text = itemData.Name;
		}
		this.requireGold = totalGold;
		this.normalEnhanceGoldLabel.text = CommonUtil.GetRequiredCoin(this.requireGold, false);
		this.heroEnhanceGoldLabel.text = CommonUtil.GetRequiredCoin(this.requireGold, false);
		ItemData boostItemData = Global.db.GetItemData(ITEM_TYPE.ConsumableHeroEquipSpecialBoost);
		if (boostItemData != null)
		{
			CommonUtil.SetExtendTexture(this.materialTexture, ItemData.GetIcon(boostItemData.iconName), ItemData.GetIconAlpha(boostItemData.iconName), false);
		}
		if (enableHeroEnhance)
		{
			this.heroEnhanceBtn.Enable();
		}
		else
		{
			this.heroEnhanceBtn.Disable();
		}
	}
	public void OnClickNormalEnhance()
	{
		// Coin equal to the cost is enough; only strictly less counts as short.
		if (Global.me.Coin < this.requireGold)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), base.gameObject, "GoToGoldShop", string.Empty);
		}
		else
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_22"), this.targetObj, "OnClickNormalEnhanceOk", string.Empty);
		}
	}
	public void OnClickHeroEquipEnhance()
	{
		if (Global.me.Coin < this.requireGold)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), base.gameObject, "GoToGoldShop", string.Empty);
		}
		else
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_22"), this.targetObj, "OnClickHeroEnhanceOk", string.Empty);
		}
	}
	/// <summary>
	/// Named as the OK callback of the not-enough-gold popup; it closes this popup before moving to
	/// the gold shop.
	/// </summary>
	private void GoToGoldShop()
	{
		base.Close();
		Global.sceneMgr.MoveToGoldShop();
	}
}
