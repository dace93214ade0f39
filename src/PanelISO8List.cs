using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's unequipped enhancement items, one tab per kind. In sell mode the rows pick items
/// for the sell tray (panelSell); otherwise they offer equipping, upgrading or mixing. Equipping
/// goes through the ISO8 scene, which puts the equipped panel into equip mode.
/// </summary>
public class PanelISO8List : MonoBehaviour
{
	const int IsoKindCount = ITEM_TYPE.IsoEnd - ITEM_TYPE.IsoStart + 1;

	public UIReuseScrollView scrollView;
	/// <summary>
	/// One tab per enhancement item kind, in ITEM_TYPE order; a tab after those lists upgrade
	/// boosts.
	/// </summary>
	public UIToggle[] tabs = new UIToggle[0];
	public PanelISO8Sell panelSell;

	int curTab;
	bool isSell;
	List<MyItem> items = new List<MyItem>();
	readonly List<long> sellList = new List<long>();

	void Awake()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			int tab = i;
			EventDelegate.Set(tabs[i].onChange, () =>
			{
				if (tabs[tab].value && curTab != tab)
					SelectTab(tab);
			});
		}
	}

	void OnEnable()
	{
		AutoSelectTab();
	}

	static ITEM_TYPE TabType(int tab)
	{
		return tab < IsoKindCount ? ITEM_TYPE.IsoStart + tab : ITEM_TYPE.ConsumableISO8UpgradeBoost;
	}

	/// <summary>
	/// Shows the tab last chosen (the first at the start).
	/// </summary>
	public void AutoSelectTab()
	{
		SelectTab(curTab);
	}

	public void UnselectTab()
	{
		foreach (UIToggle tab in tabs)
			tab.SetState(false);
	}

	void SelectTab(int tab)
	{
		curTab = tab;
		for (int i = 0; i < tabs.Length; i++)
			tabs[i].SetState(i == tab);
		InitList();
	}

	void InitList()
	{
		items.Clear();
		Global.me.inventory.GetItemList(ref items, TabType(curTab));
		items.RemoveAll(item => item.Data == null);
		items.Sort((a, b) => b.Data.grade != a.Data.grade ? b.Data.grade.CompareTo(a.Data.grade) : b.EnchantLv.CompareTo(a.EnchantLv));
		scrollView.Init(items.Count, (item, index) =>
		{
			UIListItemISO8 content = item.GetContent<UIListItemISO8>();
			if (content != null && items.Valid(index))
				content.SetData(items[index], this, isSell, sellList.Contains(items[index].isn), OnSellCheck);
		}, null, true);
	}

	// ---- selling

	public void OnClickSell()
	{
		isSell = true;
		ClearSell();
	}

	public void OnClickSellCancel()
	{
		isSell = false;
		ClearSell();
	}

	void ClearSell()
	{
		sellList.Clear();
		panelSell.Clear();
		if (gameObject.activeInHierarchy)
			InitList();
	}

	public int SellCount()
	{
		return sellList.Count;
	}

	void OnSellCheck(bool add, long isn, UIListItemISO8 listItem)
	{
		if (add && !sellList.Contains(isn))
		{
			sellList.Add(isn);
			// Clicking the tray slot unpicks the item in the list too.
			panelSell.Regist(isn, slotIsn =>
			{
				sellList.Remove(slotIsn);
				scrollView.Refresh();
			});
		}
		else if (!add && sellList.Remove(isn))
		{
			panelSell.UnRegist(isn);
		}
	}

	// ---- equipping

	/// <summary>
	/// A row's equip button: the ISO8 scene enters (or leaves) equip mode for the targeted item.
	/// </summary>
	public void OnClickEquip(bool on)
	{
		SceneIso8 scene = SceneBase<SceneIso8>.Instance;
		if (scene != null)
			scene.OnClickEquip(on);
	}

	/// <summary>
	/// The rows show the targeted item as chosen while equip mode lasts.
	/// </summary>
	public void ChangeEquipMode(bool on)
	{
		scrollView.UpdateItem(item =>
		{
			UIListItemISO8 content = item.GetContent<UIListItemISO8>();
			if (content != null)
				content.ChangeEquipButton(on && content.GetISN() == Global.me.TargetItemISN);
		});
	}

	/// <summary>
	/// The item left the list (equipped).
	/// </summary>
	public void RemoveSlot(long isn)
	{
		if (items.RemoveAll(item => item.isn == isn) > 0)
			InitList();
	}

	/// <summary>
	/// The items left the inventory.
	/// </summary>
	public void RemoveSlot(List<MyItem> dels)
	{
		foreach (MyItem del in dels)
		{
			if (sellList.Remove(del.isn))
				panelSell.UnRegist(del.isn);
		}
		if (gameObject.activeInHierarchy)
			InitList();
	}
}
