/*
 * Runs the lobby screen. Button handlers either switch scenes or send requests. On each lobby
 * entry, ShowEventPopup builds a queue of popup steps on the shared executor under LOBBY_ENTER,
 * giving each step a priority number, and then calls Exec. Each step is expected to call Executor
 * Next for LOBBY_ENTER when it finishes, either directly or through NextExcute and the named close
 * handlers, so the next step can run. OnEnable also runs a one-time push-permission sync whose
 * progress is kept in PlayerPrefs and in plugin counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SceneLobby : SceneBase<SceneLobby>
{
    public GameObject costumeAlarm;
    public GameObject contentsMenuAlarm;
    public LockUI pvpLock;
    public LockUI shieldLock;
    public LockUI allianceLock;
    public UIButton allianceBtn;
    public GameObject btnGachaShop;
    public GameObject btnUniform;
    public GameObject costumeSale;

    public GameObject allianceButtonEffect;
    public LobbyPromotionView promotionView;
    public LobbyContentsMenu contentsMenu;

    public GameObject raidRewardButton;

    /// <summary>
    /// Set once in Start. Until then, Show leaves promotion setup and the popup queue to Start, so
    /// the first entry builds them only from Start.
    /// </summary>
    private bool isStart;
    /// <summary>
    /// Makes the push-permission check in OnEnable run at most once per instance of this component,
    /// even though OnEnable fires on every re-enable.
    /// </summary>
    private bool isCheckPush;

    /// <summary>
    /// button callback
    /// </summary>
    public void OnClickMenuHeroList()
    {
        Global.sceneMgr.SwitchScene(SCENE.HeroManage, false);
    }
    public void OnClickFriend()
    {
        Global.sceneMgr.SwitchSceneWithOption(SCENE.FriendList, SceneFriendList.Tabs.GameFriends, false);
    }
    public void OnClickInventory()
    {
        Global.sceneMgr.SwitchScene(SCENE.Inventory, false);
    }
    public void OnClickStageList()
    {
        Global.sceneMgr.SwitchScene(SCENE.StageList, false);
    }
    public void OnClickAlliance()
    {
        // With no lock reference the button does nothing. While the lock is on, the
        // unlock-condition text for the alliance unlock stage is shown instead of switching
        // scenes.
        if (allianceLock == null) return;
        if (!allianceLock.IsLock())
        {
            Global.sceneMgr.SwitchScene(SCENE.Alliance, false);
        }
        else
        {
            string desc = StageData.GetUnlockModeString(Global.constant.UnlockAllianceStageId);
            StageData.ShowUnlockModeCondition(Global.constant.UnlockAllianceStageId, desc, "UNLOCK_1");
        }
    }
    public void OnClickComicsCard()
    {
        // Set before SwitchScene so the requested initial state is already stored when the scene
        // change happens.
        SceneComicsCard.FORCE_INIT_STATE = SceneComicsCard.STATE.MANAGE_EQUIP_CARD_DEFAULT;
        Global.sceneMgr.SwitchScene(SCENE.ComicsCard, false);
    }
    public void OnClickModeList()
    {
        Global.sceneMgr.SwitchScene(SCENE.ModeList, false);
    }
    public void OnClickMissionList()
    {
        Global.sceneMgr.SwitchScene(SCENE.MissionList, false);
    }
    public void OnClickShop()
    {
        Global.sceneMgr.SwitchScene(SCENE.Shop, false);
    }
    public void OnClickGachaShop()
    {
        // The static shop arguments are filled before the switch so the shop opens on the gacha
        // type and category. OnClickShop leaves them as they are.
        ShopViewController.Arg.type = SHOP_TYPE.GACHA;
        ShopViewController.Arg.category = SHOP_CATEGORY.GACHA;
        Global.sceneMgr.SwitchScene(SCENE.Shop, false);
    }
    public void OnClickHeroRank()
    {
        // Sends a request instead of switching scenes. GetHeroHotRankOk is the handler here that
        // switches to the rank scene.
        Global.packetTransfer.GetHeroHotRank(gameObject, PacketTransfer.CacheCmd.Send);
    }
    public void OnClickBook()
    {
        Global.sceneMgr.SwitchScene(SCENE.HeroBook, false);
    }
    public void OnClickCostume()
    {
        Global.sceneMgr.SwitchScene(SCENE.HeroCostume, false);
    }

    public void OnClickSynastry()
    {
        Global.synastry.Show(null);
    }

    public void OnClickShieldLab()
    {
        // Locked case: the message names the unlock stage as chapter-step (chapter 3, step 5 gives
        // "3-5") plus the stage name. Nothing is shown if the lock has no parent or the stage data
        // is missing.
        if (shieldLock != null && shieldLock.IsLock())
        {
            Transform parentTr = shieldLock.transform.parent;
            if (null != parentTr)
            {
                StageData stageData = Global.db.GetStageData(Global.constant.UnlockShieldLabStageId, false);
                if (stageData != null)
                {
                    Global.popup.ShowOk(string.Format(Localization.Get("SHIELDLAB_ENTER"), string.Format("{0}-{1}", stageData.chapter, stageData.step), stageData.Name));
                }
            }
        }
        else
        {
            // Unlocked case: ask the server first when lab info was never loaded or
            // CheckRemainShieldLabSync returns true. Otherwise enter at once.
            if (!Global.me.shieldLabInfo.init || Global.timerManager.CheckRemainShieldLabSync())
            {
                Global.packetTransfer.EnterShieldLab(gameObject);
            }
            else EnterShieldLabOk();
        }
    }

    /// <summary>
    /// The optional result string lets OnClickShieldLab call it with no argument. After the switch,
    /// a running shield-lab tutorial step is advanced.
    /// </summary>
    void EnterShieldLabOk(string result = "")
    {
        Global.sceneMgr.SwitchScene(SCENE.ShieldLab, false);

        if(Global.Tutorial.IsCurrentShieldLab)
        {
            Global.Tutorial.UI.Next(true);
        }
    }

    /// <summary>
    /// Registers this scene as Lobby and switches to it, turns off multi-touch for all UI cameras,
    /// and refreshes the recording watermark when recording is available.
    /// </summary>
    private void Awake()
    {
        Handheld.ClearShaderCache();

        AddScene(SCENE.Lobby);
        Global.sceneMgr.SwitchScene(SCENE.Lobby, false);

        UICamera.entireCameraMultiTouchEnable = false;

        if (Plugins.GameCenter.IsRecordEnable())
            Global.googleVideoRecording.UpdateWaterMark(false);
    }

    void OnEnable()
    {
        Global.me.CheckFirstBuyUniform();
        Global.me.shopEvent.UpdateBannerQueue();

        // Runs on every enable: the costume alarm and sale badges are switched on or off from the
        // current shop state.
        if (costumeAlarm != null)
        {
            costumeAlarm.SetActive(Global.me.shopEvent.HasCostumeShopEventAlram());
        }

        if (costumeSale != null)
            costumeSale.SetActive(Global.me.IsFirstBuyUniform());

        Global.popup.ShowNextHeroReward();
        Global.service.ShowLobbyButton(this);

        Global.me.autoStartStage.Reset();

	    // The push sync needs the plugin in use, a device registered for remote notifications, and
	    // no check done yet by this instance.
	    if(Global.service.IsFenretoPushUsed()
            && Plugins.common.IsRegisteredForRemoteNotification()
            && !isCheckPush)
	    {
		    // PUSH_INIT stays 0 until a set-default call succeeds and OnSetPushAllowStateOk writes
		    // 1, so a failed attempt is tried again by the next lobby instance.
		    if (PlayerPrefs.GetInt("PUSH_INIT", 0) == 0) // need first call "AllowPushState_Set_DEFAULT" API
			    SetDefaultPushAllowState();
		    else
		    {
			    // pushStateGetMaxPCount caps how many get calls are made. Each call here uses one,
			    // and a successful reply sets it to 0. Example: with 2 and every reply failing,
			    // two later lobby instances each send one get, then no more are sent.
			    if (Plugins.FenretoS.pushStateGetMaxPCount > 0) // need next call "AllowPushState_Get" API !! only SetAllowPushState_Default() done
			    {
				    Plugins.FenretoS.pushStateGetMaxPCount -= 1;
				    GetPushAllowState();
			    }
		    }

		    isCheckPush = true;
	    }
    }

    void SetDefaultPushAllowState()
    {
        if (!Plugins.common.IsRegisteredForRemoteNotification()) return;

	    try
	    {
		    string url = string.Empty;
		    string _param = string.Empty;
		    // Plugin flags are reset first, so the three allow values read below reflect that
		    // reset. If no URL can be built, the failure handler runs and turns all push states
		    // off.
		    Plugins.FenretoS.SetDefaultPushAllowState();
		    if (Plugins.FenretoS.GetPushSettingUrlForSet(ref url, ref _param,
			    Plugins.FenretoS.allowNoticePush,
			    Plugins.FenretoS.allowGamePush,
			    Plugins.FenretoS.allowNightNoticePush))
		    {
			    // Handler names are passed as strings with this GameObject, so renaming
			    // OnSetPushAllowStateOk or OnSetPushAllowStateFail breaks the reply path.
			    Global.www.PostWithJson(url, _param, gameObject, "OnSetPushAllowStateOk", "OnSetPushAllowStateFail");
		    }
		    else OnSetPushAllowStateFail(null);
	    }
	    catch (Exception e)
	    {
		    // An exception is only logged. No handler runs, so PUSH_INIT stays 0.
		    Debug.LogException(e);
	    }
    }
    public void OnSetPushAllowStateOk(WWWResult result)
    {
        // Only a reply that parses counts as success. It marks the default as set and clears the
        // get budget, so no get call follows.
        if(result != null && Plugins.FenretoS.ParseResultPushAllowState(result.text))
        {
            PlayerPrefs.SetInt("PUSH_INIT", 1);
            Plugins.FenretoS.pushStateGetMaxPCount = 0;
        }
    }
    public void OnSetPushAllowStateFail(WWWResult result)
    {
        // Any failure turns every push category off locally.
        Plugins.FenretoS.SetAllPushState(false);
    }

    void GetPushAllowState()
    {
        string url = string.Empty;

        if (Plugins.FenretoS.GetUrlForGetPushAllow(ref url))
        {
            // As with the set call, the reply handlers are named by string and must match the
            // methods below.
            Global.www.Get(url, gameObject, "OnGetPushAllowStateOk", "OnGetPushAllowStateFail", false, 0, true);
        }
	    else OnGetPushAllowStateFail(null);
    }

    public void OnGetPushAllowStateOk(WWWResult result)
    {
        if(result != null && Plugins.FenretoS.ParseResultPushAllowState(result.text))
        {
            Plugins.FenretoS.pushStateGetMaxPCount = 0;
        }
    }

    public void OnGetPushAllowStateFail(WWWResult result)
    {
        Plugins.FenretoS.SetAllPushState(false);
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Wraps one notice mail in a sequential LOBBY_ENTER step. Draw-hero event mails go through the
    /// reward-candidate check first. In both cases OnNoticeMailPopupClose advances the queue when
    /// the popup closes.
    /// </summary>
    void RegisterNoticeExecutor(GameObject go, MailData mail, int prior)
    {
        Global.executor.Register(() =>
        {
            if (mail.IsDrawHeroEvent) 
            {
                Global.GetPrefab<NoticeMailPopup>().CheckRewardCandidateAndShow(mail, (sender) => OnNoticeMailPopupClose());
            }
            else
            {
                Global.GetPrefab<NoticeMailPopup>().Show(mail, (sender) => OnNoticeMailPopupClose());
            }
        },
        EXECUTOR_TIME.LOBBY_ENTER,
        prior,
        EXECUTOR_TYPE.SEQ);
    }

    /// <summary>
    /// Gives each mail its own priority, counting up from basePrior, so list order is kept. With
    /// basePrior 60 and three mails they get 60, 61 and 62. A null list registers nothing.
    /// </summary>
    void RegisterNoticeExcutors(List<MailData> noticeList, int basePrior)
    {
        if (null != noticeList)
        {
            for (int i = 0; i < noticeList.Count; ++i)
            {
                RegisterNoticeExecutor(gameObject, noticeList[i], basePrior + i);
            }
        }
    }

    /// <summary>
    /// On entries after Start has run, this re-initialises the promotion banner and rebuilds the
    /// popup queue. Lock widgets are set up again each time with their unlock tests: pvp and
    /// alliance use a test that always passes, while shield lab requires its unlock stage to be
    /// cleared.
    /// </summary>
    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);
        if(isStart)
        {
            promotionView.Init();
            ShowEventPopup();
        }

        pvpLock.Init(()=> { return true; });

        shieldLock.Init(() =>
        {
            return Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockShieldLabStageId);
        });
        // Server flags hide whole buttons: the shield lab lock's parent and the alliance button
        // are hidden when their server lock is set.
        shieldLock.transform.parent.gameObject.SetActive(!ServerInfo.ShieldLock);

        bool lockTemp = ServerInfo.AllianceLock;
        
        allianceBtn.gameObject.SetActive(!lockTemp);

        allianceLock.Init(() => { return true; });

        if (allianceButtonEffect != null)
        {
            // The attention effect shows only while the player has no alliance.
            allianceButtonEffect.SetActive(!Global.me.myAlliance.Has);
        }
    }

    /// <summary>
    /// Clears IsEnterTitle, so popups gated on it (alliance invite, guide quest, direct hero-map
    /// pick) appear only on the first lobby entry after the title. The contents menu is closed
    /// before the base hide.
    /// </summary>
    public override void Hide(bool isBack)
    {
        Global.sceneMgr.IsEnterTitle = false;
        OnClickHideContents();
        base.Hide(isBack);
    }

    /// <summary>
    /// Registers two steps per stored influence-war result: the result popup at priority 1+idx and
    /// the rank reward popup at 10+idx. Two results give result popups at 1 and 2 and reward popups
    /// at 10 and 11.
    /// </summary>
    void ShowIinfluenceWarPopup()
    {
        // 인플루언스 전 결과
        List<InfluenceWarResult> resultLst = Global.me.influenceWarResultList;

        int idx = 0;
        // Each pass removes the head, so the loop empties Global.me.influenceWarResultList and
        // each result is queued only once.
        while (resultLst.Count > 0)
        {
            // Declared inside the loop so each lambda captures its own result rather than a shared
            // variable.
            var result = resultLst[0];
            Global.executor.Register(() =>
            {
                InfluenceWarResultPopup.Show(result, NextExcute);
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            1 + idx,
            EXECUTOR_TYPE.SEQ);
            Global.executor.Register(() =>
            {
                var rankRewards = result.GetRankRewards();

                InfluenceWarRewardPopup.Show(rankRewards, NextExcute);
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            10 + idx,
            EXECUTOR_TYPE.SEQ);

            resultLst.Remove(result);
            idx++;
        }

        // 셀렉트 팝업
        if (Global.me.stagePlayInfo.IsStageClear(Global.constant.PopupInfulenceUnlock) && Global.me.influenceWar.enableSelectOnce)
        {
            // The side selection is offered only when its unlock stage is cleared and
            // enableSelectOnce is set. Its priority is 20, higher than the result slots above.
            Global.executor.Register(()=>
            {
                InfluenceWarSelectPopup.Show(NextExcute);
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            20,
            EXECUTOR_TYPE.SEQ);
        }
    }

    void ShowEventArenaPopup()
    {
        if (Global.me.eventArena.IsRankReward())
        {
            Global.executor.Register(() =>
            {

                // Checked both at registration and when the step runs. If the reward is gone by
                // run time, the step just advances.
                if (Global.me.eventArena.IsRankReward())
                {
                    // The close handler is named by string. OnEventArenaReardPopupClose advances
                    // the queue.
                    EventArenaRankRewardPopup.ShowList(gameObject, "OnEventArenaReardPopupClose");
                }
                else
                {
                    NextExcute();
                }
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            21,
            EXECUTOR_TYPE.SEQ);
        }
    }

    void ShowNewsPopup()
    {
        if (!NewsData.IsCurrentNewsRead())
        {
            Global.executor.Register(() =>
            {
                // Rechecked when the step runs. The news is marked read right after it is shown,
                // and closing the popup advances the queue.
                if (!NewsData.IsCurrentNewsRead())
                {
                    Global.GetPrefab<NewsPopup>().Show();
                    Global.GetPrefab<NewsPopup>().SetOnCloseDelegate(() =>
                    {
                        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
                    });
                    NewsData.SetCurrentNewsAsRead();
                }
                else
                    NextExcute();
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            22,
            EXECUTOR_TYPE.SEQ);
        }
    }

    void ShowNoticePopup()
    {
        // When the notice list needs updating, step 23 fetches it, and OnGetNoticeOk then
        // registers the notice popups. Otherwise the notice popups are registered at once from
        // cached mail.
        if (Global.me.myMail.NeedsToUpdateNoticeList())
        {
            Global.executor.Register(() =>
            {
                Global.packetTransfer.GetNotice(gameObject);
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            23,
            EXECUTOR_TYPE.SEQ);
        }
        else
        {
            RegisterNoticeEvents();
        }
    }

    bool ShowAlliancePopup()
    {
        if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockAllianceStageId))
            return false;

        // Random.Range with ints excludes the upper bound, so the roll is 1 to 9999. The invite
        // shows when the roll is at most AllianceUnlockPopProb, so a value of 500 gives about a 5%
        // chance.
        if (!Global.me.myAlliance.Has && Global.sceneMgr.IsEnterTitle && !allianceLock.IsLock()
            && global::UnityEngine.Random.Range(1, 10000) <= Global.constant.AllianceUnlockPopProb)
        {
            Global.executor.Register(() =>
            {
                // Accept and dismiss are given as method names on this object: accepting runs
                // OnClickAlliance and dismissing runs NextExcute.
                Global.GetPrefab<JoinAlliancePopup>().Show(
                    this.gameObject, "OnClickAlliance", "NextExcute");
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            24,
            EXECUTOR_TYPE.SEQ);

            // True tells ShowSinglePopup that a step was queued.
            return true;
        }

        return false;
    }

    void ShowTutorial()
    {
        Global.executor.Register(()=>
        {
            // Tutorial step at priority 90. The tutorial's finish callback advances the queue.
            Global.Tutorial.Show(SCENE.Lobby, () => 
            {
                Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
            });
        },
        EXECUTOR_TIME.LOBBY_ENTER,
        90,
        EXECUTOR_TYPE.SEQ);
    }

    void ShowTermHeroMapPopup()
    {
        if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage))
            return;

        // isShowTermEventPopup is a one-shot flag and is cleared here. The hero-map term ability
        // is preferred, with the other term ability as fallback. The benefit popup then opens the
        // hero grade picker.
        if (Global.me.isShowTermEventPopup)
        {
            Global.me.isShowTermEventPopup = false;

            var termData = Global.me.termAbilityList.Contains(ABILITY.TermHeroMap) ? Global.me.termAbilityList.Find(ABILITY.TermHeroMap) : Global.me.termAbilityList.Find(ABILITY.TermTonyStark);
            if (null != termData)
            {
                Global.executor.Register(() =>
                    {
                        Global.GetPrefab<NewbieBenefit>().Show(termData, () =>
                        {
                            Global.GetPrefab<SelectHeroGradePopup>().Show("GOODS_" + termData.goodsId, termData.randomPickID, ItemSelectChosenType.HeroMap);
                            // Picking a hero sends the reward request through OnSelectHeroOk.
                            // Cancelling shows a notice whose OK advances the queue.
                            Global.GetPrefab<SelectHeroGradePopup>().SetDelegate_OnSelect(OnSelectHeroOk);
                            Global.GetPrefab<SelectHeroGradePopup>().SetDelegate_OnCancel(OnSelectHeroCancel);
                        });
                    }, EXECUTOR_TIME.LOBBY_ENTER, 40, EXECUTOR_TYPE.SEQ);
            }
        }
        else if (Global.sceneMgr.IsEnterTitle && Global.me.termAbilityList.IsGainHeroMap())
        {
            // On the first entry after the title, while a hero map can still be gained, the picker
            // opens directly at priority 41 without the benefit popup.
            var termData = Global.me.termAbilityList.Find(ABILITY.TermHeroMap);
            if (null != termData)
            {
                Global.executor.Register(() =>
                    {
                        Global.GetPrefab<SelectHeroGradePopup>().Show("GOODS_" + termData.goodsId, termData.randomPickID, ItemSelectChosenType.HeroMap);
                        Global.GetPrefab<SelectHeroGradePopup>().SetDelegate_OnSelect(OnSelectHeroOk);
                        Global.GetPrefab<SelectHeroGradePopup>().SetDelegate_OnCancel(OnSelectHeroCancel);
                    }, EXECUTOR_TIME.LOBBY_ENTER, 41, EXECUTOR_TYPE.SEQ);
            }
        }
    }

    void ShowRaidTermAbilityPopup()
    {
        var newAbil = Global.me.termAbilityRaid.GetNewData();
        // A step is queued only for a non-null new raid term ability, at priority 50.
        if(null != newAbil)
        {
            Global.executor.Register(() =>
            {
                Global.raidRewardPopup.ShowPopup(newAbil);
            }, EXECUTOR_TIME.LOBBY_ENTER, 50, EXECUTOR_TYPE.SEQ);
        }
    }

    void ShowMissionPopup(TUTORIAL_MAINSTEP mainStep)
    {
        if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage))
            return;

        // Mission notices are skipped during the three listed tutorial steps. Only the
        // registration below depends on this if. CheckMissionNotice is given a callback that
        // advances the queue.
        if(mainStep != TUTORIAL_MAINSTEP.START_HIDDEN_STAGE
            && mainStep != TUTORIAL_MAINSTEP.START_STAGE_NORMAL
            && mainStep != TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR)
        Global.executor.Register(() =>
        {
            Global.me.CheckMissionNotice(() =>{Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);}, false);
        }, EXECUTOR_TIME.LOBBY_ENTER, 91, EXECUTOR_TYPE.SEQ);
    }

    bool CheckData()
    {
        // Always true, so Exec in ShowEventPopup runs whenever that point is reached.
        return true;
    }

    void ShowEventPopup()
    {
        // No popups are queued while a tutorial is running or a reserved one starts.
        if (Global.Tutorial.IsPlaying() || Global.Tutorial.ShowReserveTutorial())
            return;

        // One-shot skip: the flag is cleared and this entry queues nothing and does not call Exec.
        if (Global.sceneMgr.IsIgnoreExcutor)
        {
            Global.sceneMgr.IsIgnoreExcutor = false;
            return;
        }

        // The result, attendance, arena, news and notice steps all need the story tutorial stage
        // cleared.
        if (Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage))
        {
            ShowIinfluenceWarPopup();
            CheckAttendanceReward();
            ShowEventArenaPopup();
            ShowNewsPopup();
            ShowNoticePopup();
        }

        TUTORIAL_MAINSTEP mainStep;
        // A non-zero lobby tutorial step queues the tutorial in place of the daily popups and the
        // single popup. mainStep still goes to ShowMissionPopup in both cases.
        int tutorialStep = Global.Tutorial.GetTutorialStep(SCENE.Lobby, out mainStep);
        if (tutorialStep != 0)
        {
            ShowTutorial();
        }
        else
        {
            // show per day popups
            ShowTermHeroMapPopup();
            ShowDailyAttainmentReward();
            ShowGuideQuestPopup();
        }
        ShowMissionPopup(mainStep);

        if (tutorialStep == 0) {
            ShowSinglePopup();
        }

        // Starts the registered steps, which then move forward one by one through Executor Next.
        if (CheckData())
            Global.executor.Exec(EXECUTOR_TIME.LOBBY_ENTER);
    }

    void ShowSinglePopup()
    {
        // Queues at most one step at priority 900, checked in order: hero-map expiry, the other
        // term ability's expiry, then the login condition shop. Each early return also skips the
        // alliance invite, which is tried only when none of these was queued. Nothing here runs on
        // first login.
        if (!Global.me.isFirstLogin && Global.me.stagePlayInfo.IsStageClear(Global.constant.PopupGoodsUnlock))
        {
            if (Global.me.termAbilityList.CheckEveryDayHeroMapExpiryDateToClose())
            {
                Global.executor.Register(() =>
                {
                    Global.GetPrefab<ConditionShopPopup>().ShowHeroMap(() =>
                    {
                        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
                    });

                }, EXECUTOR_TIME.LOBBY_ENTER, 900, EXECUTOR_TYPE.SEQ);
                return;
            }
            else if (Global.me.termAbilityList.CheckTonyStarkExpiryDateToClose())
            {
                Global.executor.Register(()=>
                {
                    Global.GetPrefab<ConditionShopPopup>().ShowTonyStark(() =>
                    {
                        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
                    });
                }, EXECUTOR_TIME.LOBBY_ENTER, 900, EXECUTOR_TYPE.SEQ);
                return;
            }
            else if (Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage))
            {
                ConditionShopData shopData = Global.db.GetConditionShopDataWithPriority(CALL_TYPE.LOGIN);
                // An id of 0 counts as no shop.
                if (shopData != null && shopData.id != 0)
                {
                    Global.executor.Register(() =>
                    {
                        Global.GetPrefab<ConditionShopPopup>().Show(shopData.id, () =>
                        {
                            Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
                        });
                    }, EXECUTOR_TIME.LOBBY_ENTER, 900, EXECUTOR_TYPE.SEQ);
                    return;
                }
            }
        }

        if (ShowAlliancePopup())
            return;
    }

    void ShowDailyAttainmentReward()
    {
        if (Global.me.FullDailyStageAttainment)
        {
            Global.executor.Register(() =>
            {
                // Rechecked at run time. GetWeeklyStageRewardOk shows the weekly rewards, and that
                // popup advances the queue when it closes.
                if(Global.me.FullDailyStageAttainment)
                    Global.packetTransfer.GetWeeklyStageReward(gameObject);
            }, EXECUTOR_TIME.LOBBY_ENTER, 43, EXECUTOR_TYPE.SEQ);
        }
    }

    void GetWeeklyStageRewardOk(List<RewardData> rewards)
    {
        // Lists the weekly bonus rewards. Closing the list advances the queue.
        ItemRewardListPopup.Show(Localization.Get("POPUP_STAGE_WEEKLY_BONUS_TITLE"), 
            Localization.Get("POPUP_STAGE_WEEKLY_BONUS_INFO"), rewards, NextExcute);
    }

    void ShowGuideQuestPopup()
    {
		// Shown only when the guide quest is enabled, on the first entry after the title, and with
		// no quest in progress.
		if(Global.me.enableGuideQuest() &&
			Global.sceneMgr.IsEnterTitle &&
			!Global.me.guideQuest.IsProgressQuest())
		{
			Global.executor.Register(()=>
			{
				Global.GetPrefab<GuideQuestPopup>().ShowWithCloseDelegate(NextExcute);
			},
			EXECUTOR_TIME.LOBBY_ENTER,
			51,
			EXECUTOR_TYPE.SEQ);
		}
    }

    public void NextExcute()
    {
        // Public, so it can be named as a string callback as well as passed as a delegate.
        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
    }

    #region 첫 캐쉬지급 처리
    public void GetTermServiceRewardOK(List<RewardData> rewardList)
    {
        // A null list shows nothing. Only the first reward is shown, under the MAIL_7 title, and
        // closing it advances the queue.
        if (null == rewardList)
            return;

        if (rewardList.Count > 0)
        {
            ItemRewardPopup.Show(Localization.Get("MAIL_7"),
                rewardList[0],
                string.Empty,
                () =>
                {
                    Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
                });
        }
    }

    void OnSelectHeroOk(RewardData selected, ItemSelectChosenType chosenType, int index)
    {
        // Same term-ability choice as ShowTermHeroMapPopup. The request carries the chosen
        // reward's value.
        var termData = Global.me.termAbilityList.Contains(ABILITY.TermHeroMap) ? Global.me.termAbilityList.Find(ABILITY.TermHeroMap) : Global.me.termAbilityList.Find(ABILITY.TermTonyStark);
        if (null != termData)
        {
            Global.packetTransfer.GetTermServiceReward(gameObject, selected.value);
        }
    }

    void OnSelectHeroCancel()
    {
        Global.popup.ShowOk(Localization.Get("DAILY_HERO_MAP_CANCLE"), () =>
        {
            Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
        });
    }
    #endregion 첫 캐쉬지급 처리

    void RegisterNoticeEvents()
    {
        // Collects maintenance, urgent, then draw-hero event mails in that order and queues them
        // from priority 60, so maintenance notices get the lowest numbers.
        List<MailData> lst = new List<MailData>();
        lst.AddRange(Global.me.myMail.FindAllMaintenanceNoticeMailList(true));
        lst.AddRange(Global.me.myMail.FindAllUrgentNoticeMailList(true));
        lst.AddRange(Global.me.myMail.FindAllEventDrawHeroMailList());
        RegisterNoticeExcutors(lst, 60);
    }

    void Start()
    {
        // Runs once after Awake. It resets chat retry counts, finishes loading, releases unused
        // assets, starts lobby music, sets isStart and initialises promotions. The last level's
        // result may then add a dialog step or stop early for the fail-care popup.
        Global.chatClient.ResetRetryConnectCount();
        Global.chatClientAlliance.ResetRetryConnectCount();

        SceneLoading.OnLoadLevelComplete();
        TimeoutObject.Install(gameObject);

        Plugins.common.ShowActivityIndicator(false);

        CommonUtil.UnloadUnused();

        OnClickHideContents();

        Global.audioMgr.PlayBGM("bgm_lobby", true);
        isStart = true;
        promotionView.Init();

        switch(LevelPlayData.levelResult)
        {
            case LEVEL_RESULT.Clear:
                // Clear: a dialog tied to the stage's exit point is queued at priority 80 when it
                // is enabled.
                DialogGroupData data = Global.db.GetDialogGroupData(LevelPlayData.StageIndex, DIALOG_POINT.STAGE_OUT);
                if (data != null && data.IsEnable())
                {
                    AddDialog(data.groupId);
                }
                break;

            case LEVEL_RESULT.Fail:
                // Fail: the first-fail care popup is shown and Start returns, so no popup queue is
                // built on this entry.
                if (Global.me.FirstFail && Global.me.IsEnableFailCareStart())
                {
                    Global.GetPrefab<FailCareSelectHeroPopup>().Show();
                    return;
                }
                break;
        }

        ShowEventPopup();
    }

    void AddDialog(int dialogId)
    {
        Global.executor.Register(()=>
        {
            Global.dialog.SetData(dialogId, () =>
            {
                Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
            });
        },
        EXECUTOR_TIME.LOBBY_ENTER,
        80,
        EXECUTOR_TYPE.SEQ);

        // Any reserved scene switch is cleared once a dialog is queued.
        Global.sceneMgr.ClearReserveScene();
    }

    void Update()
    {
        // The back key closes the contents menu first. With the menu closed, it asks to exit.
        if (CommonUtil.IsBackKeyPressed(gameObject))
        {
            if (contentsMenu.IsShow())
            {
                contentsMenu.Hide();
            }
            else
            {
                Plugins.common.ShowExit();
            }
        }
    }

    public void OnGetNoticeOk(string text)
    {
        // Reply to the notice fetch step: registers the notice popups from priority 60 and then
        // advances past step 23.
        RegisterNoticeEvents();
        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
    }

    public void AttendanceInfoOk(string text)
    {
        Global.me.ParseAttendanceInfo(text);

        // isNew is cleared so the preview shows only once. Weekly and monthly attendance are
        // logged, and the preview's close advances the queue. Otherwise the queue advances at
        // once.
        if(Global.me.attendance.isNew && Global.me.attendance.Enable())
        {
            Global.me.attendance.isNew = false;

            Global.GetPrefab<AttendRewardPreview>().ShowPopup();
            Global.GetPrefab<AttendRewardPreview>().SetOnCloseDelegate(NextExcute);
            Global.nmlog.Event(NMLog.EVENT_TYPE.WEEK_ATTENDANCE, Global.me.attendance.weekDayCount, Global.me.attendance.monthAttendGroupId, Global.me.attendance.weekRewards);
            Global.nmlog.Event(NMLog.EVENT_TYPE.MONTH_ATTENDANCE, Global.me.attendance.monthAttendCount, Global.me.attendance.monthAttendGroupId, Global.me.attendance.monthRewards);
        }
        else 
        {
            NextExcute();
        }
    }
    
    void ShowWeekRewardPopup(ServerEvent weeklyAttendanceEvent, int weeklyAttendanceCount, ref List<int> updateEventNoList)
    {
        bool isWeeklyAttendance = false;
        // Linear scan for the weekly event's number in updateEventNoList. With eventNo 7 and the
        // list [3, 7], the flag is set on the second entry.
        for(int i=0; i<updateEventNoList.Count; ++i)
        {
            if(updateEventNoList[i] == weeklyAttendanceEvent.eventNo)
            {
                isWeeklyAttendance = true;
                break;
            }
        }

        if(isWeeklyAttendance && weeklyAttendanceEvent != null)
        {
            int eventValue = weeklyAttendanceEvent.eventValue;
            // The weekly popup appears only if data exists for this event value and count.
            // Otherwise flow goes straight to the monthly popup.
            if(Global.db.IsWeeklyAttendData(eventValue, weeklyAttendanceCount))
            {
                Global.GetPrefab<WeeklyAttendRewardPopup>().Show(weeklyAttendanceEvent, weeklyAttendanceCount, () => {
                    // After the weekly popup: one reward uses the single-item popup, several use
                    // the list popup with a string close handler, and none skips ahead. Every path
                    // reaches ShowMonthRewardPopup.
                    if(Global.me.attendance.weekRewards.Count == 1)
                    {
                        ItemRewardPopup.Show(Localization.Get("MAIL_7"), 
                            Global.me.attendance.weekRewards[0],
                            string.Empty, 
                            () =>{
                                OnCloseWeekRewardItemPopup();
                            });
                    }
                    else if(Global.me.attendance.weekRewards.Count > 1)
                    {
                        Global.popup.ShowRewardListOk(
                            Global.me.attendance.weekRewards,
                             gameObject, "OnCloseWeekRewardItemPopup");
                    }
                    else
                    {
                        OnCloseWeekRewardItemPopup();
                    }
                });
                return;
            }
        }
        
        ShowMonthRewardPopup();  
    }

    void OnCloseWeekRewardItemPopup()
    {
         ShowMonthRewardPopup();
    }

    void ShowMonthRewardPopup()
    {
        // The same one/many/none split applies to monthly rewards, ending in
        // OnCloseMonthRewardItemPopup. The month log is written when the popup opens.
        AttendRewardPopup.Show(Global.me.attendance.monthAttendCount, Global.me.attendance.monthAttendGroupId,
        () =>
        {
            if(Global.me.attendance.monthRewards.Count == 1)
            {
                ItemRewardPopup.Show(Localization.Get("MAIL_7"), 
                    Global.me.attendance.monthRewards[0],
                    string.Empty, 
                    () =>{
                        OnCloseMonthRewardItemPopup();
                    });
            }
            else if(Global.me.attendance.monthRewards.Count > 1)
            {
                Global.popup.ShowRewardListOk(
                    Global.me.attendance.monthRewards,
                     gameObject, "OnCloseMonthRewardItemPopup");
            }
            else
            {
                OnCloseMonthRewardItemPopup();
            }
        }
        , ATTENDANCE_TYPE.byNormal);

        Global.nmlog.Event(NMLog.EVENT_TYPE.MONTH_ATTENDANCE, Global.me.attendance.monthAttendCount, Global.me.attendance.monthAttendGroupId, Global.me.attendance.monthRewards);
    }

    void OnCloseMonthRewardItemPopup()
    {
        // New or returning players get one more popup before the queue advances.
        if(Global.me.attendance.newUserDayCount > 0 || Global.me.attendance.returnUserDayCount > 0)
        {
            ShowNewReturnUserRewardPopup();
        }
        else
        {
            Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
        }
    }

    void ShowNewReturnUserRewardPopup()
    {
        NewReturnUserRewardPopup.Show(()=>
            {
                OnCloseNewReturnUserRewardPopup();
            });
    }

    void OnCloseNewReturnUserRewardPopup()
    {
        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
    }

    public void OnNickNameInput()
    {
        // On confirm, the top menu nickname is refreshed and the tutorial advances.
        Global.GetPrefab<NickNameInputPopup>().Show(() =>
            {
                Global.sceneMgr.topMenu.UpdateNick();
                OnNextTutorial();
            }, null);
    }

    void OnNextTutorial()
    {
        Global.Tutorial.UI.Next(true);
    }

    public void OnTutorialRandomItem()
    {
        // Builds two rewards from constants: cash with qty TutorialRewardCash, and one hero-select
        // item whose value is TutorialRewardHeroSelect.
        List<RewardData> rewardDataLst = new List<RewardData>();

        RewardData cashRwd = new RewardData();
        cashRwd.type = REWARD_TYPE.CASH;
        cashRwd.qty = Global.constant.TutorialRewardCash;

        RewardData heroSelectRwd = new RewardData();
        heroSelectRwd.type = REWARD_TYPE.SELECT_HERO_ITEM;
        heroSelectRwd.value = Global.constant.TutorialRewardHeroSelect;
        heroSelectRwd.qty = 1;

        rewardDataLst.Add(cashRwd);
        rewardDataLst.Add(heroSelectRwd);

        Global.popup.ShowRewardListOk(rewardDataLst, null, string.Empty, 
            Localization.Get("TUTO_0014"), Localization.Get("MISSION_MAILBOX2"));

		// Logs tutorial completion through the third-party plugin.
		Plugins.thirdparty.FBLogEvent(PluginsThirdParty.FB_EVENT_TUTORIAL_COMPLETE);
    }

    public void OnTutorialWeekStage(TutorialComponent evt)
    {
        string desc = string.Format("{0}\n\n{1}", Localization.Get("TUTO_0011"), Localization.Get("TUTO_0012"));
        Global.popup.ShowOk(desc);

        // Points the tutorial arrow and click target at the OK button of the popup just opened, so
        // ShowOk must come first.
        evt.arrowTarget = Global.popup.GetOKButton().transform;
        evt.onClickTarget = evt.arrowTarget.gameObject;
    }

    public void OnNoticeMailPopupClose()
    {
        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
    }

    public void OnEventArenaReardPopupClose()
    {
        Global.executor.Next(EXECUTOR_TIME.LOBBY_ENTER);
    }

    void CheckAttendanceReward()
    {
        // Attendance fetch at priority 0, the lowest number used here. The request goes out with
        // this GameObject, and this step does not call Next itself.
        if (Global.me.attendance.isNew || Global.me.attendance.IsUpdateData())
            Global.executor.Register(()=>
            {
                Global.packetTransfer.AttendanceInfo(gameObject);
            },
            EXECUTOR_TIME.LOBBY_ENTER,
            0,
            EXECUTOR_TYPE.SEQ);
    }

    public void OnTutorialStartShieldLab(TutorialComponent evt)
    {
        Global.popup.ShowOk(Localization.Get("TUTO_STEP_DESC_1451"));

        // Same arrow targeting as OnTutorialWeekStage: the popup must be shown before its OK
        // button is read.
        evt.arrowTarget = Global.popup.GetOKButton().transform;
        evt.onClickTarget = evt.arrowTarget.gameObject;
    }

    public void OnClickContents()
    {
        // Toggles the menu based on whether its object is active.
        if (contentsMenu.gameObject.activeSelf)
        {
            contentsMenu.Hide();
        }
        else
        {
            contentsMenu.Show();
        }
    }

    public void OnClickGrowingGuide()
    {
        Global.sceneMgr.SwitchScene(SCENE.GrowingGuideMenu, false);
    }

    public void OnClickLibrary()
    {
        Global.sceneMgr.SwitchScene(SCENE.Library, false);
    }

    public void OnClickHideContents()
    {
        contentsMenu.Hide();
    }

    void GetHeroHotRankOk(string text)
    {
        Global.sceneMgr.SwitchScene(SCENE.HeroRank, false);
    }

    public void TutorialHiddenStageStart()
    {
        // Dispatches both the guide-quest-open and hidden-stage-list-updated events.
        // TutorialStartHiddenStage below sends only the first.
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.GUIDE_QUEST_OPEN));
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED));
    }

    public void TutorialStartHiddenStage()
    {
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.GUIDE_QUEST_OPEN));
    }
}
