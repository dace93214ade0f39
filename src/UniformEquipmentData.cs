/*
 * Groups costume equipment entries by costume id, each with an item type, an icon and a name
 * number. It returns the entry for a costume and item type, optionally filling in its icon
 * textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniformEquipmentData
{
	public ITEM_TYPE itemType;

	public string icon;

	public int nameNo;

	public static void LoadCSV(string path, ref Dictionary<int, List<UniformEquipmentData>> table)
	{
		CSVReadValue stream = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref stream, path))
		{
			return;
		}
		// The caller's table is replaced only after a successful load; a failed load leaves it as
		// it was.
		table = new Dictionary<int, List<UniformEquipmentData>>();
		while (!stream.IsEOF())
		{
			int index = -1;
			UniformEquipmentData uniformEquipmentData = new UniformEquipmentData();
			int @int = stream.GetInt(++index);
			uniformEquipmentData.itemType = (ITEM_TYPE)stream.GetInt(++index);
			uniformEquipmentData.icon = stream.GetValue(++index, false);
			uniformEquipmentData.nameNo = stream.GetInt(++index);
			// Rows sharing a costume id are appended to one list in file order, so lookups return
			// the first row for an item type.
			if (!table.ContainsKey(@int))
			{
				table.Add(@int, new List<UniformEquipmentData>());
			}
			table[@int].Add(uniformEquipmentData);
			stream.MoveNext();
		}
	}

	public static UniformEquipmentData GetUniformEquipmentData(int uniformId, ITEM_TYPE itemType)
	{
		if (uniformId == 0)
		{
			return null;
		}
		Dictionary<int, List<UniformEquipmentData>> uniformEquipmentTable = Global.db.uniformEquipmentTable;
		if (uniformEquipmentTable != null && uniformEquipmentTable.ContainsKey(uniformId))
		{
			List<UniformEquipmentData> list = uniformEquipmentTable[uniformId];
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				if (list[i].itemType == itemType)
				{
					return list[i];
				}
			}
		}
		return null;
	}

	public static UniformEquipmentData GetUniformEquipmentData(int uniformId, ITEM_TYPE itemType, ref Texture texture, ref Texture alphaTextrue)
	{
		if (uniformId == 0)
		{
			return null;
		}
		Dictionary<int, List<UniformEquipmentData>> uniformEquipmentTable = Global.db.uniformEquipmentTable;
		if (uniformEquipmentTable != null && uniformEquipmentTable.ContainsKey(uniformId))
		{
			List<UniformEquipmentData> list = uniformEquipmentTable[uniformId];
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				if (list[i].itemType == itemType)
				{
					// Each ref texture is overwritten only when it arrives non-null; a caller
					// passing null gets null back for that texture.
					if (texture != null)
					{
						texture = ItemData.GetIcon(list[i].icon);
					}
					if (alphaTextrue != null)
					{
						alphaTextrue = ItemData.GetIconAlpha(list[i].icon);
					}
					return list[i];
				}
			}
		}
		return null;
	}

	public static string GetUnirformEquipmentName(int nameNo, int equipRank)
	{
		if (equipRank > 0)
		{
			// A rank above 0 puts CommonColor.equipUpgraded before the rank and [-] after it, e.g.
			// nameNo 5 and rank 2 give the UNIFORM_5 text, a space, that value, then +2[-].
			return string.Format("{0} {1}+{2}[-]", Localization.Get("UNIFORM_" + nameNo), CommonColor.equipUpgraded, equipRank);
		}
		return Localization.Get("UNIFORM_" + nameNo);
	}
}
