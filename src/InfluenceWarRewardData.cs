/*
 * Describes one reward tier of an event: its kind, min and max bounds, and up to four reward
 * entries, all read from one CSV row per tier and appended to the caller's list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InfluenceWarRewardData
{
	public enum Type
	{
		JOIN = 1,
		WIN,
		LOSE,
		DRAW,
		MVP
	}
	
	public int eventId;
	public int id;
	public Type type;
	public int min, max;
	public List<RewardData> rewards = new List<RewardData>();
	
	public string name
	{
		get
		{
			if (type == Type.JOIN)
			{
				// JOIN rewards format max into the localized text; every other type looks up a key
				// built from the enum name, such as "FACTION_EVENT_REWARD_WIN".
				return string.Format(Localization.Get("FACTION_REWARD_LIST_01"), max);
			}
			return Localization.Get("FACTION_EVENT_REWARD_"+type.ToString());
		}
	}
	public static void LoadCSV(string path, ref List<InfluenceWarRewardData> list)
	{
		var value = new CSVReadValue();
		var loader = new CSVLoader();
		if (!loader.Load(ref value, path)) return;

		while (!value.IsEOF())
		{
			var cnt = 0;
			var data = new InfluenceWarRewardData();
			data.eventId= value.GetInt(cnt);
			data.id		= value.GetInt(++cnt);
			data.type	= (Type)value.GetInt(++cnt);
			data.min	= value.GetInt(++cnt);
			data.max	= value.GetInt(++cnt);
			// Columns 5 to 16 hold four type, value and qty triples. A triple whose type is NONE
			// still uses its three columns but is not added, so rewards holds from zero to four
			// entries.
			for(int i=0; i<4; ++i)
			{
				var rd = new RewardData();
				rd.type = (REWARD_TYPE)value.GetInt(++cnt);
				rd.value= value.GetInt(++cnt);
				rd.qty  = value.GetInt(++cnt);
				if (rd.type != REWARD_TYPE.NONE)
					data.rewards.Add(rd);
			}
			list.Add(data);
			value.MoveNext();
		}
	}
}
