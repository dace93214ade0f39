using UnityEngine;

/// <summary>
/// Compares old and new special equipment side by side and charges cost on confirmation.
/// </summary>
public class SpecialEquipOptionChangePopup : PopupBase
{
	public ItemIcon oldEquipIcon;

	public ItemIcon curEquipIcon;

	public UILabel oldEquipName;

	public UILabel curEquipName;

	public UILabel oldEquipAbility;

	public UILabel curEquipAbility;

	public UILabel changeCost;

	private PopupBase.OnDelegate okDelegate;

	private int cost;

	/// <summary>
	/// This overload stores cost, so OnClickChange checks coins against the value passed to this
	/// Show.
	/// </summary>
	public void Show(EquipmentInfo oldEquip, EquipmentInfo curEquip, int cost, PopupBase.OnDelegate okDelegate)
	{
		this.okDelegate = okDelegate;
		this.cost = cost;
		base.Show();
		if (oldEquip != null)
		{
			ItemData itemData = Global.db.GetItemData(oldEquip.ItemId);
			if (itemData != null)
			{
				this.oldEquipIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade, 0, 0, false, false, true);
				this.oldEquipName.text = itemData.Name;
				this.oldEquipAbility.text = itemData.GetSpecialEquipAbilityDesc(oldEquip, null, -1);
				// Ability text length varies, so its scroll view returns to the top on every show.
				UIDragScrollView component = this.oldEquipAbility.GetComponent<UIDragScrollView>();
				if (component != null)
				{
					component.scrollView.ResetPosition(true);
				}
			}
		}
		if (curEquip != null)
		{
			ItemData itemData2 = Global.db.GetItemData(curEquip.ItemId);
			if (itemData2 != null)
			{
				this.curEquipIcon.Init(itemData2.Icon, itemData2.Icon_Alpha, itemData2.grade, 0, 0, false, false, true);
				this.curEquipName.text = itemData2.Name;
				this.curEquipAbility.text = itemData2.GetSpecialEquipAbilityDesc(curEquip, null, -1);
				UIDragScrollView component2 = this.curEquipAbility.GetComponent<UIDragScrollView>();
				if (component2 != null)
				{
					component2.scrollView.ResetPosition(true);
				}
			}
		}
		if (this.changeCost != null)
		{
			this.changeCost.text = CommonUtil.GetRequiredCoin(cost, false);
		}
	}

	public void Show(MyItem oldItem, MyItem curItem, int cost, PopupBase.OnDelegate okDelegate)
	{
		this.okDelegate = okDelegate;
		// Stored so OnClickChange can compare against the player's coins.
		this.cost = cost;
		base.Show();
		if (oldItem != null)
		{
			ItemData data = oldItem.Data;
			if (data != null)
			{
				this.oldEquipIcon.Init(data.Icon, data.Icon_Alpha, data.grade, 0, 0, false, false, true);
				this.oldEquipName.text = data.Name;
				this.oldEquipAbility.text = data.GetSpecialEquipAbilityDesc(null, oldItem, -1);
				UIDragScrollView component = this.oldEquipAbility.GetComponent<UIDragScrollView>();
				if (component != null)
				{
					component.scrollView.ResetPosition(true);
				}
			}
		}
		if (curItem != null)
		{
			ItemData data2 = curItem.Data;
			if (data2 != null)
			{
				this.curEquipIcon.Init(data2.Icon, data2.Icon_Alpha, data2.grade, 0, 0, false, false, true);
				this.curEquipName.text = data2.Name;
				this.curEquipAbility.text = data2.GetSpecialEquipAbilityDesc(null, curItem, -1);
				UIDragScrollView component2 = this.curEquipAbility.GetComponent<UIDragScrollView>();
				if (component2 != null)
				{
					component2.scrollView.ResetPosition(true);
				}
			}
		}
		if (this.changeCost != null)
		{
			this.changeCost.text = CommonUtil.GetRequiredCoin(cost, false);
		}
	}

	public void OnClickChange()
	{
		// Short on gold, the player is offered the gold shop and the popup stays open.
		if (Global.me.Coin < this.cost)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop", string.Empty);
			return;
		}
		if (this.okDelegate != null)
		{
			this.okDelegate();
		}
		base.Close();
	}

	/// <summary>
	/// Every hide, including after a confirmed change, announces ITEM_CHANGED so listeners refresh
	/// item displays.
	/// </summary>
	public override void Hide()
	{
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
		base.Hide();
	}
}
