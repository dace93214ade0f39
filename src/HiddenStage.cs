/*
 * Keeps the player's list of hidden stage entries, filled from server JSON and pruned on the
 * client by timer and event state, and records which entry is currently active for play. LoadJson
 * rebuilds dataList from a full list response, while LoadJsonForSearch and LoadJsonForOpen patch
 * the player's own entry. Refresh removes expired entries and lowers stageCount for each one, and
 * IsRequest compares stageCount with the list size. On copies one entry's ids into the Active
 * fields, and GetActive later finds that entry again by those ids. Three CSV tables (rewards,
 * stage groups, VIP abilities) load lazily on first access, and MyHiddenStageData decides from its
 * type, timer and play limits whether one entry can be entered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// 차원의틈 zzang!
/// </summary>
public class HiddenStage {

	/// <summary>
	/// Expected number of entries. Increase and AddTutorial raise it, each removal in IsRemove
	/// lowers it, and LoadJson and the first Init reset it to dataList.Count.
	/// </summary>
	public int stageCount;
	/// <summary>
	/// Reset each day by OnDayChanged and overwritten whenever a response carries
	/// "leftHiddenEncounters"; CheckAvailableSearchCondition requires it to be above zero.
	/// </summary>
	public int remainOpenChanceCount;
	/// <summary>
	/// Set from "crhsg" in a search response and zeroed after every open response, even one that
	/// failed to parse.
	/// </summary>
	public int searchCount;

	public List<MyHiddenStageData> dataList = new List<MyHiddenStageData>();

	/// <summary>
	/// An empty collection counts as not loaded, so a reward or ability CSV that fails to load or
	/// has no rows is loaded again on the next property access.
	/// </summary>
	List<HiddenStageRewardData> hiddenStageList = new List<HiddenStageRewardData>();
	/// <summary>
	/// Uses null rather than an empty list to mean not loaded, so the group CSV is read at most
	/// once, even when loading fails.
	/// </summary>
	List<HiddenStageGroupData> groupList;
	Dictionary<int, HiddenStageAbilityData> abilityList = new Dictionary<int, HiddenStageAbilityData>();

	/// <summary>
	/// Zero means nothing found, which is what IsFind tests.
	/// </summary>
	public int FindGroupId;
	/// <summary>
	/// The Active fields are set by On and cleared by Off. A user id and event id that are both
	/// zero mean no stage is active.
	/// </summary>
	public long ActiveUserId;
	public int ActiveGroupId;
	public int ActiveEventId;
	public MyHiddenStageData.From ActiveFrom;
	public int ActiveGrade;
	public int attainmentCount;

	/// <summary>
	/// A single reused instance: GetMyClientStageData overwrites its fields and returns the same
	/// object on every call.
	/// </summary>
	MyHiddenStageData myClientStageData = new MyHiddenStageData();

	public bool IsFind {
		get { return FindGroupId != 0; }
	}

	public bool IsActive {
		// A nonzero group id alone does not make a stage active.
		get { return ActiveUserId != 0 || ActiveEventId != 0; }
	}

	public bool IsActiveEvent {
		get { return ActiveEventId != 0; }
	}

	public List<HiddenStageRewardData> HiddenStageList {
		get {
			// Loads on first use. The load runs again while the list stays empty.
			if (hiddenStageList.Count == 0) {
				LoadHiddenStageCSV();
			}
			return hiddenStageList;
		}
	}

	public List<HiddenStageGroupData> GroupList {
		get {
			// Creates the list before loading, because LoadGroupCSV adds to groupList directly.
			if(groupList == null) {
				groupList = new List<HiddenStageGroupData>();
				LoadGroupCSV();
			}
			return groupList;
		}
	}

	public Dictionary<int, HiddenStageAbilityData> AbilityList {
		get {
			if (abilityList.Count == 0) {
				LoadAbilityCSV();
			}
			return abilityList;
		}
	} 


	bool init;
	/// <summary>
	/// Runs once per instance, guarded by init. With entries already counted it requests the list
	/// with a zero argument; otherwise it passes the refresh time, prunes the current list (which
	/// may add the tutorial entry), and syncs stageCount to the list size.
	/// </summary>
	public void Init()  {
		if (init) {
			return;
		}
		init = true;
		if (stageCount > 0) {
			Global.me.SendHiddenStageList(0f); // 그냥 불러오는 콜
		} else {
			Global.me.SendHiddenStageList(MyData.HIDDEN_LIST_REFRESH_TIME); // 자동카운트 호출해야하는 콜
			Refresh();
			stageCount = dataList.Count;
		}
	}

	/// <summary>
	/// Sets cur to max on the active entry, so the final cur &lt; max test in isEnableJoin fails
	/// for it.
	/// </summary>
	public void ActiveFull() {
		MyHiddenStageData data = GetActive();
		if (data != null) {
			data.Full();
		}
	}

	public MyHiddenStageData GetActive() {
		for (int i = 0; i < dataList.Count; i++) {
			MyHiddenStageData data = dataList[i];
			// A stage matches only when both its user id and event id equal the active ones, and
			// the group id check then picks the entry. The first match in list order wins.
			if (data.uID == ActiveUserId && data.eventId == ActiveEventId) {
				if (data.groupID == ActiveGroupId) {
					return data;
				}
			}
		}
		// Null when nothing matches; IncreaseJoin and GetJoined then do nothing or return 0.
		return null;
	}

	/// <summary>
	/// Matches on user and group id only, ignoring event id, and updates only the first match.
	/// </summary>
	public void SetHiddenState(long uId, int groupId, MyHiddenStageData.State state) {
		for (int i = 0; i < dataList.Count; i++) {
			MyHiddenStageData data = dataList[i];
			if (data.uID == uId && data.groupID == groupId) {
				data.hiddenState = state;
				break;
			}
		}
	}

	/// <summary>
	/// Finds the player's own entry by user id. If there is none, it builds one without checking
	/// search conditions and adds it. It then reads the chance count, group id and search count. On
	/// an exception the entry may be partly updated, and it is null if the exception came before
	/// the lookup.
	/// </summary>
	public MyHiddenStageData LoadJsonForSearch(string text) {
		MyHiddenStageData data = null;
		try {
			data = dataList.Find(d => d.uID == Global.me.userId);
			if (data == null) {
				data = Global.me.hiddenStage.GetMyClientStageData(false, MyHiddenStageData.State.Found);
				dataList.Add(data);
			}

			JsonReader jsonReader = new JsonReader(text);
			while (jsonReader.Read()) {
				if (!JsonUtil.IsPropertyToken(jsonReader)) { // property 가 아니고는 내 관심사가 아니야!
					continue;
				}
				string propertyName = JsonUtil.GetPropertyName(jsonReader);
				if (propertyName.Equals("leftHiddenEncounters")) {
					Global.me.hiddenStage.remainOpenChanceCount = JsonUtil.GetValueInt(jsonReader);

				} else if (propertyName.Equals("openHiddenGroup")) {
					data.groupID = JsonUtil.GetValueInt(jsonReader);

				} else if (propertyName.Equals("crhsg")) {
					searchCount = JsonUtil.GetValueInt(jsonReader);
				}
			}
			// Set after parsing whether or not "openHiddenGroup" appeared.
			data.hiddenState = MyHiddenStageData.State.Found;
		} catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return data;
	}

	/// <summary>
	/// Parses into a new entry, then replaces any entry with the same user and group id. This keeps
	/// one entry per pair and moves the fresh one to the end of the list as ByUser.
	/// </summary>
	public MyHiddenStageData LoadJsonForOpen(string text) {
		MyHiddenStageData data = new MyHiddenStageData();
		try {
			JsonReader jsonReader = new JsonReader(text);

			while (jsonReader.Read()) {
				if (!JsonUtil.IsPropertyToken(jsonReader)) { // property 가 아니고는 내 관심사가 아니야!
					continue;
				}
				if (JsonUtil.IsPropertyName(jsonReader, "desc")) {
					// This inner loop runs to the end of the text rather than to the end of
					// "desc", so later property names also reach data.LoadJson, which ignores
					// names it does not know.
					while (jsonReader.Read()) {
						if (jsonReader.Token != JsonToken.PropertyName) {
							continue;
						}
						data.LoadJson(jsonReader, WWWUtil.recentNow);
					}
				}
			}

			for (int i = 0; i < dataList.Count; i++) {
				if (dataList[i].uID == data.uID && dataList[i].groupID == data.groupID) {
					dataList.RemoveAt(i);
					break;
				}
			}
			data.type = MyHiddenStageData.Type.ByUser;
			dataList.Add(data);
		} catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		// Runs even when parsing threw.
		Global.me.hiddenStage.searchCount = 0;
		return data;
	}

	/// <summary>
	/// Replaces the whole list. "hiddenStages" entries become ByUser and are read by LoadJson,
	/// while "edr" and "ewb" entries become ByEvent and byEventRaid and are read by
	/// LoadJsonByEvent.
	/// </summary>
	public void LoadJson(string text) {
		dataList.Clear();
		JsonReader reader = new JsonReader(text);
		MyHiddenStageData data = null;
		while (reader.Read()) {
			if (!JsonUtil.IsPropertyToken(reader)) { // property 가 아니고는 내 관심사가 아니야!
				continue;
			}
			string propertyName = JsonUtil.GetPropertyName(reader);

			if (propertyName.Equals("hiddenStages")) {
				// ct tracks array depth, so a nested array inside an entry does not end the loop.
				// For [ { "a":[1] } ] the outer start gives 1, the inner start 2, the inner end 1
				// (the loop continues), and the outer end 0 (break).
				int ct = 0;
				while (reader.Read()) {
					if (JsonUtil.IsArrayStartToken(reader)) {
						++ct;
					} else if (JsonUtil.IsArrayEndToken(reader)) {
						--ct;
						if (ct <= 0) {
							break;
						}
					}

					if (JsonUtil.IsObjectStartToken(reader)) {
						data = new MyHiddenStageData();
					} else if (JsonUtil.IsObjectEndToken(reader)) {
						data.type = MyHiddenStageData.Type.ByUser;
						dataList.Add(data);
					} else if (JsonUtil.IsPropertyToken(reader)) {
						data.LoadJson(reader, WWWUtil.recentNow);
					}
				}
			} else if (propertyName.Equals("edr")) {
				// Stops at the first array end token this loop reads, with no depth count, so any
				// nested array must be consumed inside LoadJsonByEvent (as "uhl" is by
				// UsedHero.LoadJson) for the loop to reach the outer end.
				while (reader.Read()) {
					if (JsonUtil.IsArrayEndToken(reader)) {
						break;
					}
					if (JsonUtil.IsObjectStartToken(reader)) {
						data = new MyHiddenStageData();
					} else if (JsonUtil.IsObjectEndToken(reader)) {
						data.type = MyHiddenStageData.Type.ByEvent;
						dataList.Add(data);
					} else if (JsonUtil.IsPropertyToken(reader)) {
						data.LoadJsonByEvent(reader, WWWUtil.recentNow);
					}
				}
			} else if (propertyName.Equals("ewb")) {
				while (reader.Read()) {
					if (JsonUtil.IsArrayEndToken(reader)) {
						break;
					}
					if (JsonUtil.IsObjectStartToken(reader)) {
						data = new MyHiddenStageData();
					} else if (JsonUtil.IsObjectEndToken(reader)) {
						data.type = MyHiddenStageData.Type.byEventRaid;
						dataList.Add(data);
					} else if (JsonUtil.IsPropertyToken(reader)) {
						data.LoadJsonByEvent(reader, WWWUtil.recentNow);
					}
				}

			} else if (propertyName.Equals("cntDrAtt")) {
				// Stored on the container; each entry's own "drAtt" goes to its attainment field
				// instead.
				attainmentCount = JsonUtil.GetValueInt(reader);

			}
		}
		// Refresh lowers stageCount for each pruned entry, but the next line overwrites it with
		// the list size, so IsRequest is false right after a full load.
		Refresh();
		stageCount = dataList.Count;
	}

	public bool IsRemain(int stageId) {
		return MyHiddenStageData.EnableResult.Ok == GetRemainResult(stageId);
	}
	/// <summary>
	/// Returns Ok when no stage is active, the stage id is unknown, or the stage is not
	/// DimensionRift. Only for a DimensionRift stage during an active hidden stage does it return
	/// the active entry's result, or Fail_NoData when GetActive finds nothing.
	/// </summary>
	public MyHiddenStageData.EnableResult GetRemainResult(int stageId) {
		if (IsActive == false) {
			return MyHiddenStageData.EnableResult.Ok;
		}
		StageData stageData = Global.db.GetStageData(stageId, false);
		if (stageData == null) {
			return MyHiddenStageData.EnableResult.Ok;
		}
		// 무조건 틈 보스몹에 대해서만는 특별 취급.
		if (stageData.stageType != STAGE_TYPE.DimensionRift) {
			return MyHiddenStageData.EnableResult.Ok;
		}
		MyHiddenStageData md = GetActive();
		if (md == null) {
			return MyHiddenStageData.EnableResult.Fail_NoData;
		}
		return md.IsEnableResult;
	}


	/// <summary>
	/// Tutorial entries are always removed by IsRemove, so while the tutorial sits between the two
	/// steps each call drops the old tutorial entry and adds a fresh one, lowering and then raising
	/// stageCount for a net change of zero.
	/// </summary>
	public void Refresh() {
		dataList.RemoveAll(d => IsRemove(d));

		if (Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.ACTIVATE_HIDDEN_STAGE) && !Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.START_HIDDEN_STAGE)) {
			AddTutorial();
		}
	}

	/// <summary>
	/// Predicate with a side effect: each removal lowers stageCount, so it must run once per entry.
	/// A server event entry is removed only when its result is Fail_RemainTimeByEvent; one that
	/// reports Fail_PlayCount first is kept. Other entries are removed when they are tutorial
	/// entries or when CheckRemainTime returns true, the same test IsEnableResult reports as
	/// Fail_RemainTime.
	/// </summary>
	bool IsRemove(MyHiddenStageData d) {
		if (d.IsServerEvent) {
			if (d.IsEnableResult != MyHiddenStageData.EnableResult.Fail_RemainTimeByEvent) {
				return false;
			}
		} else {
			if (d.timer.CheckRemainTime() == false && d.tutorial == false) {
				return false;
			}
		}
		stageCount--;
		return true;
	}

	/// <summary>
	/// IsExist can be true from stageCount alone with an empty list; the loop then finds nothing
	/// and this returns false.
	/// </summary>
	public bool IsExistEventType() {
		if (IsExist()) {
			for (int i = 0; i < dataList.Count; i++) {
				if (dataList[i].IsServerEvent) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// On a cleared level during an active event, every server event entry sharing that event id
	/// gets its play count raised, whether ByEvent or byEventRaid.
	/// </summary>
	public void OnRecvPacket_FinishStage() {
		if (IsActive && ActiveEventId != 0) {
			if (LevelPlayData.levelResult == LEVEL_RESULT.Clear) {
				for (int i = 0; i < dataList.Count; i++) {
					MyHiddenStageData md = dataList[i];
					if (md.IsSelfDecreasePlayCount && md.eventId == ActiveEventId) {
						md.playLimit.IncreasePlayCount();
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first entry matching both type and event id, or null.
	/// </summary>
	public MyHiddenStageData FindStageData(int eventId, MyHiddenStageData.Type type) {
		for (int i = 0; i < dataList.Count; i++) {
			MyHiddenStageData md = dataList[i];
			if (md.type == type && md.eventId == eventId) {
				return md;
			}
		}
		return null;
	}

	public bool IsExist() {
		Refresh();
		// Counts a stage announced through Increase even before its entry arrives in the list.
		return dataList.Count != 0 || stageCount != 0;
	}

	/// <summary>
	/// Raid entries resolve their stage through raid difficulty data, using groupID as the raid id.
	/// Other entries check every group row with their group id, because one group can map to
	/// several stages.
	/// </summary>
	public bool IsStageOpen(int stageId) {
		Refresh();

		for (int i = 0; i < dataList.Count; i++) {
			MyHiddenStageData dt = dataList[i];
			if (dt.IsRaid) {
				RaidDifficultyData diff = Global.db.GetRaidDiffcultData(dt.GetRaidId());
				if (diff != null && diff.stageId == stageId) {
					return true;
				}
			} else {
				List<HiddenStageGroupData> bygroup = GetGroupList(dt.groupID);
				for (int j = 0; j < bygroup.Count; j++) {
					HiddenStageGroupData gd = bygroup[j];
					if (gd.stageId == stageId) {
						return true;
					}
				}
			}
		}
		return false;
	}

	public bool IsRequest() {
		Refresh();
		// For example, after Increase raises stageCount to 3 while the list holds 2 entries, this
		// returns true.
		return (dataList.Count != stageCount);
	}

	public void Increase() {
		stageCount++;
	}

	/// <summary>
	/// Replaces the timer set by GetTutorialData with fixed arguments before adding the entry.
	/// </summary>
	public void AddTutorial() {
		stageCount++;
		MyHiddenStageData sd = GetTutorialData(MyHiddenStageData.State.Opened);
		sd.timer.Setup(1, 10000000, false);
		dataList.Add(sd);
	}

	/// <summary>
	/// Builds a new object on each call, unlike GetMyClientStageData.
	/// </summary>
	public MyHiddenStageData GetTutorialData(MyHiddenStageData.State state) {
		MyHiddenStageData fakeData = new MyHiddenStageData();
		fakeData.uID = Global.me.userId;
		fakeData.Nick = Global.me.nick;
		fakeData.groupID = Global.constant.TutorialOpenHiddenGroup;
		fakeData.timer.Setup(WWWUtil.recentNow, Global.timerManager.GetNextMidnightDest(), false);
		fakeData.tutorial = true;
		fakeData.hiddenState = state;
		return fakeData;
	}

	public bool CheckAvailableSearchCondition() {
		MyHiddenStageData stageData = dataList.Find(d => d.uID == Global.me.userId);
		// The player's own entry is found by user id; having none counts the same as having one
		// that cannot be entered.
		return ((stageData == null || stageData.isEnable == false) &&	// 틈 입장중이 아니여야 하며
			remainOpenChanceCount > 0 &&								// 틈 탐색/입장 기회가 남아있어야하며
			Global.me.stagePlayInfo.IsStageClear(Global.constant.DimensionRiftUnlock));
    }

	/// <summary>
	/// Returns null only when checkCondition is true and the conditions fail. It resets groupID to
	/// 0, sets the timer to run until the next midnight, and sets max to the join constant plus the
	/// VIP parameter, so a constant of 5 and a parameter of 2 give 7.
	/// </summary>
	public MyHiddenStageData GetMyClientStageData(bool checkCondition, MyHiddenStageData.State hiddenState) {
		if (checkCondition && CheckAvailableSearchCondition() == false) {
			return null;
		}

		myClientStageData.uID = Global.me.userId;
		myClientStageData.Nick = Global.me.nick;
		myClientStageData.groupID = 0;
		myClientStageData.timer.Setup(WWWUtil.recentNow, Global.timerManager.GetNextMidnightDest(), false);
		myClientStageData.tutorial = false;
		myClientStageData.hiddenState = hiddenState;
		myClientStageData.vipLevel = Global.me.vipSystem.Level;
		myClientStageData.type = MyHiddenStageData.Type.ByUser;

		int maxCount = Global.constant.HiddenStageFriendJoinMax;
		VIPBenefitInfo vipBenefit = Global.me.vipSystem.GetBenefit(ABILITY.VIPDimensionRiftAdmissionUp);
		if (vipBenefit != null) {
			maxCount += vipBenefit.GetParam1();
		}
		myClientStageData.max = maxCount;
		return myClientStageData; // LoadJsonForOpen 에서. 풀 정보가 내려옴.
	}

	/// <summary>
	/// 히든 스테이지에서 보스가 나타나는 스테이지 그룹 데이터 LOAD
	/// </summary>
	public void LoadGroupCSV() {
		CSVReadValue readValue = new CSVReadValue();
		CSVLoader loader = new CSVLoader();

		// On failure, returns before adding the tutorial row as well.
		if (loader.Load(ref readValue, "text/data/HIDDEN_STAGE_GROUP.csv") == false) {
			return;
		}

		HiddenStageGroupData data = null;
		while (readValue.IsEOF() == false) {
			int addi = 0;

			data = new HiddenStageGroupData();

			// Column 0 holds the group id and column 1 the stage id; several rows may share a
			// group id.
			data.groupId = readValue.GetInt(addi);
			data.stageId = readValue.GetInt(++addi);

			groupList.Add(data);

			readValue.MoveNext();
		}

		//튜토리얼 전용 데이터
		data = new HiddenStageGroupData();

		data.groupId = Global.constant.TutorialOpenHiddenGroup;
		data.stageId = Global.constant.TutorialOpenHiddenStage;
		
		groupList.Add(data);
	}

	/// <summary>
	/// Acts only on raid entries. If no row exists for the entry's group id, it adds one mapping
	/// that id to the raid's stage. GetGroup goes through GroupList, so the CSV is loaded before
	/// the direct add.
	/// </summary>
	public void AddHiddenStageGroupData(MyHiddenStageData data) {
		if (data.IsRaid) {
			HiddenStageGroupData group = GetGroup(data.groupID);
			if (group == null) {
				group = new HiddenStageGroupData();
				group.groupId = data.groupID;
				group.stageId = data.GetRaidStageId();
				groupList.Add(group);
			}
		}

	}

	/// <summary>
	/// Returns the first row with the group id; GetGroupList below returns every such row in a new
	/// list, which is empty when none match.
	/// </summary>
	public HiddenStageGroupData GetGroup(int groupId) {
		for (int i = 0; i < GroupList.Count; i++) {
			HiddenStageGroupData data = GroupList[i];
			if (data.groupId == groupId) {
				return data;
			}
		}
		return null;
	}

	public List<HiddenStageGroupData> GetGroupList(int groupId) {
		List<HiddenStageGroupData> ret = new List<HiddenStageGroupData>();
		for (int i = 0; i < GroupList.Count; i++) {
			HiddenStageGroupData data = GroupList[i];
			if (data.groupId == groupId) {
				ret.Add(data);
			}
		}
		return ret;
	}

	/// <summary>
	/// Resets the raid helper to Default and zeroes every Active field, so IsActive becomes false.
	/// </summary>
	public void Off() {
		Global.me.raidDataHelper.SetType(RaidDataHelper.Type.Default);

		ActiveUserId = 0;
		ActiveGroupId = 0;
		ActiveEventId = 0;
		ActiveFrom = MyHiddenStageData.From.None;
		ActiveGrade = 0;
	}

	/// <summary>
	/// Tutorial entries never become active and clear any active stage instead. ActiveGrade comes
	/// from the ability table for the entry's VIP level, and is 0 when that level is missing.
	/// </summary>
	public void On(MyHiddenStageData data) {
		if (data.tutorial) {
			Off();
		} else {
			ActiveUserId = data.uID;
			ActiveGroupId = data.groupID;
			ActiveEventId = data.eventId;
			ActiveFrom = data.GetStageFrom();
			ActiveGrade = GetAbilitiyGrade(data.vipLevel);

			Global.me.raidDataHelper.SetType(data.IsRaid ? RaidDataHelper.Type.HiddenRaid : RaidDataHelper.Type.HiddenStage);
		}
	}


	public void IncreaseJoin() {
		MyHiddenStageData myData = GetActive();
		if (myData == null) {
			return;
		}
		myData.IncreaseJoin();
	}

	public int GetJoined() {
		MyHiddenStageData myData = GetActive();
		if (myData == null) {
			return 0;
		}
		return myData.joined;
	}

	/// <summary>
	/// Fail_PlayCount and Fail_RemainTimeByEvent have their own messages; every other value, Ok
	/// included, shows the general one.
	/// </summary>
	public void ShowErrorPopupByEnableResult(MyHiddenStageData.EnableResult res, GameObject eventListener = null, string okMethod = null) {
		switch (res) {
		case MyHiddenStageData.EnableResult.Fail_PlayCount:
			Global.popup.ShowOk(Localization.Get("HIDDENSTAGE_26"), eventListener, okMethod);
			break;
		case MyHiddenStageData.EnableResult.Fail_RemainTimeByEvent:
			Global.popup.ShowOk(Localization.Get("HIDDENSTAGE_27"), eventListener, okMethod);
			break;
		default:
			Global.popup.ShowOk(Localization.Get("LB_E0050043"), eventListener, okMethod);
			break;
		}
	}

	/// <summary>
	/// For example, a daily constant of 3 and a VIP parameter of 1 leave 4 chances. Listeners are
	/// then told the hidden stage list changed.
	/// </summary>
	public void OnDayChanged() {
		remainOpenChanceCount = Global.constant.HiddenStageOpenDaily;
		// 틈 입장 기회 - VIP(B44) 가 붙어있는지 체크!
		VIPBenefitInfo vipBenefit = Global.me.vipSystem.GetBenefit(ABILITY.VIPDimensionRiftDailySearchCountUp);
		if (vipBenefit != null) {
			remainOpenChanceCount += vipBenefit.GetParam1();
		}
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED));
	}

	/// <summary>
	/// 리워드 가챠
	/// </summary>
	public void LoadHiddenStageCSV() {

		// Columns are read as idx, type, rate, value, but RewardData takes them as type, value,
		// rate, 0.
		CSVReadValue readValue = new CSVReadValue();
		CSVLoader loader = new CSVLoader();

		if(loader.Load(ref readValue, "text/data/HIDDEN_STAGE_REWARD.csv") == false)
		{
			return;
		}

		HiddenStageRewardData data = null;
		RewardData _rewardData = null;

		while(readValue.IsEOF() == false)
		{
			int addi = 0;

			data = new HiddenStageRewardData();

			data.Idx = readValue.GetInt(addi++);

			int type = readValue.GetInt(addi++);
			int rate = readValue.GetInt(addi++);
			int value = readValue.GetInt(addi++);

			_rewardData = new RewardData(type, value, rate, 0);
			data.rewardData = _rewardData;

			hiddenStageList.Add(data);

			readValue.MoveNext();
		}
	}

	/// <summary>
	/// 히든 스테이지 어빌리티 로드
	/// </summary>
	public void LoadAbilityCSV() {
		// Each row holds a VIP level, HIDDEN_ABILITY_COUNT ability group ids and a grade, in that
		// order. Dictionary.Add throws on a repeated VIP level.
		CSVReadValue readValue = new CSVReadValue();
		CSVLoader loader = new CSVLoader();

		if(loader.Load(ref readValue, "text/data/HIDDEN_STAGE_ABILITY.csv") == false)
		{
			return;
		}

		HiddenStageAbilityData data = null;

		while(readValue.IsEOF() == false)
		{
			int addi = 0;

			data = new HiddenStageAbilityData();

			data.vipLevel = readValue.GetInt(addi++);

			for(int i = 0; i < HiddenStageAbilityData.HIDDEN_ABILITY_COUNT; i++) {
				data.hiddenAbilities[i] = readValue.GetInt(addi++);
			}

			data.grade = readValue.GetInt(addi++);

			abilityList.Add(data.vipLevel, data);

			readValue.MoveNext();
		}
	}

	public HiddenStageAbilityData GetAbilityData(int vipLevel) {
		if (!AbilityList.ContainsKey(vipLevel)) {
			return null;
		}
		return AbilityList[vipLevel];
	}

	/// <summary>
	/// 해당 브이아이피 레벨에 대한 능력치 텍스트 정보
	/// </summary>
	public string GetAbilityDesc(int vipLevel, out int abilityCount) {
		abilityCount = 0;
		StringBuilder sb = new StringBuilder();

		//키 에러체크
		if (!AbilityList.ContainsKey(vipLevel))
			return string.Empty;

		HiddenStageAbilityData data = AbilityList[vipLevel];
		if (data == null)
			return string.Empty;

		//등급 
		int grade = GetAbilitiyGrade(vipLevel);
		// The grade helpers take a zero-based index, so grade 1 is passed as 0.
		string gradeTopInfo = string.Format("{0}{1}[-]", CommonColor.GradeColor(grade - 1),
			string.Format(Localization.Get("HIDDEN_STAGE_OPT_1"), CommonColor.GradeText(grade - 1)));//'999등급'

		sb.Append(gradeTopInfo);
		
		//능력치 정보
		int abilityTotal = data.hiddenAbilities.Length;
		for (int i = 0; i < abilityTotal; i++) {
			int abilityGroup = data.hiddenAbilities[i];
			//없으면 패스
			if (abilityGroup == 0)
				continue;

			AbilityGroupData gd = Global.db.GetAbilityGroupData(abilityGroup);
			
			//키에러 체크
			if (gd == null)
				continue;
			
			//줄바꿈
			if (sb.Length > 0)
				sb.Append("\n");

			//문자열 얻고 합치고
			sb.Append(Localization.Get(string.Format("HIDDENSTAGE_ABIL_{0}", gd.groupId)));

			//카운팅
			++abilityCount;
		}
		return sb.ToString();
	}

	/// <summary>
	/// 해당 브이아이피 레벨에 대한 능력치 등급
	/// </summary>
	public int GetAbilitiyGrade(int vipLevel) {
		if (!AbilityList.ContainsKey(vipLevel)) {
			return 0;
		}
		return AbilityList[vipLevel].grade;
	}
}

/// <summary>
/// 보유중인 틈의 개별 데이터 클래스
/// </summary>
public class MyHiddenStageData {
	/// <summary>
	/// ByEvent and byEventRaid are both server events that use daily play limits; only byEventRaid
	/// is a raid.
	/// </summary>
	public enum Type {
		None,
		ByUser,
		ByEvent,
		byEventRaid,
	}

	/// <summary>
	/// Cast directly from the server's "st" integer, so these values must match the server's
	/// numbering.
	/// </summary>
	public enum State {
		NotFound = -1,
		Found,
		Opened,
	}

	public enum From {
		None,
		Me,
		ServerEvent,
		Friend,
		AllianceMember,
	}

	/// <summary>
	/// OK and Success are aliases of Ok and compare equal to it.
	/// </summary>
	public enum EnableResult {
		Ok,
		Fail_PlayCount,
		Fail_RemainTime,
		Fail_RemainTimeByEvent,
		Fail_NoData,
		OK = Ok,
		Success = Ok,
	}

	public int eventId;
	public long uID;
	public int groupID;
	public TimerData timerOpen = new TimerData();
	private string nick;
	public bool tutorial;
	public TimerData timer = new TimerData();
	public int cur;//진입 수(틈 입장 수)
	public int max;//진입 한계치(틈 입장한계 수)
	public int joined; // 내가 참여한 횟수
	public State hiddenState;
	public HeroData heroMapHeroData;
	public int vipLevel;
	public int attainment; // 달성

	public Type type;

	/// <summary>
	/// Filled from "cur" and "max" only for event entries; user entries keep those numbers in the
	/// cur and max fields.
	/// </summary>
	public PlayDaliyLimit playLimit = new PlayDaliyLimit();
	private UsedHeroGroupIdList usedHero;
	RewardData costData = new RewardData();

	/// <summary>
	/// ByEvent entries show a fixed localized name instead of the stored one; byEventRaid entries
	/// still show the stored nick.
	/// </summary>
	public string Nick {
		get {
			if (type == Type.ByEvent) {
				return Localization.Get("HIDDENSTAGE_23");
			}
			return nick;
		}
		set {
			nick = value;
		}
	}


	/// <summary>
	/// The entry must be Opened. Server events, the player's own entry, tutorial entries and
	/// entries already joined all pass; the rest pass only while cur &lt; max. A friend's entry at
	/// 4 of 5 passes, and after Full it fails.
	/// </summary>
	public bool isEnableJoin {
		get {
			if (hiddenState != State.Opened) {
				return false;
			}
			if (IsServerEvent) {
				return true;
			}
			if (uID == Global.me.userId) {
				return true;
			}
			if (tutorial) {
				return true;
			}
			if (joined > 0) {
				return true;
			}
			if (!IsUseJoinLimitCount) {
				return true;
			}
			return cur < max;
		}
	}

	public bool isEnable {
		get {
			return IsEnableResult == EnableResult.Ok;
		}
	}
	/// <summary>
	/// Order matters: tutorial entries always pass, and play count is checked before event state,
	/// so an event entry that is both out of plays and ended reports Fail_PlayCount. The timer is
	/// checked only for non-event entries.
	/// </summary>
	public EnableResult IsEnableResult {
		get {
			if (tutorial) {
				return EnableResult.Ok;
			}
			if (IsUsePlayCount && !playLimit.CanEnter()) {
				return EnableResult.Fail_PlayCount;
			}
			if (IsServerEvent) {
				ServerEvent se = GetServerEvent();
				if (se == null || se.isActive == false) {
					return EnableResult.Fail_RemainTimeByEvent;
				}
			}
			else if (timer.CheckRemainTime()) {
				return EnableResult.Fail_RemainTime;
			}
			return EnableResult.Ok;
		}
	}

	public bool IsUsePlayCount {
		get {
			return type == Type.ByEvent || type == Type.byEventRaid;
		}
	}
	public bool IsUseJoinLimitCount {
		get {
			return !IsUsePlayCount;
		}
	}
	public bool IsServerEvent {
		get {
			return type == Type.ByEvent || type == Type.byEventRaid;
		}
	}
	public bool IsSelfDecreasePlayCount {
		get {
			return IsServerEvent;
		}
	}
	public bool IsRaid {
		get {
			return type == Type.byEventRaid;
		}
	}

	/// <summary>
	/// Raid stages use the raid player or assist counts; any other stage, or an unknown group, uses
	/// 3.
	/// </summary>
	public int GetDeckCount(Deck.DeckGroup deckGroup) {
		HiddenStageGroupData hd = Global.me.hiddenStage.GetGroup(groupID);
		if (hd != null) {
			StageData stageData = Global.db.GetStageData(hd.stageId);
			if (stageData != null && stageData.stageType == STAGE_TYPE.Raid) {
				if (deckGroup == Deck.DeckGroup.Assist) {
					return Deck.RAID_ASSIST_CNT;
				}
				return Deck.RAID_PLAYER_CNT;
			}
		}
		return 3;
	}
	public UsedHeroGroupIdList UsedHero {
		get {
			if (usedHero == null) {
				usedHero = new UsedHeroGroupIdList();
			}
			return usedHero;
		}
	}

	public MyHiddenStageData() {

	}

	/// <summary>
	/// Checked in order, so the player's own entry is Me even if it is an event entry, and any
	/// other user who is not a game friend counts as AllianceMember.
	/// </summary>
	public MyHiddenStageData.From GetStageFrom() {
		if (uID == Global.me.userId) {
			return From.Me;
		}
		if (IsServerEvent) {
			return From.ServerEvent;
		}
		if (Global.userMgr.IsGameFriend(uID)) {
			return From.Friend;
		}
		return From.AllianceMember;
	}

	public ServerEvent GetServerEvent() {
		if (IsServerEvent) {
			// Raid entries look up the raid hidden stage event kind, and others the plain hidden
			// stage kind.
			return Global.me.serverEventManager.FindWithEventId(IsRaid ? ServerEvent.ServerEvent_RaidHiddenStage : ServerEvent.ServerEvent_HiddenStage, eventId);
		}
		return null;
	}

	public void Full() {
		cur = max;
	}

	/// <summary>
	/// Called once per property token; unknown names are ignored. Here "cur" and "max" set the
	/// daily play limits, not the cur and max fields.
	/// </summary>
	public void LoadJsonByEvent(JsonReader reader, long now) {
		string propertyName = JsonUtil.GetPropertyName(reader);

		if (propertyName.Equals("ei")) {
			eventId = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("uID")) {
			uID = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("hsg")) {
			groupID = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("TTL")) {
			timer.Setup(now, JsonUtil.GetValueLong(reader), true);
		} else if (propertyName.Equals("cur")) {
			playLimit.DailyPlayCount = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("max")) {
			playLimit.DailyPlayCountLimit = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("st")) {
			hiddenState = (State)JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("uhl")) {
			UsedHero.LoadJson(reader);
		} else if (propertyName.Equals("tType")) {
			SetCostData_Type((REWARD_TYPE)JsonUtil.GetValueInt(reader));
		} else if (propertyName.Equals("tValue")) {
			SetCostData_Value(JsonUtil.GetValueInt(reader));
		} else if (propertyName.Equals("tQTY")) {
			SetCostData_Qty(JsonUtil.GetValueInt(reader));
		} else if (propertyName.Equals("lv")) {
			vipLevel = JsonUtil.GetValueInt(reader);
		}
	}

	/// <summary>
	/// Besides filling the entry, "leftHiddenEncounters" updates the chance count on the shared
	/// container.
	/// </summary>
	public void LoadJson(JsonReader reader, long now) {
		string propertyName = JsonUtil.GetPropertyName(reader);

		if (propertyName.Equals("nick")) {
			Nick = JsonUtil.GetValueBase64(reader);
		} else if (propertyName.Equals("uID")) {
			uID = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("hsg")) {
			groupID = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("TTL")) {
			timer.Setup(now, JsonUtil.GetValueLong(reader), true);
		} else if (propertyName.Equals("cur")) {
			cur = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("max")) {
			max = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("joined")) {
			joined = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("st")) {
			hiddenState = (State)JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("lv")) {
			vipLevel = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("drAtt")) {
			attainment = JsonUtil.GetValueInt(reader);
		} else if (propertyName.Equals("leftHiddenEncounters")) {
			Global.me.hiddenStage.remainOpenChanceCount = JsonUtil.GetValueInt(reader);
		}
	}

	public void IncreaseJoin() {
		joined++;
	}

	public bool IsState(State s) {
		return hiddenState == s;
	}

	/// <summary>
	/// Server events with under one second left show their own message; other cases embed the
	/// remaining time in a format string.
	/// </summary>
	public string GetRemainTimeString() {
		if (IsServerEvent) {
			if (timer.remainSecondInt < 1) {
				return Localization.Get("HIDDENSTAGE_29");
			}
			return string.Format(Localization.Get("HIDDENSTAGE_28"), GetRemainTimeString(this));
		}
		return string.Format(Localization.Get("HIDDENSTAGE_05"), GetRemainTimeString(this));
	}

	/// <summary>
	/// Null gives an empty string, and zero or negative seconds give 0 followed by the localized
	/// TIME4 text.
	/// </summary>
	public static string GetRemainTimeString(MyHiddenStageData data) {
		if (data != null) {
			int time = data.timer.remainSecondInt;
			if (time <= 0) {
				StringBuilder sb = new StringBuilder();
				sb.Append(0).Append(Localization.Get("TIME4"));
				return sb.ToString();
			}
			return TimerManager.GetRemainTimeString(time);
		}
		return string.Empty;
	}

	/// <summary>
	/// Raid entries keep their raid id in groupID; other entries return 0.
	/// </summary>
	public int GetRaidId() {
		if (IsRaid) {
			return groupID;
		}
		return 0;
	}

	public int GetRaidStageId() {
		RaidDifficultyData raidDiffData = Global.db.GetRaidDiffcultData(GetRaidId());
		if (raidDiffData != null) {
			return raidDiffData.stageId;
		}
		return 0;
	}

	/// <summary>
	/// A raid is unlocked when the number of heroes at or above the raid join grade reaches the
	/// configured count; non-raid entries are always unlocked.
	/// </summary>
	public bool IsUnlock() {
		if (IsRaid) {
			int count = Global.me.GetHeroCountWithGrade(Global.constant.RaidJoinGrade, COMPARE_FUNC.GreaterOrEqual);
			return count >= Global.constant.hiddenRaidUnlockHeroCount;
		}

		return true;
	}
	void SetCostData_Type(REWARD_TYPE costType) { costData.type = costType; }
	void SetCostData_Value(int costValue) { costData.value = costValue; }
	void SetCostData_Qty(int costQty) { costData.qty = costQty; }

	/// <summary>
	/// Returns the held instance itself, so changes made by a caller show up in the entry.
	/// </summary>
	public RewardData GetCostRewardData() {
		return costData;
	}

}

/// <summary>
/// 틈 이벤트에서 얻을 수 있는 보상 데이터
/// </summary>
public class HiddenStageRewardData {
	public int Idx;
	public RewardData rewardData;
}

/// <summary>
/// 틈 이벤트 내 보상그룹에 속한 스테이지 데이터
/// </summary>
public class HiddenStageGroupData {
	public int groupId;
	public int stageId;

	/// <summary>
	/// Builds the localization key by appending the group id to a fixed prefix.
	/// </summary>
	public string name { get { return Name(groupId); } }
	public static string Name(int groupId) {
		return Localization.Get("HIDDEN_GROUP_NAME_" + groupId);
	}
	public HeroData GetStageRewardHeroMapData() {
		return GetStageRewardHeroMapData(stageId);
	}
	/// <summary>
	/// Returns the hero for the first ITEM_HEROMAP stage info whose item is a hero map, or null
	/// when there is none or the stage has no info.
	/// </summary>
	public static HeroData GetStageRewardHeroMapData(int _stageId) {
		List<StageInfoData> stageInfos = Global.db.GetStageInfoData(_stageId);
		if (stageInfos != null) {
			for (int i = 0; i < stageInfos.Count; ++i) {
				StageInfoData info = stageInfos[i];
				switch (info.infoType) {
				case STAGE_INFO.ITEM_HEROMAP: {
					ItemData itemData = Global.db.GetItemData(info.infoValue);
					if (itemData != null && itemData.IsHeroMap()) {
						return Global.db.GetHeroDataByHeroMapId(info.infoValue);
					}
				}
				break;

				default:
					break;
				}
			}
		}
		return null;
	}

}

/// <summary>
/// 히든스테이지 vip 어빌리티
/// </summary>
public class HiddenStageAbilityData {
	public static readonly int HIDDEN_ABILITY_COUNT = 5;

	public int vipLevel;
	public int stageId;
	public int grade;//어빌리티 등급
	/// <summary>
	/// LoadAbilityCSV fills exactly HIDDEN_ABILITY_COUNT slots, and 0 marks an empty slot that
	/// GetAbilityDesc skips.
	/// </summary>
	public int[] hiddenAbilities = new int[HIDDEN_ABILITY_COUNT];//어빌리티 그룹

}
