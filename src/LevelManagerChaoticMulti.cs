/*
 * Drives the networked chaotic mode, where timing comes from the room's shared start time rather
 * than from local frame counting. After the level loads, the local player is created if the room
 * lacks one, and a waiting message stays up until OnMultiLoadLevelComplete. That method builds a
 * start timer and an end timer phaseTime after it, then either runs a per-second countdown or
 * starts at once. Success or failure arrives through OnMultiGameOver instead of being detected in
 * Update, which only refreshes the timer and opens switches. mNetAiList supplies the networked
 * players for the hero and team queries.
 */
using System.Collections;
using System.Collections.Generic;
using Monster;
using UnityEngine;

public class LevelManagerChaoticMulti : LevelManager
{
    /// <summary>
    /// Added directly to the room's startMs to get the end time, so it must be in the same unit.
    /// </summary>
    public static long phaseTime = 300000;
	/// <summary>
	/// Stays false until OnMultiLoadLevelComplete sets up the timers; until then Update keeps
	/// opening switches regardless of endTimer.
	/// </summary>
	bool isSetTimer;
    NetworkTimer startTimer = new NetworkTimer();
    NetworkTimer endTimer = new NetworkTimer();

	protected override void Awake()
	{
		TimerManager.ResetTimeScale();
		base.Awake();
        gameObject.AddComponent<LevelEventListener>();
		// RemainTime starts at zero; UpdateRemainTime later takes it from endTimer.
		RemainTime = 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        LevelPlayData.MultiPlay = false;
    }

    protected override void OnLoadLevelComplete()
	{
		base.OnLoadLevelComplete();
		mNetAiList.Clear();

		// Creates a player object only when the room holds none in the OG_MyPlayer group created
		// by this user, so reloading does not spawn a duplicate.
		if (!MonsterNetwork.room.HasSceneObjectWithCreatorAndGroup(MonsterNetwork.player.userId, eObjectGroup.OG_MyPlayer))
		{
			NetworkController.CreateMyPlayer(Vector3.zero, Quaternion.identity);
		}

		LevelRoundData.Instance.InitMulti();
		
		if (LevelUIManager.Instance.IsEmptyMessage())
		{
            // Shown for float.MaxValue seconds in slot 3; OnMultiLoadLevelComplete removes it with
            // HideMessage(3).
            LevelUIManager.Instance.PushNormalInfoMessage(Localization.Get(MULTI_INGAME_MSG.MULTI_16.ToString()), float.MaxValue, 3);
        }

        MonsterNetwork.netPeer.isClientLoadLevelComplete = true;
        MonsterNetwork.netPeer.RestoreViewObjects();
    }

	public override void OnMultiLoadLevelComplete()
	{
        LevelUIManager.Instance.HideMessage(3);
        MonsterNetwork.netPeer.CleanupUnreadyNetPlayers();

        startTimer.Setup((long)MonsterNetwork.room.startMs);
        endTimer.Setup((long)MonsterNetwork.room.startMs + phaseTime);

        // A client whose start time has already passed skips the countdown and starts immediately.
        if (startTimer.isRemain)
        {
            LevelUIManager.Instance.ShowCountDown(true);
            StartCoroutine("CountDown");
        }
        else
        {
            OnGameStart();
        }

        HUDManager.instance.SetMultiPlayerImages();
		isSetTimer = true;
	}

    private IEnumerator CountDown()
    {
        WaitForSeconds w = new WaitForSeconds(1.0f);

        while (startTimer.isRemain)
        {
            // Rounded up, so 2.3 seconds left shows 3, and 0 is never shown while time remains.
            LevelUIManager.Instance.SetCountDown(Mathf.CeilToInt(startTimer.remainSecond));
            yield return w;
        }

        Global.audioMgr.PlaySFX("ui_countdown-end", 0f, false);

        OnGameStart();
    }

	public override void FadeIn()
	{
		PlayBGM();
		SceneLoading.OnLoadLevelComplete();
        LevelUIManager.Instance.FadeIn();
	}
	
	#region FadeOut Callback
	protected override void OnFadeOutComplete()
	{
		base.OnFadeOutComplete();
	}
	#endregion

	#region AI List
	public override List<AI> GetHeroAIList(bool activeHeroOnly = false)
	{
		List<AI> ret = base.GetHeroAIList(activeHeroOnly);

		// Network players are appended only for the active-hero query, skipping any the base list
		// already holds.
		if (activeHeroOnly)
		{
			foreach (var ai in mNetAiList)
			{
				if (ai.IsPlayer())
				{
                    if (!ret.Exists(a => a == ai))
                    {
                        ret.Add(ai);
                    }
				}
			}
		}

		return ret;
	}

    public override bool IsPlayer(GameObject go)
    {
        foreach (AI ai in mNetAiList)
        {
            if (ai.IsPlayer() && ai.GetRootGameObject() == go)
            {
                return true;
            }
        }

        return false;
    }

