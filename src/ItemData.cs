/*
 * Holds one item-table row and answers display and type questions about it. Rows come in through
 * LoadCSV, which reads columns by a running index, or through Read, which takes back what Write
 * produced; both fill the public fields declared further down and key the table by itemID. The
 * display properties build localized, grade-coloured names and descriptions and load icons from
 * asset bundles. The static type tests classify an ITEM_TYPE by numeric range or listed values,
 * and the instance versions forward this item's own type.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ItemData
{
	public int displayGrade
	{
		get
		{
			return grade;
		}
	}

	public string Name
	{
		get
		{
			// Special equipment is coloured by GetSpecialEquipGrade, which is grade minus one
			// clamped at 0; the ISO8 and coloured-name branches use grade minus one without the
			// clamp.
			if (itemType == ITEM_TYPE.EquipSpecial)
			{
				return string.Format("{0}{1}[-]", CommonColor.GradeColor(GetSpecialEquipGrade()), Localization.Get("ITEM_" + itemID));
			}
			else if (IsEquipType())
			{
				// For ranked equipment, the name comes from the equipItemId of the data fetched
				// with rank 0, followed by the upgrade colour and "+rank", so rank 2 ends in "+2".
				// Rank 0 or missing data falls back to the item's own key.
				EquipmentData data = Global.db.GetEquipmentDataWithRank(itemID, 0);
				if (data != null && EquipmentData.Rank(itemID) > 0)
				{
					return string.Format("{0} {1}+{2}[-]", Localization.Get("ITEM_" + data.equipItemId),
						CommonColor.equipUpgraded, EquipmentData.Rank(itemID));
				}

				return Localization.Get("ITEM_" + itemID);
			}
			else if (IsISO8Type())
			{
				// ISO8 names use a key built from the item type rather than the item id, so all
				// items of one type share a name.
				int itemTypeValue = (int)itemType;

				return string.Format("{0}{1}[-]", CommonColor.GradeColor(grade - 1), Localization.Get("ITEM_TYPE_" + itemTypeValue));
			}
			else if (DisplayColoredName())
			{
				return string.Format("{0}{1}[-]", CommonColor.GradeColor(grade - 1), Localization.Get("ITEM_" + itemID));
			}
			else
			{
				return Localization.Get("ITEM_" + itemID);
			}
		}
	}

	public string Desc
	{
		get
		{
			string retStr = Localization.Get("ITEM_DESC_" + itemID);
			// A result that still contains the ITEM_ prefix is taken as a missing entry and gives
			// an empty description.
			if (retStr.Contains("ITEM_"))
			{
				return string.Empty;
			}

			return retStr;
		}
	}

	public Texture Icon
	{
		get
		{
			Texture tex = null;

			// Hero map and uniform items try the character folder first; when that load returns
			// null, the item folder is used instead.
			if (IsHeroIconUsed())
			{
				tex = HeroIcon;
			}

			if (tex == null)
			{
				tex = GetIcon(iconName);
			}

			return tex;
		}
	}

	public Texture Icon_Alpha
	{
		get
		{
			Texture tex = null;

			if (IsHeroIconUsed())
			{
				tex = HeroIconAlpha;
			}

			if (tex == null)
			{
				tex = GetIconAlpha(iconName);
			}

			return tex;
		}
	}

	public Texture LargeIcon
	{
		get
		{
			// Large icons come only from the item folder, with no character-folder lookup.
			return GetIcon(largeIconName);
		}
	}

	public Texture LargeIcon_Alpha
	{
		get
		{
			return GetIconAlpha(largeIconName);
		}
	}

	private Texture HeroIcon
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/character/" + iconName + ".png");
		}
	}

	private Texture HeroIconAlpha
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/character/" + iconName + "_alpha.png");
		}
	}

	public static Texture GetIcon(string name)
	{
		return AssetBundleLoader.Load<Texture>("ui/item/" + name + ".png");
	}

	public static Texture GetIconAlpha(string name)
	{
		return AssetBundleLoader.Load<Texture>("ui/item/" + name + "_alpha.png");
	}

	/// <summary>
	/// Reads one ability as an id column followed by a parameter column, and every branch advances
	/// index by two, so the columns after it stay aligned.
	/// </summary>
	private static void LoadAbility(CSVReadValue rv, ref ItemData itemData, ref int index, bool useValueApply)
	{
		var abilityId = rv.GetInt(++index);
		// Id 0 marks an empty slot; its parameter column is skipped.
		if (abilityId == 0)
		{
			++index;
			return;
		}

		// skill 이면 useValue를 가로채서...
		if (abilityId >= 30088)
		{
			// Ids at or above the threshold are not built into an Ability: the parameter column is
			// skipped and, when useValueApply is set, the id replaces the useValue read earlier.
			++index;
			if (useValueApply)
			{
				itemData.useValue = abilityId;
			}

			return;
		}

		var ability = new Ability();

		ability.Id = (ABILITY)abilityId;
		if (ability.IsPercent())
		{
			// Percent abilities read their parameter through GetNormalizedPermillage; all others
			// read a plain float.
			ability.Param = rv.GetNormalizedPermillage(++index); // percent
		}
		else
		{
			ability.Param = rv.GetFloat(++index);
		}

		itemData.abilities.Add(ability);
	}

	/// <summary>
	/// The table as the binary form Read takes back: the count, then each item's CSV values and
	/// abilities.
	/// </summary>
	public static void Write(DBTableSerializer.SerializationWriter writer, Dictionary<int, ItemData> table)
	{
		// Field order must match Read exactly; null strings are written as empty, so they come
		// back as empty strings rather than null.
		writer.Write(table.Count);
		foreach (ItemData d in table.Values)
		{
			writer.Write(d.itemID); writer.Write(d.iconName ?? string.Empty); writer.Write((int)d.itemType); writer.Write(d.grade);
			writer.Write(d.maxStackCount); writer.Write(d.sellPrice); writer.Write(d.useValue);
			writer.Write(d.abilities.Count);
			foreach (Ability a in d.abilities)
			{
				writer.Write((int)a.Id); writer.Write(a.Param);
			}
			writer.Write(d.obtainText); writer.Write(d.prefab ?? string.Empty); writer.Write(d.equip_hero); writer.Write(d.itemGroup);
			writer.Write(d.largeIconName ?? string.Empty);
		}
	}

	public static void Read(DBTableSerializer.SerializationReader reader, ref Dictionary<int, ItemData> table)
	{
		// Dictionary.Add throws if two records share an itemID.
		int count = reader.ReadInt32();
		for (int n = 0; n < count; ++n)
		{
			ItemData d = new ItemData();
			d.itemID = reader.ReadInt32(); d.iconName = reader.ReadString(); d.itemType = (ITEM_TYPE)reader.ReadInt32(); d.grade = reader.ReadInt32();
			d.maxStackCount = reader.ReadInt32(); d.sellPrice = reader.ReadInt32(); d.useValue = reader.ReadInt32();
			// The stored count drives the loop, which reads one int id and one float parameter per
			// ability.
			for (int i = reader.ReadInt32(); i > 0; --i)
				d.abilities.Add(new Ability((ABILITY)reader.ReadInt32(), reader.ReadSingle()));
			d.obtainText = reader.ReadInt32(); d.prefab = reader.ReadString(); d.equip_hero = reader.ReadInt32(); d.itemGroup = reader.ReadInt32();
			d.largeIconName = reader.ReadString();
			table.Add(d.itemID, d);
		}
	}

    public static void LoadCSV(string path, ref Dictionary<int, ItemData> list)
	{
		CSVReadValue rv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool load = loader.Load(ref rv, path);

		if (!load)
		{
			return;
		}

		while (false == rv.IsEOF())
		{
			ItemData itemData = new ItemData();

			// Columns by index: 0 id, 1 icon, 2 type, 3 grade, 4 stack, 5 price, 6 use value, 7 to
			// 10 two ability pairs, 11 obtain text, 12 prefab, 13 equip hero, 14 item group, 15
			// large icon.
			int index = 0;

			itemData.itemID = rv.GetInt(index); // id
			itemData.iconName = rv.GetValue(++index, false);
			itemData.itemType = (ITEM_TYPE)rv.GetInt(++index);
			itemData.grade = rv.GetInt(++index);
			itemData.maxStackCount = rv.GetInt(++index);
			itemData.sellPrice = rv.GetInt(++index);
			itemData.useValue = rv.GetInt(++index);

			for (int i = 0; i < 2; ++i)
			{
				// useValueApply is false for special equipment, so in those rows a high ability id
				// cannot overwrite the useValue column.
				LoadAbility(rv, ref itemData, ref index, !itemData.IsEquipSpecial());
			}

			itemData.obtainText = rv.GetInt(++index);
			itemData.prefab = rv.GetValue(++index, false);
			itemData.equip_hero = rv.GetInt(++index);
			itemData.itemGroup = rv.GetInt(++index);
			itemData.largeIconName = rv.GetValue(++index, false);

			// Dictionary.Add throws on a repeated itemID, ending the load at that row.
			list.Add(itemData.itemID, itemData);

			rv.MoveNext();
		}
	}

	/// <summary>
	/// Filled by LoadAbility or Read; it may hold repeated ids, which GetAccumAbilityParam sums.
	/// </summary>
	public List<Ability> abilities = new List<Ability>();

	public int itemID; // id
	public string iconName;
	public ITEM_TYPE itemType; // Item type
	public int grade; //: Item's star
	public int maxStackCount;
	public int sellPrice; // Sale price
	public int useValue; // Use Value
	public int obtainText; // Acquisition to
	public string prefab; // Prefab
	/// <summary>
	/// Hero group the item is bound to; 0 lets any hero group use it, and a positive value counts
	/// as hero-bound.
	/// </summary>
	public int equip_hero;
	public int itemGroup;
	public string largeIconName;

	public string GetSkillAbilityDesc()
	{
		// Only special equipment treats useValue as a skill id; every other type gives an empty
		// string.
		if (itemType == ITEM_TYPE.EquipSpecial)
		{
			var skillData = Global.db.GetSkillData(useValue);
			if (skillData != null)
			{
				return skillData.GetDesc(SKILL_KIND.EquipSkill, true, true, true);
			}
		}

		return string.Empty;
	}

	public string GetSpecialEquipAbilityDesc(EquipmentInfo equip = null, MyItem item = null, int heroGroup = -1)
	{
		if (itemType == ITEM_TYPE.ConsumableEquipSpecialBoost)
		{
			return Desc;
		}

		var sb = new System.Text.StringBuilder();
		sb.Append(GetSkillAbilityDesc());

		// Option text comes from the equipment instance when given, otherwise from the item; a
		// newline separates it from the skill text only when that text is non-empty.
		if (equip != null)
		{
			if (sb.ToString() != string.Empty)
			{
				sb.Append("\n");
			}

			sb.Append(equip.randomOption.DescForSpecialEquip);
		}
		else if (item != null)
		{
			if (sb.ToString() != string.Empty)
			{
				sb.Append("\n");
			}

			sb.Append(item.initOption.DescForSpecialEquip);
		}

		// The hero line is added for a positive heroGroup on a hero-bound item. It takes the
		// NotEnough colour only when an equipment instance is given and its bound group differs,
		// so without equip it shows the Enough colour.
		if (heroGroup > 0 && IsSpecialEquipForHero())
		{
			sb.Append("\n");

			if (equip != null && heroGroup != equip_hero)
			{
				sb.Append(CommonColor.NotEnough);
			}
			else
			{
				sb.Append(CommonColor.Enough);
			}

			sb.Append(string.Format(Localization.Get("SPECIAL_EQUIP_HERO"), HeroData.GetName(HeroData.ComputeHeroId(equip_hero, 1, -1))));
			sb.Append("[-]");
		}

		return sb.ToString();
	}

	public static bool IsEnhanceBoosterType(ITEM_TYPE itemType)
	{
		if (itemType == ITEM_TYPE.ConsumableEquipSpecialBoost) return true;
		return false;
	}

	public static bool IsEquipSpecialItem(ITEM_TYPE itemType)
	{
		if (itemType == ITEM_TYPE.EquipSpecial) return true;
		return false;
	}

	public bool IsISO8Type()
	{
		return IsISO8Type(itemType);
	}

	public bool HasGrade()
	{
		return HasGrade(itemType);
	}

	public bool DisplayColoredName()
	{
		if (IsISO8Type(itemType))
		{
			return true;
		}

		switch (itemType)
		{
		case ITEM_TYPE.MaterialCoverPiece_Unused:
		case ITEM_TYPE.CoverItem_Unused:
		case ITEM_TYPE.ComicsCard:
		case ITEM_TYPE.ConsumableISO8UpgradeBoost:
				return true;

		default:
			return false;
		}
	}

	public bool DisplayGradeStar()
	{
		if (IsISO8Type(itemType))
		{
			return true;
		}

		switch (itemType)
		{
		case ITEM_TYPE.EquipSpecial:
		case ITEM_TYPE.ComicsCard:
		case ITEM_TYPE.ConsumableISO8UpgradeBoost:
		case ITEM_TYPE.ConsumableEquipSpecialBoost:
			return true;

		default:
			return false;
		}
	}

	public bool IsConsumableType()
	{
		return IsConsumableType(itemType);
	}

	public bool IsEquipType()
	{
		return IsEquipType(itemType);
	}

	public bool IsEquipMaterialType()
	{
		return IsEquipMaterialType(itemType);
	}

	public bool IsInstanceType()
	{
		return itemType == ITEM_TYPE.Instance;
	}

	public bool IsHeroMap()
	{
		return IsHeroMap(itemType);
	}

	private bool IsHeroIconUsed()
	{
		switch (itemType)
		{
		case ITEM_TYPE.MaterialHeroMap:
		case ITEM_TYPE.Uniform:
			return true;
		default:
			return false;
		}
	}

	public bool IsHeroMapItem()
	{
		return IsHeroMapItem(itemType);
	}

	public bool IsSpecialEquipForHero()
	{
		return equip_hero > 0;
	}

	public bool IsNonStackableType()
	{
		// Passes the row's own stack limit, so the type lists are consulted only when
		// maxStackCount is -1.
		return IsNonStackableType(itemType, maxStackCount);
	}

	public bool CanApplyEquipSpeciailSkill(int heroGroupId)
	{
		if (equip_hero == 0 || equip_hero == heroGroupId)
		{
			return true;
		}

		return false;
	}

	public bool IsUsableType()
	{
		switch (itemType)
		{
		case ITEM_TYPE.ConsumableStart:
		case ITEM_TYPE.ConsumableNicknameChange:
		case ITEM_TYPE.ConsumableEvoluteHero:
		case ITEM_TYPE.ConsumableAwakeHero:
		case ITEM_TYPE.ConsumableLuxuryEvoluteHero:
		case ITEM_TYPE.ConsumableLuxuryAwakeHero:
		case ITEM_TYPE.ConsumableTierEvoluteHero:
		case ITEM_TYPE.ConsumableLuxuryTierEvoluteHero:
			return true;
		default:
			return false;
		}
	}

	public int GetSpecialEquipGrade()
	{
		// Grades 1 and 0 both give 0; grade 3 gives 2.
		return Mathf.Max(0, grade - 1);
	}

	public static bool IsConsumableType(ITEM_TYPE itemType)
	{
		// Range is 300 inclusive to 316 exclusive.
		if (((int)itemType >= 300 && (int)itemType < 316))
		{
			return true;
		}

		return false;
	}

	public static bool IsHeroMap(ITEM_TYPE itemType)
	{
		return itemType == ITEM_TYPE.MaterialHeroMap;
	}

	public static bool IsHeroMapItem(ITEM_TYPE itemType)
	{
		return itemType == ITEM_TYPE.MaterialHeroMap || itemType == ITEM_TYPE.ConsumableSelectHeroItem;
	}

	public static bool HasGrade(ITEM_TYPE itemType)
	{
		if (IsISO8Type(itemType))
		{
			return true;
		}

		switch (itemType)
		{
		case ITEM_TYPE.MaterialCoverPiece_Unused:
		case ITEM_TYPE.CoverItem_Unused:
		case ITEM_TYPE.ComicsCard:
		case ITEM_TYPE.EquipSpecial:
		case ITEM_TYPE.ConsumableISO8UpgradeBoost:
		case ITEM_TYPE.ConsumableEquipSpecialBoost:
			return true;

		default:
			return false;
		}
	}

	public static bool IsNonStackableType(ITEM_TYPE itemType, int maxStackCount = -1)
	{
		// Any limit other than -1 decides alone: 1 gives true and 99 gives false, even for types
		// listed below.
		if (maxStackCount != -1)
		{
			return maxStackCount == 1;
		}

		if ((int)itemType >= 200 && (int)itemType < 208)
		{
			return true;
		}

		switch (itemType)
		{
		case ITEM_TYPE.CoverItem_Unused:
		case ITEM_TYPE.ComicsCard:
		case ITEM_TYPE.EquipSpecial:
		case ITEM_TYPE.ConsumableISO8UpgradeBoost:
		case ITEM_TYPE.ConsumableEquipSpecialBoost:
			return true;
		default:
			return false;
		}
	}

	public static bool IsISO8Type(ITEM_TYPE itemType)
	{
		if (((int)itemType >= 200 && (int)itemType < 208))
		{
			return true;
		}

		return false;
	}

	public static bool IsEquipType(ITEM_TYPE itemType)
	{
		if (((int)itemType >= 1 && (int)itemType <= 7))
		{
			return true;
		}

		return false;
	}

	public static bool IsEquipMaterialType(ITEM_TYPE itemType)
	{
		if ((int)itemType >= 101 && (int)itemType <= 104)
		{
			return true;
		}

		return false;
	}

	public static bool IsSellable(ITEM_TYPE itemType)
	{
		switch (itemType)
		{
		case ITEM_TYPE.CoverItem_Unused:
			return false;

		default:
			return true;
		}
	}

	public float GetAccumAbilityParam(ABILITY abilityId)
	{
		// Sums every ability with the id and returns 0 when none match.
		float accum = 0;

		for (int i = 0; i < abilities.Count; ++i) 
		{
			var cur = abilities[i];

			if (cur.Id == abilityId)
			{
				accum += cur.Param;
			}
		}

		return accum;
	}

	/// <summary>
	/// Reports uniform items that carry any non-percent ability, listing each offending id per
	/// item, then logs the report when errors exist and returns the count.
	/// </summary>
	public static int CheckDataValidation(Dictionary<int, ItemData> list)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("[CSV CHECK] ").Append(" Item Data Errors = [").Append("\n");

		int errorCount = 0;
		StringBuilder skillError = new StringBuilder();
		foreach (var it in list)
		{
			// skillError is reused across items, so it is emptied first.
			int len = skillError.Length;
			if (len > 0)
				skillError.Remove(0, len);

			bool hasNonPercentAbility = false;
			ItemData data = it.Value;
			if (data.itemType == ITEM_TYPE.Uniform)
			{
				foreach (var v in data.abilities)
				{
					if (v.IsPercent() == false)
					{
						hasNonPercentAbility = true;
						skillError.Append("").Append(v.Id).Append("\n");
					}
				}
			}

			if (hasNonPercentAbility)
			{
				sb.Append(++errorCount).Append(" : ").Append("data.itemID =").Append(data.itemID);
				sb.Append("errors = [").Append("\n");
				sb.Append(skillError.ToString()).Append("]\n");

				// Stops scanning once the count passes 300, so at most 301 items are listed.
				if (errorCount > 300)
				{
					Debug.LogError("", LogFilter.SYSTEM);
					break;
				}
			}
		}

		sb.Append("] errorCount = ").Append(errorCount).Append("\n");
		if (errorCount > 0)
		{
			Debug.LogError(sb.ToString(), LogFilter.SYSTEM);
			// Editor test players also get a popup with the count.
			if (Global.TestPlayer.IsTestPlayerForEditor)
			{
				Global.TestPlayer.AddPopupCsvCheckErrorResult("Item Data ErrorCount = " + errorCount);
			}
		}
		return errorCount;
	}

	public bool IsEnhanceBooster()
	{
		return ItemData.IsEnhanceBoosterType(this.itemType);
	}

	public bool IsEquipSpecial()
	{
		return ItemData.IsEquipSpecialItem(this.itemType);
	}

	public string GetAllOptionAsString(MyItem item = null, EquipmentInfo info = null)
	{
		var sb = new System.Text.StringBuilder();

		var skill = Global.db.GetSkillData(useValue);
		if (skill != null)
		{
			// A useValue that resolves to skill data is written first as "0-0-" followed by the
			// id, as in "0-0-1234".
			sb.Append("0-0-").Append(useValue);
		}

		// Options come from the item when given, else from the equipment info; a comma precedes
		// them whenever the option text is non-empty.
		if (item != null)
		{
			var optionText = item.initOption.GetOptionAsString();
			if (optionText.Length > 0)
			{
				sb.Append(",");
			}

			sb.Append(optionText);
		}
		else if (info != null)
		{
			var optionText = info.randomOption.GetOptionAsString();
			if (optionText.Length > 0)
			{
				sb.Append(",");
			}

			sb.Append(optionText);
		}

		return sb.ToString();
	}
}
