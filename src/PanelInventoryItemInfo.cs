using UnityEngine;

/// <summary>
/// The inventory's info panel: the item last tapped (icon, name, description); in multiple choice
/// mode a guide to pick the items to sell takes its place.
/// </summary>
public class PanelInventoryItemInfo : MonoBehaviour
{
	public GameObject infoRoot;
	public GameObject multipleChoiceGuide;
	public ItemIcon itemIcon;
	public UILabel nameLabel;
	public UILabel descLabel;

	SceneInventory scene;
	MyItem item;

	public void SetParentScene(SceneInventory scene)
	{
		this.scene = scene;
	}

	public void ShowItemInfo(MyItem item)
	{
		this.item = item;
		infoRoot.SetActive(item != null && !scene.IsMultipleChoice);
		if (item == null)
			return;
		itemIcon.Init(item.Data.Icon, item.Data.Icon_Alpha, item.Data.grade, item.EnchantLv, item.itemCount);
		nameLabel.text = item.Name;
		descLabel.text = item.Desc;
	}

	public void OnClickMultipleChoice(bool isMultipleChoice)
	{
		infoRoot.SetActive(item != null && !isMultipleChoice);
		multipleChoiceGuide.SetActive(isMultipleChoice);
	}
}
