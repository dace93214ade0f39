/*
 * A confirmation popup comparing an old and a current special equipment and the cost of the
 * change. Each Show overload stores the cost and OK delegate and fills icon, name and ability text
 * for both sides. The EquipmentInfo overload looks up ItemData by ItemId and passes the equipment
 * as the first argument to GetSpecialEquipAbilityDesc; the MyItem overload reads item.Data and
 * passes the item as the second. A side whose input or item data is null keeps whatever was shown
 * before. OnClickChange checks coins, runs the delegate and closes, and hiding always raises an
 * ITEM_CHANGED event.
 */
using UnityEngine;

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
			ItemData oldItemData = Global.db.GetItemData(oldEquip.ItemId);
			if (oldItemData != null)
			{
				this.oldEquipIcon.Init(oldItemData.Icon, oldItemData.Icon_Alpha, oldItemData.grade, 0, 0, false, false, true);
				this.oldEquipName.text = oldItemData.Name;
				this.oldEquipAbility.text = oldItemData.GetSpecialEquipAbilityDesc(oldEquip, null, -1);
				UIDragScrollView oldDragScrollView = this.oldEquipAbility.GetComponent<UIDragScrollView>();
				if (oldDragScrollView != null)
				{
					// Scrolls the ability text back to its start, so each show begins at the top
					// of the description.
					oldDragScrollView.scrollView.ResetPosition(true);
				}
			}
		}
		if (curEquip != null)
		{
			ItemData curItemData = Global.db.GetItemData(curEquip.ItemId);
			if (curItemData != null)
			{
				this.curEquipIcon.Init(curItemData.Icon, curItemData.Icon_Alpha, curItemData.grade, 0, 0, false, false, true);
				this.curEquipName.text = curItemData.Name;
				this.curEquipAbility.text = curItemData.GetSpecialEquipAbilityDesc(curEquip, null, -1);
				UIDragScrollView curDragScrollView = this.curEquipAbility.GetComponent<UIDragScrollView>();
				if (curDragScrollView != null)
				{
					curDragScrollView.scrollView.ResetPosition(true);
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
		// Like the other overload, the cost is kept for the coin check in OnClickChange.
		this.cost = cost;
		base.Show();
		if (oldItem != null)
		{
			ItemData oldItemData = oldItem.Data;
			if (oldItemData != null)
			{
				this.oldEquipIcon.Init(oldItemData.Icon, oldItemData.Icon_Alpha, oldItemData.grade, 0, 0, false, false, true);
				this.oldEquipName.text = oldItemData.Name;
				this.oldEquipAbility.text = oldItemData.GetSpecialEquipAbilityDesc(null, oldItem, -1);
				UIDragScrollView oldDragScrollView = this.oldEquipAbility.GetComponent<UIDragScrollView>();
				if (oldDragScrollView != null)
				{
					oldDragScrollView.scrollView.ResetPosition(true);
				}
			}
		}
		if (curItem != null)
		{
			ItemData curItemData = curItem.Data;
			if (curItemData != null)
			{
				this.curEquipIcon.Init(curItemData.Icon, curItemData.Icon_Alpha, curItemData.grade, 0, 0, false, false, true);
				this.curEquipName.text = curItemData.Name;
				this.curEquipAbility.text = curItemData.GetSpecialEquipAbilityDesc(null, curItem, -1);
				UIDragScrollView curDragScrollView = this.curEquipAbility.GetComponent<UIDragScrollView>();
				if (curDragScrollView != null)
				{
					curDragScrollView.scrollView.ResetPosition(true);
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
		// A shortage offers the gold shop through the "MoveToGoldShop" message on Global.Root. The
		// delegate is not run and the popup stays open.
		if (Global.me.Coin < this.cost)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop", string.Empty);
			return;
		}
		if (this.okDelegate != null)
		{
			this.okDelegate();
		}
		// The popup closes only after the delegate has run.
		base.Close();
	}

	public override void Hide()
	{
		// The ITEM_CHANGED event is dispatched before the base Hide on every hide, whether or not
		// a change was made.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
		base.Hide();
	}
}
