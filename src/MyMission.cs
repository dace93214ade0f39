/*
 * Holds one mission's progress as sent by the server and reads the progress and completed lists
 * into MyMission objects. Mission definitions come lazily from Global.db and are cached, and
 * missions whose id has no definition are dropped while loading. Completed missions report the
 * definition's total as their count, and sortCom turns status into a sort key.
 */
using System;
using System.Collections.Generic;

public class MyMission
{
	public Int32 id;
	private Int32 accumulationCount_;
	public MISSION_STATUS status;
	/// <summary>
	/// For a completed mission with a definition, returns the definition total instead of the
	/// stored count, e.g. total 10 reads as 10 even if 7 was stored; otherwise returns the stored
	/// value.
	/// </summary>
	public Int32 accumulationCount
	{
		get {
			if (this.status == MISSION_STATUS.COMPLETE) {
				if (this.data != null) {
					return this.data.total;
				}
			}
			return this.accumulationCount_;
		}
		set { this.accumulationCount_ = value; }
	}

    private MissionData data_;
    /// <summary>
    /// Fetched from Global.db on first access and cached; a null result is looked up again on each
    /// access.
    /// </summary>
    public MissionData data
    {
        get
        {
            if (this.data_ == null)
            {
                this.data_ = Global.db.GetMissionData(this.id);
            }
            return this.data_;
        }
    }

	/// <summary>
	/// Sort key: progress 1, achieve 2, every other status 0.
	/// </summary>
	public Int32 sortCom
	{
		get
		{
			switch(status)
			{
			case MISSION_STATUS.PROGRESS:
				return 1;
			case MISSION_STATUS.ACHIEVE:
				return 2;
			default:
				return 0;
			}
		}
	}

    public MISSION_CATEGORY categoryId
    {
		get
		{
			if(this.data == null) {
				return MISSION_CATEGORY.NONE;
			} 
			return this.data.categoryId;
		}
    }

	public bool isGuideQuest {
		get 
		{
			if (this.data == null) {
				return false;
			}
			return this.data.isGuideQuest;
		}
	}

	/// <summary>
	/// Reads one property of a mission object at the reader's current property token; other names
	/// are left unread.
	/// </summary>
	public void LoadJson(LitJson.JsonReader reader)
	{
		string propertyName = JsonUtil.GetPropertyName(reader);
		
		if (propertyName.Equals("achID"))
		{
			this.id = JsonUtil.GetValueInt(reader);
		}
		else if (propertyName.Equals("acc"))
		{
			this.accumulationCount = JsonUtil.GetValueInt(reader);
		}
		else if (propertyName.Equals("state"))
		{
			this.status = (MISSION_STATUS)JsonUtil.GetValueInt(reader);
		}
	}

	/// <summary>
	/// Clears the list, then reads progressList objects and completeList ids until the enclosing
	/// object ends; entries without a definition in Global.db are skipped.
	/// </summary>
	public static void LoadJson(LitJson.JsonReader reader, ref List<MyMission> myMissions)
	{
		myMissions.Clear();
		
		MyMission item = null;
		
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader)) {
				break;
			} else if (JsonUtil.IsPropertyName(reader, "progressList")) {
				while (reader.Read()) {
					if (JsonUtil.IsValueNull(reader))
					{
						break;
					}
					else if (reader.Token == LitJson.JsonToken.ArrayEnd)
					{
						break;
					}
					else if (reader.Token == LitJson.JsonToken.ObjectStart)
					{
						item = new MyMission();
					}
					else if (reader.Token == LitJson.JsonToken.ObjectEnd)
					{
						// The mission is added only at object end, after all its properties are
						// read, and only if its id is defined.
						if (Global.db.GetMissionData(item.id) != null)
						{
							myMissions.Add(item);
						}
					}
					else if (reader.Token == LitJson.JsonToken.PropertyName)
					{
						item.LoadJson(reader);
					}
				}
			} else if (JsonUtil.IsPropertyName(reader, "completeList")) {
				while (reader.Read ()) {
					if (JsonUtil.IsArrayEndToken (reader)) {
						break;
					} else if (JsonUtil.IsArrayStartToken (reader)) {
						continue;
					}
					if (JsonUtil.IsValueNull (reader)) {
						continue;
					}
					// completeList holds bare ids; each becomes a mission marked complete, so its
					// count reads as the definition total.
					int id = JsonUtil.GetValueInt (reader);
					if (Global.db.GetMissionData (id) != null) {
						item = new MyMission ();
						item.id = id;
						item.status = MISSION_STATUS.COMPLETE;
						myMissions.Add (item);
					}
				}
			}
		}
	}

	/// <summary>
	/// Daily and weekly alliance categories count as alliance missions; an unknown definition gives
	/// NONE and so false.
	/// </summary>
	public bool IsAllianceMission()
    {
        switch (categoryId)
        {
            case MISSION_CATEGORY.ALLIANCE_DAY:
            case MISSION_CATEGORY.ALLIANCE_WEEK:
                return true;
        }

        return false;
    }
}
