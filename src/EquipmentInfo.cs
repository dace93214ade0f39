/*
 * Represents one piece of equipment on a hero: its item type, item id, random option and upgrade
 * point. Item data is fetched lazily from Global.db, and the colored description is cached until
 * ItemId changes. LoadJson fills one JSON property per call. The static SetIcon overloads show
 * uniform equipment in place of the item when the hero wears a uniform that matches, and HasAlarm
 * decides whether an equip or rank-up action is currently possible.
 */
using UnityEngine;
using System.Text;

[CustomBuffContract]
public class EquipmentInfo
{
	public string PointPercentString { get { return GetDecimalPointPercentString(UpgradePoint); } }
	/// <summary>
	/// Scales the point against GetMaxUpgradePoint to a percent with one decimal place, so 250000
	/// of 1000000 is 25 percent.
	/// </summary>
	public static string GetDecimalPointPercentString(int point)
	{
		return string.Format("{0}%", CommonUtil.GetStaticDecimalPoint(CommonUtil.FloorToFloat((float)point / (float)GetMaxUpgradePoint() * 100f, 1), 1));
	}

	[CustomBuffMember(1)]
	public ITEM_TYPE itemType;

	public int UpgradeRate
	{
		get
		{
			if(Data != null)
			{
				EquipSpecialEnhanceData enhanceData = Global.db.GetEquipSpecialNextEnhanceData(ITEM_TYPE.EquipSpecial, Data.grade);
				if(enhanceData != null)
				{
					// Uses the enhance row for the current grade. For example, 500 points against
					// a maxPoint of 2000 gives 25. The result is 0 when item data or the enhance
					// row is missing.
					return Mathf.FloorToInt((float)UpgradePoint / (float)enhanceData.maxPoint * 100f);
				}
			}

			return 0;
		}
	}
    public static int GetMaxUpgradePoint()
    {
		return 1000000;
    }

	[CustomBuffMember(2)]
	public RandomOption randomOption = new RandomOption();

	private int itemId;
	private int heroGroupId;

	public int UpgradePoint;

	[CustomBuffMember(3)]
	public int ItemId
	{
		get	{ return itemId; }
		set
		{			
			itemId = value;
			// Clearing desc before reloading data makes the next Desc read rebuild the text for
			// the new item.
			desc = string.Empty;
			data = Global.db.GetItemData(ItemId);
		}
	}

	private ItemData data;
	public ItemData Data
	{
		get
		{
			if(data != null) return data;

			data = Global.db.GetItemData(ItemId);
			return data;
		}
	}

	private string desc;
	public string Desc
	{
		get
		{
			// An empty desc marks the cache as stale, which the ItemId setter causes.
			if(desc != string.Empty) return desc;

			StringBuilder sb = new StringBuilder();

			// 장비 기본
			StringBuilder sb1 = new StringBuilder();

			// 장비 기본 능력치
			Ability.GetDesc(ref Data.abilities, ref sb1);						
			sb.Append(string.Format("{0}{1}[-]", CommonColor.abilityBase, sb1.ToString()));

			// 랜덤 능력치
			StringBuilder sb2 = new StringBuilder();

			Ability.GetDesc(ref randomOption.abilities, ref sb2);
			if(sb.ToString() != string.Empty && sb2.ToString() != string.Empty)
			{
				// Puts the random abilities on a new line below the base abilities.
				sb.Append("\n");
			}

			sb.Append(string.Format("{0}{1}[-]", CommonColor.abilityRandom, sb2.ToString()));

			desc = sb.ToString();

			return desc;
		}
	}

	public EquipmentInfo Copy(bool randomOptionInfo = true)
	{
		EquipmentInfo result = new EquipmentInfo();
		// When the flag is false, the copy keeps the fresh RandomOption from its field
		// initializer.
		if(randomOptionInfo)
		{
			result.randomOption = this.randomOption.Copy();
		}

		result.itemType = this.itemType;
		// Goes through the property setter, so the copy loads its own item data.
		result.ItemId = this.ItemId;
		result.heroGroupId = this.heroGroupId;
		result.UpgradePoint = this.UpgradePoint;
		return result;
	}

	public void LoadJson(LitJson.JsonReader	reader)
	{
		// Handles only the property the reader is on, so the caller drives the loop. Property
		// names that match no branch are ignored.
		string propertyName = JsonUtil.GetPropertyName(reader);

		if (propertyName == "gid")
		{
			heroGroupId = JsonUtil.GetValueInt(reader);
		}
		else if (propertyName == "type")
		{
			itemType = (ITEM_TYPE)JsonUtil.GetValueInt(reader);
		}
		else if (propertyName == "id")
		{
			ItemId = JsonUtil.GetValueInt(reader);
		}
		else if (propertyName == "opt")
		{
			randomOption.ReadOption(JsonUtil.GetValue(reader, false));
		}
		else if (propertyName == "ep") //Enchant Point
		{
			UpgradePoint = JsonUtil.GetValueInt(reader);
		}
	}

