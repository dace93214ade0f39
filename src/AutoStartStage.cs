/*
 * Keeps the state of repeated automatic stage runs and gates each run. That state is the on/off
 * flag, the run count, the hero-map alert skip stage and the list of taken friend ids.
 * CheckCondition runs the start checks in order and stops at the first failure, showing a popup
 * only when showPopup is true. SetClearTicketLeft syncs the local clear-ticket count after a run
 * and reports how many were spent. Reset clears the run state unless lockReset is set, and
 * OnExitGame goes through the same path.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoStartStage {
    private bool bOn;
    private int alertSkipStageId_heromap;

    public List<long> takenUserIds = new List<long>();
    public bool lockReset;
    public int RunCount;

    public int AlertSkipStageId_heromap {
        get {
            return alertSkipStageId_heromap;
        }
        set {
            alertSkipStageId_heromap = value;
        }
    }

    public bool On {
        get {
            return bOn;
        }
        set {
            bOn = value;
        }
    }


    public void Toggle_OnOff() {
        On = !On;
    }

    //반복 전투 가능한 스테이지.
    public bool CheckStageType(StageData stageData) {
        if (stageData == null) return false;

        if (!stageData.enableAutoStage)
            return false;

        return true;
    }
        
    /// <summary>
    /// Returns true while the recorded clear rank is below the constant ClearTicketStageRank, the
    /// same rank test that CheckCondition applies.
    /// </summary>
    public bool IsAutoBtnGray_BySceneReady(int stageId) {

        int clearRank = Global.me.stagePlayInfo.GetStageRank(LevelPlayData.StageIndex);

        if (clearRank < Global.constant.ClearTicketStageRank) {
            return true;
        }

        return false;

    }
       

    // showPopup -> 강제실행에선 팝업 출력 X
    public bool CheckCondition(int stageId, bool showPopup = true, GameObject eventListener = null, string onRestricted = "") {		

        // The lobby flag is passed to the shared start-condition check, and it also picks which
        // energy popup appears further down.
        bool bInLobby = CommonUtil.IsInLobby();		//강제실행 체크 val
		
        // The general start checks run first and may show their own alerts. The auto-run checks
        // follow: stage exists, stage allows auto runs, rank, energy and clear tickets.
        if (false == Global.me.stagePlayInfo.AlarmStartStageCondition(stageId, eventListener, onRestricted, bInLobby, showPopup))
                return false;

        StageData stageData = Global.db.GetStageData(stageId);
        if (stageData == null)
            return false;

        
        if (!CheckStageType(stageData))
            return false;

        int clearRank = Global.me.stagePlayInfo.GetStageRank(LevelPlayData.StageIndex);
        if (clearRank < Global.constant.ClearTicketStageRank) {
            if (showPopup) {
                Global.popup.ShowOk(Localization.Get("MSG_RELAY_STAGE_1"));
            }
            return false;
        }


        // Energy is only compared here and nothing is deducted. In the lobby the popup offers an
        // OK/Cancel that calls MoveToEnergyShop on Global.Root, while elsewhere it is a plain OK.
        if (Global.me.Energy < stageData.requireEnergyCount) {
            if (showPopup) {
                if (bInLobby) {
                    Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_ENERGY"), Global.Root, "MoveToEnergyShop", string.Empty);
                }
                else {
                    Global.popup.ShowOk(Localization.Get("LB_ERR_W0200040"));
                }
            }
            return false;
        }
        
        // The ticket check is skipped entirely when the configured consumption is 0 or less. For
        // example, with a consumption of 2 and 1 ticket held, the method returns false.
        if (Global.constant.AutoRunClearTicketConsumtion > 0) {

            int clearTicketCount = Global.me.inventory.GetItemCount(ITEM_TYPE.ConsumableClearTicket);
            if (clearTicketCount < Global.constant.AutoRunClearTicketConsumtion) {
                if (showPopup) {

                    Global.popup.ShowOk(Localization.Get("VIP_SYS_3"));
                }
                return false;
            }
        }

        return true;
    }
    
    // 영웅 육성 - 영웅의 서(보상) 다 채우라는 팝업.
    public bool IsShowAlertMaxHeroMapOfDay(int stageId) {

        // The alert is suppressed by the config option, or for the one stage stored in
        // AlertSkipStageId_heromap. It only applies to stages with the daily hero-map limit, and
        // fires once the remaining count reaches 0 or below.
        if (ConfigUI.IsSkipAutoPlayHeroMap) {
            return false;
        }

        if (stageId == AlertSkipStageId_heromap)
            return false;

        StageData stageData = Global.db.GetStageData(stageId);
		
        if (stageData == null)
            return false;

        if (stageData.isDailyRewardHeroMapLimit) {
            int heroMapAcheive = Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(stageData.stageId);
            if (heroMapAcheive <= 0) {
                return true;
            }
        }

        return false;
    }

    public bool IsShowAlertMaxSpecialMission(int stageId) {
        return SpecialMission.IsAttainmenMax(stageId);
    }


    public long GetNextTakenFriendId() {

        // Returns 0 when no friend was taken. Without a summoned friend it returns the taken user
        // id directly. With one, it scans takenUserIds in order and returns the first user whose
        // data exists and is marked taken, or 0 if none is.
        if (LevelPlayData.TakenUserId == 0) {
            return 0;
        }
        else {
            if (false == LevelPlayData.summonFriend) {
                return LevelPlayData.TakenUserId;
            }
            else {					// 소환 친구가 장착된 경우임.
                if (null != takenUserIds && takenUserIds.Count > 0) {
                    for (int i = 0; i < takenUserIds.Count; ++i) {
                        UserData userData = Global.userMgr.FindUserData(takenUserIds[i]);

                        if (null != userData) {		//유저정보가 있고,

                            if (userData.IsTaken) {		//거기에 장착중인게 있으면..
                                return userData.userId;
                            }
                        }
                    }
                }
            }
        }

        return 0;
    }

    public void SetClearTicketLeft(int clearTicketLeft) {
        int ignoreUseCount = 0;
        SetClearTicketLeft(clearTicketLeft, out ignoreUseCount);
    }

    //사용한 클리어 티켓만큼 업데이트
    public void SetClearTicketLeft(int clearTicketLeft, out int usedClearTickets) {
        usedClearTickets = 0;

        MyItem item = Global.me.inventory.GetItem(ITEM_TYPE.ConsumableClearTicket);
        if (null != item) {
            // The amount used is the local count minus the count left, floored at 0. For example,
            // 10 held and 7 left gives 3 used. With 10 held and 12 left it gives 0 used, but the
            // count is still set to 12.
            usedClearTickets = item.itemCount - clearTicketLeft;
            if (0 > usedClearTickets) {
                usedClearTickets = 0;
            }

            // Nothing happens without a ticket item, and usedClearTickets stays 0.
            Global.me.inventory.SetItemCount(item.isn, clearTicketLeft);
        }
    }

    public void OnExitGame() {
        Reset();
    }

    public void Reset() {
        // While lockReset is true, both Reset and OnExitGame leave On, the alert skip stage and
        // RunCount untouched. takenUserIds is never cleared here.
        if (lockReset) {
            return;
        }

        On = false;
        AlertSkipStageId_heromap = 0;
        RunCount = 0;

    }
}
