/*
 * Turns network and application lifecycle events during a level into level actions, mostly forced
 * disconnects. Awake registers this GameObject with the network singleton so that it receives the
 * OnMonsterNet_ callbacks. Update polls connection state every frame and, once the game has
 * started, checks ping. Every forced disconnect goes through Disconnect, which logs, drops the
 * connection and calls OnDisconnected, which then hands off to LevelManager. mPausedTime and
 * mDisconnectPopup are shared between the pause handler and Update so that a dropped connection is
 * not handled twice.
 */
using UnityEngine;
using System.Collections.Generic;
using Monster;

public class LevelEventListener : MonoBehaviour {

    /// <summary>
    /// Seconds a high ping must last before disconnecting; the threshold below is in milliseconds,
    /// because it is compared with GetServerPingMs.
    /// </summary>
    public static double HIGH_PING_TIMEOUT = 5;
    public static int HIGH_PING_THRESHOLD = 500;

    /// <summary>
    /// Whether a high-ping streak is running, and the realtimeSinceStartup value at which it began.
    /// </summary>
    bool mHighPingDetected = false;
    double mHighPingStartTime = 0;
    /// <summary>
    /// Time of the last pause taken while connected; zero means no pause is pending, which lets
    /// Update run its disconnect check.
    /// </summary>
    double mPausedTime = 0;
    /// <summary>
    /// Set by Disconnect; while true, Update does not start another disconnect for an unexpected
    /// drop.
    /// </summary>
    bool mDisconnectPopup = false;

    void Awake()
    {
        MonsterNetwork.instance.AddEventListener(gameObject);

        // If the connection is already gone when the level starts, disconnect handling runs at
        // once.
        if (MonsterNetwork.isDisconnected)
        {
            Disconnect("Awake Disconnected!", true, true);
        }

        Global.chatClientMultiPlay.OnEnter();
    }

    void OnDestroy()
    {
        // When the global quit flag is set, the chat exit call is skipped.
        if (Global.isQuit)
            return;

        Global.chatClientMultiPlay.OnExit();
    }

    void CheckPing()
    {
        // BattleWorld uses its own constants, and its ping check can be switched off by a server
        // flag.
        bool sEvent = LevelPlayData.GetPvpMode() == PVP_MODE.BattleWorld;
        if (sEvent == true && false == ServerInfo.ActiveRealtimeBattleWorldCheckPing)
            return;

        double sHighPingTimeOut = HIGH_PING_TIMEOUT;
        int sPingThreshold = HIGH_PING_THRESHOLD;
        if (sEvent == true)
        {
            sHighPingTimeOut = Global.constant.RealEventPvpHighPingTimeOut;
            sPingThreshold = Global.constant.RealEventPvpHighPingThreshold;
        }

        int ping = MonsterNetwork.netPeer.GetServerPingMs(true);

        // Example with threshold 500 and timeout 5: a ping of 600 at t=10 starts a streak; a ping
        // still above 500 at t=15.5 gives 5.5 > 5, so Disconnect runs.
        if (ping > sPingThreshold)
        {
            if (mHighPingDetected)
            {
                if (Time.realtimeSinceStartup - mHighPingStartTime > sHighPingTimeOut)
                {
                    Disconnect("High ping during : " + (Time.realtimeSinceStartup - mHighPingStartTime), true, true);
                }
            }
            else
            {
                MonsterNetwork.LogWarning("[NET] High ping warning!! : " + ping);
                mHighPingDetected = true;
                mHighPingStartTime = Time.realtimeSinceStartup;
            }
        }
        else if (ping > 0)
        {
            mHighPingDetected = false;
        }
    }

    void Update()
    {
        if (MonsterNetwork.isConnected)
        {
            if (MonsterNetwork.netPeer.isGameStart)
            {
                CheckPing();
            }
        }
        else if (MonsterNetwork.isDisconnectedUnexpectedly ||
            (MonsterNetwork.isDisconnected && SceneLoading.IsLoading()))
        {
            // This is skipped while a pause is recorded (the resume handler decides then) or once
            // a disconnect has already been handled.
            if (mPausedTime == 0 && !mDisconnectPopup)
            {
                Disconnect("isDisconnectedUnexpectedly : " + MonsterNetwork.isDisconnectedUnexpectedly + ", isDisconnected : " + MonsterNetwork.isDisconnected, true, true);
            }
        }
    }

