/*
 * Fills six equipment icons from a hero's equipped items, choosing the icon by each item's type; a
 * null hero leaves all icons untouched.
 */
using UnityEngine;

public class HeroEquipmentList : MonoBehaviour {

	public InventoryItemIcon weapon;
	public InventoryItemIcon head;
	public InventoryItemIcon upper;
	public InventoryItemIcon lower;
	public InventoryItemIcon hands;
	public InventoryItemIcon boots;

	public void SetInfo(MyHeroInfo heroInfo)
	{
		if (heroInfo == null)
		{
			return;
		}
		
		for (int i = 0, count = heroInfo.equipments.Count; i < count; i++)
		{
			var eq = heroInfo.equipments[i];
			switch (eq.itemType)
			{
				// The weapon icon takes the EquipStart type. Item types without a case are
				// skipped, and an icon with no matching item keeps whatever it showed before.
				case ITEM_TYPE.EquipStart:
					weapon.Init(eq.ItemId);
					break;
				
				case ITEM_TYPE.EquipHead:
					head.Init(eq.ItemId);
					break;
				
				case ITEM_TYPE.EquipUpper:
					upper.Init(eq.ItemId);
					break;
				
				case ITEM_TYPE.EquipLower:
					lower.Init(eq.ItemId);
					break;
				
				case ITEM_TYPE.EquipHands:
					hands.Init(eq.ItemId);
					break;
				
				case ITEM_TYPE.EquipBoots:
					boots.Init(eq.ItemId);
					break;
			}
		}
	}
}
