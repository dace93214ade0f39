/*
 * Describes one stage: raw columns loaded from a CSV, plus derived values for display and play
 * rules. Energy cost and daily play count are read through Global.me.serverEventManager, so events
 * can change them while the raw values stay as loaded. Static helpers load a stage's level script
 * as JSON, gather each mob it spawns with its level, and show unlock messages that point at
 * another stage by chapter, step and name.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class StageData
{
	public int clearParam;
	public STAGE_CLEARTYPE clearType;
    public int stageId;
    public STAGE_TYPE stageType;
    public int chapter;
    public int step;
    public string image;
    public int minLevel;
    public int maxLevel;
    public int requireClearStageId;
    /// <summary>
    /// Raw energy cost from the CSV; read requireEnergyCount for the cost after event reductions.
    /// </summary>
    public int requireEnergyCount_;
    /// <summary>
    /// Raw daily count from the CSV; the dailyPlayCount property asks the server event manager
    /// instead.
    /// </summary>
    public int dailyPlayCount_;
    public string bgm;
	public int requireClearStageId2;
	public int reviveCost;          // -1 is special(not use)
	public float timeWeight;        // >=1(1:no penalty, 2: double time passes more quickly), 0:don't show clear time
	public bool isRewardHeroMap;
	public int dailyRewardHeroMapLimit;
	public bool enableAutoStage;

	public int requireChapter;
	public int stageAct;
	public int difficulty;

    #region Property
    public int dailyPlayCount
	{
		get
		{
            return Global.me.serverEventManager.GetDailyPlayCount(this);
		}
	}

	public int requireEnergyCount
	{
		get
		{
            int reductionEnergyCount = Global.me.serverEventManager.GetReduceEnergyCount(this);
			int additiveCount = 0;
		
			// Clamped at zero, e.g. a cost of 6 with a reduction of 8 gives 0 rather than -2.
			return Mathf.Max(requireEnergyCount_ - reductionEnergyCount + additiveCount, 0);
		}
	}
	
	public string BGM
	{
		// The CSV uses "0" for no music, which becomes null here.
		get { return bgm == "0" ? null : bgm; }
	}
	public string Name
	{
		get
		{
			string label = "STAGE_NAME_" + stageId;
			
			return Localization.Get(label);
		}
	}
	public static string GetName(int stageId)
	{
		string label = "STAGE_NAME_" + stageId;
		return Localization.Get(label);
	}
	public string Desc
	{
		get { return Localization.Get("STAGE_DESC_" + stageId); }
	}
	public string TypeName
	{
		get { return Localization.Get("STAGE_TYPE_" + (int)stageType); }
	}
	public string LocationName
	{
		get { return Localization.Get("STAGE_LOCATION_" + stageId); }
	}
	public string ChapterName
	{
		get
		{
			// Several modes show a fixed mode label instead of chapter numbers; other types show
			// the chapter label followed by "-step", e.g. chapter 2 step 5 ends in "-5".
			switch (stageType)
			{
			case STAGE_TYPE.DailyMission:		return Localization.Get("STAGE_TYPE_3");
			case STAGE_TYPE.DimensionRift:		return Localization.Get("STAGE_TYPE_7");
			case STAGE_TYPE.Tutorial:			return string.Format(Localization.Get("TUTORIALSTAGE_INFO_CHAPTER_" + step));
			case STAGE_TYPE.SpecialMission:		return Localization.Get("STAGE_TYPE_13");
			case STAGE_TYPE.Alliance:			return string.Format(Localization.Get("ALLIANCEWAR_STAGE_NAME"), step);
			default:							return string.Format(Localization.Get("STAGE_INFO_CHAPTER"), chapter) + "-" + step;
			}
		}
	}
	public bool isBonus
	{
		get { return stageType == STAGE_TYPE.NormalBonus_NotUsed || stageType == STAGE_TYPE.EliteBonus_NotUsed; }
	}
	public bool isEventStage
	{
		get { return stageType == STAGE_TYPE.EventStage; }
	}
	public STAGE_TYPE stageTypeWithOutBonus
	{
		// Maps a bonus type to the STAGE_TYPE value ten below it and leaves other types unchanged.
		get { return (isBonus ? stageType - 10 : stageType); }
	}
	public bool isDailyRewardHeroMapLimit
	{
		get { return dailyRewardHeroMapLimit > 0; }
	}
	public string recomLevel
	{
		get
		{
			// Levels above the game's max level show as "??", e.g. min 10 with an out-of-range max
			// gives "10 ~ ??".
			string minString = minLevel > Global.constant.MaxLevel ? "??" : minLevel.ToString();
			string maxString = maxLevel > Global.constant.MaxLevel ? "??" : maxLevel.ToString();
		
			return minString + " ~ " + maxString;
		}
	}

	public string ActName
	{
		get
		{
			return Localization.Get( string.Format("LIBRARY_ACT_NAME_{0}", stageAct) );
		}
	}
    #endregion // Property

    /// <summary>
    /// Copies only the fields listed; the rest, such as clearParam, requireChapter and stageAct,
    /// keep their defaults in the new object.
    /// </summary>
    public StageData Copy()
    {
        return new StageData
		{
			stageId = stageId,
            stageType = stageType,
            chapter = chapter,
            step = step,
            image = image,
            minLevel = minLevel,
            maxLevel = maxLevel,
            requireClearStageId = requireClearStageId,
            requireEnergyCount_ = requireEnergyCount_,
            dailyPlayCount_ = dailyPlayCount_,
            bgm = bgm,
            requireClearStageId2 = requireClearStageId2,
            reviveCost = reviveCost,
            timeWeight = timeWeight,
            isRewardHeroMap = isRewardHeroMap,
            dailyRewardHeroMapLimit = dailyRewardHeroMapLimit,
            enableAutoStage = enableAutoStage,
			clearType = clearType,
			difficulty = difficulty,
        };
    }
	
	/// <summary>
	/// Maps each CSV row to a StageData by column position and adds it under its stage id, where
	/// Add throws on a repeated id. An unreadable file returns with the dictionary unchanged.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, StageData> list)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            return;
        }

        while (!reader.IsEOF())
        {
            StageData data = new StageData();

            int i = 0;
            data.stageId = reader.GetInt(i);
            data.stageType = (STAGE_TYPE)reader.GetInt(++i);
            data.chapter = reader.GetInt(++i);
            data.step = reader.GetInt(++i);
            data.image = reader.GetValue(++i);
            data.minLevel = reader.GetInt(++i);
            data.maxLevel = reader.GetInt(++i);
            data.requireClearStageId = reader.GetInt(++i);
            data.requireEnergyCount_ = reader.GetInt(++i);
            data.dailyPlayCount_ = reader.GetInt(++i);
            data.bgm = reader.GetValue(++i);
            // This column is read and discarded; the read keeps the indexes after it lined up.
            reader.GetInt(++i);
            data.requireClearStageId2 = reader.GetInt(++i);
            data.reviveCost = reader.GetInt(++i);
            data.timeWeight = reader.GetFloat(++i);
            data.isRewardHeroMap = reader.GetBool(++i);
            data.dailyRewardHeroMapLimit = reader.GetInt(++i);
            data.enableAutoStage = reader.GetBool(++i);
			data.clearType = (STAGE_CLEARTYPE)reader.GetInt(++i);
			// The extra ++i skips the condition column without reading it, so requireChapter comes
			// from the column after it.
			data.clearParam = reader.GetInt(++i); ++i; // Condition
			
			data.requireChapter = reader.GetInt(++i);
			data.stageAct = reader.GetInt(++i);
			data.difficulty = reader.GetInt(++i);

            list.Add(data.stageId, data);

            reader.MoveNext();
        }
    }

    /// <summary>
    /// Loads the asset at text/level/&lt;stageId&gt;.txt, e.g. stage 1203 reads
    /// text/level/1203.txt, and returns its text.
    /// </summary>
    public static string LoadLevelScript(int stageId) 
    {
		string path = GetLevelScript(stageId);
	
		TextAsset textAsset = AssetBundleLoader.Load<TextAsset>(path);
		
		if(textAsset == null)
			Debug.LogErrorPopup("stageId:" + stageId + ", textAsset is null", null);

        return textAsset.text;
    }

    static string GetLevelScript(int stageId)
    {
        return "text/level/" + stageId + ".txt";
    }

	/// <summary>
	/// Scans the level script token by token for each "round" property, then reads that round's
	/// entries until its array ends. Each object end closes one entry and records the mob id and
	/// boss grade seen so far; the outer scan then goes on to the next round.
	/// </summary>
	public static void CollectMobLevelData(int stageId, ref Dictionary<int, StageMobInfo> table)
	{
		JsonReader reader = new JsonReader(LoadLevelScript(stageId));
		
		MobData mobData = null;

		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
			{
				continue;
			}
		
            string propertyName = JsonUtil.GetPropertyName(reader);
            if (!propertyName.Equals("round"))
            {
                continue;
            }
            
			int mobId = 0;
			int bossGrade = 0;
			
			while(reader.Read())
			{
				if(reader.Token == JsonToken.ArrayEnd)
				{
					break;
				}
				if (reader.Token == JsonToken.PropertyName)
				{
		            string statement_propertyName = JsonUtil.GetPropertyName(reader);
					if( statement_propertyName.Equals("mob") )
					{
						mobId = JsonUtil.GetValueInt(reader);
					}
					else if( statement_propertyName.Equals("boss") )
					{
						bossGrade = JsonUtil.GetValueInt(reader);
					}
				}
				else if(reader.Token == JsonToken.ObjectEnd)
				{
					// Only the first sighting of a mob id is kept, so its type comes from that
					// entry even if later entries give another boss grade.
					if(!table.ContainsKey(mobId))
					{
						StageMobInfo mobInfo = new StageMobInfo();
						mobInfo.mobType = (MOB_TYPE)bossGrade;

                        // The last looked-up MobData is reused when the next entry names the same
                        // mob, saving repeat lookups for runs of one mob.
                        if (mobData == null || mobData.mobId != mobId)
                        {
                            mobData =Global.db.GetMobData(mobId);
                        }						
						
						// A mob missing from the database is still recorded, with level left at 0.
						if(mobData != null)
						{
							mobInfo.level = mobData.level;
						}
						
						table.Add(mobId, mobInfo);
					}
					
					// Reset so values from one entry do not carry into the next.
					mobId = 0;
					bossGrade = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows an OK popup from the key's format with the mode label, "chapter-step" and the stage
	/// name; nothing shows when the required stage is not found.
	/// </summary>
	public static void ShowUnlockModeCondition(int requiredStageId, string mode, string key = "UNLOCK_1")
	{
		StageData requiredStageData = Global.db.GetStageData(requiredStageId, false);
		if(requiredStageData != null)
		{
			Global.popup.ShowOk(string.Format(Localization.Get(key), 
							 Localization.Get(mode), 
							 string.Format("{0}-{1}",requiredStageData.chapter, requiredStageData.step),
							 requiredStageData.Name));
		}
	}
	
	/// <summary>
	/// Same lookup as ShowUnlockModeCondition, but shows a tooltip at the given position and icon
	/// size without a mode label.
	/// </summary>
	public static void ShowTooltipUnlockCondition(int requiredStageId, string key,float x = 0, float y = 0, float iconSize = 0)
	{
		StageData requiredStageData = Global.db.GetStageData(requiredStageId, false);
		if(requiredStageData != null)
		{
			Global.tooltip.Show(string.Format(Localization.Get(key),
							 string.Format("{0}-{1}",requiredStageData.chapter, requiredStageData.step),
							 requiredStageData.Name),
							string.Empty, x, y, iconSize);
		}
	}
	
	/// 스테이지 오픈 조건 문구 설정 처리
	public static bool SetUnlockModeText(int stageId, GameObject panel)
	{
		// The panel is activated only for stages that unlock a mode; otherwise it is left as it is
		// and false is returned.
		string description = GetUnlockModeString(stageId);
		
		if( description != null )
		{
			panel.SetActive(true);
			
			UILabel description_txt = panel.GetComponentInChildren<UILabel>();
			if( description_txt != null )
			{
				description_txt.text = string.Format(Localization.Get("COMMON_STAGEUNLOCK"), description);
			}
			return true;
		}
		
		return false;
	}
	
	public static string GetUnlockModeString(int stageId)
	{
		string description = null;
		
		// Checks run in order, so if two unlock constants share a stage id the earlier mode wins;
		// any other stage gives null.
		if( stageId == Global.constant.UnlockPVPStageId)
		{
			description = Localization.Get("LB_GAMEMODE_PVP");
		}
		else if( stageId == Global.constant.UnlockVillainSiegeStageId)
		{
			description = Localization.Get("LB_GAMEMODE_BOSS");
		}
		else if( stageId == Global.constant.UnlockWeeklyStageId)
		{
			description = Localization.Get("COMMON_DAILYMISSION");
		}

		return description;
	}

	/// <summary>
	/// True for the skill test helper's stage and for stages 80001 to 80003.
	/// </summary>
	public static bool IsTestStage( int stageId )
	{
		if(stageId == SkillTestHelper.stageId)
			return true;

		switch(stageId)
		{
		case 80001:
		case 80002:
		case 80003:
			return true;
		}

		return false;
	}

    /// <summary>
    /// Looks the chapter up by stage type and chapter number, not by chapter id.
    /// </summary>
    public StageChapterData GetChapterData()
    {
        return Global.db.GetStageChapterData(stageType, chapter);
    }
}
