using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop screen's content: the category tabs of the shop type asked for in Arg and a grid with
/// one ShopScrollItem per goods of the selected category. Callers set Arg before the shop opens.
/// </summary>
public class ShopViewController : MonoBehaviour
{
	/// <summary>
	/// What the shop opens on: its type, category and, optionally, the goods to show first.
	/// </summary>
	public static ShopViewControllerArg Arg = new ShopViewControllerArg();

	public ShopTabGroupItem[] tabs = new ShopTabGroupItem[0];
	public UICustomGrid grid;
	public GameObject itemPrefab;

	[HideInInspector]
	public SHOP_TYPE curShopType = SHOP_TYPE.LOBBY;
	SHOP_CATEGORY curCategory = SHOP_CATEGORY.NONE;
	readonly List<ShopScrollItem> items = new List<ShopScrollItem>();
	bool updateReserved;

	public void Show(bool isBack, object opt)
	{
		// Entering the shop asks for the goods list; the layout follows its answer. A back keeps the rows it lays now, which a
		// buy again (Repurchase, from the hero result) opens its confirm on.
		InitLayout();
		if (!isBack)
			Global.db.UpdateShopData(InitLayout, true);
	}

	/// <summary>
	/// Lays the shop out again from Arg.
	/// </summary>
	public void InitLayout()
	{
		curShopType = Arg.type;
		SHOP_CATEGORY[] categories = ShopCategory.GetCategorys(curShopType);
		curCategory = System.Array.IndexOf(categories, Arg.category) >= 0 ? Arg.category
			: categories.Length > 0 ? categories[0] : Arg.category;
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].category = i < categories.Length ? categories[i] : SHOP_CATEGORY.NONE;
			if (tabs[i].toggle != null)
				tabs[i].toggle.value = tabs[i].category == curCategory;
		}
		ShowCategory(curCategory);
	}

	/// <summary>
	/// The tabs' toggles call this when they change (onChange): the tab turned on shows its
	/// category, which the shop then keeps when it lays itself out again.
	/// </summary>
	public void OnClickTab()
	{
		UIToggle toggle = UIToggle.current;
		ShopTabGroupItem tab = toggle != null ? System.Array.Find(tabs, t => t.toggle == toggle) : null;
		if (tab == null || !toggle.value || tab.category == curCategory)
			return;
		Arg.category = tab.category;
		ShowCategory(tab.category);
	}

	void ShowCategory(SHOP_CATEGORY category)
	{
		curCategory = category;
		foreach (ShopScrollItem item in items)
			Destroy(item.gameObject);
		items.Clear();

		foreach (ShopItemData data in GetGoods(category))
		{
			GameObject obj = grid.AddChildWithPrefab(itemPrefab);
			ShopScrollItem item = obj != null ? obj.GetComponent<ShopScrollItem>() : null;
			if (item == null)
				continue;
			item.SetData(data, OnBuyGoods, ReserveUpdateUI);
			items.Add(item);
		}
		grid.Refresh();

		int index = items.FindIndex(i => i.Data.id == Arg.goodsId);
		if (index >= 0)
			grid.ScrollToItem(index);
	}

	/// <summary>
	/// The goods of the category on sale now, in the table's sort order.
	/// </summary>
	public static List<ShopItemData> GetGoods(SHOP_CATEGORY category)
	{
		List<ShopItemData> list = new List<ShopItemData>();
		BetterDictionary<int, ShopItemData>.Enumerator enumerator = Global.db.shopTable.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShopItemData data = enumerator.Current.Value;
			bool inCategory = category == SHOP_CATEGORY.RECOMMEND
				? data.suggest != 0 || data.showCategory == category || data.isRecommendCategoryOnlyGoods
				: data.showCategory == category && !data.isRecommendCategoryOnlyGoods;
			if (inCategory && data.visible && !data.CheckDisable(true, false))
				list.Add(data);
		}
		list.Sort((a, b) => a.sort.CompareTo(b.sort));
		return list;
	}

	void OnBuyGoods(string text, ShopItemData data, ref bool deleteGoods)
	{
		Global.me.OnBuyGoodsOk(new BuyGoodsResult(text), data);
		// Goods that can no longer be bought leave the list.
		deleteGoods = data.disable;
		if (deleteGoods)
			ReserveUpdateUI();
	}

	/// <summary>
	/// Buys the same goods again (from the result popup).
	/// </summary>
	public void Repurchase(ShopItemData shopItemData)
	{
		ShopScrollItem item = items.Find(i => i.Data.id == shopItemData.id);
		if (item != null)
			item.OnClickBuy();
	}

	/// <summary>
	/// The list is rebuilt once, at the end of the frame.
	/// </summary>
	public void ReserveUpdateUI()
	{
		updateReserved = true;
	}

	void LateUpdate()
	{
		if (!updateReserved)
			return;
		updateReserved = false;
		ShowCategory(curCategory);
	}

	/// <summary>
	/// Logs the goods of every category of the shop type (a check of the shop table).
	/// </summary>
	public void Test()
	{
		foreach (SHOP_CATEGORY category in ShopCategory.GetCategorys(curShopType))
		{
			foreach (ShopItemData data in GetGoods(category))
				Debug.Log(string.Format("shop {0} {1}: {2} {3}", curShopType, category, data.id, data.name));
		}
	}
}
