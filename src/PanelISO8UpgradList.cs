using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The material list of an upgrade or awakening: items of the target's kind (for an upgrade also,
/// on the second tab, upgrade boosts). Rows are picked and unpicked through the receiver, the
/// target panel.
/// </summary>
public class PanelISO8UpgradList : MonoBehaviour
{
	public UIReuseScrollView scrollView;
	public UIToggle[] tabs = new UIToggle[0];
	public UILabel labelCount;

	ISO8TargetReceiver receiver;
	int curTab;
	List<MyItem> items = new List<MyItem>();

	void Awake()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			int tab = i;
			EventDelegate.Set(tabs[i].onChange, () =>
			{
				if (tabs[tab].value && curTab != tab)
				{
					curTab = tab;
					InitItemList();
				}
			});
		}
	}

	public void SetReciver(ISO8TargetReceiver receiver)
	{
		this.receiver = receiver;
	}

	public void AutoSelectTab()
	{
		curTab = 0;
		for (int i = 0; i < tabs.Length; i++)
			tabs[i].SetState(i == curTab);
		InitItemList();
	}

	public void InitItemList()
	{
		items.Clear();
		MyItem target = Global.me.inventory.GetItem(Global.me.TargetItemISN);
		if (receiver != null && target != null)
		{
			if (receiver.GetReceiverType() == ISO8UpgradeType.AWAKEN)
				Global.me.inventory.GetAwakenableItemList(ref items, target.itemType, target.isn);
			else if (curTab == 0)
				Global.me.inventory.GetEnchantableItemList(ref items, target.itemType, target.isn);
			else
				Global.me.inventory.GetItemList(ref items, ITEM_TYPE.ConsumableISO8UpgradeBoost);
		}
		scrollView.Init(items.Count, (item, index) =>
		{
			UIListItemISO8Upgrade content = item.GetContent<UIListItemISO8Upgrade>();
			if (content != null && items.Valid(index))
				content.SetData(items[index], receiver);
		}, null, true);
	}

	public void UpdateItemCount()
	{
		labelCount.text = items.Count.ToString();
	}

	/// <summary>
	/// Every row shows as not picked.
	/// </summary>
	public void UnselectAll()
	{
		scrollView.UpdateItem(item =>
		{
			UIListItemISO8Upgrade content = item.GetContent<UIListItemISO8Upgrade>();
			if (content != null)
				content.SetSelected(false);
		});
	}

	public void Unselect(long isn)
	{
		scrollView.UpdateItem(item =>
		{
			UIListItemISO8Upgrade content = item.GetContent<UIListItemISO8Upgrade>();
			if (content != null && content.isn == isn)
				content.SetSelected(false);
		});
	}
}