    void OnApplicationFocus(bool focused)
    {
        if (!focused)
        {
            // In Timeline mode, losing focus while connected disconnects at once rather than
            // waiting for the pause timer.
            if (LevelPlayData.GetPvpMode() == PVP_MODE.Timeline && MonsterNetwork.isConnected)
            {
                Disconnect("Disconnected by OnApplicationFocus false", true, true);
            }
        }
    }
    void OnApplicationQuit()
    {
        // Quitting during any PvP mode while connected goes through the normal disconnect path.
        if (LevelPlayData.IsPvP() && MonsterNetwork.isConnected)
        {
            Disconnect("Disconnected by OnApplicationQuit", true, true);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // The pause time is recorded only while connected, so the resume check applies only to
            // sessions that were live.
            if (MonsterNetwork.isConnected)
                mPausedTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Timeline is left out here because focus loss has already disconnected it.
            if (mPausedTime > 0 && LevelPlayData.GetPvpMode() != PVP_MODE.Timeline)
            {
                // BattleWorld allows no pause time; other modes allow 5 seconds. Example: paused
                // at 100 and resumed at 106 gives 6 > 5, so a disconnect follows; resuming at 104
                // does not.
                float sMax = LevelPlayData.GetPvpMode() == PVP_MODE.BattleWorld ? 0 : 5;

                if (mPausedTime > 0 && Time.realtimeSinceStartup - mPausedTime > sMax)
                {
                    Disconnect("Disconnected by Pause time over : " + (Time.realtimeSinceStartup - mPausedTime), true, true);
                }
            }
            // The time is cleared in every case so that Update's disconnect check can run again.
            mPausedTime = 0;
        }
    }

    public void OnMonsterNet_SinglePlayPVP(eErrorCode errorCode)
    {
        OnDisconnected();
    }

    /// <summary>
    /// In PvP, LevelManager is told directly. Otherwise updates and controls are frozen and
    /// LevelManager is told only after the OK popup is closed, with disconnectByUser captured by
    /// the callback.
    /// </summary>
    void OnDisconnected(bool disconnectByUser = false)
    {
        if (LevelPlayData.IsPvP())
        {
            LevelManager.Instance.OnMultiDisconnected(disconnectByUser);
        }
        else
        {
            LevelManager.Instance.SetUpdateEnabled(false);
            LevelManager.Instance.SetControlEnabled(false);
            Global.popup.ShowOk(Localization.Get("MULTI_01"), delegate ()
            {
                LevelManager.Instance.OnMultiDisconnected(disconnectByUser);
            });
        }
    }

    #region Monster Net Interface

    public void OnMonsterNet_ConnectedToServer()
    {
    }

    // 재접속 실패한 경우 (일단 재접속 시도하다 타임아웃 나면 이벤트 날림)
    public void OnMonsterNet_ReconnectFailed()
    {
    }

    // 강퇴 당하거나 실패해서 접속 종료한 경우
    public void OnMonsterNet_DisconnectedFromServer()
    {
        // The abusing result flag is passed on as disconnectByUser.
        OnDisconnected(LevelPlayData.levelResultByAbusing);
    }

    // 네트워크 문제 등으로 클라이언트 쪽에서 종료 결정한 경우
    public void OnMonsterNet_DisconnectedFromClient()
    {

    }

    public void OnMonsterNet_JoinedRoom(NetworkPlayer newPlayer)
    {
    }

    public void OnMonsterNet_ExitRoom(NetworkPlayer otherPlayer)
    {
        if (LevelManager.Instance.IsStageGameOver() && LevelUIManager.Instance.MultiLevelResultPanel != null)
        {
            LevelUIManager.Instance.MultiLevelResultPanel.UpdateState();
        }
    }

