/*
 * Holds one player's dimension-shifting mission as read from server JSON, plus cached lookups of
 * its countdown timer and its static table row. LoadJson is given a reader positioned on a
 * property name and fills at most one field per call, leaving unknown names unread. The state
 * property also serves as the mission result, so setting a result and setting state share one
 * field.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class MyDimensionShiftingMissionInfo
{
	public int					missionId;
	private int 				state_;
	public List<int> 			listHeroGroupId = new List<int>();
	public long					start;
	public long					dest;
	public int 					sumLv;

	public int state {
		get { return state_; }
		// Any positive state empties the hero list, so JSON order matters: "heroList" read before
		// a positive "state" is lost, while one read after it is kept.
		set { state_ = value; if( value > 0 ) listHeroGroupId.Clear(); }
	}

	/// <summary>
	/// Result and state map 1 to SUCCESS, 2 to HUGE_SUCCESS and 3 to FAILED; the getter reports
	/// SUCCESS for any other state, including 0.
	/// </summary>
	public DIMENSION_SHIFTING_RESULT completeResult {
		set { 
			switch( value )
			{
			case DIMENSION_SHIFTING_RESULT.FAILED :
					
				state = 3;
				break;
				
			case DIMENSION_SHIFTING_RESULT.HUGE_SUCCESS :
				state = 2;
				break;
				
			case DIMENSION_SHIFTING_RESULT.SUCCESS :
				state = 1;
				break;
			}	
		}
		
		get {
			switch( state )
			{
			case 3 :
				return DIMENSION_SHIFTING_RESULT.FAILED;			

			case 2 :
				return DIMENSION_SHIFTING_RESULT.HUGE_SUCCESS;

			default :
				return DIMENSION_SHIFTING_RESULT.SUCCESS;
			}
		}
	}

	TimerData timerData_;
	private TimerData timerData {
		get {
			// The lookup is retried on every access while it returns null, and cached once it
			// returns a timer.
			if( timerData_ == null )	timerData_ = Global.timerManager.GetDimensionShiftingMissionData(missionId);
			return timerData_;
		}
	}

	public void ElapseTimer() {
		if( timerData == null )	return;
		timerData.Elapse();
	}

	private DimensionShiftingMissionData Data_;
	public DimensionShiftingMissionData Data {
		get {
			if( Data_ == null )	Data_ = Global.db.dimensionShiftingMissionTable[missionId];
			return Data_;
		}
	}
	
	// 미션 남은 시간 (초)
	public float RemainSecond {
		get { 
			if (timerData != null) 
				return timerData.remainSecond; 
			else return 0;
		}
	}

	// 미션 남은 시간 포맷
	public string RemainingTimeString {
		get {
			if (timerData != null) { 
				// An exactly zero remaining time yields an empty string, the same as having no
				// timer.
				if (timerData.remainSecond == 0f)
					return string.Empty;	// 0일 때는 '완료' 처리함
				else
					return timerData.RemainingTimeString;
			} else		// timer 가 null임
				return string.Empty;
		}
	}
	
	// 남은시간 체크
	public bool IsFinish {
		get {
			if (timerData != null)
			{
				return (timerData.remainSecond == 0f);	
			}
			else	return true;
		}
	}

	public void LoadJson(JsonReader reader)
	{
		
		if( JsonUtil.IsPropertyName( reader, "mID" ) )	missionId = JsonUtil.GetValueInt( reader );
		else if( JsonUtil.IsPropertyName(reader, "heroList"))	
		{
			// The value is a dot-separated id list, e.g. "12.40.7" appends 12, 40 and 7; ids are
			// appended, not replaced, and int.Parse throws on any empty or non-numeric piece.
			string[] hgids = JsonUtil.GetValue(reader, false).Split('.');
			for (int i=0; i<hgids.Length; ++i )
			{
				int id = int.Parse(hgids[i]);
				this.listHeroGroupId.Add(id);
			}
		}
		else if( JsonUtil.IsPropertyName(reader, "st"))	start = JsonUtil.GetValueLong( reader);
		else if( JsonUtil.IsPropertyName(reader, "et"))	dest = JsonUtil.GetValueLong( reader );
		else if( JsonUtil.IsPropertyName(reader, "state"))	{
			state = JsonUtil.GetValueInt(reader);
		}
		else if( JsonUtil.IsPropertyName(reader, "sumLv"))	 sumLv = JsonUtil.GetValueInt( reader );
	}
}
