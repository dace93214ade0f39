/*
 * Holds one item in a sell list. Regist shows the item's icon and stores a click callback. A click
 * hands the stored isn to that callback once, then empties the icon and drops the callback.
 */
using UnityEngine;


public class ISO8SellSlot : StaticListScrollViewItem
{
	public ItemIcon itemIcon;

	[HideInInspector]
	public long isn;

	private ISO8SellSlot.OnClickItem callBackOnClick;

	/// <summary>
	/// Registration is judged by the callback alone, so a Regist call without a callback reads as
	/// unregistered even though isn is set.
	/// </summary>
	public bool IsRegisted()
	{
		return !(this.callBackOnClick == null);
	}

	public void Regist(long isn, ISO8SellSlot.OnClickItem callBackOnClick = null)
	{
		this.isn = isn;
		this.callBackOnClick = callBackOnClick;
		MyItem item = Global.me.inventory.GetItem(isn);
		if (this.itemIcon)
		{
			if (item != null)
			{
				this.itemIcon.Init(item.Data.Icon, item.Data.Icon_Alpha, item.Data.grade, item.EnchantLv, 0, false, false, true);
			}
			else
			{
				this.itemIcon.Init();
			}
		}
	}

	public void UnRegist()
	{
		this.isn = 0L;
		this.callBackOnClick = null;
		this.itemIcon.Init();
	}

	private void OnClick()
	{
		if (this.callBackOnClick == null)
		{
			return;
		}
		this.callBackOnClick(this.isn);
		this.itemIcon.Init();
		this.callBackOnClick = null;
	}

	public delegate void OnClickItem(long isn);
}
