/*
 * Shows the missions of one category tab in a reusable scroll view and lets the player claim
 * rewards or jump to the scene where a mission can be done. Show can take a mission id as opt;
 * that id's category is stored as a pending selection. InitLayout then picks a tab and ChangeTap
 * loads, sorts and binds that category's missions. Each bound item gets two callbacks. The reward
 * callback re-sorts the list and fires a one-shot onReward. The shortcut callback switches scene
 * by achievement type, but only once gotoShortCut has been enabled 0.5 seconds after Show. A
 * renew-data event reruns ChangeTap on the current tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SceneMissionList : SceneBase<SceneMissionList>
{
    /// <summary>
    /// Keeps its value between shows, so reopening the scene returns to the last tab unless
    /// InitLayout overrides it.
    /// </summary>
    private MISSION_CATEGORY curCategory = MISSION_CATEGORY.DAY;
    public UIReuseScrollView scrollView;
    public UIToggle[] toggles;
    List<MissionData> missionList = new List<MissionData>();

    /// <summary>
    /// A pending tab chosen through Show's opt. InitLayout consumes it once and resets it to NONE.
    /// </summary>
    MISSION_CATEGORY selectCategory;
    delegate void OnReward();
    /// <summary>
    /// A one-shot action run after the next reward claim and then cleared. The tutorial sets it
    /// through OnTutorialRewardReciveEnd.
    /// </summary>
    OnReward onReward;

    /// <summary>
    /// Blocks shortcut navigation until EnableGotoShortCut runs, so taps made while the scene is
    /// still opening are ignored.
    /// </summary>
    bool gotoShortCut = false;

    void Awake()
    {
        AddScene(SCENE.MissionList);
    }

    void Start()
    {
        // Registers UpdateRenewData by name on this GameObject, so the open tab is rebuilt when
        // renew data changes.
        Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "UpdateRenewData", 9999999);
    }

    public void OnClickTabButton1() { ChangeTap(MISSION_CATEGORY.DAY); }
    public void OnClickTabButton2() { ChangeTap(MISSION_CATEGORY.WEEK); }
    public void OnClickTabButton3() { ChangeTap(MISSION_CATEGORY.SEQ); }
    public void OnClickTabButton4() { ChangeTap(MISSION_CATEGORY.EVENT); }

    public override void Show(bool isBack, object opt)
    {
        // Cleared on every Show, so shortcuts stay disabled until the delayed EnableGotoShortCut
        // below fires.
        gotoShortCut = false;
        base.Show(isBack, opt);

        if (false == isBack && opt != null)
        {
            // opt must be a boxed int mission id. Unboxing throws if opt holds any other type. An
            // id with no mission data leaves the pending selection unchanged.
            int missionId = (int)opt;
            MissionData data = Global.db.GetMissionData(missionId);
            if (data != null)
            {
                SelectCategory(data.categoryId);
            }
        }

        InitLayout();

        // Cancelling first keeps one pending timer when Show is called again within 0.5 seconds,
        // so the delay restarts from the latest Show.
        CancelInvoke("EnableGotoShortCut");
        Invoke("EnableGotoShortCut", 0.5f);
    }

    void EnableGotoShortCut()
    {
        gotoShortCut = true;
    }

    void InitLayout()
    {
        // 새로운 미션이 있는 탭을 최우선으로 보여준다.
        for (int i = 0; i < toggles.Length; ++i)
        {
            NewMark mark = toggles[i].GetComponent<NewMark>();
            if (mark && mark.IsNew())
            {
                // Toggle index i maps to category value i + 1, the same mapping ChangeTap and
                // GetTabMark use. The first tab showing a new mark wins.
                curCategory = (MISSION_CATEGORY)(i + 1);
                break;
            }
        }

        // An explicit selection from Show's opt takes priority over the new-mark tab.
        if (selectCategory != MISSION_CATEGORY.NONE)
        {
            curCategory = selectCategory;
            selectCategory = MISSION_CATEGORY.NONE;
        }

        ChangeTap(curCategory);
    }

    void SelectCategory(MISSION_CATEGORY category)
    {
        selectCategory = category;
    }

    void OnBack()
    {
        CommonUtil.ResetToggles(gameObject, -1);
        OnClickTabButton1();
    }

    void ChangeTap(MISSION_CATEGORY category)
    {
        for (int i = 0; i < toggles.Length; ++i)
        {
            // Turns on exactly the toggle whose index plus one equals the category value and turns
            // the others off. For example, category value 3 turns on toggles[2].
            toggles[i].value = (i + 1 == (int)category) ? true : false;
        }
        curCategory = category;

        // Cleared first because GetCategoryMissionList fills the list passed by ref.
        missionList.Clear();
        Global.db.GetCategoryMissionList(ref missionList, category);

        // Orders missions by the mission data's sortCom, descending. Ties are broken by the
        // player's mission sortCom, descending, with 1 used when the player has no record. Next
        // comes progress percent, descending, using integer math: 3 of 4 gives 75 and 1 of 3 gives
        // 33. The last tie-breaker is id, ascending.
        missionList.Sort((MissionData lhs, MissionData rhs) =>
        {
            if (lhs.sortCom != rhs.sortCom) return rhs.sortCom.CompareTo(lhs.sortCom); // 완료
            MyMission lhsm = Global.me.FindMission(lhs.id);
            MyMission rhsm = Global.me.FindMission(rhs.id);
            int l = lhsm == null ? 1 : lhsm.sortCom; // 수령완료
            int r = rhsm == null ? 1 : rhsm.sortCom;
            if (l != r) return r.CompareTo(l);
            int l2 = lhsm == null ? 0 : lhsm.accumulationCount * 100 / lhs.total;
            int r2 = rhsm == null ? 0 : rhsm.accumulationCount * 100 / rhs.total;
            if (l2 != r2) return r2.CompareTo(l2); // 진행도 %
            return lhs.id.CompareTo(rhs.id);
        });

        SetList();
    }

    void SetList()
    {
        // The scroll view calls this binder for each visible row index. The index check guards
        // rows bound while the list is shorter than the view expects.
        scrollView.Init(missionList.Count, (UIListItem item, int index) =>
        {
            MissionScrollItem mi = item.GetContent<MissionScrollItem>();
            if (mi != null && index < missionList.Count)
            {
                mi.SetData(missionList[index], Global.me.FindMission(missionList[index].id), () =>
                {
                    // Rebuilds and re-sorts the current tab so the claimed mission moves to its
                    // new sort position. The one-shot onReward runs after that and is then
                    // cleared.
                    ChangeTap(curCategory); // sort
                    if (onReward != null)
                    {
                        onReward();
                        onReward = null;
                    }
                    // Refreshes the new mark of the current tab's toggle. GetTabMark returns null
                    // when the tab has no toggle.
                    NewMark mark = GetTabMark(curCategory);
                    if (null != mark) mark.UpdateMark();
                }, () =>
                {
                    // Ignores shortcut taps during the first 0.5 seconds after Show.
                    if (gotoShortCut == false) return;
                    MissionData data = missionList[index];
                    switch (missionList[index].acheieveType)
                    {
                        case 1: // 현재 보스 도전 
                            {
                                // value1 is the stage type. The target chapter is the last stage
                                // chapter the player reached for that type, and nothing happens if
                                // no stage data exists for it.
                                STAGE_TYPE type = (STAGE_TYPE)data.value1;
                                int chapter = Global.me.stagePlayInfo.GetLastStageChapter(type);
                                StageData bossData = Global.db.GetStageData(chapter, type);

                                if (bossData != null)
                                {
                                    LevelPlayData.StageIndex = bossData.stageId;
                                    Global.sceneMgr.SwitchScene(SCENE.StageList);
                                }
                            }
                            break;
                        case 2: // 보스 챕터 도전
                            {
                                // value1 is the stage type and value2 is the chapter to open in
                                // the stage list.
                                STAGE_TYPE type = (STAGE_TYPE)data.value1;
                                StageData bossData = Global.db.GetStageData(data.value2, type);
                                if (bossData != null)
                                {
                                    LevelPlayData.StageIndex = bossData.stageId;
                                    Global.sceneMgr.SwitchScene(SCENE.StageList);
                                }
                            }
                            break;
                        case 3:
                        case 4:
                            {
                                Global.sceneMgr.SwitchScene(SCENE.PvPEnemyList);
                            }
                            break;
                        case 7:
                        case 32:
                            {
                                Global.sceneMgr.SwitchSceneWithOption(SCENE.StageList, STAGE_TYPE.VillainSiege, false);
                            }
                            break;
                        case 12: // 회식신청
                        case 13: // 회식참여
                            {
                                LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHero().HeroId;
                                Global.sceneMgr.SwitchScene(SCENE.ISO8);
                            }
                            break;
                        case 14: // 스테이지 도전
                            {
                                // value1 is used directly as the stage key for the stage lookup.
                                StageData stage = Global.db.GetStageData(data.value1, false);
                                if (stage != null)
                                {
                                    LevelPlayData.StageIndex = stage.stageId;
                                    Global.sceneMgr.SwitchScene(SCENE.StageList);
                                }
                            }
                            break;
                        case 24:
                        case 25:
                            {
                                Global.sceneMgr.SwitchSceneWithOption(SCENE.FriendList, SceneFriendList.Tabs.GameFriends, false);
                            }
                            break;
                        case 26: // 친구요청
                            {
                                Global.sceneMgr.SwitchScene(SCENE.FriendList);
                            }
                            break;
                    }
                });
            }
        });
    }

    NewMark GetTabMark(MISSION_CATEGORY category)
    {
        // Converts a category back to a toggle index, the reverse of InitLayout's i + 1 mapping.
        // It returns null when the index is past the last toggle.
        int i = (int)category - 1;
        if (toggles.Length <= i) return null;
        return toggles[i].GetComponent<NewMark>();
    }

    void UpdateRenewData(CustomEventObj obj)
    {
        ChangeTap(curCategory); // refresh
    }

    public void GetTargetTutorialRewardRecive(TutorialComponent evt)
    {
        // Moves the tutorial mission to the top of the list and refreshes the scroll view. The
        // tutorial can then cut out the first row and point its arrow and click target at that
        // row's reward button.
        MissionData data = missionList.Find(m => m.id == Global.constant.TutorialMission);
        missionList.Remove(data);
        missionList.Insert(0, data);

        scrollView.Refresh();

        var motionList = scrollView.mList;
        if (0 < motionList.Count)
        {
            evt.cutoutTarget = motionList[0].Target;

            GameObject rewardButton = motionList[0].GetContent<MissionScrollItem>().GetRewardButton();
            evt.arrowTarget = rewardButton.transform;
            evt.onClickTarget = rewardButton;
        }
    }

    public void OnTutorialRewardReciveEnd()
    {
        // Runs once, after the next reward claim in the reward callback, to move the tutorial to
        // its next step.
        onReward = () =>
        {
            Global.Tutorial.UI.Next(true);
        };
    }
}
