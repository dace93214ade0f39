using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// The stage's drops as the server rolled them at the stage start: each drop goes to a mob of the
/// level script, falls when that mob dies, and is recorded here when picked up. The picked drop
/// indexes go back to the server at the stage end.
/// </summary>
public class LevelItemDrop
{
	public Dictionary<int, DropInfo> pickTable = new Dictionary<int, DropInfo>();
	public List<LevelItemDropData> bonusDropTable = new List<LevelItemDropData>();
	public RewardData intrusionAllyReward;
	public RewardData intrusionEnemyReward;

	List<DropInfo> dropList = new List<DropInfo>();

	/// <summary>
	/// "coin": an array of {"idx", "count"}, gold (item 0) dropped by the stage's mobs.
	/// </summary>
	public void LoadCoinJson(JsonReader reader)
	{
		pickTable.Clear();
		dropList.RemoveAll(d => d.itemId == 0);
		foreach (Dictionary<string, string> obj in ReadObjects(reader))
			dropList.Add(new DropInfo(GetInt(obj, "idx"), 0, GetInt(obj, "count")));
	}

	/// <summary>
	/// "item": an array of objects: {"idx", "itemID", "count"} is a mob drop; with "bonus" it is a
	/// bonus reward for a fast clear; with "intrusion" ("ally" or "enemy") it is the reward of
	/// that intruder, given as {"type", "value", "qty"}.
	/// </summary>
	public void LoadItemJson(JsonReader reader)
	{
		pickTable.Clear();
		dropList.RemoveAll(d => d.itemId != 0);
		bonusDropTable.Clear();
		intrusionAllyReward = null;
		intrusionEnemyReward = null;
		foreach (Dictionary<string, string> obj in ReadObjects(reader))
		{
			string intrusion;
			if (obj.TryGetValue("intrusion", out intrusion))
			{
				RewardData reward = new RewardData(GetInt(obj, "type"), GetInt(obj, "qty"), GetInt(obj, "value"), 0);
				if (intrusion == "ally")
					intrusionAllyReward = reward;
				else
					intrusionEnemyReward = reward;
			}
			else if (obj.ContainsKey("bonus"))
			{
				LevelItemDropData bonus = new LevelItemDropData();
				bonus.ItemId = GetInt(obj, "itemID");
				bonus.ItemCount = GetInt(obj, "count");
				bonusDropTable.Add(bonus);
			}
			else
			{
				dropList.Add(new DropInfo(GetInt(obj, "idx"), GetInt(obj, "itemID"), GetInt(obj, "count")));
			}
		}
	}

	/// <summary>
	/// Hands the drops out to the mobs of the level script, at random, each to one mob (summoned
	/// mobs get none). Called again after a reload, it hands them out anew.
	/// </summary>
	public void Drop(ref List<RoundData> roundDataList)
	{
		List<MobRegenData> mobs = new List<MobRegenData>();
		for (int i = 0; roundDataList != null && i < roundDataList.Count; i++)
		{
			foreach (MobRegenData mob in roundDataList[i].mobRegenList)
			{
				mob.dropInfoList = null;
				if (!mob.isSummon)
					mobs.Add(mob);
			}
		}
		if (mobs.Count == 0)
			return;
		for (int i = 0; i < dropList.Count; i++)
		{
			// A mob pays one gold drop (DropInfo.GetDropCoin): gold goes to a mob that carries none while there is one.
			List<MobRegenData> free = dropList[i].itemId == 0 ? mobs.FindAll(m => DropInfo.GetDropCoin(m.dropInfoList) == null) : mobs;
			if (free.Count == 0)
				free = mobs;
			MobRegenData mob = free[UnityEngine.Random.Range(0, free.Count)];
			if (mob.dropInfoList == null)
				mob.dropInfoList = new List<DropInfo>();
			mob.dropInfoList.Add((DropInfo)dropList[i].Clone());
		}
	}

	public void Pick(int mobId, DropInfo dropInfo)
	{
		if (dropInfo != null)
			pickTable[dropInfo.dropIdx] = dropInfo;
	}

	public int GetPickCoin()
	{
		int coin = 0;
		foreach (DropInfo info in pickTable.Values)
		{
			if (info.itemId == 0)
				coin += info.itemCount;
		}
		return coin;
	}

	/// <summary>
	/// Items picked up, gold left out.
	/// </summary>
	public int GetPickItemCount()
	{
		int count = 0;
		foreach (DropInfo info in pickTable.Values)
		{
			if (info.itemId != 0)
				count += info.itemCount;
		}
		return count;
	}

	/// <summary>
	/// The picked drop indexes joined by '-', as the stage end request sends them.
	/// </summary>
	public string GetPickItemInfo()
	{
		StringBuilder sb = new StringBuilder();
		foreach (int idx in pickTable.Keys)
		{
			if (sb.Length > 0)
				sb.Append('-');
			sb.Append(idx);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Reads an array of flat objects (the reader stands on the property name) into name/value
	/// maps; a single object gives one map.
	/// </summary>
	public static List<Dictionary<string, string>> ReadObjects(JsonReader reader)
	{
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		Dictionary<string, string> obj = null;
		int depth = 0;
		while (reader.Read())
		{
			if (JsonUtil.IsArrayStartToken(reader) || JsonUtil.IsObjectStartToken(reader))
			{
				depth++;
				if (JsonUtil.IsObjectStartToken(reader))
					obj = new Dictionary<string, string>();
			}
			else if (JsonUtil.IsObjectEndToken(reader) || JsonUtil.IsArrayEndToken(reader))
			{
				if (JsonUtil.IsObjectEndToken(reader) && obj != null)
				{
					list.Add(obj);
					obj = null;
				}
				if (--depth <= 0)
					break;
			}
			else if (reader.Token == JsonToken.PropertyName && obj != null)
			{
				string name = JsonUtil.GetPropertyName(reader);
				obj[name] = JsonUtil.GetValue(reader);
			}
			else if (depth == 0)
			{
				break;
			}
		}
		return list;
	}

	public static int GetInt(Dictionary<string, string> obj, string name)
	{
		string value;
		int result;
		return obj.TryGetValue(name, out value) && int.TryParse(value, out result) ? result : 0;
	}
}