    public override List<AI> GetActiveTeamAIList(AI caster)
    {
        List<AI> outAiList = new List<AI>();

        foreach (var ai in mNetAiList)
        {
            // The caster is excluded and only player AIs count; an AI listed twice in mNetAiList
            // is added once.
            if (ai == caster) 
            {
                continue;
            }

            if (ai.IsPlayer())
            {
                if (!outAiList.Exists(a => a == ai))
                {
                    outAiList.Add(ai);
                }
            }
        }

        return outAiList;
    }
    #endregion

    public void GameOverAi()
    {
        for (int i = 0; i < mNetAiList.Count; ++i)
        {
            AI ai = mNetAiList[i];
            if (ai == null)
            {
                continue;
            }

            GameObject go = ai.GetRootGameObject();

            // Only active, living, non-gimmick AIs are told the game is over.
            if (go.activeSelf)
            {
                if (ai.IsDead() == false)
                {
                    if (ai.IsGimmick() == false)
                    {
                        ai.MultiGameOver();
                    }
                }
            }
        }
    }

    public override void OnAIDead(AI deadAI)
    {
        if(null == deadAI)
        {
            return;
        }
        if(deadAI.IsPlayer())
        {
            // The local player gets the HUD revive flow; for other players the UI shows a revival
            // timer from the network view's reviveTime.
            if (deadAI.IsPlayingPlayer(false))
            {
                HUDManager.Instance.ReviveMulti(deadAI);
            }
            else
            {
                LevelUIManager.Instance.SetMultiRevival(deadAI.CharacterId, deadAI.netView.reviveTime);
            }
        }
    }

    protected override void OnGameStart()
    {
        OnControl();

        LevelRoundData.Instance.StartMobRegenRoutine();
        LevelUIManager.Instance.ShowCountDown(false);
        LevelUIManager.Instance.ShowTimer(true);

        MonsterNetwork.netPeer.isGameStart = true;
    }

    private void GameFailed()
    {
        // The flag makes repeated failure or success notifications act only once.
        if (IsStageGameOver() == false)
        {
            this.isStageGameOver = true;
            LevelUIManager.Instance.SendMessage("OnChaoticFail");
            OnGameEnd();
            GameOverAi();
        }
    }

    private void GameCompleted()
    {
        if (IsStageGameOver() == false)
        {
            this.isStageGameOver = true;
            // The clear UI waits two seconds, invoked by name, while game end and AI shutdown
            // happen at once.
            Invoke("AllMonsterDeadRoutine", 2.0f);
            OnGameEnd();
            GameOverAi();
        }
    }

    protected override void OnGameEnd()
    {
        SetUpdateEnabled(false);
        SetControlEnabled(false);
    }

    public override void ExitGame(SCENE nextLobbyScene = SCENE.Lobby, float duration = 0.5f)
    {
        // A retry keeps the network session; otherwise the connection is dropped and reset before
        // leaving.
        if (!MonsterNetwork.isRetryGame)
        {
            MonsterNetwork.Disconnect();
            MonsterNetwork.ResetNetwork();
        }

        OnGameEnd();
        LevelPlayData.ResetStageIndex();
        LevelPlayData.Reset(false);
        base.ExitGame(nextLobbyScene, duration);
    }

    protected override void Update()
    {
        if (!IsUpdateEnabled()) return;
        if (LevelUIManager.IsFading()) return;

        monsterAIList = LevelRoundData.Instance.GetMobAIList();

        if (controlEnabled)
        {
            UpdateRemainTime();
        }

        // Switches open only before the timers are set or while the shared end time has not
        // passed; time-over and clear are not checked here.
        if (isSetTimer == false || endTimer.isRemain)
        {
            if (!LevelRoundData.Instance.IsAllKeyMonsterDead())
            {
                List<int> switchIDList = LevelRoundData.Instance.GetSwitchs();
                if (switchIDList != null)
                {
                    for (int i = 0, cnt = switchIDList.Count; i < cnt; ++i)
                    {
                        // 이미 열린 switch의 경우
                        if (listOpenSwitch.Contains(switchIDList[i]))
                            continue;

                        if (LevelRoundData.Instance.IsAllSwitchKeeperDead(switchIDList[i]))
                        {
                            listOpenSwitch.Add(switchIDList[i]);
                            StartCoroutine(OpenSwitch(switchIDList[i]));
                        }
                    }
                }
            }
        }
    }

    private void UpdateRemainTime()
    {
        // Taken from the shared end time rather than accumulated per frame, so it does not drift
        // with the local frame rate.
        RemainTime = endTimer.remainSecond;
        LevelUIManager.Instance.SetTimer(endTimer.remainSecond);
    }

    private void AllMonsterDeadRoutine()
    {
        LevelUIManager.Instance.SendMessage("OnChaoticClear");
        GotoDieAllMonster();
    }

    public override void OnMultiGameOver(bool isSuccess, bool isTimeOut = false)
    {
        // The active hero broadcasts its boss damage before the result UI and AI shutdown run.
        AI heroAi = GetActiveHeroAI();
        if (heroAi != null)
        {
            heroAi.BroadcastBossDamageWhenGameOver();
        }

        if (isSuccess)
        {
            GameCompleted();
        }
        else
        {
            GameFailed();
        }
        MonsterNetwork.LogNetworkingFullStat();
    }

}
