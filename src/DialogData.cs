/*
 * Loads dialog lines from a CSV into per-group lists and builds one DialogGroupData per group,
 * taken from the first row seen for that group. The group records decide whether a dialog plays at
 * a given point, using stage and chapter clear counts and a comma-separated list of seen group ids
 * kept in PlayerPrefs under "SEEN_DIALOG". SaveSeenDialog adds to that list and ResetSeenDialog
 * removes entries from it. IsEnable and DialogLibraryChapter.IsUnlock both read it. DialogData
 * resolves what one line shows: localized texts, background path, position and character prefab.
 * DialogLibraryChapter loads library entries grouped by tab and chapter, sorts them by index, and
 * checks whether each one is unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;

public class DialogGroupData
{
    public int stageId;
    public DIALOG_POINT point;
    public int groupId;
    public bool replay;
    public int chapterId;
    
    /// <summary>
    /// Cache for the chapter record. It is filled from Global.db on first read, and a null lookup
    /// is retried on every later read.
    /// </summary>
    StageChapterData stageChapterData_;
    
    public StageChapterData stageChapterData
    {
        get
        {
            if (stageChapterData_ == null)
            {
                stageChapterData_ = Global.db.GetStageChapterData(chapterId);
            }
            return stageChapterData_;
        }
    }

    /// <summary>
    /// Shared by all instances and filled on the first read of priorityList, so the ++priority
    /// order fixes the values: STAGE_OUT 1, STAGE_CLEAR 2, BOSS_START 3, STAGE_ENTER 4, STAGE_START
    /// 5.
    /// </summary>
    static Dictionary<DIALOG_POINT, int> priorityList_ = new Dictionary<DIALOG_POINT, int>();
    static Dictionary<DIALOG_POINT, int> priorityList
    {
        get
        {
            if (priorityList_.Count == 0)
            {
                int priority = 0;
				priorityList_.Add(DIALOG_POINT.STAGE_OUT, ++priority);
				priorityList_.Add(DIALOG_POINT.STAGE_CLEAR, ++priority);
                priorityList_.Add(DIALOG_POINT.BOSS_START, ++priority);
				priorityList_.Add(DIALOG_POINT.STAGE_ENTER, ++priority);
				priorityList_.Add(DIALOG_POINT.STAGE_START, ++priority);
            }
            return priorityList_;
        }
    }
    public int Priority
    {
        get
        {
            // Any point not in the list has priority 0, below every listed point.
            return priorityList.ContainsKey(point) ? priorityList[point] : 0;
        }
    }
    
    public bool IsContain(int _stageId, int _chapter, STAGE_TYPE _stageType)
    {
        // 두개다 있는 경우 모두 동일한 경우여야 함.
        // 둘 중에 하나만 있는 경우 해당 값만 체크.
        if (chapterId > 0 && stageId > 0)
        {
            // The chapter side is matched through the looked-up record's chapter number and type,
            // not chapterId itself, so a missing record never matches.
            if (stageId == _stageId && stageChapterData != null && stageChapterData.chapter == _chapter && stageChapterData.type == _stageType)
            {
                return true;
            }
        }
        else
        {
            if (chapterId > 0 && stageChapterData != null && stageChapterData.chapter == _chapter && stageChapterData.type == _stageType)
            {
                return true;
            }
            if (stageId > 0 && stageId == _stageId)
            {
                return true;
            }
        }
        // Also reached when neither stageId nor chapterId is positive, so such a group matches
        // nothing.
        return false;
    }

    public bool IsClearStage()
    {
        // 두개다 있는 경우 모두 클리어 해야함.
        // 둘 중에 하나만 있는 경우 해당 값만 클리어 여부 체크.
        if (chapterId > 0 && stageId > 0)
        {
            // Needs both the stage clear and the chapter (by the record's chapter and type)
            // cleared at least once.
            if (Global.me.stagePlayInfo.IsStageClear(stageId) 
                                && stageChapterData != null 
                                && Global.me.stagePlayInfo.IsChapterClearOnce(stageChapterData.chapter, stageChapterData.type))
            {
                return true;
            }
        }
        else
        {
            if (chapterId > 0)
            {
                if (stageChapterData != null && Global.me.stagePlayInfo.IsChapterClearOnce(stageChapterData.chapter, stageChapterData.type))
                {
                    return true;
                }
            }

            if (stageId > 0)
            {
                if (Global.me.stagePlayInfo.IsStageClear(stageId))
                {
                    return true;
                }
            }
        }
        // A group with neither id positive is never reported as cleared.
        return false;
    }
    
	public bool IsEnable()
    {
        // During auto test every dialog is turned off, even replay groups.
        if (ConfigUI.autoTest)
        {
            return false;
        }

        // Replay groups skip both the seen list and every clear-count rule below.
        if (replay)
        {
            return true;
        }

        bool useChapter = chapterId > 0;
        bool useStage = stageId > 0;
        // -1 marks an id that this group does not use. The switch tests useStage and useChapter
        // before it reads these counts.
        int chapterClearCount = useChapter ? Global.me.stagePlayInfo.GetChapterClearCount(stageChapterData.chapter, stageChapterData.type) : -1;
        int stageClearCount = useStage ? Global.me.stagePlayInfo.GetStageClearCount(stageId) : -1;
        
        string groupIdText = groupId.ToString();
        // Entries are compared as whole strings, so a seen "12" does not hide group 123.
        string[] seenDialogTexts = PlayerPrefs.GetString("SEEN_DIALOG").Split(',');

        // 본 대화인지 검사
        for (int i=0; i<seenDialogTexts.Length; ++i)
        {
            if (seenDialogTexts[i] == groupIdText)
            {
                return false;
            }
        }

        switch(point)
        {
            // Plays only while each count in use is exactly -1; any other value returned by the
            // clear-count query blocks it.
            case DIALOG_POINT.STAGE_START:
            {
                if (useStage && stageClearCount != -1)
                {
                    return false;
                }
                if (useChapter && chapterClearCount != -1)
                {
                    return false;
                }
                break;
            }

            // Blocked once a stage or chapter in use has a clear count above 0.
            case DIALOG_POINT.STAGE_ENTER:
            {
                if (useStage && stageClearCount>0)
                {
                    return false;
                }
                if (useChapter && chapterClearCount>0)
                {
                    return false;
                }
                break;
            }

            case DIALOG_POINT.BOSS_START:
            {
                if (useStage && stageClearCount>0)
                {
                    return false;
                }
                if (useChapter && chapterClearCount>0)
                {
                    return false;
                }
                break;
            }

            // Plays only on a count of exactly 1. For example, a stage count of 1 passes, but a
            // chapter count of 2 still returns false.
            case DIALOG_POINT.STAGE_CLEAR:
            {
                if (useStage && stageClearCount != 1)
                {
                    return false;
                }
                if (useChapter && chapterClearCount != 1)
                {
                    return false;
                }
                break;
            }

            case DIALOG_POINT.STAGE_OUT:
            {
                if (useStage && stageClearCount != 1)
                {
                    return false;
                }
                if (useChapter && chapterClearCount != 1)
                {
                    return false;
                }
                break;
            }
        }

        // Points outside the switch, and cases that pass all their checks, are enabled.
        return true;
    }
}

public class DialogData
{
    public int id;
    public int groupId;
    public int stageId;
    public DIALOG_POINT startPoint;
    public int index;
    /// <summary>
    /// "0" in this column means the line has no background.
    /// </summary>
    string backGroundFileName;
    public DIALOG_CHAR_POS charPos;
    public CHARACTER_TYPE charType;
	public int heroGroupId;
    public int heroId;
    public bool replay;
    int locationKey;
    int charNameKey;
    int dialogKey;
    string charPrefabName;
    /// <summary>
    /// Raw "x,y,z" text from the CSV, parsed on each read of Position.
    /// </summary>
    string strPosition;
    int chapterId;

    public Vector3 Position
    {
        get
        {
            if (string.IsNullOrEmpty(strPosition))
            {
                return Vector3.zero;
            }
            else
            {
                // Empty parts are dropped. "1.5,0,-2" gives (1.5, 0, -2), while "1,2" or "1,,2"
                // leaves fewer than three parts and falls to Vector3.zero.
                var strArray = strPosition.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
                if (strArray.Length == 3)
                {
                    return new Vector3(float.Parse(strArray[0]), float.Parse(strArray[1]), float.Parse(strArray[2]));
                }
            }
            return Vector3.zero;
        }
    }
    
    public bool IsBGFile
    {
        get
        {
            return backGroundFileName != "0";
        }
    }
    
    public string BGFileName
    {
        get
        {
            // For example, "forest" becomes "ui/bg/forest.png".
            return "ui/bg/" + backGroundFileName + ".png";
        }
    }

    public string LocationText
    {
        get
        {
			// The key is built from the number, e.g. locationKey 7 becomes "LOCATION_NAME_7". The
			// two properties below follow the same pattern.
			return Localization.Get(string.Format("LOCATION_NAME_{0}", locationKey));
        }
    }

    public string CharacterText
    {
        get
        {
			return Localization.Get(string.Format("CHA_NAME_{0}", charNameKey));
        }
    }

    public string DialogText
    {
        get
        {
			return Localization.Get(string.Format("DIALOG_{0}", dialogKey));
        }
    }

    public string CharPrefabName
    {
        get
        {
            // Cached once resolved. If no hero data is found, it stays null and is looked up again
            // on the next read.
            if(charPrefabName == null)
            {
                HeroData heroData = null;
                
                // Only player characters use the equipped costume, and only when one is owned for
                // this group and its id is above 0. Otherwise the one-argument lookup is used.
                if (charType == CHARACTER_TYPE.PLAYER)
                {
                    if(Global.me.myCostume.HasCostumeWithHeroGroupId(heroGroupId))
                    {
                        int costumeId = Global.me.myCostume.GetEquipCostumeId(heroGroupId);
                        if (costumeId > 0)
                        {
						    heroData = Global.db.GetHeroDataByGroupIdAndCostumeId(heroGroupId, costumeId);
                        }
                    }
                }
					
				if(heroData == null)
				{
					heroData = Global.db.GetHeroDataByGroupIdAndCostumeId(heroGroupId);
				}
                
	            if (heroData != null)
	            {
		            charPrefabName = heroData.prefabName;
                    // Side effect: heroId is overwritten with the resolved hero, so it is only
                    // meaningful after this property has been read.
                    heroId = heroData.heroId;
	            }
            }
            return charPrefabName;
        }
    }

    /// <summary>
    /// Rows are read in fixed column order, from id (column 0) to chapterId (column 14). A failed
    /// load returns silently and leaves both tables untouched. Existing entries are not cleared, so
    /// rows add to what the tables already hold.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, List<DialogData>> table, ref List<DialogGroupData> groupTable)
    {
        var loadData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if(loader.Load(ref loadData, path) == false)
            return;
        while (!loadData.IsEOF())
        {
            DialogData data = new DialogData();

            int i = 0;
            data.id = loadData.GetInt(i++);
            data.groupId = loadData.GetInt(i++);
            data.stageId = loadData.GetInt(i++);            
            data.startPoint = (DIALOG_POINT)loadData.GetInt(i++);
            data.index = loadData.GetInt(i++);
            data.backGroundFileName = loadData.GetValue(i++);
            data.charPos = (DIALOG_CHAR_POS)loadData.GetInt(i++);
            data.strPosition = loadData.GetValue(i++);
            data.charType = (CHARACTER_TYPE)loadData.GetInt(i++);
			data.heroGroupId = loadData.GetInt(i++);
            data.locationKey = loadData.GetInt(i++);
            data.charNameKey = loadData.GetInt(i++);
            data.dialogKey = loadData.GetInt(i++);
            data.replay = loadData.GetBool(i++);
            data.chapterId = loadData.GetInt(i++);
            
            if (table.ContainsKey(data.groupId))
            {
                // Lines are kept in file order within a group. The index field is not used to sort
                // here.
                table[data.groupId].Add(data);
            }
            else
            {
                List<DialogData> group = new List<DialogData>();
                group.Add(data);
                table.Add(data.groupId, group);
            }
            
            bool added = false;
            // Linear scan of the group list, so only the first row of each group sets its stageId,
            // point, replay and chapterId. Later rows' values are ignored for the group.
            for (int j=0; j<groupTable.Count; ++j)
            {
                if (groupTable[j].groupId == data.groupId)
                {
                    added = true;
                    break;
                }
            }

            if (!added)
            {
                DialogGroupData groupData = new DialogGroupData();
                groupData.groupId = data.groupId;
                groupData.stageId = data.stageId;
                groupData.point = data.startPoint;
                groupData.replay = data.replay;
                groupData.chapterId = data.chapterId;
                groupTable.Add(groupData);
            }

            loadData.MoveNext();
        }
    }

    public static void ResetSeenDialog(int stageId = 0)
    {
        // The default of 0 makes a call with no argument do nothing. This also means groups tied
        // only to a chapter (stageId 0) can never be reset here.
        if (stageId == 0)
        {
            return;
        }
            
        var resultBuild = new StringBuilder();
        string[] seenDialogTexts = PlayerPrefs.GetString("SEEN_DIALOG").Split(',');

        for (int i=0; i<seenDialogTexts.Length; ++i)
        {
            if (resultBuild.Length > 0)
            {
                resultBuild.Append(",");
            }

            bool use = false;

            // An entry is dropped when any loaded group with this stageId has that group id. All
            // other entries are written back in order.
            foreach (var groupData in Global.db.dialogGroupList)
            {
                if (groupData.stageId == stageId && seenDialogTexts[i] == groupData.groupId.ToString())
                {
                    use = true;
                    break;
                }
            }
            
            if (use == false)
            {
                resultBuild.Append(seenDialogTexts[i]);
            }
        }

        PlayerPrefs.SetString("SEEN_DIALOG", resultBuild.ToString());
    }

    /// <summary>
    /// Marking is per group, so saving any one line marks its whole group as seen.
    /// </summary>
    public static void SaveSeenDialog(DialogData Data)
    {
        if (Data == null)
        {
            return;
        }

        var builder = new StringBuilder();
        builder.Append(PlayerPrefs.GetString("SEEN_DIALOG"));

        if (builder.Length > 0)
        {
            builder.Append(",");
        }
        
        // Appended without a duplicate check. The readers only test whether an id is present, so
        // repeats do not change their result.
        builder.Append(Data.groupId.ToString());

        PlayerPrefs.SetString("SEEN_DIALOG", builder.ToString());
    }
}

public class DialogLibraryChapter
{
    public class GroupData
    {
        public int index;
        public int groupId;
        public int localKey;
        
        StageData stageData_;
        
        /// <summary>
        /// Resolved once from the dialog group. A positive stageId takes precedence; otherwise the
        /// chapter record's chapter and type pick the stage. The lookup repeats while the result is
        /// null.
        /// </summary>
        StageData stageData
        {
            get
            {
                if(stageData_ == null)
                {
                    DialogGroupData dialogGroup = Global.db.GetDialogGroupData(groupId);

                    if (dialogGroup != null)
                    {
                        if (dialogGroup.stageId > 0)
                        {
                            stageData_ = Global.db.GetStageData(dialogGroup.stageId);
                        }
                        else if (dialogGroup.chapterId > 0)
                        {
                            StageChapterData stageChapterData = Global.db.GetStageChapterData(dialogGroup.chapterId);
                            if (stageChapterData != null)
                            {
                                stageData_ = Global.db.GetStageData(stageChapterData.chapter, stageChapterData.type);
                            }
                        }
                    }
                }
                return stageData_;
            }
        }
        
        public string StageNumberTitle
        {
            get
            {
                return stageData != null ? stageData.ChapterName : string.Empty;
            }
        }
        
        public string StageName
        {
            get
            {
                return stageData != null ? stageData.Name : string.Empty;
            }
        }
        
        public bool IsUnlock
        {
            get
            {
                // Without resolved stage data, the entry always reads as locked.
                if (stageData == null)
                {
                    return false;
                }
                return DialogLibraryChapter.IsUnlock(stageData.stageId, groupId, stageData);
            }
        }
    }
    
    public int tab;
    public int chapter;
    
    public List<GroupData> listGroup = new List<GroupData>();
    
    public string ChapterNumberTitle
    {
        get
        {
			return Localization.Get(string.Format("LIBRARY_CHAPTER_{0}", chapter));
        }
    }
    
    public string ChapterName
    {
        get
        {
			return Localization.Get(string.Format("LIBRARY_CHAPTER_NAME_{0}", chapter));
        }
    }
    
    /// <summary>
    /// Columns are tab, chapter, index, groupId and localKey. Each row is checked against the
    /// dialog groups already in Global.db, so dialog groups must be loaded before this.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, List<DialogLibraryChapter>> table)
    {
        var loadData = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if(loader.Load(ref loadData, path) == false)
            return;
        while (!loadData.IsEOF())
        {
            int i = 0;
            // A new chapter object is made for every row, but it is only kept if its tab has no
            // chapter with that number yet.
            DialogLibraryChapter chapterData = new DialogLibraryChapter();
            chapterData.tab = loadData.GetInt(i) ;
            chapterData.chapter = loadData.GetInt(++i);
            
            GroupData data = new GroupData();
            data.index = loadData.GetInt(++i);
            data.groupId = loadData.GetInt(++i);
            data.localKey = loadData.GetInt(++i);

            DialogGroupData groupData = Global.db.GetDialogGroupData(data.groupId);

            // Only a missing group is logged. Rows whose stage or chapter record is missing are
            // skipped silently below.
            if (groupData == null)
            {
                Debug.LogError("LoadCSV(" + path + ") dialog is Null", LogFilter.SYSTEM);
                loadData.MoveNext();
                continue;
            }

            if (groupData.stageId > 0 && Global.db.GetStageData(groupData.stageId) == null)
            {
                loadData.MoveNext();
                continue;
            }
            
            if (groupData.chapterId > 0 && Global.db.GetStageChapterData(groupData.chapterId) == null)
            {
                loadData.MoveNext();
                continue;
            }
            
            chapterData.listGroup.Add(data);

            if (!table.ContainsKey(chapterData.tab))
            {
                table.Add(chapterData.tab, new List<DialogLibraryChapter>());
            }
            
            List<DialogLibraryChapter> listChapter = table[chapterData.tab];
            
            bool bAlreadyExist = false;
            int count = listChapter.Count;
            // Searches from the most recent chapter backwards. A match takes the row's group, and
            // the new chapter object is discarded.
            for (int j=count-1; j>=0; --j)
            {
                if (listChapter[j].chapter == chapterData.chapter)
                {
                    bAlreadyExist = true;
                    listChapter[j].listGroup.Add(data);
                    break;
                }
            }
            
            if (!bAlreadyExist)
            {
                listChapter.Add(chapterData);
            }
            
            loadData.MoveNext();
        }

        foreach (List<DialogLibraryChapter> list in table.Values)
        {
            for (int i=0; i<list.Count; ++i)
            {
                // Sorts groups by index, ascending. List.Sort is not stable, so groups with equal
                // indices can come out in any order.
                list[i].listGroup.Sort(
                    delegate(GroupData r1, GroupData r2) 
                    {
                        if (r1.index < r2.index)
                        {
                            return -1;
                        }
                        else if (r1.index > r2.index)
                        {
                            return 1;
                        }
                        return 0;
                    }
                );
            }
        }

    }
    
    public static string GetTabName(int tab)
    {
		return Localization.Get( string.Format("LIBRARY_TAB_{0}", tab) );
    }
    
    public static bool IsUnlock(int stageId, int groupId, StageData stageData = null)
    {
        // The three tutorial stages unlock with their tutorial step, regardless of clears or the
        // seen list.
        if (Global.constant.TutorialStage == stageId)
        {
			return Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_1);
        }
        
        if (Global.constant.TutorialRewardStage == stageId)
        {
			return Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_2);
        }
        
        if (Global.constant.TutorialOpenHiddenStage == stageId)
        {
			return Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.START_HIDDEN_STAGE);
        }
		
		DialogGroupData dialogGroup = Global.db.GetDialogGroupData(groupId);
		if(dialogGroup != null)
		{
            // A known group unlocks once its own stage/chapter clear rules pass. The plain stage
            // clear is used only when the group cannot be found.
            if (dialogGroup.IsClearStage())
            {
			    return true;
            }
		}
		else if (Global.me.stagePlayInfo.IsStageClear(stageId))
		{
			return true;
		}
        
        // Anything not yet opened stays locked, even if seen.
        if (!Global.me.stagePlayInfo.IsStageOpened(stageId, stageData))
        {
            return false;
        }

        // An opened stage with rank 0 still unlocks the entry if this group is in the seen list.
        // For example, a dialog watched on an opened stage before any ranked result.
        if (Global.me.stagePlayInfo.GetStageRank(stageId) == 0)
        {
            string[] seenDialogTexts = PlayerPrefs.GetString("SEEN_DIALOG").Split(',');
    
            // 본 대화인지 검사
            for (int i=0; i<seenDialogTexts.Length; ++i)
            {
                if (seenDialogTexts[i] == groupId.ToString())
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public static bool IsUnlock(int stageId, StageData stageData = null)
    {
        var DialogGrouplist = new List<DialogGroupData>();
        // Collects the dialog groups for LevelPlayData.StageIndex. It is true as soon as any one
        // of them unlocks, and an empty list gives false.
        Global.db.GetDialogGroupList(LevelPlayData.StageIndex, ref DialogGrouplist);

        for (int i = 0; i < DialogGrouplist.Count; i++)
        {
            if (IsUnlock(LevelPlayData.StageIndex, DialogGrouplist[i].groupId, stageData))
            {
                return true;
            }
        }
        return false;
    }
}
