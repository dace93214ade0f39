/*
 * Describes equipment rank steps and their costs. EquipmentData rows come from a CSV file or from
 * the binary table that Write produces and Read takes back, and both paths group rows into lists
 * keyed by GroupId(equipItemId). MaterialData pairs an item id with a required quantity.
 * IsUpgradeEnable and HasMaterials check a row against the current player's level, coin,
 * antimatter and inventory. Write and Read must keep the same field order, or every field after
 * the first difference is misread.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialData
{
	public int		itemId;
	public int		quantity;

	public MaterialData(int id, int qty)
	{
		itemId		= id;
		quantity	= qty;
	}

	public MaterialData()
	{
	}
}

public class EquipmentData
{
	public int id;
	public int heroGroupId;
	public int equipType;
	public int equipRank;
	public int equipLevel;
	public int rankUpPrice;
	public int equipItemId;
	public int optionGroup;
	/// <summary>
	/// Fixed five material slots. The CSV and binary forms both hold exactly five id/quantity
	/// pairs, and an itemId of 0 marks an unused slot.
	/// </summary>
	public MaterialData[] listMaterial = new MaterialData[5];

	// New - Upgrade
	public int optionChangePrice;

	// New - Upgrade : RankUp by cash
	public int rankUpCashPrice;
	public int rankUpAntimatter;
	public bool autoLevelUp;

	public static readonly int[] RAND_OPT_RANKS = { 1, 3, 6, 9, 12, 15, 17, 20 };

	public bool IsRequiredAntimatter()
	{
		return 0 < rankUpAntimatter;
	}

	public bool IsRequiredPoint()
	{
		return Global.constant.ActiveEnchantPointMinRank <= equipRank;
	}

	public static bool IsEnableCashUpgrade(ref EquipmentData cur, ref EquipmentData next)
	{
		// Cash upgrade needs a positive cash price on the current row, and a next row that does
		// not yet require enchant points. Neither ref argument is modified.
		return cur.rankUpCashPrice > 0 && next.IsRequiredPoint() == false;
	}

	// 장비 그룹 아이디
	public static int GroupId(int equipItemId)
	{
		// Strips the last two digits. For example, 1234507 has Rank 7 and GroupId 1234500.
		return equipItemId - Rank(equipItemId);
	}

	// 장비 슬롯 랭크
	public static int Rank(int equipItemId)
	{
		return equipItemId % 100;
	}

	public static bool CanUpgrade(ITEM_TYPE _itemType)
	{
		if (_itemType == ITEM_TYPE.EquipSpecial) return false;

		// The range test relies on the enum order. EquipSpecial is excluded even where it falls
		// inside that range.
		return ITEM_TYPE.EquipWeapon <= _itemType && _itemType <= ITEM_TYPE.EquipComics;
	}

	/// <summary>
	/// Reads 22 columns per row: eight header values, five id/quantity pairs, the option change
	/// price, the cash price, the antimatter amount and the auto level-up flag. If loading fails,
	/// the method returns with the table untouched. Existing group lists are extended, not
	/// replaced.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, List<EquipmentData>> table)
	{
		CSVReadValue	reader = new CSVReadValue();
		CSVLoader		loader = new CSVLoader();

		if (loader.Load(ref reader, path) == false)
		{
			return;
		}

		while (reader.IsEOF() == false)
		{
			EquipmentData data = new EquipmentData();
			int	column	= 0;

			data.id				= reader.GetInt(column);
			data.heroGroupId	= reader.GetInt(++column);
			data.equipType		= reader.GetInt(++column);
			data.equipRank		= reader.GetInt(++column);
			data.equipLevel		= reader.GetInt(++column);
			data.rankUpPrice	= reader.GetInt(++column);
			data.equipItemId	= reader.GetInt(++column);
			data.optionGroup	= reader.GetInt(++column);

			int length;

			length = data.listMaterial.Length;
			
			for (int i = 0; i < length; i++)
			{
				int id = reader.GetInt(++column);
				MaterialData m = new MaterialData(id, reader.GetInt(++column));
				data.listMaterial[i] = m;
			}

			data.optionChangePrice = reader.GetInt(++column);
			data.rankUpCashPrice = reader.GetInt(++column);
			data.rankUpAntimatter = reader.GetInt(++column);

			data.autoLevelUp = reader.GetBool(++column);

			int gid = GroupId(data.equipItemId);
			if (!table.ContainsKey(gid))
			{
				table.Add(gid, new List<EquipmentData>());
			}

			table[gid].Add(data);

			reader.MoveNext();
		}
	}

	/// <summary>
	/// The table as the binary form Read takes back: the row count, then each row's CSV values in
	/// table order.
	/// </summary>
	public static void Write(DBTableSerializer.SerializationWriter writer, Dictionary<int, List<EquipmentData>> table)
	{
		int count = 0;
		foreach (List<EquipmentData> rows in table.Values)
			count += rows.Count;
		// The count comes first so Read knows how many rows follow. Group keys are not stored,
		// because Read recomputes them from equipItemId.
		writer.Write(count);
		foreach (List<EquipmentData> rows in table.Values)
		{
			foreach (EquipmentData d in rows)
			{
				writer.Write(d.id); writer.Write(d.heroGroupId); writer.Write(d.equipType); writer.Write(d.equipRank);
				writer.Write(d.equipLevel); writer.Write(d.rankUpPrice); writer.Write(d.equipItemId); writer.Write(d.optionGroup);
				// Read expects exactly listMaterial.Length pairs, id before quantity, for every
				// row.
				foreach (MaterialData m in d.listMaterial)
				{
					writer.Write(m.itemId); writer.Write(m.quantity);
				}
				writer.Write(d.optionChangePrice); writer.Write(d.rankUpCashPrice); writer.Write(d.rankUpAntimatter); writer.Write(d.autoLevelUp);
			}
		}
	}

	public static void Read(DBTableSerializer.SerializationReader reader, ref Dictionary<int, List<EquipmentData>> table)
	{
		int count = reader.ReadInt32();
		for (int n = 0; n < count; ++n)
		{
			EquipmentData d = new EquipmentData();
			d.id = reader.ReadInt32(); d.heroGroupId = reader.ReadInt32(); d.equipType = reader.ReadInt32(); d.equipRank = reader.ReadInt32();
			d.equipLevel = reader.ReadInt32(); d.rankUpPrice = reader.ReadInt32(); d.equipItemId = reader.ReadInt32(); d.optionGroup = reader.ReadInt32();
			for (int i = 0; i < d.listMaterial.Length; ++i)
				d.listMaterial[i] = new MaterialData(reader.ReadInt32(), reader.ReadInt32());
			d.optionChangePrice = reader.ReadInt32(); d.rankUpCashPrice = reader.ReadInt32(); d.rankUpAntimatter = reader.ReadInt32(); d.autoLevelUp = reader.ReadBoolean();
			int gid = GroupId(d.equipItemId);
			if (!table.ContainsKey(gid))
				table.Add(gid, new List<EquipmentData>());
			table[gid].Add(d);
		}
	}

	public bool IsUpgradeEnable(MyHeroInfo heroInfo)
	{
		if (heroInfo == null) return false;
		// Auto level-up rows are never offered as a manual upgrade. The checks then compare hero
		// level, the rank cap, coin and antimatter before checking materials.
		if (autoLevelUp) return false;

		if (equipLevel > heroInfo.Level) return false;
		if (equipRank > Global.constant.MaxEquipmentRank) return false;
		if (rankUpPrice > Global.me.Coin) return false;
		if (rankUpAntimatter > Global.me.shieldLabInfo.Antimatter) return false;

		return HasMaterials();
	}

	public bool HasMaterials()
	{
		int length = listMaterial.Length;
		for (int i = 0; i < length; i++)
		{
			MaterialData material = listMaterial[i];

			// A slot passes when its required quantity does not exceed the player's count of that
			// item id.
			int itemCount = Global.me.inventory.GetItemCount(material.itemId);
			if (material.quantity > itemCount) return false;
		}

		return true;
	}

	public int GetMaterialCount()
	{
		int count = 0;
		int length = listMaterial.Length;
		for (int i = 0; i < length; i++)
		{
			MaterialData material = listMaterial[i];
			// Slots with item id 0 are not counted, so the result ranges from 0 to 5.
			if (material.itemId != 0)
			{
				++count;
			}
		}
		return count;
	}
}
