/*
 * SpecialMissionData wraps a chapter number and looks up its chapter data. SpecialMission caches
 * one such object per chapter and keeps attainment points by act, loaded from server JSON. It also
 * counts daily plays against a limit and decides whether a chapter can be played. Attainment
 * lookups return null until LoadJson has stored that act, and LoadJson ends by arming every
 * point's hot-time timer. OnStartStage takes a snapshot of the attainment and hot-time state when
 * a stage starts.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SpecialMissionData {
	public int chapter;
	
	public StageChapterData chapterData {
		// Each read repeats the lookup and, on a miss, the error popup. Name reads it up to twice.
		get { 
			var data = Global.db.GetStageChapterData(STAGE_TYPE.SpecialMission, chapter);
			if (data == null)
				Debug.LogErrorPopup(string.Format("chapter data error! {0}, {1}", STAGE_TYPE.SpecialMission, chapter));
			return data;
		}
	}
	
	public string Name {
		get {
			if (null != chapterData)
				return chapterData.Name;
			return "-";
		}
	}
	
	public void GetStageList(ref List<StageData> list) {
		Global.db.GetStageList(chapter, STAGE_TYPE.SpecialMission, ref list);
	}
}

public class SpecialMission {
	private Dictionary<int, SpecialMissionData> dataTable = new Dictionary<int, SpecialMissionData>();
	private Dictionary<int, AttainmentPoint> attainmentTable = new Dictionary<int, AttainmentPoint>();
	
	/// <summary>
	/// Replaced by hotTimeLength from the JSON, and used when RefreshTimer arms each point's timer.
	/// </summary>
	private int hotTimeLength = 3600;					// 1시간.
	
	private int dailyPlayCount;

	private int fromAttainment = 0;
	private bool fromHotTime = false;

	public int FromAttainment { get { return fromAttainment; } }
	public bool FromHotTime { get { return fromHotTime; } }
	public int TicketCount {		// 스토리모드, 스페셜 미션 2가지를 합쳐서 하루 총 5판
		get {
			// 5 - 플레이횟수
			return Mathf.Max(0, Global.constant.SpecialMissionCount - dailyPlayCount);
		}
	}

	public int DailyPlayCount {		// 스토리모드, 스페셜 미션 2가지를 합쳐서 하루 총 5판
		set { dailyPlayCount = value; }
	}

	/// <summary>
	/// Creates and caches the entry on first request, so it never returns null, and later calls
	/// return the same instance.
	/// </summary>
	public SpecialMissionData Get(int chapter) {
		if (!dataTable.ContainsKey(chapter)) {
			var data = new SpecialMissionData();
			data.chapter = chapter;
			dataTable.Add(chapter, data);
		}
		return dataTable[chapter];
	}
	
	public AttainmentPoint GetAttainmentByChapter(int chapter) {
		// Maps a chapter to its stage data, then to stageAct, then to the point. Returns null if
		// either lookup fails.
		StageData stageData = Global.db.GetStageData(chapter, STAGE_TYPE.SpecialMission);
		if (stageData != null)
			return GetAttainment(stageData.stageAct);
		return null;
	}
	
	public AttainmentPoint GetAttainment(int act) {
		if (attainmentTable.ContainsKey(act)) {
			return attainmentTable[act];
		}
		return null;
	}
	
	/// <summary>
	/// Checks in order: hot time, remaining tickets, then auto-start with full attainment. The
	/// first that passes allows play.
	/// </summary>
	public bool IsPlayable(int chapter) {
		
		var ap = GetAttainmentByChapter(chapter);
		if (ap != null && ap.IsHotTime)						// 핫타임은 무한 플레이 가능
			return true;
		
		if (TicketCount > 0) {								// OR : 오늘 플레이 했다면 핫타임 아닐 경우 플레이 불가.
			return true;
		}

		if (Global.me.autoStartStage.On) {
			if (ap != null && ap.IsAttainmentMax)			// 스토리 모드와 다르게 진행도 달성된 경우만 자동 시작 가능.
				return true;
		}

		return false;
	}
	
	public void OnStartStage() {
		// Reset first, so a stage that is not a special mission leaves 0 and false.
		fromAttainment = 0;
		fromHotTime = false;
		
		var stageData = Global.db.GetStageData(LevelPlayData.StageIndex, false);
		if (stageData == null || stageData.stageType != STAGE_TYPE.SpecialMission)
			return;
		
		var ap = GetAttainmentByChapter(stageData.chapter);
		if (ap != null) {
			fromAttainment = ap.attainment;
			fromHotTime = ap.IsHotTime;
		}
	}

	/// <summary>
	/// Reads top-level properties until the object ends. Inside the acts array, each object's
	/// fields are collected and written into the point for its act when the object closes. Points
	/// for acts missing from this JSON keep their earlier values.
	/// </summary>
	public void LoadJson(JsonReader reader, long now) {
		var ap = 0;
		var lastHotTime = 0L;
		var act = 0;
		
		while (reader.Read()) {
			if (JsonUtil.IsObjectEndToken(reader))
				break;
			else if (!JsonUtil.IsPropertyToken(reader))
				continue;

			if (JsonUtil.IsPropertyName(reader, "acts")) {
				while (reader.Read()) {
					if (JsonUtil.IsArrayEndToken(reader))
						break;
					else if (JsonUtil.IsValueNull(reader))
						continue;
					else if (JsonUtil.IsObjectStartToken(reader)) {
						// Reset at each object start, so a field an entry leaves out reads as 0
						// instead of taking the previous entry's value.
						ap = 0;
						lastHotTime = 0;
						act = 0;
					}
					else if (JsonUtil.IsObjectEndToken(reader)) {
						var attainment = GetAttainment(act);
						// An existing point is updated in place, so references already handed out
						// see the new values.
						if (attainment == null) {
							attainment = new AttainmentPoint();
							attainmentTable.Add(act, attainment);
						}
						attainment.hotTimeStart = lastHotTime;
						attainment.attainment = ap;
						// The maximum always comes from the constant, never from the JSON.
						attainment.attainmentMax = Global.constant.SpecailMissionAttainmentMax;
					}
					else if (JsonUtil.IsPropertyToken(reader)) {
						var prop = JsonUtil.GetPropertyName(reader);
						if (prop.Equals("ap")) {
							ap = JsonUtil.GetValueInt(reader);
						}
						else if (prop.Equals("lastHotTime")) {
							lastHotTime = JsonUtil.GetValueLong(reader);
						}
						else if (prop.Equals("act")) {
							act = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
			else if (JsonUtil.IsPropertyName(reader, "hotTimeLength")) {
				hotTimeLength = JsonUtil.GetValueInt(reader);
			}
			else if (JsonUtil.IsPropertyName(reader, "dailyPlayCount")) {
				dailyPlayCount = JsonUtil.GetValueInt(reader);
			}
		}

		// Timers are armed only after the whole object is read, so a hotTimeLength that appears
		// after acts still applies.
		RefreshTimer(now);
	}

	void RefreshTimer(long now) {
		var enumerator = attainmentTable.GetEnumerator();
		while (enumerator.MoveNext()) {
			var attainment = enumerator.Current.Value;
			attainment.RefreshTimer(now, hotTimeLength);
		}
	}
	
	// 진행률 100% ?
	public static bool IsAttainmenMax(int stageId) {
		// Reads the shared Global.me.specialMission. Returns false for a stage that is not a
		// special mission or for a chapter without a point.
		var stageData = Global.db.GetStageData(stageId);
		if (stageData == null || stageData.stageType != STAGE_TYPE.SpecialMission)
			return false;
		
		var attainment = Global.me.specialMission.GetAttainmentByChapter(stageData.chapter);
		if (attainment == null)
			return false;
		
		if (attainment.IsAttainmentMax)
			return true;
		
		return false;
	}

	public static string GetActName(int stageAct) {
		// Returns an empty string when no stage has that act.
		var stageData =  Global.db.GetStageDataWithAct(stageAct, STAGE_TYPE.SpecialMission);
		if (stageData != null) {
			return stageData.ActName;
		}
		return string.Empty;
	}
}
