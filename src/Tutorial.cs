/*
 * Tracks tutorial progress as bit flags held in two long values on Global.me. PlayStep is the step
 * being played, and ClearStep (TutorialMainStep) is the OR of every finished step. GetTutorialStep
 * picks the first unfinished step whose game conditions hold for a scene and maps it to a
 * TutorialUI sub-step number. Show calls Begin to set PlayStep, then drives the lazily created UI.
 * End ORs PlayStep into the cleared mask, then either finishes locally or sends the new mask
 * through packetTransfer.FinishTutorial. OnFinishTutorialOk then advances the UI or clears
 * PlayStep, and fires a one-shot callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Tutorial : MonoBehaviour
{
    public static bool isHeroInfoDesc = false;

    /// <summary>
    /// The current step is stored on Global.me, so every reader and writer shares one value; Begin
    /// and EndPlayStep are the writers here.
    /// </summary>
    public long PlayStep
    {
        get
        {
            return Global.me.TutorialPlayStep;
        }

        set
        {
            Global.me.TutorialPlayStep = value;
        }
    }

    /// <summary>
    /// Mask of finished steps, read-only here. End compares against it, and OnErrorFinish writes it
    /// directly on Global.me.
    /// </summary>
    public long ClearStep
    {
        get
        {
            return Global.me.TutorialMainStep;
        }
    }

    /// <summary>
    /// Zero-based index of the highest set bit of PlayStep. At loop counter i the probe is bit i-1,
    /// scanned from bit 63 down to bit 1. For example, PlayStep 0x20 matches at i = 6 and returns
    /// 5. Bit 0 is never probed, so PlayStep 1 and 0 both give 0. A negative PlayStep has bit 63
    /// set after the ulong cast and gives 63.
    /// </summary>
    public int PlayStepBitShift
    {
        get
        {
            ulong baseValue = 1UL << 63;
            ulong playStepValue = (ulong)PlayStep;

            for (int i = 64; i > 1; i--)
            {
                if ((baseValue & playStepValue) > 0)
                    return i - 1;

                baseValue >>= 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Text of the low 60 bits of ClearStep, least significant first and comma separated. ClearStep
    /// 5 gives "1,0,1,0,0,..." with 60 digits. Bits 60 to 63 never appear.
    /// </summary>
    public string ClearStepString
    {
        get
        {
            ulong baseValue = 1;
            ulong playStepValue = (ulong)ClearStep;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < 60; i++)
            {
                if (i > 0)
                    sb.Append(",");

                if ((baseValue & playStepValue) > 0)
                    sb.Append(1);
                else
                    sb.Append(0);

                baseValue <<= 1;
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Created on first access: loads the prefab from the asset bundle, instantiates it under
    /// Global.Scene, caches its TutorialUI in the ui field and deactivates it until shown.
    /// IsVisible, OnFinishTutorialOk and OnErrorFinish test the ui field instead, so they never
    /// create it.
    /// </summary>
    public TutorialUI UI
    {
        get
        {
            if (ui == null)
            {
                UnityEngine.GameObject tutoPrefabs = AssetBundleLoader.Load<GameObject>("ui/TutorialUI.prefab");

                UnityEngine.GameObject tutoGameObject = Instantiate(tutoPrefabs, Vector3.zero, Quaternion.identity) as GameObject;
                tutoGameObject.transform.parent = Global.Scene.transform;

                ui = tutoGameObject.GetComponent<TutorialUI>();
                ui.gameObject.SetActive(false);
            }

            return ui;
        }
    }

    TutorialComponentManager comMgr_;
    /// <summary>
    /// Added to this GameObject on first access and cached; Show passes its GameObject to the UI.
    /// </summary>
    public TutorialComponentManager comMgr
    {
        get
        {
            if (comMgr_ == null)
            {
                comMgr_ = gameObject.AddComponent<TutorialComponentManager>();
            }

            return comMgr_;
        }
    }

    TutorialEventManager eventMgr_;
    /// <summary>
    /// Added to this GameObject on first access and cached, like comMgr.
    /// </summary>
    public TutorialEventManager eventMgr
    {
        get
        {
            if (eventMgr_ == null)
            {
                eventMgr_ = gameObject.AddComponent<TutorialEventManager>();
            }

            return eventMgr_;
        }
    }

    /// <summary>
    /// Fixed to true; isOpenAwakening mirrors it.
    /// </summary>
    public bool isOpenEvolution
    {
        get
        {
            return true;
        }
    }

    public bool isOpenAwakening
    {
        get
        {
            return isOpenEvolution;
        }
    }

    /// <summary>
    /// Uses exact equality with PlayStep, not a bit test, so it is true only while one of the four
    /// shield steps is the playing step.
    /// </summary>
    public bool IsCurrentShieldLab
    {
        get
        {
            if (IsCurrent(TUTORIAL_MAINSTEP.SHIELD_ANTIMATTERGENERATOR_MAKE))
            {
                return true;
            }
            if (IsCurrent(TUTORIAL_MAINSTEP.SHIELD_ANTIMATTERGENERATOR_COLLECT))
            {
                return true;
            }
            if (IsCurrent(TUTORIAL_MAINSTEP.SHIELD_DIMENSIONSHIFTING_MAKE))
            {
                return true;
            }
            if (IsCurrent(TUTORIAL_MAINSTEP.SHIELD_DIMENSIONSHIFTING_USE))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Prepares the TutorialStage battle. It reloads the DB, switches to deck 2 and adds three
    /// fixed heroes built by HeroData.ComputeHeroId at indices 0 to 2. It then loads sceneLevel
    /// with that stage index.
    /// </summary>
    public void LoadStage()
    {
        Global.db.LoadDB();

        Global.me.currentDeckNo = 2;
        Global.me.AddTutorialHero(0, HeroData.ComputeHeroId(8, 6, 0, TIER.ONE), 50, 0);
        Global.me.AddTutorialHero(1, HeroData.ComputeHeroId(38, 6, 0, TIER.ONE), 50, 0);
        Global.me.AddTutorialHero(2, HeroData.ComputeHeroId(37, 6, 0, TIER.ONE), 50, 0);

        StageData data = Global.db.GetStageData(Global.constant.TutorialStage);
        // This overwrites stageType on the StageData object that GetStageData returns.
        data.stageType = STAGE_TYPE.Tutorial;
        LevelPlayData.StageIndex = data.stageId;

        SceneLoading.LoadLevel("sceneLevel", SCENE.None);
    }

    /// <summary>
    /// Undoes LoadStage's deck: clears whichever deck is current (2 after LoadStage) and selects
    /// deck 1. Does nothing when Global.me is null.
    /// </summary>
    public void ClearDeck()
    {
        if (Global.me != null)
        {
            Global.me.ClearDeck(Global.me.currentDeckNo);
            Global.me.currentDeckNo = 1;
        }
    }

    /// <summary>
    /// With ConfigUI.autoTest every step reports cleared, so GetTutorialStep and the Check methods
    /// that test IsClear offer no tutorial.
    /// </summary>
    public bool IsClear(TUTORIAL_MAINSTEP mainStep)
    {
        if (ConfigUI.autoTest)
        {
            return true;
        }

        return Global.me.IsClearTutorial(mainStep);
    }
    /// <summary>
    /// Playing means PlayStep differs from NONE; while this holds, GetTutorialStep offers no new
    /// step.
    /// </summary>
    public bool IsPlaying()
    {
        return !IsCurrent(TUTORIAL_MAINSTEP.NONE);
    }

    public bool IsCurrent(TUTORIAL_MAINSTEP mainStep)
    {
        return PlayStep == (long)mainStep;
    }

    bool IsChapterOpen(int chapter, STAGE_TYPE type = STAGE_TYPE.Normal)
    {
        return Global.me.stagePlayInfo.IsChapterOpened(chapter, type);
    }

    bool IsStageClear(int stageId)
    {
        return Global.me.stagePlayInfo.IsStageClear(stageId);
    }

    #region 게임 시작과 함께 볼수 있는 튜토리얼인가?

    /// <summary>
    /// Steps that IsAble accepts when called with checkForceLobby. MAKE_NICK_NAME is listed here
    /// but not in IsForceTutorial. IsForceTutorial's battle-area, STAGE_NORMAL_CLEAR and
    /// hidden-stage activation steps are not listed here.
    /// </summary>
    public bool CheckForceLobby(TUTORIAL_MAINSTEP step)
    {
        switch (step)
        {
            case TUTORIAL_MAINSTEP.HERO_REPLACE:
            case TUTORIAL_MAINSTEP.MAKE_NICK_NAME:
            case TUTORIAL_MAINSTEP.CLEAR_STAGE_2:
            case TUTORIAL_MAINSTEP.TEAM_SETTING:
            case TUTORIAL_MAINSTEP.START_HIDDEN_STAGE:
            case TUTORIAL_MAINSTEP.START_STAGE_NORMAL:
                {
                    return true;
                }

            default:
                break;
        }

        return false;
    }
    #endregion

    public bool IsCurrentForceTutorial()
    {
        // PlayStep is cast straight to the enum, so only a value equal to one listed step returns
        // true.
        return IsForceTutorial((TUTORIAL_MAINSTEP)PlayStep);
    }

    public bool IsForceTutorial(TUTORIAL_MAINSTEP step)
    {
        switch (step)
        {
            case TUTORIAL_MAINSTEP.BATTLE_AREA_2:
            case TUTORIAL_MAINSTEP.BATTLE_AREA_3:
            case TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR:
            case TUTORIAL_MAINSTEP.HERO_REPLACE:
            case TUTORIAL_MAINSTEP.CLEAR_STAGE_2:
            case TUTORIAL_MAINSTEP.TEAM_SETTING:
            case TUTORIAL_MAINSTEP.ACTIVATE_HIDDEN_STAGE:
            case TUTORIAL_MAINSTEP.START_HIDDEN_STAGE:
            case TUTORIAL_MAINSTEP.START_STAGE_NORMAL:
                {
                    return true;
                }
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Returns the UI sub-step and main step of the first tutorial due in the scene, or 0 with
    /// NONE. While a tutorial is playing, the scene is forced to None, which no case handles, so
    /// nothing new starts. The Lobby sub-step numbers equal those in GetTutorialInternaltStep and
    /// must stay matched with them.
    /// </summary>
    public int GetTutorialStep(SCENE scene, out TUTORIAL_MAINSTEP step)
    {
        if (IsPlaying())
        {
            scene = SCENE.None;
        }

        switch (scene)
        {
            // Checks run in priority order, and the first hit returns. An uncleared MAKE_NICK_NAME
            // returns 801 at the latest. So the stage and hidden-stage checks below run only after
            // the nickname step is cleared, and the Lobby HERO_REPLACE branch only before it.
            case SCENE.Lobby:
                {
                    //클리어 2
                    if (!IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_2))
                    {
                        step = TUTORIAL_MAINSTEP.CLEAR_STAGE_2;
                        return 901;
                    }
                    else if (!IsClear(TUTORIAL_MAINSTEP.TEAM_SETTING) && Global.heroList.GetTutorialOwnAble() != 0)
                    {
                        // 덱변경 튜토리얼
                        step = TUTORIAL_MAINSTEP.TEAM_SETTING;
                        // Reached only after CLEAR_STAGE_2 is cleared, and only while
                        // GetTutorialOwnAble is non-zero; with zero, control falls to the later
                        // checks.
                        return 1001;
                    }
                    else if (!IsClear(TUTORIAL_MAINSTEP.HERO_REPLACE) && !IsClear(TUTORIAL_MAINSTEP.MAKE_NICK_NAME) && Global.me.HasHeroByGroupId(Global.constant.TutorialOwnGroupId) && !Global.me.IsCurrentDeckHero(Global.constant.TutorialOwnHeroId))
                    {
                        //스카렛위 치 조정
                        step = TUTORIAL_MAINSTEP.HERO_REPLACE;
                        // Needs HERO_REPLACE and MAKE_NICK_NAME both uncleared, the tutorial group
                        // hero owned and the tutorial hero outside the current deck. Once the
                        // nickname step is cleared, this step is offered only from HeroManage, as
                        // sub-step 1007 instead of 1006.
                        return 1006;
                    }
                    else if (!IsClear(TUTORIAL_MAINSTEP.MAKE_NICK_NAME))
                    {
                        step = TUTORIAL_MAINSTEP.MAKE_NICK_NAME;
                        return 801;
                    }

                    // Stage-start guide: the story stage is playable but never played,
                    // START_STAGE_NORMAL is uncleared and Energy covers requireEnergyCount. A
                    // missing StageData skips it.
                    if (!Global.me.stagePlayInfo.IsPlayedStage(Global.constant.TutorialStoryStage) && Global.me.stagePlayInfo.IsPlayable(Global.constant.TutorialStoryStage))
                    {
                        StageData stageData = Global.db.GetStageData(Global.constant.TutorialStoryStage);
                        if (stageData != null && !IsClear(TUTORIAL_MAINSTEP.START_STAGE_NORMAL) && Global.me.Energy >= stageData.requireEnergyCount)
                        {
                            step = TUTORIAL_MAINSTEP.START_STAGE_NORMAL;
                            return 2004;
                        }
                    }

                    // Same playable and energy test, but for a story stage not yet cleared. A
                    // played but uncleared stage reaches this even after START_STAGE_NORMAL is
                    // done.
                    if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage) && Global.me.stagePlayInfo.IsPlayable(Global.constant.TutorialStoryStage))
                    {
                        StageData stageData = Global.db.GetStageData(Global.constant.TutorialStoryStage);
                        if (stageData != null && !IsClear(TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR) && Global.me.Energy >= stageData.requireEnergyCount)
                        {
                            step = TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR;
                            return 5900;
                        }
                    }

                    // Follows ACTIVATE_HIDDEN_STAGE. Once that is cleared, START_HIDDEN_STAGE is
                    // offered until it is cleared or the tutorial hidden stage has been played.
                    if (IsClear(TUTORIAL_MAINSTEP.ACTIVATE_HIDDEN_STAGE) && !IsClear(TUTORIAL_MAINSTEP.START_HIDDEN_STAGE) && !Global.me.stagePlayInfo.IsPlayedStage(Global.constant.TutorialOpenHiddenStage))
                    {
                        step = TUTORIAL_MAINSTEP.START_HIDDEN_STAGE;
                        return 1302;
                    }
                }
                break;

            case SCENE.HeroManage:
                {
                    if (!IsClear(TUTORIAL_MAINSTEP.HERO_REPLACE) && Global.me.HasHeroByGroupId(Global.constant.TutorialOwnGroupId) && !Global.me.IsCurrentDeckHero(Global.constant.TutorialOwnHeroId))
                    {
                        //스카렛위 치 조정
                        step = TUTORIAL_MAINSTEP.HERO_REPLACE;
                        return 1007;
                    }
                }
                break;

            // No tutorial is offered from StageReady; it falls through to the NONE result.
            case SCENE.StageReady:
                {
                }
                break;
        }

        step = TUTORIAL_MAINSTEP.NONE;
        return 0;
    }

    /// <summary>
    /// True when GetTutorialStep finds a step; with checkForceLobby, the found step must also be
    /// one of CheckForceLobby's steps.
    /// </summary>
    public bool IsAble(SCENE scene, bool checkForceLobby = false)
    {
        TUTORIAL_MAINSTEP tutorialStep;
        int step = GetTutorialStep(scene, out tutorialStep);

        if (step != 0 && checkForceLobby)
        {
            return CheckForceLobby(tutorialStep);
        }

        return step != 0;
    }

    /// <summary>
    /// Returns whether a tutorial was started for the scene.
    /// </summary>
    public bool Show(SCENE scene, TutorialUI.OnFinishDelegate onCloseDelegate = null)
    {
        TUTORIAL_MAINSTEP step;
        int subStep = GetTutorialStep(scene, out step);

        if (subStep != 0)
        {
            Show(subStep, step, onCloseDelegate);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Single pending step, where 0 means nothing is reserved. A second ReserveTutorial before
    /// ShowReserveTutorial replaces the first.
    /// </summary>
    long reserveStep;
    public void ReserveTutorial(TUTORIAL_MAINSTEP step)
    {
        reserveStep = (long)step;
    }

    /// <summary>
    /// Shows the reserved step at the first sub-step from GetTutorialInternaltStep, then clears the
    /// reservation so it runs once. The FRIEND step also sets Global.me.IsPlayFriendTutorial first.
    /// </summary>
    public bool ShowReserveTutorial()
    {
        if (reserveStep != 0)
        {
            if (reserveStep == (long)TUTORIAL_MAINSTEP.FRIEND)
            {
                Global.me.IsPlayFriendTutorial = true;
            }

            Show(Global.Tutorial.GetTutorialInternaltStep((TUTORIAL_MAINSTEP)reserveStep)
                , (TUTORIAL_MAINSTEP)reserveStep
                , null);

            reserveStep = 0;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Begin must run before currentMainStep is copied, so the UI records the new PlayStep.
    /// OnFinishTutorialOk later compares the two to choose between UI.Next and ending the play
    /// step.
    /// </summary>
    public void Show(int step, TUTORIAL_MAINSTEP mainStep, TutorialUI.OnFinishDelegate onCloseDelegate = null)
    {
        Begin(mainStep);

        UI.currentMainStep = PlayStep;
        UI.Show(step, comMgr.gameObject, onCloseDelegate);
    }

    /// <summary>
    /// Sets the playing step and logs the start. IsPlaying is not checked, so any step in progress
    /// is replaced.
    /// </summary>
    public void Begin(TUTORIAL_MAINSTEP mainStep)
    {
        PlayStep = (long)mainStep;
        Global.nmlog.TutorialBegin();
    }

    /// <summary>
    /// Makes mainStep the playing step (logging a begin), so End records that step rather than
    /// whatever was playing.
    /// </summary>
    public void End(TUTORIAL_MAINSTEP mainStep, OnReciveFinishTutorial onReciveFinishTutorial = null)
    {
        Begin(mainStep);
        End(onReciveFinishTutorial);
    }

    /// <summary>
    /// One-shot callback for the pending End. A new End call replaces it, and OnFinishTutorialOk
    /// clears it after calling it.
    /// </summary>
    OnReciveFinishTutorial onReciveFinishTutorial = null;
    public delegate void OnReciveFinishTutorial();

    /// <summary>
    /// ORs the playing step into the cleared mask. For example, cleared 0b0101 with PlayStep 0b0010
    /// gives 0b0111, which differs, so the new mask is sent. PlayStep 0b0100 leaves 0b0101
    /// unchanged, so the finish runs at once with an empty text. The mask on Global.me is not
    /// changed here.
    /// </summary>
    public void End(OnReciveFinishTutorial onReciveFinishTutorial = null)
    {
        this.onReciveFinishTutorial = onReciveFinishTutorial;

        // 지금 처리한 튜토리얼을 PlayStep에 표시
        long newStep = Global.me.TutorialMainStep | PlayStep;

        // 이미 기록된 튜토리얼이면, 스킵..
        if (newStep == Global.me.TutorialMainStep)
        {
            OnFinishTutorialOk(string.Empty);
        }
        else
        {
            Global.packetTransfer.FinishTutorial(gameObject, newStep);
        }
    }

    /// <summary>
    /// 예외적으로 튜토리얼 플레이중인 상태에서 외부 요인에 의해 튜토리얼을 강제로 끊어줌..
    /// </summary>
    public void EndPlayStep()
    {
        // Clears the playing step without recording it as cleared; OnErrorFinish records it first,
        // OnFinishTutorialOk does not.
        PlayStep = 0;
    }

    /// <summary>
    /// Finish handler that End calls directly when nothing new was cleared; the text argument is
    /// unused. The nickname test comes first because the branch below can reset PlayStep.
    /// </summary>
    public void OnFinishTutorialOk(string text)
    {
        if (IsCurrent(TUTORIAL_MAINSTEP.MAKE_NICK_NAME))
        {
            Global.chatClient.TryConnect();
        }

        // The ui field is tested first, so this never instantiates the prefab. If the UI holds
        // another main step, or does not exist, the play step just ends.
        if (ui != null && UI.currentMainStep == PlayStep)
        {
            UI.Next();
        }
        else
        {
            EndPlayStep();
        }

        // Invoked and then nulled, so each End's callback runs at most once.
        if (onReciveFinishTutorial != null)
        {
            onReciveFinishTutorial();
            onReciveFinishTutorial = null;
        }
    }

    #region 가상 함수

    /// <summary>
    /// Compares the level's stage index, which LoadStage sets, with the tutorial stage id.
    /// </summary>
    public bool IsStage1()
    {
        return LevelPlayData.StageIndex == Global.constant.TutorialStage;
    }

    public bool IsStoryStage1()
    {
        return LevelPlayData.StageIndex == Global.constant.TutorialStoryStage;
    }

    #endregion

    #region 외부 시스템에서 호출 (팝업 같은 곳..)

    /// <summary>
    /// Reads the ui field, so checking never creates the UI; false until it exists.
    /// </summary>
    public bool IsVisible()
    {
        if (null == ui)
        {
            return false;
        }

        return ui.gameObject.activeSelf;
    }

    /// <summary>
    /// Records the playing step as cleared locally on Global.me, with no server call. It then stops
    /// playing and notifies an existing UI.
    /// </summary>
    public void OnErrorFinish()
    {
        Global.me.TutorialMainStep = Global.me.TutorialMainStep | PlayStep;
        EndPlayStep();

        if (ui != null)
        {
            UI.OnErrorFinish();
        }
    }
    #endregion

    #region 테스트 UI
    /// <summary>
    /// Backing field for UI. It is public, so Unity serializes it, and it stays null until first UI
    /// access.
    /// </summary>
    public TutorialUI ui;

    /// <summary>
    /// Shows a sub-step directly and skips Begin, so PlayStep and currentMainStep stay unchanged.
    /// </summary>
    public void TestShow(int step)
    {
        UI.Show(step, Global.Tutorial.comMgr.gameObject, null);
    }
    #endregion

    #region 스킵버튼 조건
    /// <summary>
    /// True only while playing and when the UI's current step data has the SEND_FINISH_SKIP_BUTTON
    /// action. Missing or other step data gives false.
    /// </summary>
    public bool CheckTutorialSendSkip()
    {
        if (IsPlaying() == false)
        {
            return false;
        }

        TutorialData data = Global.Tutorial.UI.currentStepData;

        if (data != null && data.action == TUTURIAL_ACTION.SEND_FINISH_SKIP_BUTTON)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region 외부 튜토리얼 조건 체크

    /// <summary>
    /// Due when SPECIAL_MISSION is uncleared and no special mission stage has been played. With
    /// checkTutoStage, TutorialSpecialMissionStageId must also be cleared.
    /// </summary>
    public bool CheckSpecialMissionTutorial(bool checkTutoStage = false)
    {
        if(checkTutoStage == true)
        {
            if(Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialSpecialMissionStageId) == false)
            {
                return false;
            }
        }

        if(Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.SPECIAL_MISSION) == true)
        {
            return false;
        }

        if(Global.me.stagePlayInfo.isPlayedStageType(STAGE_TYPE.SpecialMission) == true)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Due once the weekly unlock stage is cleared and WEEK_STAGE is not.
    /// </summary>
    public bool CheckWeekStageTutorial()
    {
        if (Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockWeeklyStageId) && Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.WEEK_STAGE) == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Due once the villain siege unlock stage is cleared and CHAOTIC is not.
    /// </summary>
    public bool CheckVillaninSiegeStageTutorial()
    {
        if (Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockVillainSiegeStageId) && Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CHAOTIC) == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Due only when ALLIANCE is uncleared, the player has no alliance, no join request id above 0
    /// and no remaining penalty time.
    /// </summary>
    public bool CheckAllianceTutorial()
    {
        if( Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.ALLIANCE) == false )
        {
            if ((Global.me.myAlliance.Has == false) && (Global.me.myAlliance.allianceIdToJoin <= 0) && Global.me.myAlliance.RemainPenaltyTime <= 0)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region 튜토 더미 데이터 생성

    /// <summary>
    /// Built on the first call and reused, so the mail's timer keeps the time of that call.
    /// </summary>
    List<MailData> tutorialMailList = null;

    /// <summary>
    /// Dummy list holding one mail: TUTORIAL_REWARD send type, NORMAL category, and one
    /// TutorialRewardMailItemID item. Its timer runs from WWWUtil.recentNow to recentNow + 99999.
    /// </summary>
    public List<MailData> GetRewardMailTutoData()
    {
        if (tutorialMailList == null)
        {
            tutorialMailList = new List<MailData>();

            MailData data = new MailData();

            data.timer.Setup(WWWUtil.recentNow, WWWUtil.recentNow + 99999, true);
            data.sendType = MAIL_SEND_TYPE.TUTORIAL_REWARD;
            data.category = MAIL_CATEGORY.NORMAL;

            data.AddAttachedReward(REWARD_TYPE.ITEM, Global.constant.TutorialRewardMailItemID, 1);

            tutorialMailList.Add(data);
        }

        return tutorialMailList;
    }

    MyHiddenStageData hiddenStageData = null;

    /// <summary>
    /// Cached after the first non-null result; a null from GetTutorialData is requested again on
    /// the next call.
    /// </summary>
    public MyHiddenStageData GetHiddenStageTutoData()
    {
        if (hiddenStageData == null)
        {
            hiddenStageData = Global.me.hiddenStage.GetTutorialData(MyHiddenStageData.State.Found);
        }

        return hiddenStageData;
    }

    #endregion

    #region 유니크 스테이지 오픈안내

    /// <summary>
    /// Only the weekly and villain siege unlock stages have a message, and weekly wins if both ids
    /// match. The popup is registered with the executor for STAGE_CLEAR time rather than shown now,
    /// and eventReceiver gets NextExcute from it. Returns whether one was registered.
    /// </summary>
    public bool ShowUnlockTutorial(int stageId, GameObject eventReceiver)
    {
        string msg = string.Empty;

        if (Global.constant.UnlockWeeklyStageId == stageId)
        {
            msg = string.Format("{0}\n\n{1}", Localization.Get("TUTO_0011"), Localization.Get("TUTO_0012"));
        }
        else if (Global.constant.UnlockVillainSiegeStageId == stageId)
        {
            msg = string.Format("{0}\n\n{1}", Localization.Get("TUTO_33"), Localization.Get("TUTO_34"));
        }

        if (!string.IsNullOrEmpty(msg))
        {
            Global.executor.Register(() =>
            {
                Global.popup.ShowOk(string.Empty, msg, eventReceiver, "NextExcute");
            }, EXECUTOR_TIME.STAGE_CLEAR, 0);

            return true;
        }

        return false;
    }

    #endregion

    #region 튜토 스텝로직

    /// <summary>
    /// First UI sub-step for each main step; unlisted steps give 0. GetTutorialStep's Lobby results
    /// (801, 901, 1001, 1006, 1302, 2004, 5900) use these same numbers.
    /// </summary>
    public int GetTutorialInternaltStep(TUTORIAL_MAINSTEP step)
    {
        switch (step)
        {
            case TUTORIAL_MAINSTEP.MAKE_NICK_NAME:
                {
                    return 801;
                }
                
            case TUTORIAL_MAINSTEP.CLEAR_STAGE_2:
                {
                    return 901;
                }
            case TUTORIAL_MAINSTEP.TEAM_SETTING:
                {
                    return 1001;
                }

            case TUTORIAL_MAINSTEP.HERO_REPLACE:
                {
                    return 1006;
                }

            case TUTORIAL_MAINSTEP.START_HIDDEN_STAGE:
                {
                    return 1302;
                }

            case TUTORIAL_MAINSTEP.GUIDE_EVOLVE_HERO:
                return 200;

            case TUTORIAL_MAINSTEP.GUIDE_ENHANCE_SKILL:
                return 100;

            case TUTORIAL_MAINSTEP.HEROEXP_POTION:
                {
                    return 4105;
                }

            case TUTORIAL_MAINSTEP.ENCHANT_ITEM:
                return 500;

            case TUTORIAL_MAINSTEP.ISO8:
                return 1600;

            case TUTORIAL_MAINSTEP.RANDOM_ITEM:
                return 1201;

            case TUTORIAL_MAINSTEP.GUIDE_QUEST:
                {
                    return 3900;
                }
            case TUTORIAL_MAINSTEP.REWARD_MAIL:
                {
                    return 4000;
                }

            case TUTORIAL_MAINSTEP.MISSION:
                {
                    return 4200;
                }
            case TUTORIAL_MAINSTEP.WEEK_STAGE:
                {
                    return 1403;
                }
            case TUTORIAL_MAINSTEP.HERO_SELECT_MAIL:
                {
                    return 1250;
                }

            case TUTORIAL_MAINSTEP.START_STAGE_NORMAL:
                {
                    return 2004;
                }
            case TUTORIAL_MAINSTEP.CHAOTIC:
                {
                    return 2700;
                }
            case TUTORIAL_MAINSTEP.TEAMBUFF:
                {
                    return 4410;
                }
            case TUTORIAL_MAINSTEP.HERORANK:
                {
                    return 4500;
                }
            case TUTORIAL_MAINSTEP.HIDDEN_STAGE:
                {
                    return 4600;
                }

            case TUTORIAL_MAINSTEP.ALLIANCEBATTLE:
                {
                    return 4700;
                }
            case TUTORIAL_MAINSTEP.HEROGROWGUIDE:
                {
                    return 4800;
                }
            case TUTORIAL_MAINSTEP.FRIENDLIST:
                {
                    return 4900;
                }
            case TUTORIAL_MAINSTEP.HEROBOOK:
                {
                    return 5000;
                }
            case TUTORIAL_MAINSTEP.CLEARTICKET:
                {
                    return 5100;
                }
            case TUTORIAL_MAINSTEP.UNIFORMROOM:
                {
                    return 5200;
                }

            case TUTORIAL_MAINSTEP.CHAOTIC_MULTI:
                {
                    return 5300;
                }
            case TUTORIAL_MAINSTEP.NORMAL_STAGE:
                {
                    return 5400;
                }

            case TUTORIAL_MAINSTEP.FRIEND:
                return 5500;
            case TUTORIAL_MAINSTEP.LEVELUP:
                return 5700;

            case TUTORIAL_MAINSTEP.PVP:
                return 5600;

            case TUTORIAL_MAINSTEP.GUIDE_FINISH:
                return 5800;

            case TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR:
                return 5900;

            case TUTORIAL_MAINSTEP.ALLIANCE:
                return 2800;

            case TUTORIAL_MAINSTEP.NEW_HERO:
                return 1950;

            case TUTORIAL_MAINSTEP.SPECIAL_MISSION:
                return 2598;

            case TUTORIAL_MAINSTEP.HERO_AWAKEN:
                return 2510;

            case TUTORIAL_MAINSTEP.HERO_EXCHANGE:
                return 4300;
        }

        return 0;
    }


    #endregion
    /// <summary>
    /// True means the step cannot run yet. That covers the alliance battle without an alliance, and
    /// the alliance guide while already in one. PvP, weekly and villain siege are locked until
    /// their unlock stages are cleared, and CHAOTIC_MULTI while ServerInfo.PveActive is false.
    /// Every other step is unlocked.
    /// </summary>
    public bool IsLockTutorial(TUTORIAL_MAINSTEP step)
    {
        switch (step)
        {
            case TUTORIAL_MAINSTEP.ALLIANCEBATTLE:
                {
                    return !Global.me.myAlliance.Has;
                }
            case TUTORIAL_MAINSTEP.ALLIANCE:
                {
                    return Global.me.myAlliance.Has;
                }
            case TUTORIAL_MAINSTEP.PVP:
                {
                    return !Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockPVPStageId);
                }
            case TUTORIAL_MAINSTEP.CHAOTIC_MULTI:
                {
                    return !ServerInfo.PveActive;
                }
            case TUTORIAL_MAINSTEP.WEEK_STAGE:
                {
                    return !Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockWeeklyStageId);
                }
            case TUTORIAL_MAINSTEP.CHAOTIC:
                {
                    return !Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockVillainSiegeStageId);
                }
        }
        return false;
    }

    /// <summary>
    /// Applies only to the tutorial story stage while Global.me.isConnected, and only until that
    /// stage or STAGE_NORMAL_CLEAR is cleared.
    /// </summary>
    public bool CheckNormalStageTutorial(int stageId)
    {
        if (stageId == Global.constant.TutorialStoryStage && Global.me.isConnected == true)
        {
            if (Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage) || Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR) == true)
            {
                return false;
            }

            return true;
        }

        return false;
    }
}