    public void OnMonsterNet_MasterChanged(NetworkPlayer newMasterPlayer)
    {
        // After game over, master changes are ignored; otherwise only the client that became
        // master acts.
        if (MonsterNetwork.isGameOver)
            return;

        if (newMasterPlayer.isMine)
        {
            OnBecomeMasterClient();
        }
    }

    /// <summary>
    /// Each mob AI, skipping null entries, is told first, then the round data; a null list is
    /// treated as empty.
    /// </summary>
    void OnBecomeMasterClient()
    {
        // AI 처리
        List<AI> sList = LevelRoundData.Instance.GetMobAIList();

        if (sList == null)
            sList = new List<AI>();

        foreach (AI ai in sList)
        {
            if (ai == null)
            {
                continue;
            }

            ai.OnBecomeMasterClient();
        }

        LevelRoundData.Instance.OnBecomeMasterClient();
    }

    /// <summary>
    /// The view's AI, if any, is notified before LevelManager.
    /// </summary>
    void OnMonsterNet_ViewOwnerChanged(MonNetworkView view)
    {
        if (view.netAi != null)
        {
            view.netAi.OnMonsterNet_ViewOwnerChanged();
        }

        LevelManager.Instance.OnMonsterNet_ViewOwnerChanged(view);
    }

    void OnMonsterNet_ViewOwnerRemoved(MonNetworkView view)
    {
        if (view.netAi != null)
        {
            view.netAi.OnMonsterNet_ViewOwnerRemoved();
        }

        LevelManager.Instance.OnMonsterNet_ViewOwnerRemoved(view);
    }

    /// <summary>
    /// A localized notice with the player's nick is shown. After game over only the result panel is
    /// refreshed; during play LevelManager removes the leaving user.
    /// </summary>
    void OnMonsterNet_LoseSignalOnGame(NetworkPlayer otherPlayer)
    {
        if (LevelUIManager.Instance != null)
        {
            LevelUIManager.Instance.PushNormalInfoMessage(string.Format(Localization.Get("MULTI_HERO_DISCONNECT_MSG"), otherPlayer.nick));
        }

        if (LevelManager.Instance.IsStageGameOver())
        {
            if (LevelUIManager.Instance.MultiLevelResultPanel != null)
            {
                LevelUIManager.Instance.MultiLevelResultPanel.UpdateState();
            }
        }
        else
        {
            LevelManager.Instance.OnMultiLeaveUser(otherPlayer);
        }
    }

    /// <summary>
    /// A room for another stage is logged and ignored. The room level may equal the current level
    /// or be the next one; for example, with currentLevel 2, a level of 2 or 3 passes and 5 is
    /// logged as a failure.
    /// </summary>
    public void OnMonsterNet_LoadScene()
    {
        if (MonsterNetwork.room.stageId != LevelPlayData.StageIndex)
        {
            MonsterNetwork.LogError("MonsterNetwork.room.stageId != LevelPlayData.StageIndex");
            return;
        }

        if (MonsterNetwork.room.stageLevel == LevelManager.Instance.currentLevel)
        {
        }
        else if (MonsterNetwork.room.stageLevel != LevelManager.Instance.currentLevel + 1)
        {
            MonsterNetwork.LogError("Failed loading next scene level : stageLevel=" + MonsterNetwork.room.stageLevel);
        }
    }



    public void OnMonsterNet_CreateObject(MonNetworkView view)
    {
        // @deprecated. Do not remove. :)
    }

    public void OnMonsterNet_DeleteObject(MonNetworkView view)
    {
        // @deprecated. Do not remove. :)
    }

    public void OnMonsterNet_RoomDataPropertyUpdated()
    {
    }

    public void OnMonsterNet_PlayerDataPropertyUpdated(NetworkPlayer player)
    {
    }

