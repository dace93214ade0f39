using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The target of a mix (the targeted item) and the one material picked for it from the list of
/// fully upgraded items of the same kind and grade.
/// </summary>
public class PanelISO8MixTarget : MonoBehaviour
{
	public ItemIcon targetItemIcon;
	public ItemIcon materialItemIcon;
	public UIReuseScrollView scrollView;

	/// <summary>
	/// The picked material; 0 for none.
	/// </summary>
	[HideInInspector]
	public long materialISN;

	List<MyItem> items = new List<MyItem>();

	void OnEnable()
	{
		materialISN = 0;
		MyItem target = Global.me.inventory.GetItem(Global.me.TargetItemISN);
		items.Clear();
		if (target != null)
		{
			targetItemIcon.Init(target.Data.Icon, target.Data.Icon_Alpha, target.Data.grade, target.EnchantLv);
			Global.me.inventory.GetISO8MixableItemList(ref items, target.itemType, target.Data.grade, target.isn);
		}
		scrollView.Init(items.Count, (item, index) =>
		{
			UIListItemISO8Mix content = item.GetContent<UIListItemISO8Mix>();
			if (content != null && items.Valid(index))
				content.SetData(items[index], this);
		}, null, true);
		UpdateMaterial();
	}

	public void SelectMaterialItem(long isn)
	{
		materialISN = isn;
		UpdateMaterial();
	}

	public void OnClickUnselectMaterial()
	{
		materialISN = 0;
		UpdateMaterial();
	}

	void UpdateMaterial()
	{
		MyItem material = materialISN != 0 ? Global.me.inventory.GetItem(materialISN) : null;
		if (material != null)
			materialItemIcon.Init(material.Data.Icon, material.Data.Icon_Alpha, material.Data.grade, material.EnchantLv);
		else
			materialItemIcon.Init();
		scrollView.UpdateItem(item =>
		{
			UIListItemISO8Mix content = item.GetContent<UIListItemISO8Mix>();
			if (content != null)
				content.SetSelected(content.GetIndex() >= 0 && items.Valid(content.GetIndex()) && items[content.GetIndex()].isn == materialISN);
		});
	}
}
