/*
 * Runs the pause panel's buttons, chosen by btnIndex, and treats the back key as a tap on the
 * button. Replay and exit ask for confirmation in an OK/Cancel popup unless a raid is running.
 * They then mark the level as given up and either send a finish request through packetTransfer
 * with this gameObject as the receiver, or switch straight to a lobby scene. The reply handlers
 * read isRetry to choose between a retry destination and the lobby. isRetry is set only on the
 * replay path and cleared when a reply takes the retry route.
 */
using UnityEngine;

public class ClickPausePanelButton : MonoBehaviour {
	/// <summary>
	/// A btnIndex outside 1–4 makes OnClick do nothing.
	/// </summary>
	public int btnIndex; //1 resume 2 replay 3 exit 4 config
	
    /// <summary>
    /// Set once a replay finish request has gone out. It blocks repeated replay requests in
    /// alliance and normal mode, and it sends the replies to the retry scene instead of the lobby.
    /// </summary>
    private bool isRetry;

    void Update()
    {
        if (CommonUtil.IsBackKeyPressed(gameObject, false))
        {
            OnClick();
        }
    }

	void OnClick()
	{
		switch(btnIndex){
		case 1: //resume button
			LevelUIManager.Instance.PauseGame(false, true);
			break;
		case 2: //replay button
            // The hidden-stage key wins over the mode; otherwise "GAME1" is used for Normal mode
            // and "GAME2" for every other mode.
            string key = "GAME2";
            if (Global.me.hiddenStage.IsFind)   key = "HIDDENSTAGE_18";
            else if (LevelPlayData.GameMode == GAMEMODE.Normal)   key = "GAME1";
            
            // Raids replay at once; other modes open a popup whose OK calls ClickReplay by name on
            // this object.
            if (LevelPlayData.IsRaid() == true)
            {
                ClickReplay();
            }
            else
            {
                Global.popup.ShowOkCancel(Localization.Get(key), gameObject, "ClickReplay");
            }
			break;
		case 3: //exit button
            // Same key choice as the replay button, but the popup's OK calls ClickExit.
            string exitKey = "GAME2";
            if (Global.me.hiddenStage.IsFind)   exitKey = "HIDDENSTAGE_18";
            else if (LevelPlayData.GameMode == GAMEMODE.Normal)   exitKey = "GAME1";

            if (LevelPlayData.IsRaid() == true)
            {
                ClickExit();
            }
            else
            {
                Global.popup.ShowOkCancel(Localization.Get(exitKey), gameObject, "ClickExit");
            }
			break;
		case 4 : //config 
			ConfigUI configUI = Global.GetPrefab<ConfigUI>();
			configUI.Show();
			break;
		}
	}
	/// <summary>
	/// Stops the battle log, freezes level update and control, and records GiveUp before branching
	/// by mode. Alliance and Normal mode send a finish request and wait for its reply; Chaotic and
	/// every other mode leave the scene directly.
	/// </summary>
	void ClickReplay(){
		BattleLogManager.StageEnd();

		LevelManager.Instance.SetUpdateEnabled(false);
		LevelManager.Instance.SetControlEnabled(false);
	
        LevelPlayData.SetResult(LEVEL_RESULT.GiveUp);
		
        if (LevelPlayData.IsAlliance())
        {
            // The guard lets only one guild PvE finish request go out per replay.
            if (this.isRetry)
            {
                return;
            }
            this.isRetry = true;
            Global.packetTransfer.FinishGuildPve(gameObject);
        }
        else if (LevelPlayData.GameMode == GAMEMODE.Normal)
        {
            if (this.isRetry)
            {
                return;
            }

            // If the hidden-stage check fails, an error popup appears whose callback is
            // "GoToLobby" on the LevelManager object. The method returns before isRetry is set, so
            // no finish request is sent.
            MyHiddenStageData.EnableResult result = Global.me.hiddenStage.GetRemainResult( LevelPlayData.StageIndex );
            if (result != MyHiddenStageData.EnableResult.Ok)
            {
                Global.me.hiddenStage.ShowErrorPopupByEnableResult(result, LevelManager.Instance.gameObject, "GoToLobby");
                return;
            }

            this.isRetry = true;
            // A raid sends FinishRaid, answered in OnFinishRaid or FinishRaidFail; otherwise
            // FinishStage is answered in OnMessageFinishStage.
            if (LevelPlayData.IsRaid() == true)
            {
                this.SendFinishRaid();
            }
            else
            {
                Global.packetTransfer.FinishStage(gameObject);
            }
        }
        else if (LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            // Multiplayer chaotic play returns to MultiLobby, single play to ChaoticWildLobby.
            LevelManager.Instance.ExitGame(LevelPlayData.IsMulti() ? SCENE.MultiLobby : SCENE.ChaoticWildLobby, (0.5f));
        }
        else
        {
            LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));
        }
	}
	/// <summary>
	/// Reply to FinishStage. If any hero levelled up, ExitStage runs only after the level-up popup
	/// calls back; otherwise it runs at once.
	/// </summary>
	public void OnMessageFinishStage(FinishStageResult result)
	{
        LevelManager.Instance.SetUpdateEnabled(false);
        LevelManager.Instance.SetControlEnabled(false);

        if (result.IsLevelUpHeroExist() == true)
        {
            Global.GetPrefab<HeroLevelUpPopup>().Show(result.before, result.after, delegate
            {
                this.ExitStage();
            });
        }
        else
        {
            this.ExitStage();
        }
    }
    /// <summary>
    /// Time scale 0 freezes the game while the raid reply is pending; OnFinishRaid and
    /// FinishRaidFail set it back to 1.
    /// </summary>
    void SendFinishRaid()
    {
        Global.packetTransfer.FinishRaid(gameObject);
        TimerManager.SetTimeScale(0.0f);
    }
    public void OnFinishRaid(FinishRaidResult result)
    {
        TimerManager.SetTimeScale(1.0f);

        LevelManager.Instance.SetUpdateEnabled(false);
		LevelManager.Instance.SetControlEnabled(false);

        // The raid ready view state is reset before either scene change.
        SceneRaidReady.ResetViewState();
        // On a replay, go back to RaidReady; on an exit, clear the raid-state deck and go to the
        // lobby.
        if (this.isRetry == true)
        {
            this.isRetry = false;
            LevelManager.Instance.ExitGame(SCENE.RaidReady, 0.5f);
        }
        else
        {
            Global.me.ClearDeckWithState(Deck.STATE.RAID);
            LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));
        }
    }
    public void FinishRaidFail(string errorCode)
    {
        TimerManager.SetTimeScale(1.0f);
        // The raid error popup calls OnFinishRaidFailPopupOk by name when confirmed.
        PacketErrorcode.RaidFail(errorCode, gameObject, "OnFinishRaidFailPopupOk", true);
    }
    public void OnFinishRaidFailPopupOk()
    {
        PanelRaidLevelResult.ExitGame();
    }
	void ExitStage(){
	    // On a replay, the result panel goes to the mission for the same StageIndex; otherwise the
	    // game exits to the lobby.
	    if (this.isRetry == true)
        {
            this.isRetry = false;
            LevelUIManager.Instance.ResultPanel.GotoMission( LevelPlayData.StageIndex );
        }
        else
        {
	        LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));
        }            
	}


    public void OnMessageFinishAllianceWar(FinishAllianceWarResult result)
    {
        // A replay returns to AllianceWarReady, an exit to the lobby.
        if (isRetry)
        {
            isRetry = false;
            LevelManager.Instance.ExitGame(SCENE.AllianceWarReady, (0.5f));
        }
        else
        {
            LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));            
        }
    }

    /// <summary>
    /// Same sequence as ClickReplay, but without the isRetry guard or the hidden-stage check, so
    /// every reply leads to the lobby. Chaotic mode falls into the last branch and also goes to the
    /// lobby.
    /// </summary>
    void ClickExit(){
		BattleLogManager.StageEnd();

		LevelManager.Instance.SetUpdateEnabled(false);
		LevelManager.Instance.SetControlEnabled(false);

        LevelPlayData.SetResult(LEVEL_RESULT.GiveUp);

        if (LevelPlayData.IsAlliance())
        {
            Global.packetTransfer.FinishGuildPve(gameObject);
        }
        else if (LevelPlayData.GameMode == GAMEMODE.Normal)
        {
            if (LevelPlayData.IsRaid() == true)
            {
                this.SendFinishRaid();
            }
            else
            {
                Global.packetTransfer.FinishStage(gameObject);
            }
        }
        else
        {
            LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));
        }
	}
	/// <summary>
	/// Shows the progress indicator, then calls onSuccessFriendList directly, which leaves for the
	/// lobby.
	/// </summary>
	void SendFriendList(){
        Global.progress.Show();
	    onSuccessFriendList(string.Empty);
    }
    void onLocalUserComplete(string result) {}
    /// <summary>
    /// These handlers request a friend list update and name onSuccessFriendList as its callback.
    /// </summary>
    void onLocalUserError(string result) {Global.userMgr.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);}
    void onFriendsComplete(string result){Global.userMgr.SendUpdateFriendList(gameObject, "onSuccessFriendList", true);}
    void onFriendsError(string result) { Global.userMgr.SendUpdateFriendList(gameObject, "onSuccessFriendList", true); }
	void onSuccessFriendList(string text){
		LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));
	}

    /// <summary>
    /// Both game-over outcomes lead to the lobby.
    /// </summary>
    void OnGameOverFail(string text){
        LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f)); 
    }
    void OnGameOverOk(string text){
        LevelManager.Instance.ExitGame(SCENE.Lobby, (0.5f));
    }
}
