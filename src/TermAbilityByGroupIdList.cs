using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Time-limited ability groups of one kind. Entries the player has not yet been shown are new;
/// the ones shown are remembered in PlayerPrefs under the list's key.
/// </summary>
public class TermAbilityByGroupIdList
{
	readonly string prefsKey;
	List<TermAbilityByGroupId> dataList = new List<TermAbilityByGroupId>();

	public TermAbilityByGroupIdList(string prefsKey)
	{
		this.prefsKey = prefsKey;
	}

	public List<TermAbilityByGroupId> DataList
	{
		get { return dataList; }
	}

	/// <summary>
	/// Replaces the list from an array of objects of groupID and expireTime (server seconds).
	/// </summary>
	public void LoadJson(JsonReader reader, long now)
	{
		List<string> seen = new List<string>(PlayerPrefs.GetString(prefsKey, string.Empty).Split(','));
		dataList.Clear();
		TermAbilityByGroupId data = null;
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
				break;
			if (JsonUtil.IsObjectStartToken(reader))
				data = new TermAbilityByGroupId();
			else if (JsonUtil.IsObjectEndToken(reader) && data != null)
			{
				data.timer.Setup(now, data.expireTime);
				data.isNew = !seen.Contains(SeenKey(data));
				dataList.Add(data);
			}
			else if (JsonUtil.IsPropertyName(reader, "groupID"))
				data.groupId = JsonUtil.GetValueInt(reader);
			else if (JsonUtil.IsPropertyName(reader, "expireTime"))
				data.expireTime = JsonUtil.GetValueLong(reader);
		}
	}

	public bool HasAbility()
	{
		foreach (TermAbilityByGroupId data in dataList)
		{
			data.timer.Elapse();
			if (data.timer.remainTick > 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The first running entry not yet shown, or null.
	/// </summary>
	public TermAbilityByGroupId GetNewData()
	{
		foreach (TermAbilityByGroupId data in dataList)
		{
			data.timer.Elapse();
			if (data.isNew && data.timer.remainTick > 0)
				return data;
		}
		return null;
	}

	/// <summary>
	/// Marks every entry as shown and remembers them.
	/// </summary>
	public void SetOffNewFlag()
	{
		List<string> keys = new List<string>();
		foreach (TermAbilityByGroupId data in dataList)
		{
			data.isNew = false;
			keys.Add(SeenKey(data));
		}
		PlayerPrefs.SetString(prefsKey, string.Join(",", keys.ToArray()));
	}

	static string SeenKey(TermAbilityByGroupId data)
	{
		return data.groupId + ":" + data.expireTime;
	}
}
