/*
 * Holds a player's per-stage progress and daily limits, and answers whether a stage is open,
 * playable or counts as cleared. Server JSON fills it through LoadJson and refreshes it through
 * LoadRenewDataJson. Both write into two dictionaries keyed by stage id: one for today's play and
 * hero-map counts, one for clear count and best rank. Open and play checks read those dictionaries
 * together with stage data from Global.db and global state under Global.me.
 * AlarmStartStageCondition repeats the same gates but adds popups. Villain-siege state for today
 * and the used-hero lists sit in separate lists that OnDayChanged empties.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using JsonReader = LitJson.JsonReader;
using JsonToken = LitJson.JsonToken;

[JsonContract]
public class StagePlayInfo
{
	/// <summary>
	/// The getter clamps the stored chapter to 0..ChaoticChapterMax, so a server value of -3 reads
	/// as 0 and one above the maximum reads as the maximum. The setter stores the raw value
	/// unclamped.
	/// </summary>
	public int VillainSiegeClearChapter
	{
		get
		{
			return Mathf.Clamp(this.villainSiegeLastChapter, 0, Global.constant.ChaoticChapterMax);
		}
		set
		{
			this.villainSiegeLastChapter = value;
		}
	}

	/// <summary>
	/// Every chapter up to the configured maximum counts as open. IsStageOpened and IsStageClear
	/// compare villain-siege chapters against this value, not against the cleared chapter.
	/// </summary>
	public int VillainSiegeOpenChapter
	{
		get
		{
			return Global.constant.ChaoticChapterMax;
		}
	}

	/// <summary>
	/// The chapter used by the no-argument boss hp helpers, SetCurrentTodayVillainSiegeInfo and
	/// UpdateCurrentVillainSiegeRecomList. Nothing in this class assigns it.
	/// </summary>
	public int VillainSiegeCurrentChapter { get; set; }

	/// <summary>
	/// Picks the single or multi list from LevelPlayData's mode at each read. IsChaoticUsed,
	/// UseChotic and ClearChaoticModeUsedHeroList therefore act on whichever mode is active when
	/// they are called.
	/// </summary>
	public List<int> VillainSiegeModeUsedHeroList
	{
		get
		{
			return this.GetChaoticModeUsedHeroList(LevelPlayData.IsMulti());
		}
	}

	public UsedHeroGroupIdList RaidUsedHeroList
	{
		get
		{
			return this.raidUsedHeroList;
		}
	}

	/// <summary>
	/// A read passes the stored count through the server event manager, so the value read back may
	/// differ from the value last set.
	/// </summary>
	public int WeeklyDungeonTicketCount
	{
		get
		{
			return Global.me.serverEventManager.GetWeeklyDungeonTicketCount(this.weeklyDungeonTicketCount);
		}
		set
		{
			this.weeklyDungeonTicketCount = value;
		}
	}

	/// <summary>
	/// Returns the live list rather than a copy, so callers that add or clear change this object's
	/// state.
	/// </summary>
	public List<int> GetChaoticModeUsedHeroList(bool isMulti)
	{
		if (isMulti)
		{
			return this.villainSiegeMultiModeUsedHeroList;
		}
		return this.villainSiegeModeUsedHeroList;
	}

	/// <summary>
	/// Clears first, so a reload replaces the list instead of appending to it. Reads until the
	/// closing bracket and skips the opening bracket token and null entries, so [3, null, 7] yields
	/// 3 and 7.
	/// </summary>
	public void LoadChaoticModeUsedHeroListJson(JsonReader reader, bool isMulti)
	{
		this.GetChaoticModeUsedHeroList(isMulti).Clear();
		while (reader.Read())
		{
			if (JsonUtil.IsArrayEndToken(reader))
			{
				break;
			}
			if (!JsonUtil.IsArrayStartToken(reader))
			{
				if (!JsonUtil.IsValueNull(reader))
				{
					this.GetChaoticModeUsedHeroList(isMulti).Add(JsonUtil.GetValueInt(reader));
				}
			}
		}
	}

	public StagePlayInfo()
	{
	}

	/// <summary>
	/// Scans the whole text for the first availableStageUserLevelClearRewards property. It hands
	/// the reader, now sitting on that property, to LoadBonusClearRewardByShieldLevelJson and stops
	/// after that one load. If the property is absent, the stored list is left as it was.
	/// </summary>
	public void LoadBonusClearRewardByShieldLevelText(string text)
	{
		JsonReader jsonReader = new JsonReader(text);
		while (jsonReader.Read())
		{
			if (jsonReader.Token == JsonToken.PropertyName)
			{
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				if (propertyName.Equals("availableStageUserLevelClearRewards"))
				{
					this.LoadBonusClearRewardByShieldLevelJson(jsonReader);
					return;
				}
			}
		}
	}

	public void LoadBonusClearRewardByShieldLevelJson(JsonReader reader)
	{
		// stageId is declared outside the loop so its value carries from one object to the next.
		// Reading stops at the first ArrayEnd token, at any depth.
		int stageId = 0;
		// The list is created lazily, so HasBonusClearRewardByShieldLevel has to handle null until
		// the first load.
		if (this.bonusClearRewardStageIdByShieldLevel == null)
		{
			this.bonusClearRewardStageIdByShieldLevel = new List<int>();
		}
		else
		{
			this.bonusClearRewardStageIdByShieldLevel.Clear();
		}
		while (reader.Read())
		{
			switch (reader.Token)
			{
			case JsonToken.ArrayEnd:
				return;
			case JsonToken.PropertyName:
			{
				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName.Equals("stageId"))
				{
					stageId = JsonUtil.GetValueInt(reader);
				}
				break;
			}
			// Each closing object appends the last stageId read. An object without "stageId"
			// repeats the previous stageId, or 0 for the first object.
			case JsonToken.ObjectEnd:
				this.bonusClearRewardStageIdByShieldLevel.Add(stageId);
				break;
			}
		}
	}

	/// <summary>
	/// Returns false both before any load and when the id is absent.
	/// </summary>
	public bool HasBonusClearRewardByShieldLevel(int stageId)
	{
		return this.bonusClearRewardStageIdByShieldLevel != null && this.bonusClearRewardStageIdByShieldLevel.Contains(stageId);
	}

	/// <summary>
	/// Walks every remaining token and dispatches on known property names at any depth. The values
	/// of unknown properties are simply read past. Unlike LoadRenewDataJson it does not clear
	/// today's counts first, so entries from an earlier load stay and repeated ids overwrite them
	/// with a logged error.
	/// </summary>
	public void LoadJson(JsonReader reader)
	{
		while (reader.Read())
		{
			if (reader.Token == JsonToken.PropertyName)
			{
				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName.Equals("todayStagePlayCountList"))
				{
					// A new entry is created at each ObjectStart, and each of its properties goes
					// to TodayStagePlayCount.LoadJson. At ObjectEnd the entry is stored under its
					// stageId.
					StagePlayInfo.TodayStagePlayCount todayStagePlayCount = null;
					while (reader.Read())
					{
						if (reader.Token == JsonToken.ArrayEnd)
						{
							break;
						}
						if (reader.Token == JsonToken.ObjectStart)
						{
							todayStagePlayCount = new StagePlayInfo.TodayStagePlayCount();
						}
						else if (reader.Token == JsonToken.ObjectEnd)
						{
							// A duplicate stageId logs an error, then the later entry replaces the
							// earlier one.
							if (this.todayStagePlayCountList.ContainsKey(todayStagePlayCount.stageId))
							{
								Debug.LogError("todatyStagePlayCountList is exist. stageId:" + todayStagePlayCount.stageId, LogFilter.SYSTEM);
								this.todayStagePlayCountList[todayStagePlayCount.stageId] = todayStagePlayCount;
							}
							else
							{
								this.todayStagePlayCountList.Add(todayStagePlayCount.stageId, todayStagePlayCount);
							}
						}
						else if (reader.Token == JsonToken.PropertyName)
						{
							todayStagePlayCount.LoadJson(reader);
						}
					}
				}
				else if (propertyName.Equals("stageClearInfo"))
				{
					StagePlayInfo.StageClearInfo stageClearInfo = null;
					while (reader.Read())
					{
						if (reader.Token == JsonToken.ArrayEnd)
						{
							break;
						}
						if (reader.Token == JsonToken.ObjectStart)
						{
							stageClearInfo = new StagePlayInfo.StageClearInfo();
						}
						else if (reader.Token == JsonToken.ObjectEnd)
						{
							// The key check comes first because AddCleardStage uses
							// Dictionary.Add, which throws on an existing key. A duplicate logs an
							// error and is then overwritten by the later entry.
							if (this.stageClearInfoList.ContainsKey(stageClearInfo.stageId))
							{
								Debug.LogError("stageClearInfoList is exist. stageId : " + stageClearInfo.stageId, LogFilter.SYSTEM);
								this.stageClearInfoList[stageClearInfo.stageId] = stageClearInfo;
							}
							else
							{
								this.AddCleardStage(stageClearInfo.stageId, stageClearInfo);
							}
						}
						else if (reader.Token == JsonToken.PropertyName)
						{
							stageClearInfo.LoadJson(reader);
						}
					}
				}
				else if (propertyName.Equals("weeklyDungeonTicketCount"))
				{
					// Goes through the setter, so the raw value is stored; the server event
					// manager adjusts it only when it is read.
					this.WeeklyDungeonTicketCount = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("vsph"))
				{
					this.LoadTodayVillainSiegeInfo(reader);
				}
				else if (propertyName.Equals("villainSiegeUsedHeroList"))
				{
					this.LoadChaoticModeUsedHeroListJson(reader, false);
				}
				else if (propertyName.Equals("villainSiegeMultiUsedHeroList"))
				{
					this.LoadChaoticModeUsedHeroListJson(reader, true);
				}
				else if (propertyName.Equals("villainSiegeChapter"))
				{
					// Stored raw; clamping happens only in the getter.
					this.VillainSiegeClearChapter = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("villainSiegeRecommendHeroList"))
				{
					this.LoadVillainSiegeRecommendHeroList(reader);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the list with a new one from JsonParser. A reference to the old list taken earlier
	/// no longer tracks this object.
	/// </summary>
	public void LoadTodayVillainSiegeInfo(JsonReader reader)
	{
		this.todayVillainSiegeInfoList = JsonParser.ParseArray<StagePlayInfo.TodayVillainSiegeInfo>(reader);
	}

	/// <summary>
	/// Replaces the whole recommendation list. The cached currentVillainSiegeRecomList keeps its
	/// old ids until UpdateCurrentVillainSiegeRecomList runs again.
	/// </summary>
	public void LoadVillainSiegeRecommendHeroList(JsonReader reader)
	{
		this.villainSiegeRecommendHeroList = JsonParser.ParseArray<StagePlayInfo.VillainSiegeRecommendHero>(reader);
	}

	/// <summary>
	/// Returns the stored array of the first entry whose chapter matches, or null when none does.
	/// IsVillainSiegeRecommendHero accepts that null.
	/// </summary>
	public int[] GetVillainSiegeRecommendHeroList(int chapter)
	{
		foreach (StagePlayInfo.VillainSiegeRecommendHero villainSiegeRecommendHero in this.villainSiegeRecommendHeroList)
		{
			if (villainSiegeRecommendHero.chapter == chapter)
			{
				return villainSiegeRecommendHero.recommendList;
			}
		}
		return null;
	}

	/// <summary>
	/// The first call for a stage creates its entry with remainHeroMapCount at 0. After that,
	/// GetTodayStageRemainHeroMapCount returns that 0 instead of the stage's daily limit.
	/// </summary>
	public void SetTodayStagePlayCount(int stageId, int count)
	{
		if (this.todayStagePlayCountList.ContainsKey(stageId))
		{
			this.todayStagePlayCountList[stageId].playCount = count;
		}
		else
		{
			StagePlayInfo.TodayStagePlayCount todayStagePlayCount = new StagePlayInfo.TodayStagePlayCount();
			todayStagePlayCount.stageId = stageId;
			todayStagePlayCount.playCount = count;
			this.todayStagePlayCountList.Add(stageId, todayStagePlayCount);
		}
	}

	/// <summary>
	/// Returns 0 for a stage not played today.
	/// </summary>
	public int GetTodayStagePlayCount(int stageId)
	{
		if (this.todayStagePlayCountList.ContainsKey(stageId))
		{
			return this.todayStagePlayCountList[stageId].playCount;
		}
		return 0;
	}

	/// <summary>
	/// Uses three rules by stage type. A villain-siege stage counts as cleared when its chapter is
	/// below VillainSiegeOpenChapter, whatever its record says. A raid stage counts once any record
	/// exists, even one with cnt 0 that ClearStage stored for rank 0. Every other stage, including
	/// ids with no stage data, needs a record with cnt above 0.
	/// </summary>
	public bool IsStageClear(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData != null && stageData.stageType == STAGE_TYPE.VillainSiege)
		{
			return stageData.chapter < this.VillainSiegeOpenChapter;
		}
		if (stageData != null && stageData.stageType == STAGE_TYPE.Raid)
		{
			return this.stageClearInfoList.ContainsKey(stageId);
		}
		return this.stageClearInfoList.ContainsKey(stageId) && this.stageClearInfoList[stageId].cnt > 0;
	}

	/// <summary>
	/// True when any recorded stage with cnt above 0 belongs to the given chapter and type. Records
	/// whose lazily loaded Data is null are skipped.
	/// </summary>
	public bool IsChapterClearOnce(int _chapter, STAGE_TYPE _stageType)
	{
		foreach (StagePlayInfo.StageClearInfo stageClearInfo in this.stageClearInfoList.Values)
		{
			if (stageClearInfo.cnt > 0 && stageClearInfo.Data != null && stageClearInfo.Data.chapter == _chapter && stageClearInfo.Data.stageType == _stageType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every stage in the chapter must pass IsStageClear. A chapter with no stages returns true.
	/// </summary>
	public bool IsChapterClear(int chapter, STAGE_TYPE type)
	{
		List<StageData> stageList = new List<StageData>();
		Global.db.GetStageList(chapter, type, ref stageList, false);
		int i = 0;
		int count = stageList.Count;
		while (i < count)
		{
			if (!this.IsStageClear(stageList[i].stageId))
			{
				return false;
			}
			i++;
		}
		return true;
	}

	/// <summary>
	/// Records a play result. A nonzero rank counts as a clear; rank 0 creates or keeps the record
	/// without counting. Returns true when the stage had no record before, even for rank 0, or when
	/// an existing record goes from rank 0 to a positive rank. The best rank only rises: with
	/// stored rank 2, a rank of 1 keeps 2 and a rank of 3 stores 3.
	/// </summary>
	public bool ClearStage(int stageId, int rank)
	{
		StagePlayInfo.StageClearInfo stageClearInfo;
		if (this.stageClearInfoList.TryGetValue(stageId, out stageClearInfo))
		{
			if (rank != 0)
			{
				stageClearInfo.cnt++;
				// The review check runs only on the first counted clear, whether or not the record
				// existed before.
				if (stageClearInfo.cnt == 1)
				{
					this.CheckReviewPopup(stageId);
				}
			}
			// Evaluated before the rank update so it still sees the old rank. An old rank of 0 and
			// a new rank of 2 give true; an old rank of 1 and a new rank of 3 give false.
			bool result = stageClearInfo.rank == 0 && rank > 0;
			if (stageClearInfo.rank < rank)
			{
				stageClearInfo.rank = rank;
			}
			return result;
		}
		stageClearInfo = new StagePlayInfo.StageClearInfo();
		stageClearInfo.stageId = stageId;
		if (rank != 0)
		{
			stageClearInfo.rank = rank;
			stageClearInfo.cnt = 1;
			this.CheckReviewPopup(stageId);
		}
		else
		{
			stageClearInfo.rank = 0;
			stageClearInfo.cnt = 0;
		}
		this.AddCleardStage(stageId, stageClearInfo);
		return true;
	}

	/// <summary>
	/// Dictionary.Add throws on an existing key; both callers check for the key before calling.
	/// </summary>
	private void AddCleardStage(int stageid, StagePlayInfo.StageClearInfo info)
	{
		this.stageClearInfoList.Add(stageid, info);
	}

	/// <summary>
	/// Sets the global review flag when the stage is a Normal chapter 1 stage at step 5 or 8. It
	/// never resets the flag.
	/// </summary>
	private void CheckReviewPopup(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData != null && stageData.stageType == STAGE_TYPE.Normal && stageData.chapter == 1 && (stageData.step == 5 || stageData.step == 8))
		{
			Global.me.showReviewPopup = true;
		}
	}

	/// <summary>
	/// -1 marks a stage with no record, which keeps it apart from a recorded rank of 0.
	/// </summary>
	public int GetStageRank(int stageId)
	{
		StagePlayInfo.StageClearInfo stageClearInfo;
		if (this.stageClearInfoList.TryGetValue(stageId, out stageClearInfo))
		{
			return stageClearInfo.rank;
		}
		return -1;
	}

	/// <summary>
	/// -1 means no record; IsPlayedStage relies on that to tell unplayed stages from recorded ones
	/// with cnt 0.
	/// </summary>
	public int GetStageClearCount(int stageId)
	{
		StagePlayInfo.StageClearInfo stageClearInfo;
		if (this.stageClearInfoList.TryGetValue(stageId, out stageClearInfo))
		{
			return stageClearInfo.cnt;
		}
		return -1;
	}

	/// <summary>
	/// Sums cnt over the recorded stages of the chapter and type. Returns -1 only when no record
	/// matches, so a chapter whose records all have cnt 0 returns 0.
	/// </summary>
	public int GetChapterClearCount(int chapter, STAGE_TYPE stageType)
	{
		bool found = false;
		int clearCount = 0;
		foreach (StagePlayInfo.StageClearInfo stageClearInfo in this.stageClearInfoList.Values)
		{
			if (stageClearInfo.Data != null && stageClearInfo.Data.chapter == chapter && stageClearInfo.Data.stageType == stageType)
			{
				found = true;
				clearCount += stageClearInfo.cnt;
			}
		}
		if (!found)
		{
			return -1;
		}
		return clearCount;
	}

	public bool IsPlayedStage(int stageId)
	{
		return -1 != this.GetStageClearCount(stageId);
	}

	/// <summary>
	/// True only while the clear count is exactly 1, which holds right after ClearStage counts the
	/// first clear.
	/// </summary>
	public bool IsFirstClear(int stageId)
	{
		return this.GetStageClearCount(stageId) == 1;
	}

	/// <summary>
	/// Adds the best ranks of the chapter's stages and skips unrecorded ones (-1).
	/// </summary>
	public int GetSumOfChapterRank(int chapter, STAGE_TYPE type)
	{
		List<StageData> stageList = new List<StageData>();
		Global.db.GetStageList(chapter, type, ref stageList, false);
		int rankSum = 0;
		for (int i = 0; i < stageList.Count; i++)
		{
			int stageRank = this.GetStageRank(stageList[i].stageId);
			if (stageRank != -1)
			{
				rankSum += stageRank;
			}
		}
		return rankSum;
	}

	/// <summary>
	/// Star total over every Normal and Elite_NotUsed stage; IsBonusOpen compares it with a bonus
	/// stage's requirement.
	/// </summary>
	public int GetSumOfRank()
	{
		List<StageData> stageList = new List<StageData>();
		Global.db.GetStageList(ref stageList);
		int rankSum = 0;
		for (int i = 0; i < stageList.Count; i++)
		{
			StageData stageData = stageList[i];
			if (stageData.stageType == STAGE_TYPE.Normal || stageData.stageType == STAGE_TYPE.Elite_NotUsed)
			{
				int stageRank = this.GetStageRank(stageData.stageId);
				if (stageRank != -1)
				{
					rankSum += stageRank;
				}
			}
		}
		return rankSum;
	}

	/// <summary>
	/// Counts 3 per stage in the chapter, so a chapter of 8 stages gives 24.
	/// </summary>
	public int GetTotalChapterRank(int chapter, STAGE_TYPE type)
	{
		List<StageData> stageList = new List<StageData>();
		Global.db.GetStageList(chapter, type, ref stageList, false);
		return stageList.Count * 3;
	}

	/// <summary>
	/// Uses the stage's chapter and its type without the bonus flag, so a bonus stage sums over its
	/// base chapter. Returns -1 for an unknown stage.
	/// </summary>
	public int GetSumOfChapterRank(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData != null)
		{
			return this.GetSumOfChapterRank(stageData.chapter, stageData.stageTypeWithOutBonus);
		}
		return -1;
	}

	/// <summary>
	/// Opens only when the base type is Normal or Elite_NotUsed and the global star sum reaches
	/// GetBonusRequiredRank. A stage not marked bonus needs 0, so it opens as soon as its type
	/// matches.
	/// </summary>
	public bool IsBonusOpen(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData == null)
		{
			return false;
		}
		STAGE_TYPE stageTypeWithOutBonus = stageData.stageTypeWithOutBonus;
		return (stageTypeWithOutBonus == STAGE_TYPE.Normal || stageTypeWithOutBonus == STAGE_TYPE.Elite_NotUsed) && this.GetSumOfRank() >= this.GetBonusRequiredRank(stageId);
	}

	public bool IsBonus(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		return stageData != null && stageData.isBonus;
	}

	public int GetTotalChapterRank(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData != null)
		{
			return this.GetTotalChapterRank(stageData.chapter, stageData.stageTypeWithOutBonus);
		}
		return 0;
	}

	/// <summary>
	/// Reads bonusStageTable by stage id only when the stage is marked bonus; otherwise 0.
	/// </summary>
	public int GetBonusRequiredRank(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData != null && stageData.isBonus)
		{
			return Global.db.bonusStageTable[stageData.stageId].bonusStarCnt;
		}
		return 0;
	}

	/// <summary>
	/// Daily-mission chapters open by weekday through IsTodayOpened. Any other chapter opens when
	/// at least one of its stages passes IsStageOpened.
	/// </summary>
	public bool IsChapterOpened(int chapter, STAGE_TYPE type)
	{
		if (type == STAGE_TYPE.DailyMission)
		{
			return this.IsTodayOpened(chapter);
		}
		List<StageData> stageList = new List<StageData>();
		Global.db.GetStageList(chapter, type, ref stageList, false);
		for (int i = 0; i < stageList.Count; i++)
		{
			if (this.IsStageOpened(stageList[i].stageId, null))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Allows play (true) when stage data is missing, the stage has no daily limit (0 or less), it
	/// has not been played today, or today's count is under the limit. With a limit of 3, two plays
	/// pass and three fail.
	/// </summary>
	public bool IsRemainDayCount(int stageId, StageData stageData = null)
	{
		if (stageData == null)
		{
			stageData = Global.db.GetStageData(stageId, false);
		}
		return stageData == null || stageData.dailyPlayCount <= 0 || !this.todayStagePlayCountList.ContainsKey(stageId) || this.todayStagePlayCountList[stageId].playCount < stageData.dailyPlayCount;
	}

	/// <summary>
	/// A daily-mission event opens every chapter; otherwise only the chapter equal to today's
	/// weekday value is open.
	/// </summary>
	public bool IsTodayOpened(int chapter)
	{
		return Global.me.isDailyMissionEvent || chapter == Global.me.dayOfWeek;
	}

	/// <summary>
	/// Checks, in order: the stage data exists, and villain-siege stages return here if their
	/// chapter is at most the open maximum. Next, both required stages and the required chapter
	/// must be cleared, where 0 means no requirement. Last come the type gates: daily missions need
	/// UnlockWeeklyStageId cleared, dimension-rift stages need hidden-stage data that exists and
	/// reports the stage open, and event stages need an event in PROGRESS that contains the stage.
	/// </summary>
	public bool IsStageOpened(int stageId, StageData stageData = null)
	{
		if (stageData == null)
		{
			stageData = Global.db.GetStageData(stageId, false);
		}
		if (stageData == null)
		{
			return false;
		}
		if (stageData.stageType == STAGE_TYPE.VillainSiege)
		{
			return stageData.chapter <= this.VillainSiegeOpenChapter;
		}
		if (stageData.requireClearStageId != 0 && !this.IsStageClear(stageData.requireClearStageId))
		{
			return false;
		}
		if (stageData.requireClearStageId2 != 0 && !this.IsStageClear(stageData.requireClearStageId2))
		{
			return false;
		}
		if (stageData.requireChapter != 0 && !this.IsChapterClearOnce(stageData.requireChapter, stageData.stageType))
		{
			return false;
		}
		if (stageData.stageType == STAGE_TYPE.DailyMission)
		{
			if (!this.IsStageClear(Global.constant.UnlockWeeklyStageId))
			{
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.DimensionRift)
		{
			if (Global.me.hiddenStage == null || !Global.me.hiddenStage.IsExist() || !Global.me.hiddenStage.IsStageOpen(stageId))
			{
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.EventStage)
		{
			ServerEvent enterEventStage = Global.me.serverEventManager.EnterEventStage;
			if (enterEventStage == null || enterEventStage.state != EVENT_STATE.PROGRESS)
			{
				return false;
			}
			if (enterEventStage != null && !enterEventStage.IsEventStage(stageId))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Runs the same gates as IsPlayable plus type-specific ones, and returns false at the first
	/// failure. Each failure shows an ok popup when showPopup is set. The order is opening, daily
	/// count, type checks, then inventory capacity through CheckCapacity with the same flags, which
	/// gives the final result.
	/// </summary>
	public bool AlarmStartStageCondition(int stageId, GameObject eventListener = null, string onRestricted = "", bool canOkCancel = true, bool showPopup = true)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData == null)
		{
			Debug.LogError(LogFilter.RESOURCE, "stage data doesn't exist:{0}", new object[]
			{
				stageId
			});
			return false;
		}
		if (!this.IsStageOpened(stageId, stageData))
		{
			if (showPopup)
			{
				string key = "ERROR_OPEN_STAGE";
				// Dimension-rift and event stages get their own message keys; all other types use
				// the generic one.
				if (stageData.stageType == STAGE_TYPE.DimensionRift)
				{
					key = "LB_E0050043";
				}
				else if (stageData.stageType == STAGE_TYPE.EventStage)
				{
					key = "LB_E0080039";
				}
				Global.popup.ShowOk(Localization.Get(key), eventListener, onRestricted, NGUIText.Alignment.Automatic);
			}
			return false;
		}
		if (!this.IsRemainDayCount(stageId, stageData))
		{
			if (showPopup)
			{
				// Play mode decides first, so in bonus mode the bonus message is shown even for an
				// event stage. The event-stage popup passes a null listener and an empty callback
				// name instead of the caller's.
				if (LevelPlayData.IsBonus())
				{
					Global.popup.ShowOk(Localization.Get("STAR_BONUS_POP_5"), eventListener, onRestricted, NGUIText.Alignment.Automatic);
				}
				else if (stageData.isEventStage)
				{
					Global.popup.ShowOk(Localization.Get("EVENTSTAGE_NO_ENTER"), null, string.Empty, NGUIText.Alignment.Automatic);
				}
				else
				{
					Global.popup.ShowOk(Localization.Get("SYS_12"), eventListener, onRestricted, NGUIText.Alignment.Automatic);
				}
			}
			return false;
		}
		if (stageData.stageType == STAGE_TYPE.SpecialMission)
		{
			if (!Global.me.specialMission.IsPlayable(stageData.chapter))
			{
				if (showPopup)
				{
					Global.popup.ShowOk(Localization.Get("LB_ERR_E0800001"), eventListener, onRestricted, NGUIText.Alignment.Automatic);
				}
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.DailyMission)
		{
			if (!this.IsTodayOpened(stageData.chapter))
			{
				if (showPopup)
				{
					Global.popup.ShowOk(Localization.Get("LB_E0080014"), eventListener, onRestricted, NGUIText.Alignment.Automatic);
					// When the weekday no longer matches, the popup path also asks Global.me to
					// renew its data. Without showPopup, no renew is requested.
					Global.me.UpdateRenewData(null, true);
				}
				return false;
			}
			if (this.WeeklyDungeonTicketCount < 1)
			{
				if (showPopup)
				{
					Global.popup.ShowOk(Localization.Get("SYS_DAILYMISSION_TICKET_ZERO"), eventListener, onRestricted, NGUIText.Alignment.Automatic);
				}
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.DimensionRift)
		{
			// hiddenStage cannot be null here, because IsStageOpened has already returned false
			// for a dimension-rift stage when it was null.
			MyHiddenStageData.EnableResult remainResult = Global.me.hiddenStage.GetRemainResult(stageId);
			if (remainResult != MyHiddenStageData.EnableResult.OK)
			{
				if (showPopup)
				{
					Global.me.hiddenStage.ShowErrorPopupByEnableResult(remainResult, eventListener, onRestricted);
				}
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.Alliance)
		{
			if (Global.me.myAlliance.warRemainTicket < 1)
			{
				if (showPopup)
				{
					Global.popup.ShowOk(Localization.Get("SYS_DAILYMISSION_TICKET_ZERO"), eventListener, onRestricted, NGUIText.Alignment.Automatic);
				}
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.EventStage)
		{
			// Entry is blocked once ticket holdings reach the event's cap. With no event, or with
			// a cap of 0, the check passes.
			ServerEvent enterEventStage = Global.me.serverEventManager.EnterEventStage;
			int ticketCount = 0;
			int maxTicketCount = 0;
			if (enterEventStage != null)
			{
				ticketCount = Global.me.inventory.GetItemCount(enterEventStage.EventTicketItemId);
				maxTicketCount = enterEventStage.MaxEventTicketCount;
			}
			if (maxTicketCount > 0 && ticketCount >= maxTicketCount)
			{
				if (showPopup)
				{
					Global.popup.ShowOk(Localization.Get("EVENTSTAGE_MAXTICKET"), null, string.Empty, NGUIText.Alignment.Automatic);
				}
				return false;
			}
		}
		else if (LevelPlayData.IsBonus() && !Global.me.stagePlayInfo.IsBonusOpen(stageId))
		{
			if (showPopup)
			{
				Global.popup.ShowOk(Localization.Get("STAR_BONUS_POP_4"), null, string.Empty, NGUIText.Alignment.Automatic);
			}
			return false;
		}
		return Global.me.inventory.CheckCapacity(canOkCancel, showPopup);
	}

	/// <summary>
	/// With no resets left, a plain notice is shown. Otherwise a cash popup offers a charge at
	/// VIP_MISSION_PRICE and names OnDoCharge on eventTarget as its callback.
	/// </summary>
	public void ShowHeroMapChargeCount(GameObject eventTarget, HeroMapChargeCountLeftResult result)
	{
		if (result.leftResetForStage <= 0)
		{
			Global.popup.ShowOk(Localization.Get("VIP_7"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
		else
		{
			Global.GetPrefab<CashPopup>().Show(Localization.Get("VIP_13"), string.Format(Localization.Get("VIP_6"), result.leftResetForStage), Localization.Get("VIP_8"), PRICE_TYPE.CASH, Global.constant.VIP_MISSION_PRICE, eventTarget, "OnDoCharge");
		}
	}

	/// <summary>
	/// Silent form of the start checks: opening, daily count, and for daily missions the weekday
	/// and ticket checks. Special missions return the special-mission result directly. It leaves
	/// out the dimension-rift, alliance, event-ticket, bonus and inventory checks that
	/// AlarmStartStageCondition makes.
	/// </summary>
	public bool IsPlayable(int stageId)
	{
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (!this.IsStageOpened(stageId, stageData))
		{
			return false;
		}
		if (!this.IsRemainDayCount(stageId, stageData))
		{
			return false;
		}
		if (stageData.stageType == STAGE_TYPE.DailyMission)
		{
			if (!this.IsTodayOpened(stageData.chapter))
			{
				return false;
			}
			if (this.WeeklyDungeonTicketCount < 1)
			{
				return false;
			}
		}
		else if (stageData.stageType == STAGE_TYPE.SpecialMission)
		{
			return Global.me.specialMission.IsPlayable(stageData.chapter);
		}
		return true;
	}

	/// <summary>
	/// Refresh path: empties today's play counts first, then reads properties until the enclosing
	/// object closes. depth counts ObjectStart tokens, and the first ObjectEnd that takes it to 0
	/// or below ends the loop. If the reader starts inside the object, its closing brace takes
	/// depth from 0 to -1, which also ends the loop. The used-hero lists are replaced with new
	/// lists here, whereas LoadJson clears and refills the existing ones.
	/// </summary>
	public void LoadRenewDataJson(JsonReader reader)
	{
		int depth = 0;
		this.todayStagePlayCountList.Clear();
		while (reader.Read())
		{
			if (reader.Token == JsonToken.ObjectStart)
			{
				depth++;
				continue;
			}
			else if (reader.Token == JsonToken.ObjectEnd)
			{
				if (--depth <= 0)
				{
					break;
				}
			}
			else if (reader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(reader);
			if (propertyName.Equals("villainSiegeChapter"))
			{
				this.VillainSiegeClearChapter = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("vsph"))
			{
				this.LoadTodayVillainSiegeInfo(reader);
			}
			else if (propertyName.Equals("villainSiegeUsedHeroList"))
			{
				this.villainSiegeModeUsedHeroList = JsonParser.ParseArray<int>(reader);
			}
			else if (propertyName.Equals("villainSiegeRecommendHeroList"))
			{
				this.LoadVillainSiegeRecommendHeroList(reader);
			}
			else if (propertyName.Equals("raidUsedHeroList"))
			{
				// Only the id list inside the existing raidUsedHeroList is replaced, so the object
				// returned by RaidUsedHeroList stays the same instance.
				this.raidUsedHeroList.HeroGroupIdList = JsonParser.ParseArray<int>(reader);
			}
			else if (propertyName.Equals("todayStagePlayCountList"))
			{
				StagePlayInfo.TodayStagePlayCount todayStagePlayCount = null;
				while (reader.Read())
				{
					if (reader.Token == JsonToken.ArrayEnd)
					{
						break;
					}
					if (reader.Token == JsonToken.ObjectStart)
					{
						todayStagePlayCount = new StagePlayInfo.TodayStagePlayCount();
					}
					else if (reader.Token == JsonToken.ObjectEnd)
					{
						if (this.todayStagePlayCountList.ContainsKey(todayStagePlayCount.stageId))
						{
							Debug.LogError("todatyStagePlayCountList is exist. stageId:" + todayStagePlayCount.stageId, LogFilter.SYSTEM);
							this.todayStagePlayCountList[todayStagePlayCount.stageId] = todayStagePlayCount;
						}
						else
						{
							this.todayStagePlayCountList.Add(todayStagePlayCount.stageId, todayStagePlayCount);
						}
					}
					else if (reader.Token == JsonToken.PropertyName)
					{
						todayStagePlayCount.LoadJson(reader);
					}
				}
			}
			else if (propertyName.Equals("weeklyDungeonTicketCount"))
			{
				this.WeeklyDungeonTicketCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("villainSiegeMultiUsedHeroList"))
			{
				this.villainSiegeMultiModeUsedHeroList = JsonParser.ParseArray<int>(reader);
			}
		}
		// Listeners get STAGE_RENEW after every refresh, even one that held no known properties.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.STAGE_RENEW, null, null));
	}

	/// <summary>
	/// Daily reset: tickets go back to the weekly entrance limit, and today's siege info, both
	/// used-hero lists and today's play counts are emptied in place. Clear records, ranks and
	/// recommendations are kept.
	/// </summary>
	public void OnDayChanged()
	{
		this.WeeklyDungeonTicketCount = Global.constant.STAGE_WEEKLY_ENTRANCE_LIMIT;
		this.todayVillainSiegeInfoList.Clear();
		this.villainSiegeModeUsedHeroList.Clear();
		this.villainSiegeMultiModeUsedHeroList.Clear();
		this.todayStagePlayCountList.Clear();
	}

	/// <summary>
	/// Checks the list for the current mode, unlike IsChaoticMultiUsed, which always checks the
	/// multi list.
	/// </summary>
	public bool IsChaoticUsed(int groupId)
	{
		return this.VillainSiegeModeUsedHeroList.Contains(groupId);
	}

	public bool IsChaoticMultiUsed(int groupId)
	{
		return this.GetChaoticModeUsedHeroList(true).Contains(groupId);
	}

	/// <summary>
	/// Adds without checking, so the same group id can appear more than once.
	/// </summary>
	public void UseChotic(int groupId)
	{
		this.VillainSiegeModeUsedHeroList.Add(groupId);
	}

	public void ClearChaoticModeUsedHeroList()
	{
		this.VillainSiegeModeUsedHeroList.Clear();
	}

	/// <summary>
	/// Builds a listing of the multi list and then the single list, each numbered from 1.
	/// </summary>
	public void PrintChaoticModeUsedHeorList()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("ChaoticMode Used Hero List").Append("\n");
		stringBuilder.Append("Multi = {");
		List<int> multiUsedHeroList = this.GetChaoticModeUsedHeroList(true);
		for (int i = 0; i < multiUsedHeroList.Count; i++)
		{
			stringBuilder.Append(i + 1).Append(" : ").Append(multiUsedHeroList[i]).Append("\n");
		}
		stringBuilder.Append("}");
		stringBuilder.Append("Single = {");
		List<int> singleUsedHeroList = this.GetChaoticModeUsedHeroList(false);
		for (int j = 0; j < singleUsedHeroList.Count; j++)
		{
			stringBuilder.Append(j + 1).Append(" : ").Append(singleUsedHeroList[j]).Append("\n");
		}
		stringBuilder.Append("}");
	}

	/// <summary>
	/// Scans chapter numbers from min to max and keeps the last one that qualifies. For daily
	/// missions that is the chapter equal to today's weekday; for other types it is the highest
	/// opened chapter, asked of the StagePlayInfo held by Global.me. Returns 1 when the range is
	/// unknown (-1) or no chapter qualifies.
	/// </summary>
	public int GetLastStageChapter(STAGE_TYPE type)
	{
		int lastChapter = 1;
		int minChapter;
		int maxChapter;
		Global.db.GetStageChapterRange(type, out minChapter, out maxChapter);
		if (minChapter == -1 || maxChapter == -1)
		{
			return lastChapter;
		}
		for (int i = minChapter; i <= maxChapter; i++)
		{
			StageChapterData stageChapterData = Global.db.GetStageChapterData(type, i);
			if (stageChapterData != null)
			{
				int chapter = stageChapterData.chapter;
				if (type == STAGE_TYPE.DailyMission)
				{
					if (chapter == Global.me.dayOfWeek)
					{
						lastChapter = stageChapterData.chapter;
					}
				}
				else if (Global.me.stagePlayInfo.IsChapterOpened(chapter, stageChapterData.type))
				{
					lastChapter = chapter;
				}
			}
		}
		return lastChapter;
	}

	/// <summary>
	/// The first call for a stage creates its entry with playCount at 0, so GetTodayStagePlayCount
	/// reports 0 for it.
	/// </summary>
	public void SetTodayStageRemainHeroMapCount(int stageId, int count)
	{
		if (this.todayStagePlayCountList.ContainsKey(stageId))
		{
			this.todayStagePlayCountList[stageId].remainHeroMapCount = count;
		}
		else
		{
			StagePlayInfo.TodayStagePlayCount todayStagePlayCount = new StagePlayInfo.TodayStagePlayCount();
			todayStagePlayCount.stageId = stageId;
			todayStagePlayCount.remainHeroMapCount = count;
			this.todayStagePlayCountList.Add(stageId, todayStagePlayCount);
		}
	}

	/// <summary>
	/// Returns the stored count when today's entry exists. Otherwise it returns the stage's daily
	/// limit, so an unplayed stage reports its full allowance, and 0 for an unknown stage.
	/// </summary>
	public int GetTodayStageRemainHeroMapCount(int stageId)
	{
		if (this.todayStagePlayCountList.ContainsKey(stageId))
		{
			return this.todayStagePlayCountList[stageId].remainHeroMapCount;
		}
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData != null)
		{
			return stageData.dailyRewardHeroMapLimit;
		}
		return 0;
	}

	/// <summary>
	/// True when any recorded stage, cleared or not, has the given type. Ids without stage data are
	/// skipped.
	/// </summary>
	public bool isPlayedStageType(STAGE_TYPE type)
	{
		StageData stageData = null;
		foreach (KeyValuePair<int, StagePlayInfo.StageClearInfo> keyValuePair in this.stageClearInfoList)
		{
			stageData = Global.db.GetStageData(keyValuePair.Key, false);
			if (stageData != null)
			{
				if (stageData.stageType == type)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first entry for the chapter, or null.
	/// </summary>
	public StagePlayInfo.TodayVillainSiegeInfo GetTodayVillanSiegeInfo(int chapter)
	{
		return this.todayVillainSiegeInfoList.Find((StagePlayInfo.TodayVillainSiegeInfo d) => d.chapter == chapter);
	}

	public int GetVillainSiegeBossHpPrecent()
	{
		return this.GetVillainSiegeBossHpPrecent(this.VillainSiegeCurrentChapter);
	}

	/// <summary>
	/// With no entry for today the boss counts as at full health, so 100 is returned. The raw hp
	/// fallback below returns 0 instead.
	/// </summary>
	public int GetVillainSiegeBossHpPrecent(int chapter)
	{
		StagePlayInfo.TodayVillainSiegeInfo todayVillanSiegeInfo = this.GetTodayVillanSiegeInfo(chapter);
		if (todayVillanSiegeInfo == null)
		{
			return 100;
		}
		return todayVillanSiegeInfo.bossHpPercent;
	}

	public int GetVillainSiegeBossHp()
	{
		return this.GetVillainSiegeBossHp(this.VillainSiegeCurrentChapter);
	}

	public int GetVillainSiegeBossHp(int chapter)
	{
		StagePlayInfo.TodayVillainSiegeInfo todayVillanSiegeInfo = this.GetTodayVillanSiegeInfo(chapter);
		if (todayVillanSiegeInfo == null)
		{
			return 0;
		}
		return todayVillanSiegeInfo.bossHp;
	}

	public int GetVillainSiegeTodayClearCount(int chapter)
	{
		StagePlayInfo.TodayVillainSiegeInfo todayVillanSiegeInfo = this.GetTodayVillanSiegeInfo(chapter);
		if (todayVillanSiegeInfo == null)
		{
			return 0;
		}
		return todayVillanSiegeInfo.todayClearCount;
	}

	/// <summary>
	/// True while today's clears for the chapter are below VillainSiegeTodayMax; with a maximum of
	/// 3, clear counts 0 to 2 allow play.
	/// </summary>
	public bool RemainVillainSiegePlayCount(int chapter)
	{
		return Global.constant.VillainSiegeTodayMax > this.GetVillainSiegeTodayClearCount(chapter);
	}

	/// <summary>
	/// Writes to the entry for VillainSiegeCurrentChapter and creates it if missing. hp and percent
	/// are overwritten on each call, while todayClearCount rises by one only on a clear.
	/// </summary>
	public void SetCurrentTodayVillainSiegeInfo(int hp, int hpPercent, bool isClear)
	{
		StagePlayInfo.TodayVillainSiegeInfo todayVillainSiegeInfo = this.GetTodayVillanSiegeInfo(this.VillainSiegeCurrentChapter);
		if (todayVillainSiegeInfo == null)
		{
			todayVillainSiegeInfo = new StagePlayInfo.TodayVillainSiegeInfo();
			todayVillainSiegeInfo.chapter = this.VillainSiegeCurrentChapter;
			this.todayVillainSiegeInfoList.Add(todayVillainSiegeInfo);
		}
		todayVillainSiegeInfo.bossHp = hp;
		todayVillainSiegeInfo.bossHpPercent = hpPercent;
		if (isClear)
		{
			todayVillainSiegeInfo.todayClearCount++;
		}
	}

	/// <summary>
	/// Copies the current chapter's recommendations into a reused list; a chapter with no match
	/// leaves the list empty. Call it again after VillainSiegeCurrentChapter changes, because the
	/// one-argument IsVillainSiegeRecommendHero reads this cached list.
	/// </summary>
	public void UpdateCurrentVillainSiegeRecomList()
	{
		int[] villainSiegeRecommendHeroList = this.GetVillainSiegeRecommendHeroList(this.VillainSiegeCurrentChapter);
		this.currentVillainSiegeRecomList.Clear();
		if (villainSiegeRecommendHeroList != null)
		{
			this.currentVillainSiegeRecomList.AddRange(villainSiegeRecommendHeroList);
		}
	}

	public bool IsVillainSiegeRecommendHero(int heroGroupId)
	{
		int[] recoms = this.currentVillainSiegeRecomList.ToArray();
		return this.IsVillainSiegeRecommendHero(recoms, heroGroupId);
	}

	public bool IsVillainSiegeRecommendHero(int chapter, int heroGroupId)
	{
		int[] villainSiegeRecommendHeroList = this.GetVillainSiegeRecommendHeroList(chapter);
		return this.IsVillainSiegeRecommendHero(villainSiegeRecommendHeroList, heroGroupId);
	}

	/// <summary>
	/// Linear search; a null or empty array gives false.
	/// </summary>
	public bool IsVillainSiegeRecommendHero(int[] recoms, int heroGroupId)
	{
		if (recoms != null)
		{
			for (int i = 0; i < recoms.Length; i++)
			{
				if (recoms[i] == heroGroupId)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the live list, which UpdateCurrentVillainSiegeRecomList rebuilds in place.
	/// </summary>
	public List<int> CurrentVillainSiegeRecomList
	{
		get
		{
			return this.currentVillainSiegeRecomList;
		}
	}

	/// <summary>
	/// Stores a new remaining hero-map count for LevelPlayData.StageIndex. The old value falls back
	/// to the stage's daily limit when no entry exists. The LevelPlayData flag is raised only when
	/// the count drops: old 5 and new 4 set it, while old 4 and new 4 or 5 leave it unchanged.
	/// </summary>
	public void SetTodayStageRemainHeroMapCount(JsonReader reader)
	{
		int todayStageRemainHeroMapCount = this.GetTodayStageRemainHeroMapCount(LevelPlayData.StageIndex);
		int valueInt = JsonUtil.GetValueInt(reader);
		this.SetTodayStageRemainHeroMapCount(LevelPlayData.StageIndex, valueInt);
		if (todayStageRemainHeroMapCount > valueInt)
		{
			LevelPlayData.isChangedDailyHeroMapCount = true;
		}
	}

	/// <summary>
	/// The Conditional attribute removes calls to this method from builds that do not define
	/// DEBUG_MSG.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_MSG")]
	private void Log(string tag)
	{
		StagePlayInfo.StagePlayInfoLog stagePlayInfoLog = new StagePlayInfo.StagePlayInfoLog();
		stagePlayInfoLog.todayVillainSiegeInfoList = this.todayVillainSiegeInfoList.ToArray();
		stagePlayInfoLog.VillainSiegeCurrentChapter = this.VillainSiegeCurrentChapter;
		stagePlayInfoLog.chaoticModeUsedHeroList = this.villainSiegeModeUsedHeroList.ToArray();
	}

	/// <summary>
	/// Checks mode unlocks by type. Daily missions need UnlockWeeklyStageId cleared, villain siege
	/// needs UnlockVillainSiegeStageId cleared, and raid needs Global.me to report enough heroes;
	/// any other type counts as unlocked. Popups appear only when showPopup is set.
	/// </summary>
	public bool IsUnlock(STAGE_TYPE stageType, bool showPopup = false)
	{
		if (stageType != STAGE_TYPE.DailyMission)
		{
			if (stageType != STAGE_TYPE.VillainSiege)
			{
				if (stageType == STAGE_TYPE.Raid)
				{
					if (!Global.me.GetPossibleHeroForRaid())
					{
						if (showPopup)
						{
							Global.popup.ShowOk(string.Format(Localization.Get("UNLOCK_5"), Global.constant.RaidUnlockHeroCount), null, string.Empty, NGUIText.Alignment.Automatic);
						}
						return false;
					}
				}
			}
			else if (!this.IsStageClear(Global.constant.UnlockVillainSiegeStageId))
			{
				if (showPopup)
				{
					StageData.ShowUnlockModeCondition(Global.constant.UnlockVillainSiegeStageId, "LB_GAMEMODE_BOSS", "UNLOCK_1");
				}
				return false;
			}
		}
		else if (!this.IsStageClear(Global.constant.UnlockWeeklyStageId))
		{
			if (showPopup)
			{
				StageData.ShowUnlockModeCondition(Global.constant.UnlockWeeklyStageId, "COMMON_DAILYMISSION", "UNLOCK_1");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true as soon as any stage id in any event stage's inclusive min..max range passes
	/// IsPlayable. Returns false when there is no event, no list, or no stage passes. Null entries
	/// are skipped.
	/// </summary>
	public bool IsEventStagePlayerable()
	{
		ServerEvent enterEventStage = Global.me.serverEventManager.EnterEventStage;
		if (enterEventStage == null)
		{
			return false;
		}
		List<ServerEventStage> eventStageList = enterEventStage.eventStageList;
		if (eventStageList == null)
		{
			return false;
		}
		int i = 0;
		int count = eventStageList.Count;
		while (i < count)
		{
			if (eventStageList[i] != null)
			{
				for (int j = eventStageList[i].stageIDMin; j <= eventStageList[i].stageIDMax; j++)
				{
					if (this.IsPlayable(j))
					{
						return true;
					}
				}
			}
			i++;
		}
		return false;
	}

	/// <summary>
	/// Today's per-stage counters keyed by stage id; emptied on day change and at the start of each
	/// renew load.
	/// </summary>
	private Dictionary<int, StagePlayInfo.TodayStagePlayCount> todayStagePlayCountList = new Dictionary<int, StagePlayInfo.TodayStagePlayCount>();

	/// <summary>
	/// Every stage with a record, keyed by stage id; a record may have cnt 0. Nothing in this class
	/// removes entries.
	/// </summary>
	private Dictionary<int, StagePlayInfo.StageClearInfo> stageClearInfoList = new Dictionary<int, StagePlayInfo.StageClearInfo>();

	/// <summary>
	/// Raw value, read only through WeeklyDungeonTicketCount, which passes it through the server
	/// event manager.
	/// </summary>
	private int weeklyDungeonTicketCount;

	/// <summary>
	/// Unclamped; VillainSiegeClearChapter clamps it on read.
	/// </summary>
	private int villainSiegeLastChapter;

	public int VillainSiegeMultiChapter;

	/// <summary>
	/// Created once; LoadRenewDataJson swaps only its inner id list.
	/// </summary>
	private UsedHeroGroupIdList raidUsedHeroList = new UsedHeroGroupIdList();

	private List<int> villainSiegeModeUsedHeroList = new List<int>();

	private List<int> villainSiegeMultiModeUsedHeroList = new List<int>();

	/// <summary>
	/// Null until LoadBonusClearRewardByShieldLevelJson first runs. Holds one stage id per reward
	/// object, and the same id may appear more than once.
	/// </summary>
	private List<int> bonusClearRewardStageIdByShieldLevel;

	private List<StagePlayInfo.TodayVillainSiegeInfo> todayVillainSiegeInfoList = new List<StagePlayInfo.TodayVillainSiegeInfo>();

	private List<StagePlayInfo.VillainSiegeRecommendHero> villainSiegeRecommendHeroList = new List<StagePlayInfo.VillainSiegeRecommendHero>();

	/// <summary>
	/// Cache of the current chapter's recommended ids, filled by
	/// UpdateCurrentVillainSiegeRecomList.
	/// </summary>
	private List<int> currentVillainSiegeRecomList = new List<int>();

	/// <summary>
	/// Today's counters for one stage, filled one property at a time by LoadJson.
	/// </summary>
	public class TodayStagePlayCount
	{
		public int stageId;

		public int playCount;

		public int remainHeroMapCount;

		public TodayStagePlayCount()
		{
		}

		/// <summary>
		/// Called with the reader on a property name. The short and long keys for the id and play
		/// count map to the same fields, so either spelling fills them. Unknown keys are not read
		/// here, and the caller's loop reads past their values.
		/// </summary>
		public void LoadJson(JsonReader reader)
		{
			string propertyName = JsonUtil.GetPropertyName(reader);
			if (propertyName.Equals("id"))
			{
				this.stageId = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("pc"))
			{
				this.playCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("hc"))
			{
				this.remainHeroMapCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("stageID"))
			{
				this.stageId = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("playCount"))
			{
				this.playCount = JsonUtil.GetValueInt(reader);
			}
		}
	}

	/// <summary>
	/// JsonParser fills instances from the JsonMember names below when LoadTodayVillainSiegeInfo
	/// parses the array.
	/// </summary>
	[JsonContract]
	public class TodayVillainSiegeInfo
	{
		public TodayVillainSiegeInfo()
		{
		}

		[JsonMember("chapID")]
		public int chapter;

		[JsonMember("tc")]
		public int todayClearCount;

		[JsonMember("bhv")]
		public int bossHp;

		[JsonMember("bhp")]
		public int bossHpPercent;
	}

	/// <summary>
	/// Record for one stage: best rank, counted clears and stage data that is looked up lazily.
	/// </summary>
	public class StageClearInfo
	{
		public StageClearInfo()
		{
		}

		public void LoadJson(JsonReader reader)
		{
			string propertyName = JsonUtil.GetPropertyName(reader);
			if (propertyName.Equals("id"))
			{
				this.stageId = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("cc"))
			{
				this.cnt = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("br"))
			{
				this.rank = JsonUtil.GetValueInt(reader);
			}
		}

		/// <summary>
		/// Looks the stage data up on first read and caches it. A null result is not cached, so a
		/// missing stage is looked up again on every read.
		/// </summary>
		public StageData Data
		{
			get
			{
				if (this.stageData == null)
				{
					this.stageData = Global.db.GetStageData(this.stageId, true);
				}
				return this.stageData;
			}
		}

		public int rank;

		public int stageId;

		public int cnt;

		private StageData stageData;
	}

	/// <summary>
	/// Recommended hero group ids for one chapter; GetVillainSiegeRecommendHeroList returns this
	/// array itself.
	/// </summary>
	public class VillainSiegeRecommendHero
	{
		public VillainSiegeRecommendHero()
		{
		}

		public int chapter;

		public int[] recommendList;
	}

	/// <summary>
	/// The shape Log fills; its arrays are copies made with ToArray.
	/// </summary>
	public class StagePlayInfoLog
	{
		public StagePlayInfoLog()
		{
		}

		public StagePlayInfo.TodayVillainSiegeInfo[] todayVillainSiegeInfoList;

		public int VillainSiegeCurrentChapter;

		public int VillainSiegeClearChapter;

		public int[] chaoticModeUsedHeroList;
	}
}