    public void OnMonsterNet_ViewDataPropertyUpdated(List<int> viewIdList)
    {
        // Runs only at Full log level, and warns for each id with no view or no MY_VIEW_SS
        // property.
        if (MonsterNetwork.logLevel >= LogLevel.Full)
        {
            // just for debugging
            foreach (var viewId in viewIdList)
            {
                var view = MonsterNetwork.netPeer.FindNetView(viewId);
                if (view != null)
                {
                    if (view.properties.ContainsKey(CustomProperty.MY_VIEW_SS))
                    {
                        MyViewSsData data = view.properties.GetValueForKey<MyViewSsData>(CustomProperty.MY_VIEW_SS);
                    }
                    else
                    {
                        MonsterNetwork.LogWarning("There is no view property information. : " + viewId);
                    }
                }
                else
                {
                    MonsterNetwork.LogWarning("There is no such a view : " + viewId);
                }
            }
        }
    }

    public void OnMonsterNet_ViewLoadingStateUpdated(MonNetworkView view)
    {
    }

    public void OnMonsterNet_SetObjectDeadNotify(MonNetworkView view)
    {
        // The notice is forwarded to the view's own GameObject. In chaotic multi, if the dead
        // object is this client's playing player, a countdown of reviveTime is shown.
        view.gameObject.SendMessage("OnMonsterNet_SetObjectDeadNotify");

        if (LevelPlayData.isChaoticMulti() && view.isMyCreated && view.netAi != null && view.netAi.IsPlayingPlayer())
        {
            LevelUIManager.Instance.PushCountDownInfoMessage(Localization.Get("MULTI_12"), view.reviveTime);
        }
    }

    public void OnMonsterNet_RevivePlayerObjectNotify(MonNetworkView view)
    {
        view.gameObject.SendMessage("OnMonsterNet_RevivePlayerObjectNotify");
    }

    public void OnMonsterNet_LoadLevelCompleteNotify()
    {
        LevelManager.Instance.OnMultiLoadLevelComplete();
    }

    /// <summary>
    /// The result layout is [0] win flag, [1] disconnect-by-user flag.
    /// </summary>
    public void OnMonsterNet_GameOver(object[] result)
    {
        bool isWin = (bool)result[0];
        bool disconnectByUser = (bool)result[1];
        LevelManager.Instance.OnMultiGameOver(isWin, disconnectByUser);
    }

    public void OnMonsterNet_RetryGame(object[] result)
    {
        // The result layout is [0] user id, [1] retry flag. Only the local user stores the flag,
        // hides progress and waits, but the panel is updated for every user.
        ulong sUserId = (ulong)result[0];
        bool sRetry = (bool)result[1];
        
        if (sUserId == MonsterNetwork.player.userId)
        {
            MonsterNetwork.netPeer.isRetryGame = sRetry;
            Global.progress.Hide();
            LevelUIManager.Instance.MultiLevelResultPanel.WaitForRetryGamePrepare();
        }

        LevelUIManager.Instance.MultiLevelResultPanel.SetRetry(sUserId, sRetry);
    }

    public void OnMonsterNet_RetryPrepareGame()
    {
        LevelUIManager.Instance.MultiLevelResultPanel.DoRetryGamePrepare();
    }

    public void OnMonsterNet_SendFail(object[] result)
    {
        // Both entries arrive boxed as int and are cast to the RMI id and the error code.
        Nettention.Proud.RmiID rmi = (Nettention.Proud.RmiID)((int)(result[0]));
        eErrorCode errorCode = (eErrorCode)((int)result[1]);

        // If an IsRetryGame send fails, retry preparation is cancelled so that the panel does not
        // stay waiting.
        if (rmi == GameRoomServerC2S.Common.IsRetryGame)
        {
            Global.progress.Hide();
            LevelUIManager.Instance.MultiLevelResultPanel.CancelRetryGamePrepare();
        }

        Debug.LogError("SendFail : rmi=" + rmi + ", code=" + errorCode, LogFilter.SYSTEM);
    }

    #endregion


    /// <summary>
    /// The popup flag is set before the connection is dropped, so that Update does not start this
    /// again once the connection reads as lost.
    /// </summary>
    void Disconnect(string msg, bool disconnectPopup = true, bool disconnectByUser = false)
    {
        Debug.LogError(LogFilter.MULTI, msg);
        mDisconnectPopup = disconnectPopup;
        MonsterNetwork.Disconnect();
        OnDisconnected(disconnectByUser);
    }
}