	public void SetWearEquipSetup(int heroGroupId, ITEM_TYPE _itemType)
	{
		// The rank is the type's offset from EquipWeapon plus one. For EquipWeapon with
		// heroGroupId 12, the item id is 100000000 + 120000 + 100 = 100120100.
		int rank = ((int)_itemType - (int)ITEM_TYPE.EquipWeapon) + 1;

		this.itemType = _itemType;
		this.ItemId = 100000000 + heroGroupId * 10000 + rank * 100;
	}

	public void SetItem(ITEM_TYPE _itemType, int _itemId)
	{
		this.itemType = _itemType;
		this.ItemId = _itemId;
	}

	public EquipmentData GetEquipmentData()
	{
		EquipmentData e = Global.db.GetEquipmentData(this.ItemId, itemType == ITEM_TYPE.EquipSpecial);
		return e;
	}

	public static void SetIcon(ItemIcon itemIcon, UILabel label, ItemData itemData, int equipRank, MyHeroInfo heroInfo)
	{
		// check equip uniform
		EquipmentInfo equipmentInfo = null;
		if (heroInfo != null)
		{
			equipmentInfo = heroInfo.GetUniformEquipmentInfo();			
		}
		// Uniform data takes priority. When it exists, the icon and label show the uniform name,
		// with a "+rank" suffix when the rank is above 0, and the method returns early.
		if (equipmentInfo != null && itemData != null)
		{	
			UniformEquipmentData uniformEquipmentData = UniformEquipmentData.GetUniformEquipmentData(equipmentInfo.ItemId, itemData.itemType);
			if (uniformEquipmentData != null)
			{
				if (itemIcon != null)
				{
					itemIcon.Init(uniformEquipmentData, equipRank);
				}
				if (label != null)
				{
					if (equipRank > 0)
						label.text = string.Format("{0} {1}+{2}[-]", Localization.Get("UNIFORM_" + uniformEquipmentData.nameNo), CommonColor.equipUpgraded, equipRank);
					else
						label.text = Localization.Get("UNIFORM_" + uniformEquipmentData.nameNo);
				}
				return;
			}
		}

		if (itemIcon != null)
		{
			// Without item data, the icon gets its default Init and the label is set to empty.
			if(itemData != null)
			itemIcon.Init(itemData.Icon, itemData.Icon_Alpha, 0, equipRank, 0, false, false, true);
			else
				itemIcon.Init();
		}
		if (label != null)
		{
			if(itemData != null)
                label.text = itemData.Name;
			else
				label.text = string.Empty;
		}
	}

	/// <summary>
	/// Follows the same uniform-first rule as the overload above, but writes to a texture and a
	/// name string instead of an icon and a label.
	/// </summary>
	public static void SetIcon(ref UITexture icon, ref string itemName, ItemData itemData, int equipRank, MyHeroInfo heroInfo)
	{
		// check equip uniform
		EquipmentInfo equipmentInfo = null;
		if (heroInfo != null)
		{
			equipmentInfo = heroInfo.GetUniformEquipmentInfo();
		}
		if (equipmentInfo != null)
		{
			UniformEquipmentData uniformEquipmentData = UniformEquipmentData.GetUniformEquipmentData(equipmentInfo.ItemId, itemData.itemType);
			if (uniformEquipmentData != null)
			{				
				CommonUtil.SetExtendTexture(icon,  ItemData.GetIcon(uniformEquipmentData.icon), ItemData.GetIconAlpha(uniformEquipmentData.icon), false);
				if (equipRank > 0)
					itemName = string.Format("{0} {1}+{2}[-]", Localization.Get("UNIFORM_" + uniformEquipmentData.nameNo), CommonColor.equipUpgraded, equipRank);
				else
					itemName = Localization.Get("UNIFORM_" + uniformEquipmentData.nameNo);
				return;
			}
		}
        CommonUtil.SetExtendTexture(icon, itemData.Icon, itemData.Icon_Alpha, false);
		itemName = itemData.Name;
	}

	public static bool HasAlarm(EquipmentInfo info, MyHeroInfo heroInfo, int equipRank, ITEM_TYPE itemType)
	{
		// The special slot flags only when it is empty, the hero meets the level constant and the
		// inventory holds special equipment. Other slots flag only when they are below the rank
		// cap, are equipped, and have a next rank row whose upgrade is currently possible.
		if (itemType == ITEM_TYPE.EquipSpecial)
		{
			if (info != null) return false;
			if (heroInfo.Level < Global.constant.SPECIAL_ITEM_EQUIP_LEVEL) return false;
			return Global.me.inventory.GetItemCount(ITEM_TYPE.EquipSpecial, false, false) > 0;
		}
		else
		{			
			if (equipRank < Global.constant.MaxEquipmentRank)
			{
				if (info == null)
					return false;

				EquipmentData data = Global.db.GetNextRankEquipmentData(info.ItemId);
				if (data != null)
				{
					return data.IsUpgradeEnable(heroInfo);
				}
			}
		}		

		return false;
	}

	public bool CanUpgrade()
	{
		return EquipmentData.CanUpgrade(itemType);
	}

	public bool CanApplyEquipSpeciailSkill(int groupId)
	{
		// Returns false when the item id has no item data.
		if (Data == null)
			return false;

		return Data.CanApplyEquipSpeciailSkill(groupId);
	}
}
