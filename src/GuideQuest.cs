/*
 * Tracks the player's current guide quest. Server JSON fills the quest id, selected hero, progress
 * count and flags, and lookups against Global.db are cached lazily from those ids. The quest type
 * comes from the mission category when mission data exists, otherwise from player state: shield
 * level, owned random-pick heroes and high-grade hero count. UpdateGuideQuestJson calls init
 * before parsing so the caches reload for the new id, then raises alarms and a GUIDE_QUEST_UPDATE
 * event when completion changes. Navigation, tutorial display and completion checks all read the
 * cached mission and guide tutorial data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GuideQuest
{
	public int curQuestId;
    public int selectHeroId;
    public int curCount;
    public bool gainReward;

    public bool complete;
    /// <summary>
    /// This is 0 when there is no mission data, and IsComplete treats a target of 0 as having no
    /// count-based completion.
    /// </summary>
    public int completeCount { get { return data == null ? 0 : data.complete; } }
    MissionData data_;
    /// <summary>
    /// The mission is looked up once per curQuestId and cached; init clears data_ so that a new id
    /// loads fresh data.
    /// </summary>
    public MissionData data { get { if (data_ == null) { data_ = Global.db.GetMissionData(curQuestId); } return data_; } }

    public int oldQuestId;

    public bool showAlarm;

    GuideQuestTutoData guideTutoData_;
    /// <summary>
    /// This is cached the same way and may be null; the static lock checks treat null tutorial data
    /// as locked.
    /// </summary>
    public GuideQuestTutoData guideTutoData { get { if (guideTutoData_ == null) { guideTutoData_ = Global.db.GetGuideQuestData(curQuestId); } return guideTutoData_; } }

    HeroData heroData_;
    /// <summary>
    /// Looked up by selectHeroId; GuideDesc uses it to insert the hero's name.
    /// </summary>
    public HeroData heroData { get { if (heroData_ == null) { heroData_ = Global.db.GetHeroData(selectHeroId); } return heroData_; } }

    string title_;

    string desc_;

    public string GuideTitle()
    {
        // The title is built once and kept until init empties title_.
        if (string.IsNullOrEmpty(title_))
        {
            SetGuideTitle(ref title_, curQuestId);
        }

        return title_;
    }

    public static void SetGuideTitle(ref string text, int QuestID)
    {
        text = Localization.Get("GUIDE_" + QuestID);
    }

    public string GuideDesc()
    {
        if (string.IsNullOrEmpty(desc_))
        {
            // With no selected hero, the plain description is used; otherwise the hero's name
            // fills the format argument.
            if (heroData == null)
            {
                SetGuideDesc(ref desc_, curQuestId);
            }
            else
            {
                SetGuideDesc(ref desc_, curQuestId, heroData.Name);
            }
        }
        return desc_;
    }

    /// <summary>
    /// For QuestID 12 and name "A", the localized GUIDE_DESC_12 text is formatted with "A" as {0};
    /// an empty name skips formatting.
    /// </summary>
    public static void SetGuideDesc(ref string text, int QuestID, string name = "")
    {
        if (string.IsNullOrEmpty(name))
        {
            text = Localization.Get("GUIDE_DESC_" + QuestID);
        }
        else
        {
            text = string.Format(Localization.Get("GUIDE_DESC_" + QuestID), name);
        }
    }

    /// <summary>
    /// These three properties switch only on isGrow, so HERO and NONE both get the hero texts.
    /// </summary>
    public string typeName { get { return Localization.Get(isGrow ? "TITLE_RETURN_GUIDE" : "TITLE_HERO_GUIDE"); } }
    public string typeDesc { get { return Localization.Get(isGrow ? "MSG_RETURN_GUIDE" : "MSG_HERO_GUIDE_1"); } }
    public string typeButtonName { get { return Localization.Get(isGrow ? "TITLE_RETURN_GUIDE" : "BTN_GUIDE_QUEST"); } }

    public bool isGrow { get { return type == GUIDE_QUEST_TYPE.GROW; } }

    public GUIDE_QUEST_TYPE type
    {
        get
        {
            // curType takes precedence; enableType is consulted only when no mission data exists
            // for curQuestId.
            GUIDE_QUEST_TYPE type = curType;
            if (type == GUIDE_QUEST_TYPE.NONE)
            {
                // 현재 셋팅된 타입이 없다면
                type = enableType;
            }
            return type;
        }
    }

    public GUIDE_QUEST_TYPE curType
    {
        get
        {
            // Any mission whose category is not GUIDE_HERO_QUEST counts as GROW.
            if (data == null)
            {
                return GUIDE_QUEST_TYPE.NONE;
            }
            else if (data.categoryId == MISSION_CATEGORY.GUIDE_HERO_QUEST)
            {
                // 히어로 가이드일 경우
                return GUIDE_QUEST_TYPE.HERO;
            }
            else // grow
            {
                // 큐스트 그로우 타입일 경우
                return GUIDE_QUEST_TYPE.GROW;
            }
        }
    }

    public GUIDE_QUEST_TYPE enableType
    {
        get
        {
            if (isDone) // 플레이어의 가이드가 끝났다면
            {
                return GUIDE_QUEST_TYPE.NONE;
            }

            // HERO is checked before GROW, so when both conditions hold the type is HERO.
            if (enableHero)
            {
                return GUIDE_QUEST_TYPE.HERO;
            }

            if (enableGrow)
            {
                return GUIDE_QUEST_TYPE.GROW;
            }

            return GUIDE_QUEST_TYPE.NONE;
        }
    }

    bool hasAllRandomHero
    {
        get
        {
            // An empty list returns true because the loop never runs; the first missing hero data
            // or unowned hero group returns false.
            if (randomHero == null)
                return false;

            HeroData heroData = null;
            for (int i = 0; i < randomHero.Count; ++i)
            {
                heroData = Global.db.GetHeroData(randomHero[i].value);
                if (heroData == null || Global.me.GetHeroByGroupId(heroData.groupId) == null)
                    return false;
            }
            return true;
        }
    }

    bool enableHero
    {
        get
        {
            if (hasAllRandomHero) // 랜덤픽 히어로를 모두 소지했으면 무시 
            {
                return false;
            }

            // With GuideQuestSheildLv at 5, shield level 5 enables the hero guide and level 6 does
            // not.
            return Global.me.ShieldLevel <= Global.constant.GuideQuestSheildLv;
        }
    }

    bool enableGrow
    {
        get
        {
            // The grow guide is enabled while the count returned for GRADE.S is at most
            // GuideQuestReturn.
            return Global.me.HeroCountFromMoreThanGrade((int)GRADE.S) <= Global.constant.GuideQuestReturn;
        }
    }

    /// <summary>
    /// A curQuestId of 9999999 marks the guide as finished: enableType returns NONE, and both the
    /// alarm block and CheckGuideQuestComplete skip.
    /// </summary>
    bool isDone { get { return 9999999 == curQuestId; } }

    List<RewardData> randomHero_;

    /// <summary>
    /// The random-pick list is loaded once and kept for the object's life; init does not clear it.
    /// </summary>
    List<RewardData> randomHero { get { if (randomHero_ == null) { randomHero_ = Global.db.GetRandomPickList(Global.constant.GuideQuestRanomPick); } return randomHero_; } }

    public bool IsProgressQuest()
    {
        return this.curType != GUIDE_QUEST_TYPE.NONE;
    }

    public bool IsComplete()
    {
        if (IsProgressQuest() == false)
            return false;

        // Because && binds tighter than ||, this is complete OR (count reached AND target
        // non-zero). For example, curCount 3 and completeCount 3 gives true; completeCount 0
        // relies on the complete flag alone.
        if ( complete ||  (this.curCount >= this.completeCount) && (this.completeCount != 0))
            return true;

        return false;
    }

    /// <summary>
    /// Clears the id-dependent fields and caches. curCount, oldQuestId, showAlarm and the
    /// random-pick cache keep their values.
    /// </summary>
    public void init()
    {
        this.curQuestId = 0;
        this.gainReward = false;
        this.selectHeroId = 0;
        data_ = null;

        desc_ = string.Empty;
        title_ = string.Empty;

        heroData_ = null;

        complete = false;

        guideTutoData_ = null;
    }

    public void UpdateGuideQuestJson(LitJson.JsonReader reader)
    {
        // This must be read before init resets complete, because the transition checks below
        // compare the old and new values.
        bool preComplete = this.complete;

        oldQuestId = curQuestId;

        init();

        // Reads until a null value or the end of the current object; each property name is handed
        // to LoadJson to read its value.
        while (reader.Read())
        {
            if (JsonUtil.IsValueNull(reader))
                break;

            if (reader.Token == LitJson.JsonToken.ObjectEnd)
            {
                break;
            }
            else if (reader.Token == LitJson.JsonToken.PropertyName)
            {
                LoadJson(reader);
            }
        }

        // Alarms are raised only when enabled, for a live non-zero quest whose reward has not been
        // taken.
        if (showAlarm && (isDone == false) && (curQuestId != 0) && (gainReward == false))
        {
            // When the quest has just become complete, ENFORCE_GACHA missions show the alarm UI
            // immediately, and other missions are queued in the notice list.
            if (!preComplete && complete)
            {
                if (data != null && data.acheieveType == (int)MISSION_ACHIEVE_TYPE.ENFORCE_GACHA)
                {
                    MissionAlarmUI.Show(curQuestId);
                }
                else
                {
                    Global.me.AddNoticeMissionList(curQuestId);
                }
            }
            else if (preComplete && !complete)
            {
                // Reached when a quest that was complete is now reported as not complete.
                MissionAlarmUI.Show(curQuestId);
            }

            // Dispatched whenever the guard above passes, even if completion did not change.
            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.GUIDE_QUEST_UPDATE));
        }
    }

    public void LoadJson(LitJson.JsonReader reader)
    {
        // Recognized keys set the matching field; the value of any other property name is not read
        // here.
        string name = JsonUtil.GetPropertyName(reader);

        if (name.Equals("gqsi"))
        {
            this.curQuestId = JsonUtil.GetValueInt(reader);
        }
        else if (name.Equals("gqri"))
        {
            gainReward = JsonUtil.GetValueBoolean(reader);
        }
        else if (name.Equals("gqhi"))
        {
            selectHeroId = JsonUtil.GetValueInt(reader);
        }
        else if(name.Equals("gqdata"))
        {
            curCount = JsonUtil.GetValueInt(reader);
        }
        else if (name.Equals("cngq"))
        {
            complete = JsonUtil.GetValueBoolean(reader);
        }
    }

    public void ShowTutorial()
    {
        // The tutorial main step comes from the guide tutorial data for curQuestId.
        Global.Tutorial.Show(Global.Tutorial.GetTutorialInternaltStep((TUTORIAL_MAINSTEP)this.guideTutoData.tutorialMainStep), (TUTORIAL_MAINSTEP)this.guideTutoData.tutorialMainStep);
        TUTORIAL_MAINSTEP checkMainStep = (TUTORIAL_MAINSTEP)this.guideTutoData.tutorialMainStep;

        // The friend tutorial also sets the friend-tutorial flag and resets the stage index to 0.
        if (TUTORIAL_MAINSTEP.FRIEND == checkMainStep)
        {
            Global.me.IsPlayFriendTutorial = true;
            LevelPlayData.StageIndex = 0;
        }
    }

    public void GoToScene()
    {
        // URL scenes open sceneOption as a web address; every other scene uses sceneOption as an
        // integer switch option.
        SCENE scene = (SCENE)guideTutoData.sceneID;
        if (scene == SCENE.URL)
        {
            Plugins.common.OpenWeb(guideTutoData.sceneOption);
        }
        else
        {
            int option = 0;
            // int.TryParse leaves option at 0 when sceneOption is not a number.
            int.TryParse(guideTutoData.sceneOption, out option);
            // Nothing happens if the player is already in the target scene.
            if (!Global.sceneMgr.IsCurrentScene(scene))
            {
                if (scene == SCENE.StageReady)
                {
                    // For StageReady, the mission's value1 is the stage id.
                    int stageID = this.data.value1;
                    StageData stageData = Global.db.GetStageData(stageID);
                    STAGE_TYPE type = STAGE_TYPE.Normal;
                    if (stageData == null)
                    {
                        // An unknown stage falls back to the stage list with the Normal stage
                        // type.
                        LevelPlayData.StageIndex = 0;
                        scene = SCENE.StageList;
                        Global.sceneMgr.SwitchSceneWithCondition(scene, (int)type);
                    }
                    else if (!Global.me.stagePlayInfo.IsPlayable(stageID))
                    {
                        // A stage that cannot be played yet falls back to the stage list, filtered
                        // by that stage's own type.
                        LevelPlayData.StageIndex = 0;
                        scene = SCENE.StageList;
                        type = stageData.stageType;
                        Global.sceneMgr.SwitchSceneWithCondition(scene, (int)type);
                    }
                    else
                    {
                        // A playable stage is stored as the stage index before switching to
                        // StageReady with the parsed option.
                        LevelPlayData.StageIndex = stageID;
                        Global.sceneMgr.SwitchSceneWithCondition(scene, option);
                    }
                }
                else
                {
                    Global.sceneMgr.SwitchSceneWithCondition(scene, option);
                }
            }
        }
    }

    public bool IsLockQuickFunction()
    {
        return IsLockQuickFunction(guideTutoData);
    }

    public static bool IsLockQuickFunction(GuideQuestTutoData data)
    {
        //튜토리얼이 잠긴 기능에 대한 가이드는 잠겨있어야 한다.
        if(IsLockTutorial(data))
            return true;
        // The hidden-stage guide is also locked while the player's hidden stage count is 0 or
        // less.
        if (data.tutorialMainStep == (long)TUTORIAL_MAINSTEP.MY_HIDDEN_STAGE && Global.me.hiddenStage.stageCount <= 0)
            return true;
        return false;
    }

    public bool IsLockTutorial()
    {
        return IsLockTutorial(guideTutoData);
    }

    public static bool IsLockTutorial(GuideQuestTutoData data)
    {
        // Null tutorial data returns true, so callers such as IsLockQuickFunction never
        // dereference it.
        if(data == null)
        {
            //최초 안 받은 유저가 가이드 미션중 에노쉬성소지, 상월도착등을 한번에 수행하면 가이드 미션에서 튜토데이터를 null 처리하니
            //그냥 잠겨있는 처리를 시켜버림
            //잠금이 가이드큐스트 업데이트 받을때 반복호출 및 가이드큐스트 레이아웃에서 이미 호출되기 때문에
            //자체적으로 데이터 갱신순서와 상관없이 오류 안나게 처리하기 위해서 이런 조건을 작성
            return true;
        }
        return Global.Tutorial.IsLockTutorial((TUTORIAL_MAINSTEP)data.tutorialMainStep);
    }

    public void CheckGuideQuestComplete(GameObject rcvObj, MISSION_ACHIEVE_TYPE type = MISSION_ACHIEVE_TYPE.MOVE_SCENE, int checkValue2 = 0)
    {
        // Returns early with no receiver, no current quest, a finished guide or an already
        // complete quest.
        if ((rcvObj == null) || (this.curType == GUIDE_QUEST_TYPE.NONE) || isDone)
            return;

        if (IsComplete())
            return;

        // Only a mission whose achieve type matches the reported type is checked.
        if (this.data.acheieveType == (int)type)
        {
            // 씬 이동이 필요하면 씬을 확인한다.
            if ( type == MISSION_ACHIEVE_TYPE.MOVE_SCENE && !Global.sceneMgr.IsCurrentScene((SCENE)this.data.value1))
                return;

            // A value2 of 0 accepts any checkValue2; otherwise they must match exactly, e.g.
            // value2 3 with checkValue2 2 returns.
            if (this.data.value2 != 0 &&  this.data.value2 != checkValue2)
                return;

            // Completion is confirmed by sending the current quest id with the receiving object to
            // the packet layer.
            Global.packetTransfer.ConfirmMovingSceneGuideQuest(rcvObj, curQuestId);
        }
    }
}
