/*
 * Builds mission records from CSV rows, one per row, keyed by id. LoadGuideCSV reads the guide
 * layout and also emits a GuideQuestTutoData per row under the same id; LoadCSV reads the regular
 * layout and picks gc_id by service. Both turn each row's reward columns into one reward plus an
 * optional SHIELDEXP reward. The remaining properties derive textures, localized text and reward
 * lookups from the loaded fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionData
{
	public List<RewardData> rewards = new List<RewardData>();
	public int id;
	public bool apply;
	public bool notice = true;
	public string icon;
	public MISSION_CATEGORY categoryId;
	public int resetType;
	public int requestId;
	public int acheievePoint;
	public int acheieveType;
	public int value1;
	public int value2;
	public int complete;
	public int sheildExp;
	public string gc_id;
	public int groupId = 0;

	public int total
	{
		// Floors at 1, so complete 0 or below gives 1.
		get { return Mathf.Max(1, complete); }
	}

	public Texture tex
	{
		get
		{
			// Loads the asset on each read; icon "a" gives ui/mission/a.png.
			return AssetBundleLoader.Load<Texture>("ui/mission/" + this.icon + ".png");
		}
	}

	public Texture alphaTex
	{
		get
		{
			return AssetBundleLoader.Load<Texture>("ui/mission/" + this.icon + "_alpha.png");
		}
	}

	public string title
	{
		// Key is built from id, e.g. id 5 looks up ACHIEVE_5.
		get { return Localization.Get("ACHIEVE_" + this.id); }
	}

	public string desc
	{
		get { return Localization.Get("ACHIEVE_DESC_" + this.id); }
	}

	public int sortCom
	{
		get
		{
			if(this.id == 10080)
				return 1;
			return 0;
		}
	}

	public int AlliancePoint
	{
		get
		{
			// Quantity of the first ALLIANCE_POINT reward, or 0 when none exists.
			var reward = rewards.Find((d) => { return d.type == REWARD_TYPE.ALLIANCE_POINT; });
			if (reward != null)
				return reward.qty;
			return 0;
		}
	}

	public bool isGuideQuest
	{
		get
		{
			return categoryId == MISSION_CATEGORY.GUIDE_HERO_QUEST || categoryId == MISSION_CATEGORY.GUIDE_GROW_QUEST;
		}
	}

	public static void LoadGuideCSV(string path, ref Dictionary<int, MissionData> list, ref Dictionary<int, GuideQuestTutoData> listGuideQuest)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		// A failed load returns at once and leaves both dictionaries untouched.
		if (!csvLoader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			MissionData data = new MissionData();
			int idx = 0;
			data.id = reader.GetInt(idx);
			data.apply = reader.GetBool(++idx);
			data.icon = reader.GetValue(++idx);

			// The guide layout lacks resetType and acheievePoint columns, so they are zeroed and
			// the next column read is requestId.
			data.resetType = 0;
			data.requestId = reader.GetInt(++idx);
			data.acheievePoint = 0;
			data.acheieveType = reader.GetInt(++idx);
			data.value1 = reader.GetInt(++idx);
			data.value2 = reader.GetInt(++idx);
			data.complete = reader.GetInt(++idx);

			int sp = reader.GetInt(++idx);
			RewardData rd = new RewardData();
			rd.type = (REWARD_TYPE)reader.GetInt(++idx);
			rd.value = reader.GetInt(++idx);
			rd.qty = reader.GetInt(++idx);

			data.rewards.Add(rd);
			// A positive sp adds a second reward: sp 30 gives the CSV reward, then SHIELDEXP with
			// qty 30.
			if (sp > 0)
			{
				rd = new RewardData();
				rd.type = REWARD_TYPE.SHIELDEXP;
				rd.qty = sp;

				data.rewards.Add(rd);
			}

			int nType = reader.GetInt(++idx);

			// Only 0 selects the hero quest category; every other value becomes grow quest.
			if (nType == 0)
			    data.categoryId = MISSION_CATEGORY.GUIDE_HERO_QUEST;
			else
				data.categoryId = MISSION_CATEGORY.GUIDE_GROW_QUEST;

			// Dictionary.Add throws on a repeated id, ending the load partway.
			list.Add(data.id, data);

			GuideQuestTutoData tuData = new GuideQuestTutoData();
			tuData.id = data.id;
			tuData.tutorialID = reader.GetInt(++idx);
			tuData.sceneID = reader.GetInt(++idx);
			tuData.sceneOption = reader.GetValue(++idx);
			listGuideQuest.Add(tuData.id, tuData);

			reader.MoveNext();
		}
	}

	/// <summary>
	/// Unlike the guide loader, category comes straight from its column; the gc id, notice and
	/// groupId columns follow the reward columns.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, MissionData> list)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if (!csvLoader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			MissionData data = new MissionData();
			int idx = 0;
			data.id = reader.GetInt(idx);
			data.apply = reader.GetBool(++idx);
			data.icon = reader.GetValue(++idx);
			data.categoryId = (MISSION_CATEGORY)reader.GetInt(++idx);
			data.resetType = reader.GetInt(++idx);
			data.requestId = reader.GetInt(++idx);
			data.acheievePoint = reader.GetInt(++idx);
			data.acheieveType = reader.GetInt(++idx);
			data.value1 = reader.GetInt(++idx);
			data.value2 = reader.GetInt(++idx);
			data.complete = reader.GetInt(++idx);

			int sp = reader.GetInt(++idx);
			RewardData rd = new RewardData();
			rd.type = (REWARD_TYPE)reader.GetInt(++idx);
			rd.value = reader.GetInt(++idx);
			rd.qty = reader.GetInt(++idx);

			string gc_id_android = reader.GetValue(++idx);
			string gc_id_ios = reader.GetValue(++idx);
			data.notice = reader.GetBool(++idx);

			string gc_id_guest = reader.GetValue(++idx);
			data.groupId = reader.GetInt(++idx);

			if (Global.service.IsGlobal())
				data.gc_id = gc_id_ios;
			else
				data.gc_id = gc_id_guest;

			data.rewards.Add(rd);
			if (sp > 0)
			{
				rd = new RewardData();
				rd.type = REWARD_TYPE.SHIELDEXP;
				rd.qty = sp;

				data.rewards.Add(rd);
			}

			list.Add(data.id, data);
			reader.MoveNext();
		}
	}

	public bool isFBMission
	{
		get
		{
			// True only for the five ids listed.
			switch (this.id)
			{
				case 90030:
				case 90040:
				case 90050:
				case 90060:
				case 90070:
					return true;
				default:
					return false;
			}
		}
	}

	public RewardData GetFirstReward()
	{
		// Returns the first reward with positive qty, so zero-quantity entries are passed over;
		// null when none qualifies.
		for (int i = this.rewards.Count, j = 0; j < i; j++)
		{
			if (this.rewards[j].qty > 0)
				return this.rewards[j];
		}
		return null;
	}
}
