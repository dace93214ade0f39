/*
 * Lets the player choose how many of one owned item to sell, from 1 up to the owned count. The
 * increase, decrease and max buttons and a slider all stay in step with that count, and the total
 * is the count times the sell price. Selling passes the count to the confirm delegate and closes;
 * cancelling runs the base cancel and then the cancel delegate.
 */
using UnityEngine;

public class ItemSellPopup : PopupBase
{
	public UILabel itemNameLabel;
	public UILabel itemPriceLabel;
	public UILabel itemPriceTotalLabel;
	public UILabel itemSellCountLabel;
	public InvenSlot invenSlot;
	public UIButton btnInc;
	public UIButton btnDec;
	public UIButton btnMax;
	public UISlider slider;

	private int itemOwnCount;
	private int itemSellCount;
	private int itemPrice;
	private OnSellConfirmDelegate onSellConfirmDelegate;
	private OnDelegate onCancelDelegate;

    public void SetOnSellConfirmDelegate(OnSellConfirmDelegate d)
    {
        onSellConfirmDelegate = d;
    }

	public void SetOnCancelDelegate(OnDelegate d)
	{
		onCancelDelegate = d;
	}

	public override void OnClickCancel()
	{
		base.OnClickCancel();

		if (onCancelDelegate != null)
		{
			onCancelDelegate();
		}
	}

	public void OnClickSell()
	{
		if (onSellConfirmDelegate != null)
		{
			onSellConfirmDelegate(itemSellCount);
		}

		Close();
	}

	public void OnClickDecrease()
	{
		itemSellCount --;

		if (itemSellCount < 1)
		{
			itemSellCount = 1;
		}

		UpdateItemSellCount();
	}

	public void OnClickIncrease()
	{
		itemSellCount ++;

		if (itemSellCount >= itemOwnCount)
		{
			itemSellCount = itemOwnCount;
		}

		UpdateItemSellCount();
	}

	public void OnClickMax()
	{
		itemSellCount = itemOwnCount;

		UpdateItemSellCount();
	}

	public void Show(MyItem myItem)
	{
		base.Show();

		itemOwnCount = myItem.itemCount;
		itemSellCount = 1;

		UpdateItemSellCount( true );
		// The slider is disabled for a single item and gets one step per owned item.
		slider.enabled = itemOwnCount > 1;
		slider.numberOfSteps = itemOwnCount;

		var itemData = myItem.Data;
		if (itemData != null)
		{
			itemPrice = itemData.sellPrice;
			itemPriceLabel.text = CommonUtil.GetNumFromLanguage(itemPrice);

			itemNameLabel.text = itemData.Name;

			invenSlot.SetData(itemData.itemID, itemData.itemType, myItem.EnchantLv, myItem.Quality, itemOwnCount );
		}

		UpdateItemSellCount();
	}

	void UpdateItemSellCount(bool updateSlider = true)
	{
		itemSellCountLabel.text = CommonUtil.GetNumFromLanguage(itemSellCount);
		itemPriceTotalLabel.text = CommonUtil.GetNumFromLanguage(itemSellCount * itemPrice);

		// Increase and max are disabled at the owned count, and decrease at 1.
		btnInc.isEnabled = (itemSellCount < itemOwnCount);
		btnDec.isEnabled = (itemSellCount > 1);
		btnMax.isEnabled = (itemSellCount < itemOwnCount);

		if (updateSlider == true)
		{
			// Maps counts 1 to owned onto 0 to 1; for example, 5 owned and count 3 give 0.5. A
			// single item sits at 1.
			if (itemOwnCount == 1)
				slider.value = 1.0f;
			else
				slider.value = (float)(itemSellCount - 1) / (float)(itemOwnCount - 1);
		}
	}

	public void OnSliderValueChanged()
	{
		// This is the reverse mapping: 0.5 with 5 owned gives round(2) + 1 = 3. The slider is not
		// written back here because it is the source of the change.
		itemSellCount = (int)Mathf.Round(slider.value * (itemOwnCount - 1)) + 1;
		UpdateItemSellCount(false);
	}

	public delegate void OnSellConfirmDelegate(int sellCount);
}
