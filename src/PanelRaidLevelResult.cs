/*
 * Drives the raid's end-of-stage screens: a success screen, a fail screen with a separate variant
 * for hidden stages, and a revive offer. Show and ShowRevive both begin with SetGameOver, which
 * turns off the level cameras, pauses the game and writes the clear time. Show then picks success
 * or fail from LevelPlayData.levelResult. On success the clear is recorded, rewards are listed and
 * a coroutine lines the party up around the active hero before the panel appears three seconds
 * later. On fail the heroes are hidden and the boss or hidden-stage mobs are shown with their HP.
 * The button handlers retry the raid, exit to the lobby or continue it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelRaidLevelResult : MonoBehaviour
{
    public GameObject successPanel;
    public GameObject failPanel;
    public GameObject failHiddenStagePanel;
    public GameObject revivePanel;

    public UILabel lbRecordTimeSucc;

    public GameObject rewardPivot;        
    public UIReuseScrollView scrollview;
    
    public UILabel lbBossHp;
    public UISprite sprBossHp;
    public UILabel lbRecordTimeFail;
    
    public UILabel[] lbBossHpHiddenStage;
    public MobCard[] mobCardHiddenStage;
    public UISprite[] sprBossHpHiddenStage;
    public UILabel lbRecordTimeFailHiddenStage;

    public GameObject revive_bossRoot;
    public UILabel revive_lbBossHp;
    public UISprite revive_sprBossHp;
    public UILabel revive_lbCash;
    public UILabel revive_lbRemainCount;
    public UITexture revive_bossTexture;

    public GameObject revive_btn;
    public GameObject revive_btn_free;
    public GameObject revive_hasCashRoot;
    public UILabel revivie_lbHasCash;

    public GameObject revive_vip_discount;
    public UILabel revive_vip_lbDiscount;

    [System.NonSerialized]
	[HideInInspector]
	public FinishRaidResult finishStageResult;

	/// <summary>
	/// Clear-screen cards by slot: slot 1 holds the active hero, and slots 0 and 2 hold the heroes
	/// warped to its sides in SetupPlayers. The _fail lists are the fail screen's cards.
	/// </summary>
	public List<LevelResultHeroInfo> heroInfoes = new List<LevelResultHeroInfo>( );
    public List<LevelResultHeroInfo> heroInfoesAssist = new List<LevelResultHeroInfo>();
    public List<LevelResultHeroInfo> heroInfoes_fail = new List<LevelResultHeroInfo>();
    public List<LevelResultHeroInfo> heroInfoesAssist_fail = new List<LevelResultHeroInfo>();

    public GameObject hudCamera
    {
        get
        {
            if (LevelUIManager.Instance != null)
                return LevelUIManager.Instance.hudTextCamera;
            return null;
        }
    }

    public GameObject gameCamera
    {
        get
        {
            if (LevelUIManager.Instance != null)
                return LevelUIManager.Instance.hudMainCamera;
            return null;
        }
    }

    void Awake()
    {
    }

	public void OnClickRetry()
	{
        // After a clear, a pending stage-clear dialog event can take the click. When
        // ProcessDialogEventStageClear returns true, the retry is left to that event.
        if(LevelPlayData.levelResult == LEVEL_RESULT.Clear)
        {
            if(StageResultDialog.ProcessDialogEventStageClear(StageResultDialog.EventType.RaidRetry))
            {
                return;
            }
        }
		RetryGame( );
	}
	
	public void OnClickExit()
	{
        if(LevelPlayData.levelResult == LEVEL_RESULT.Clear)
        {
            if(StageResultDialog.ProcessDialogEventStageClear(StageResultDialog.EventType.RaidExit))
            {
                return;
            }
        }        
        ExitGame( );
	}

    public void OnClickRevive()
    {
        Global.packetTransfer.ContinueBossRaid(gameObject);
    }

    public void OnClickReviveCancel()
    {
        // Declining the revive sends the stage-fail finish through LevelUIManager.
        LevelUIManager.Instance.SendFinishStageFail();
    }

    public static void RetryGame()
    {
        // CanRaid receives ExitGame as its callback; the scene only changes here when CanRaid
        // returns true.
        bool isRaidGo = Global.me.raidDataHelper.CanRaid(true, () =>
        {
            PanelRaidLevelResult.ExitGame();
        });
        
        if (isRaidGo)
        {
            SceneRaidReady.ViewState = SceneRaidReady.View.TeamDeck;
            // The assist deck is cleared for the new run unless the last attempt failed, in which
            // case it is kept for the retry.
            if (LevelPlayData.levelResult != LEVEL_RESULT.Fail)
            {
                Global.me.deck.RaidAssist.ClearDeck();
            }
            
            LevelManager.Instance.ExitGame(SCENE.RaidReady, 0.5f);
        }

    }
    public static void ExitGame()
    {
        // Resets the raid ready view and clears the raid deck before returning to the lobby after
        // 0.5 seconds.
        SceneRaidReady.ResetViewState();
        Global.me.ClearDeckWithState(Deck.STATE.RAID);        
        LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
    }

    public void SetData( FinishRaidResult _finishStageResult )
    {
		finishStageResult = _finishStageResult;
	}

    void SetReward()
    {       
        if (scrollview != null && finishStageResult.rewardDataList != null && finishStageResult.rewardDataList.Count > 0)
        {
            List<RewardData> tmp = finishStageResult.rewardDataList;
            // The scroll view calls this for each item index it fills. The captured tmp ties every
            // item to this result's reward list, and Valid guards indexes outside it.
            scrollview.Init(tmp.Count, (item, index) =>
            {
                if (tmp.Valid(index))
                {
                    LevelResultRewardItemScroll lobbyItem = item.GetContent<LevelResultRewardItemScroll>();
                    if (lobbyItem != null)
                    {
                        lobbyItem.SetData(tmp[index]);
                    }
                }
            });            
        }
    }

    void HidePanel()
    {
        successPanel.SetActive(false);
        failPanel.SetActive(false);
        failHiddenStagePanel.SetActive(false);
        revivePanel.SetActive(false);
    }

    public void ShowRevive()
    {
        // The revive offer also goes through SetGameOver, so the level cameras are off and the
        // game is paused while it is shown.
        SetGameOver();
        ShowPanelRevive();
    }

    public void Show()
    {
        SetGameOver();

        // A result other than Clear or Fail opens no panel, although SetGameOver has already run.
        if(LevelPlayData.levelResult == LEVEL_RESULT.Clear)
            ShowPanelSuccess();
        else if (LevelPlayData.levelResult == LEVEL_RESULT.Fail)
            ShowPanelFail();
    }

    /// <summary>
    /// Coroutine started by ShowPanelSuccess. It raises LEVEL_CLEARED, stages the party around one
    /// point with the active hero in the centre, fills the assist and hero cards, and opens the
    /// success panel three seconds later.
    /// </summary>
    System.Collections.IEnumerator SetupPlayers()
    {
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.LEVEL_CLEARED));
        
        Vector3 p = Vector3.zero;
        AI activeAI = LevelManager.Instance.GetActiveHeroAI();
        if(activeAI == null)
        {
            Debug.LogError("SetupPlayers activeAI is null", LogFilter.SYSTEM);
        }

        // The line-up is centred on the boss regen point at the active hero's height, or on the
        // active hero itself when no such point exists.
        GameObject regenPoint = LevelRoundData.Instance.GetBossRegenPoint();
        if (regenPoint != null)
        {
            p = regenPoint.transform.position;
            p.y = activeAI.GetPosition().y;
        }
        else
        {
            p = activeAI.GetPosition();
        }

        int partyIndex = 0;

        // Clears every clear-screen card first; only the cards matched to a hero below are filled
        // again.
        HideHeroCard(false);

        TransformationBehaviour.Stop(ref activeAI);
        activeAI.navAgent.Warp(p);
        PlayerTargetCamera.Instance.TargetObject = activeAI.GetRootGameObject();

        // Waits one frame after warping the active hero and setting the camera target, then places
        // the rest of the party.
        yield return null;

        SetHeroAssistCard(heroInfoesAssist);

        List<AI> aiList = LevelManager.Instance.GetHeroAIList(false);
        int numAI = aiList.Count;
        int slot = 0;
        for (int i = 0; i < numAI; ++i)
        {
            AI ai = aiList[i];
            if (ai == null)
            {
                continue;
            }
            
            if (ai.buffManager != null)
            {
                ai.buffManager.ClearAllBuff();
            }
            
            // For an AI list [A, active, B], A is warped 1.3 left and forward into slot 0, the
            // active hero stays at p in slot 1, and B goes to the right into slot 2. Every
            // non-active hero after the first also lands in slot 2.
            if (ai == activeAI)
            {
                slot = 1;
                ai.PlaySuccessAnim();
            }
            else
            {
                ai.GetRootGameObject().SetActive(true);
                ai.GotoIdleState();
                ai.StopAni();                                
                ai.PlayDefaultAni();

                if (partyIndex == 0)
                {
                    slot = 0;
                    ai.navAgent.Warp(p + new Vector3(-1.3f, 0f, 1.3f));
                }
                else
                {
                    slot = 2;
                    ai.navAgent.Warp(p + new Vector3(1.3f, 0f, 1.3f));
                }

                if (ai.aniCtrl.IsExist("succ02"))
                {
                    CommonUtil.HideRemoveInLobbyObj(ai.GetRootGameObjectTransform());
                }
                
                ++partyIndex;
            }

            // everyone faces the front
            ai.GetRootGameObjectTransform().rotation = Quaternion.Euler(new Vector3(0f, -180f, 0f));

            // The card is chosen by slot, not by i; the i < Count check only limits which AI list
            // entries can fill a card.
            if (i < heroInfoes.Count)
            {
                MyHeroInfo heroInfo = Global.me.GetHero(ai.characterId);
                if (heroInfo != null)
                {
                    heroInfoes[slot].SetData(heroInfo);
                }
            }
        }
        
        PlayerTargetCamera.Instance.InstantMove();

        // The success panel opens three seconds later, after the heroes have been staged.
        Invoke("ShowClearResult", 3);
    }

    void ShowClearResult()
    {
        successPanel.SetActive(true);
    }

    bool IsHiddenStage()
    {
        return LevelPlayData.IsRaidHiddenStage();
    }

    void ShowFailResult()
    {
        if(IsHiddenStage())
        {
            failHiddenStagePanel.SetActive(true);
        }
        else
        {
            failPanel.SetActive(true);
        }
    }

    void SetHeroPlayerCard(List<LevelResultHeroInfo> heroResultCard)
    {
        // Cards follow deck slot positions. An empty slot leaves its card hidden, and later heroes
        // keep their own slot index.
        for (int i = 0; i < Global.me.deck.slotLength; ++i)
        {
            int heroId = Global.me.deck.GetCurrentHeroId(i);
            if (heroId > 0)
            {
                MyHeroInfo myHero = Global.me.GetHero(heroId);
                if (myHero != null && heroResultCard.Valid(i))
                {
                    heroResultCard[i].SetData(myHero);
                }
            }
        }        
    }

    void SetHeroAssistCard(List<LevelResultHeroInfo> heroResultCard)
    {
        DeckHeroList assistDeckList = Global.me.deck.RaidAssist;
        // Assist cards are packed together: slotIndex only advances when a hero is found, so the
        // assist list [X, missing, Y] fills cards 0 and 1.
        int slotIndex = 0;
        for (int i = 0; i < assistDeckList.HeroIdList.Count; ++i)
        {
            MyHeroInfo myHero = assistDeckList.GetMyHeroInfo(i);
            if (myHero != null && heroResultCard.Valid(slotIndex))
            {
                heroResultCard[slotIndex].SetData(myHero);
                ++slotIndex;
            }
        }
    }

    void HideHeroCard(bool isFail)
    {
        // Hides the fail screen's cards when isFail is true, and the clear screen's cards
        // otherwise.
        if(isFail)
        {
            for (int slot = 0; slot < heroInfoes.Count; ++slot)
            {
                heroInfoes_fail[slot].Hide();
            }

            for (int slot = 0; slot < heroInfoesAssist.Count; ++slot)
            {
                heroInfoesAssist_fail[slot].Hide();
            }
        }
        else
        {
            for (int slot = 0; slot < heroInfoes.Count; ++slot)
            {
                heroInfoes[slot].Hide();
            }

            for (int slot = 0; slot < heroInfoesAssist.Count; ++slot)
            {
                heroInfoesAssist[slot].Hide();
            }
        }
    }

	/// <summary>
	/// Deactivates each hero's root object, skipping null entries, so only the boss or mobs stay
	/// visible on the fail screen.
	/// </summary>
	void HidePlayers()
	{
        List<AI> aiList = LevelManager.Instance.GetHeroAIList(false);
        if (aiList != null)
        {
            int numAI = aiList.Count;
            for (int i = 0; i < numAI; ++i)
            {
                AI ai = aiList[i];
                if (ai != null)
                {
                    GameObject root = ai.GetRootGameObject();
                    if (root != null)
                    {
                        root.SetActive(false);
                    }
                }
            }
        }
	}

    void SetGameOver()
    {
        AI bossAI = LevelManager.Instance.GetBossAI();
        if( bossAI != null && bossAI.aniCtrl != null )
        {
            bossAI.aniCtrl.CameraOff();
        }

        LevelPlayData.PrevStageIndex = LevelPlayData.StageIndex;

        // 모든 연출 정지
		TimerManager.SetTimeScale( 1f, false, false );

		NGUITools.SetActive( hudCamera, false );
		NGUITools.SetActive( gameCamera, false );
        
        // game sound should stay ON considering remaining battle state and player can continue.
        LevelUIManager.Instance.PauseGame(false, true);
	
		VibrationManager.Vibrate( );		

		if(LevelUIManager.Instance)
		{
			LevelUIManager.Instance.ShowEnemyTarget(false);
			LevelUIManager.Instance.SetMoveTarget(null);
		}

        // The same clear time string goes to all three screens, because which one opens is decided
        // later.
        string timeString = TimerManager.GetTimeString(LevelPlayData.ClearTime, false);
        lbRecordTimeSucc.text = timeString;
        lbRecordTimeFail.text = timeString;
        lbRecordTimeFailHiddenStage.text = timeString;
    }

    void ShowPanelSuccess()
    {
		HidePanel();
        Global.audioMgr.PlayBGM("Stage_BGM_mission_complete");

        // Records the clear with its rank before the rewards are listed and the heroes staged.
        Global.me.stagePlayInfo.ClearStage(LevelPlayData.StageIndex, LevelPlayData.ResultRank);

        SetReward();
        StartCoroutine("SetupPlayers");
    }

    void ShowPanelFail()
    {
        // The audio listener is detached here; PlayBossSuccessAni reattaches it to the boss when a
        // living boss plays its animation.
        LevelManager.Instance.AttachAudioListener(false);

        HidePanel();

        HideHeroCard(true);
        HidePlayers();

        if(IsHiddenStage())
        {
            List<MobRegenObserver> list = LevelRoundData.Instance.GetBossMobRegenObserverList(false);

			// The sorted order decides the card order and which mob is staged as the surviving
			// boss.
			MobRegenObserver.SortForRaidHiddenStageResult(ref list);

            List<int> appearedMobGroup = new List<int>();

            bool found = false;
            int index = 0;
            int i = 0;
            // i walks the mob cards and index walks the observers. A repeated mobGroup skips its
            // observer without advancing i, so the same card takes the next observer. For groups
            // [A, A, B] and three cards, card 0 shows the first A, card 1 shows B and card 2 is
            // hidden.
            while (i < mobCardHiddenStage.Length)
            {
                MobCard widget = mobCardHiddenStage[i];
                if(list.Valid(index))
                {
                    MobRegenObserver o = list[index]; ++index;
                    if(appearedMobGroup.Contains(o.RegenData_.mobGroup))
                    {
                        continue;
                    }

                    appearedMobGroup.Add(o.RegenData_.mobGroup);
                    widget.gameObject.SetActive(true);
                    int data = o.RegenData_.mob;
                    widget.SetData(data);
                    lbBossHpHiddenStage[i].text = o.GetHpString();
                    sprBossHpHiddenStage[i].fillAmount = Mathf.Min(1f, o.GetHpRate());

                    // Only the first living observer is staged with its success animation; each
                    // later observer that gets a card has its model hidden.
                    if(false == found && o.AI_ != null && !o.AI_.IsDead())
                    {
                        PlayBossSuccessAni(o.AI_, true);
                        found = true;
                    }
                    else
                    {
                        HideAI(o.AI_);
                    }
                }
                else
                {
                    widget.gameObject.SetActive(false);
                }
                ++i;
            }
        }
        else
        {
            SetHeroPlayerCard(heroInfoes_fail);
            SetHeroAssistCard(heroInfoesAssist_fail);

            AI bossAI = LevelManager.Instance.GetBossAI();
            if (bossAI != null)
            {
                PlayBossSuccessAni(bossAI, true);
                lbBossHp.text = bossAI.GetHpString();
                sprBossHp.fillAmount = Mathf.Min(1f, bossAI.GetHpRate());
            }
            else
            {
                // Without a boss AI, the HP label shows 0 and the bar is empty.
                lbBossHp.text = "0";
                sprBossHp.fillAmount = 0f;
            }
        }

        Global.audioMgr.PlaySFX("Stage_failed_cntnd", 0f, false);
        Global.audioMgr.PlayBGM("Stage_BGM_Failed");

		// ShowFailResult opens the plain or hidden-stage fail panel three seconds later.
		Invoke("ShowFailResult", 3f);
    }

    void HideAI(AI ai)
    {
        if(ai == null)
            return;

        GameObject go = ai.GetRootGameObject();
        if(go != null)
        {
            go.SetActive(false);
        }
    }

    void PlayBossSuccessAni(AI boss, bool playAni)
    {
        if( boss.buffManager != null )
        {
            boss.buffManager.ClearAllBuff();
        }

        // A dead boss only loses its buffs. A living boss is warped to its own regen point, or to
        // the boss regen point when that is missing, keeping its height and taking the point's
        // rotation.
        if (!boss.IsDead())
        {
            GameObject regenPoint = LevelRoundData.Instance.GetRegenPoint(boss.RegenPoint);
            if (null == regenPoint)
            {
                regenPoint = LevelRoundData.Instance.GetBossRegenPoint();
            }

            if (regenPoint != null)
            {
                Vector3 p = regenPoint.transform.position;
                p.y = boss.GetPosition().y;
                boss.navAgent.Warp(p);
                boss.GetRootGameObjectTransform().rotation = regenPoint.transform.rotation;
            }

			if(playAni)
			{
				boss.PlaySuccessAnim();
				LevelManager.Instance.AttachAudioListener(true, boss.GetRootGameObject());
			}
        }
    }

    void ShowPanelRevive()
    {
		successPanel.SetActive(false);
		failPanel.SetActive(false);
        failHiddenStagePanel.SetActive(false);
		revivePanel.SetActive(true);

        AI bossAI = null;

        // On hidden stages the offer shows the first living mob in the sorted observer list.
        // Otherwise, or when all of them are dead, it shows the level's boss AI.
        if (IsHiddenStage())
        {
            List<MobRegenObserver> list = LevelRoundData.Instance.GetBossMobRegenObserverList(false);

            MobRegenObserver.SortForRaidHiddenStageResult(ref list);

            for(int i=0; i<list.Count; ++i)
            {
                if(!list[i].IsDead)
                {
                    bossAI = list[i].AI_;
                    break;
                }
            }
        }

        if(bossAI == null)
        {
            bossAI = LevelManager.Instance.GetBossAI();
        }

        // The boss section is hidden entirely when no boss AI is found.
        revive_bossRoot.SetActive(null != bossAI);
        if (bossAI != null)
        {
            MobData b = Global.db.GetMobData(bossAI.CharacterId);
            if (b != null)
            {
                CommonUtil.SetCharacterTexture(revive_bossTexture, b.prefabName, false);
            }
            revive_lbBossHp.text = bossAI.GetHpString();
            revive_sprBossHp.fillAmount = Mathf.Min(1f, bossAI.GetHpRate());
        }

        int reviveCash = LevelPlayData.ReviveCash;
        // A positive revive price shows the paid button along with the player's cash; a price of 0
        // or less shows the free button instead.
        if (reviveCash > 0)
        {
            revive_btn.SetActive(true);
            revive_hasCashRoot.SetActive(true);
            revive_btn_free.SetActive(false);

            revive_lbCash.text = LevelPlayData.ReviveCash.ToString("n0");
            revivie_lbHasCash.text = LevelPlayData.ReviveRaidMyCash.ToString("n0");

            // The VIP row appears only for a positive rate. The rate is passed through
            // CommonUtil.GetPermillage, floored and negated, then placed in the
            // VIP_RAID_CONTINUE_DISCOUNT text.
            revive_vip_discount.SetActive(LevelPlayData.ReviveVipDiscountRate > 0);
            if (revive_vip_discount.activeSelf)
            {
                revive_vip_lbDiscount.text = string.Format(Localization.Get("VIP_RAID_CONTINUE_DISCOUNT"), -Mathf.FloorToInt(CommonUtil.GetPermillage(LevelPlayData.ReviveVipDiscountRate)));
            }
        }
        else
        {
            revive_btn.SetActive(false);
            revive_hasCashRoot.SetActive(false);
            revive_btn_free.SetActive(true);
        }
        // When no revive limit is set, the remaining-count label is left blank.
        if (LevelPlayData.ReviveMaxCount > 0)
        {
            revive_lbRemainCount.text = string.Format(Localization.Get("RAID_CONTINUE_COUNT"), LevelPlayData.GetReviveRemainCount());
        }
        else
        {
            revive_lbRemainCount.text = string.Empty;
        }
	}

	void Revive()
	{
		// Reverses SetGameOver's camera changes and hides this panel before LevelManager revives
		// the party.
		NGUITools.SetActive( hudCamera, true );
		NGUITools.SetActive( gameCamera, true );
		NGUITools.SetActive( gameObject, false );

		LevelManager.Instance.Revival();
	}

    void OnContinueBossRaidOk()
    {
        // Adds the current clear time to the maximum play time before reviving.
        LevelPlayData.AddPlayMaxTime(LevelPlayData.ClearTime);
        Revive();
    }

    void OnContinueBossRaidFail(string errorCode)
    {
        // The error code goes to PacketErrorcode.RaidFail with no callbacks, and the revive panel
        // stays as it is.
        PacketErrorcode.RaidFail(errorCode, null, null);
    }
}
