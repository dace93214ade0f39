using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The program's start against the game server stand-in: logo, title (server data, patch, the
/// device's sign-in and channel login, PreLogin, Login), lobby.
/// </summary>
public class StartTests
{
    [Fact]
    public void TheStartGoesFromTheLogoThroughTheTitleIntoTheLobby()
    {
        using (Game game = Game.ToLobby())
        {
            Assert.Equal(game.Server.Url, ServerInfo.URL);
            Assert.StartsWith("local-", Plugins.FenretoS.PlayerId);
            Assert.Equal("lobby", Application.loadedLevelName);
            Assert.Equal(3, Global.me.myHeroes.Count);
        }
    }

    /// <summary>
    /// A new player (no tutorial step done), holding the term hero map service: the title loads the tutorial battle (stage
    /// 80101, three tutorial heroes in deck 2) instead of the lobby. Once the battle gives the player control, the player
    /// clicks the tutorial's skip button: the tutorial stage is recorded as cleared (FinishTutorial, answered) and the battle
    /// exits to the lobby. There the lobby's guide (tutorialData.txt) plays a guide an entry, each recorded on the server as
    /// the player ends it: stage 2's by a touch, the nickname's by its input popup (an empty name refused first), after which
    /// chat connects, the story stage's start by touches from the lobby through the stage list to its ready screen's start.
    /// The story stage's first play, a tutorial battle, fought to its clear, the lobby shows the newbie hero card, then the
    /// day's popups: the weekly reward of the daily missions.
    /// </summary>
    [Fact]
    public void ANewPlayerGoesFromTheTutorialBattleThroughTheLobbysGuideAndTheStoryStageToTheNewbieCardAndChat()
    {
        bool tutorialBattle = false;
        var chat = new ChatService();
        chat.Start(0);
        try
        {
            using (Game game = Game.ToLobby(player =>
            {
                (player.Tutorial, player.DailyAttainment) = (0, 6);
                player.TermServices.Add(((int)ABILITY.TermHeroMap, 3001, 0));
            }, () =>
            {
                Battle.Lay();
                Battle.LayTutorial();
                Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.StartCoroutine(Global.Tutorial.IsStage1()
                    ? SkipOnceInControl(() => tutorialBattle = true) : PlayStory()));
                LayGuide();
            }, chat))
            {
                Assert.True(tutorialBattle);
                GameServer.Player server = game.Server.PlayerOf(Global.me.userId);
                long done = (long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1;
                Assert.Equal((done, done), (server.Tutorial, Global.me.TutorialMainStep));
                Assert.Equal(1, Global.me.currentDeckNo);

                foreach (var (step, guide) in new[] { (901, TUTORIAL_MAINSTEP.CLEAR_STAGE_2), (801, TUTORIAL_MAINSTEP.MAKE_NICK_NAME) })
                {
                    game.StepUntil(() => Global.Tutorial.ui != null && Global.Tutorial.UI.CurrentStep == step);
                    Assert.True(Global.Tutorial.IsCurrent(guide));
                    if (guide == TUTORIAL_MAINSTEP.MAKE_NICK_NAME)
                    {
                        // No chat before the nickname; the guide's step opens its input. An empty name is refused there: the
                        // popup stays, the guide too, and the player keeps the name the server gave, on both sides.
                        Assert.False(Global.chatClient.EnableChat);
                        NickNameInputPopup nick = Global.GetPrefab<NickNameInputPopup>();
                        game.StepUntil(() => nick.gameObject.activeInHierarchy);
                        string given = server.Nick;
                        nick.input.value = "";
                        nick.OnClickOk();
                        game.Step(30);
                        Assert.True(nick.gameObject.activeInHierarchy && Global.Tutorial.IsCurrent(guide));
                        Assert.Equal((given, given, done), (server.Nick, Global.me.nick, server.Tutorial));
                        nick.input.value = "Newbie";
                        nick.OnClickOk();
                    }
                    else
                        ItemsTests.Click(game, Global.Tutorial.UI.nextTouchButton);
                    game.StepUntil(() => !Global.Tutorial.IsPlaying());
                    done |= (long)guide;
                    Assert.Equal((done, done), (server.Tutorial, Global.me.TutorialMainStep));
                    if (guide == TUTORIAL_MAINSTEP.MAKE_NICK_NAME)
                    {
                        Assert.Equal(("Newbie", "Newbie"), (server.Nick, Global.me.nick));
                        game.StepUntil(() => Global.chatClient.GetConnectionStatus() == ChatClient.STATE.JoinChannel, 1200);
                    }
                    // Off to the stage list and back: the lobby is entered again.
                    SceneLobby.Instance.OnClickStageList();
                    game.Shown<SceneStageList>();
                    game.Step(10);   // the back button takes no second press within 0.3 s
                    Global.sceneMgr.topMenu.OnClickBack();
                }

                // The story stage's start, which records the guide and marks the newbie card to show.
                StartStoryStage(game);
                game.StepUntil(() => !Global.Tutorial.IsPlaying());
                done |= (long)TUTORIAL_MAINSTEP.START_STAGE_NORMAL;
                Assert.Equal((done, done, true), (server.Tutorial, Global.me.TutorialMainStep, Global.me.isShowTermEventPopup));

                // Its first play, a tutorial battle (PlayStory), to its clear; left from its result.
                LevelResultPanel result = ClearStoryStage(game);
                Assert.Contains(Global.constant.TutorialStoryStage, server.ClearedStages);
                result.OnClickExit();

                // Back in the lobby, past the day's attendance and the news: the newbie card of the term hero map service, once;
                // its hero pick declined, the weekly reward, here and on the server.
                NewbieBenefit card = ToNewbieCard(game);
                Assert.Equal(string.Format(Localization.Get("POPUP_PREVIEW_GOODS"), Localization.Get("GOODS_" + Global.constant.TermHeroMapGoodsId)), card.desc.text);
                Assert.False(Global.me.isShowTermEventPopup);
                card.OnClickCancel();
                game.StepUntil(() => Global.IsPrefabShow<SelectHeroGradePopup>());
                Global.GetPrefab<SelectHeroGradePopup>().OnClickCancel();
                (int coin, ItemRewardListPopup reward) = (Global.me.Coin, ItemRewardListPopup.instance);
                Game.Lists(reward);   // its list's cells, as its prefab holds them
                Global.popup.OnClickOk();
                game.StepUntil(() => Global.me.DailyStageAttainment == 0);
                Assert.Equal(Localization.Get("POPUP_STAGE_WEEKLY_BONUS_TITLE"), reward.title.text);
                Assert.Equal((coin + 3000, coin + 3000, 0, 0), (Global.me.Coin, server.Gold, Global.me.DailyStageAttainment, server.DailyAttainment));
                Assert.False(Global.Tutorial.IsPlaying());
            }
        }
        finally
        {
            chat.Stop();
        }
    }

    /// <summary>
    /// A player past the lobby's first guides, holding the Tony Stark term service (not the hero map one): the story stage's
    /// start guide and its first play to its clear, then in the lobby the service's newbie card and its hero pick, taken: the
    /// pick's maps given, here and on the server, which records the day's reward; then the day's next popup, the weekly reward.
    /// </summary>
    [Fact]
    public void TheTonyStarkTermServicesHeroPickAfterTheStoryStageGivesItsMaps()
    {
        using (Game game = Game.ToLobby(player =>
        {
            (player.Tutorial, player.DailyAttainment) = ((long)(TUTORIAL_MAINSTEP.CLEAR_STAGE_1 | TUTORIAL_MAINSTEP.CLEAR_STAGE_2 | TUTORIAL_MAINSTEP.MAKE_NICK_NAME), 6);
            player.TermServices.Add(((int)ABILITY.TermTonyStark, 3001, 0));
        }, () =>
        {
            Battle.Lay();
            Battle.LayTutorial();
            Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.StartCoroutine(PlayStory()));
            LayGuide();
        }))
        {
            GameServer.Player server = game.Server.PlayerOf(Global.me.userId);
            StartStoryStage(game);
            ClearStoryStage(game).OnClickExit();
            NewbieBenefit card = ToNewbieCard(game);
            Assert.Equal(string.Format(Localization.Get("POPUP_PREVIEW_GOODS"), Localization.Get("GOODS_" + Global.constant.TonyStarkGoodsID)), card.desc.text);
            // The picker's hero cells and stat rows, as its prefab holds them.
            SelectHeroGradePopup picker = Global.GetPrefab<SelectHeroGradePopup>();
            picker.prefabRanker1.GetComponent<SelectHeroListItem>();
            Game.Fill(picker.preview, "previewDatas", 1);
            Game.Fill(picker, "statLabelList", 5);
            Game.Fill(picker, "valueLabelList", 5);
            card.OnClickCancel();
            game.StepUntil(() => picker.grid.GetComponentsInChildren<SelectHeroListItem>().Length == 1);
            int maps = Global.me.inventory.GetItemCount(1060004);
            picker.grid.GetComponentsInChildren<SelectHeroListItem>()[0].SendMessage("OnClick");
            picker.OnClickSelect();
            Global.popup.OnClickOk();
            game.StepUntil(() => ItemRewardPopup.IsExist() && ItemRewardPopup.instance.gameObject.activeSelf);
            Assert.Equal((maps + 5, maps + 5), (Global.me.inventory.GetItemCount(1060004), server.Items.Where(i => i.Id == 1060004).Sum(i => i.Qty)));
            Assert.Equal(GameServer.WebServer.NextMidnight, server.TermServices[0].RewardTime);
            // Its reward closed, the day's next popup: the weekly reward.
            Game.Lists(ItemRewardListPopup.instance);   // its list's cells, as its prefab holds them
            ItemRewardPopup.instance.OnClickClose();
            game.StepUntil(() => Global.me.DailyStageAttainment == 0);
            Assert.Equal((0, Localization.Get("POPUP_STAGE_WEEKLY_BONUS_TITLE")), (server.DailyAttainment, ItemRewardListPopup.instance.title.text));
        }
    }

    /// <summary>The story stage's start guide: its touches go to the stage list, its first stage (10101) and its start.</summary>
    static void StartStoryStage(Game game)
    {
        foreach (int step in new[] { 2004, 2005, 2006 })
        {
            game.StepUntil(() => Global.Tutorial.ui != null && Global.Tutorial.UI.CurrentStep == step);
            Assert.True(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_STAGE_NORMAL));
            game.Step(10);   // the screen up a moment (its Start run) before the player's touch
            ItemsTests.Click(game, Global.Tutorial.UI.nextTouchButton);
        }
    }

    /// <summary>The story stage's first play, a tutorial battle (PlayStory), to its clear; its result panel.</summary>
    static LevelResultPanel ClearStoryStage(Game game)
    {
        game.StepUntil(() => LevelManager.Instance is LevelManagerTutorial tutorial && tutorial.isControlEnabled(), 1200);
        LevelResultPanel result = Battle.LayResultPanel();
        game.StepUntil(() => Global.me.stagePlayInfo.IsStageClear(Global.constant.TutorialStoryStage), 3000);
        return result;
    }

    /// <summary>Back in the lobby, past the day's attendance and the news, to the newbie card.</summary>
    static NewbieBenefit ToNewbieCard(Game game)
    {
        game.StepUntil(() =>
        {
            foreach (PopupBase popup in Object.FindObjectsOfType<PopupBase>())
                if ((popup is AttendRewardPreview || popup is NewsPopup) && popup.gameObject.activeInHierarchy) popup.OnClickCancel();
            return Global.IsPrefabShow<NewbieBenefit>();
        }, 900);
        return Global.GetPrefab<NewbieBenefit>();
    }

    /// <summary>
    /// The lobby's guide as its scenes hold it: in the lobby a touch to go on (stage 2), the nickname's input and a touch on
    /// the stage list's button (the story stage's start and clear); in the stage list a touch on its first stage; on the
    /// ready screen a touch on the start (the start's guide) or the start itself (the clear's, held over the battle). The
    /// attendance preview's list, as its prefab holds it.
    /// </summary>
    static void LayGuide()
    {
        Game.OnScene<SceneLobby>(lobby =>
        {
            TutorialComponent touch = Game.Part<TutorialComponent>(lobby);
            touch.stepList.Add(901);
            touch.nextTouchScreen = true;
            TutorialComponent nick = Game.Part<TutorialComponent>(lobby);
            nick.stepList.Add(801);
            nick.onStart.Add(new EventDelegate(lobby, "OnNickNameInput"));
            TutorialComponent stages = Game.Part<TutorialComponent>(lobby);
            stages.stepList.AddRange(new[] { 2004, 5900 });
            (stages.nextTouchScreen, stages.onClickTarget) = (true, Game.Part<UIButton>(lobby, "StageListButton").gameObject);
            EventDelegate.Add(stages.onClickTarget.GetComponent<UIButton>().onClick, lobby.OnClickStageList);
        });
        Game.OnScene<SceneStageList>(list =>
        {
            list.stageListNormalMission.stageTypes = new[] { STAGE_TYPE.Normal, STAGE_TYPE.DailyMission, STAGE_TYPE.SpecialMission,
                STAGE_TYPE.VillainSiege, STAGE_TYPE.Raid };
            Game.FillAll(list, 5);
            TutorialComponent first = Game.Part<TutorialComponent>(list);
            first.stepList.AddRange(new[] { 2005, 5901 });
            (first.nextTouchScreen, first.onStartListener, first.onStartMethod) = (true, list.stageListNormalMission.gameObject, "OnTutorialStep1Select");
        });
        Game.OnScene<SceneStageReady>(ready =>
        {
            ready.clearTicketSuccessPopup.gameObject.SetActive(false);
            EventDelegate.Add(ready.buttonStart.onClick, ready.OnClickStart);
            TutorialComponent start = Game.Part<TutorialComponent>(ready), held = Game.Part<TutorialComponent>(ready);
            start.stepList.Add(2006);
            (start.nextTouchScreen, start.onClickTarget) = (true, ready.buttonStart.gameObject);
            held.stepList.Add(5902);
            (held.arrowTarget, held.clickableObjects) = (ready.buttonStart.transform, new[] { ready.buttonStart.gameObject });
        });
        Player.PlaceholderLoaded += (path, prefab) =>
        {
            if (path.EndsWith(nameof(AttendRewardPreview)))
                Game.Lists(prefab.GetComponent<AttendRewardPreview>());
        };
    }

    /// <summary>
    /// The player's hand in the story stage's first play, a tutorial battle: the arrow's tap walks the hero to the scene's
    /// point, taps on the locked screen go on, the pad's stick is tilted, then the attack is held to the stage's end.
    /// </summary>
    static IEnumerator PlayStory()
    {
        while (!(LevelManager.Instance is LevelManagerTutorial tutorial && tutorial.isControlEnabled()))
            yield return null;
        LevelManagerTutorial level = (LevelManagerTutorial)LevelManager.Instance;
        TutorialLevelUI ui = LevelUIManager.Instance.tutorialUI;
        var current = typeof(LevelManagerTutorial).GetProperty("CurrentStep", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        bool attacking = false;
        for (string last = null, step; LevelPlayData.Progress != STAGE_PROGRESS.FinishOk; last = step)
        {
            yield return null;
            step = current.GetValue(level)?.GetType().Name;
            attacking |= step == "TutorialStepAttackAndApproach";
            if (attacking && !ClickSkill.isNormalPressing)
                Battle.HoldAttack();   // again, when a step's button shows anew
            if (step == last)
                continue;
            InControl.InputManager.ActiveDevice.Direction.Vector = step == "TutorialStepVpad" ? Vector2.right : Vector2.zero;
            if (step == "TutorialStepTabMove")
                UICamera.Click(ui.click.gameObject);
            else if (step == "TutorialStep1" || step == "TutorialStep2")
                UICamera.Click(ui.screenLock);
        }
    }

    /// <summary>The player's hand in the tutorial battle: once its first steps give control, the skip button.</summary>
    static IEnumerator SkipOnceInControl(System.Action seen)
    {
        while (!(LevelManager.Instance is LevelManagerTutorial tutorial && tutorial.isControlEnabled()))
            yield return null;
        seen();
        Assert.Equal(Global.constant.TutorialStage, LevelPlayData.StageIndex);
        UICamera.Click(LevelUIManager.Instance.tutorialUI.skipButton.gameObject);
    }

    /// <summary>
    /// A new player plays the tutorial battle through (stage 80101: a mob, a second mob, then the boss). The player holds
    /// attack, presses the union skill and the tag buttons as the steps flash them and taps through the boss matchup: the
    /// steps run in order up to the last, which waits for the boss's death. In tutorial stage 1 the boss's HP stops at 30%
    /// of its maximum, so the boss stands and the player leaves by the skip button.
    /// </summary>
    [Fact]
    public void ANewPlayerPlaysTheTutorialBattleUpToTheBossThatCannotFall()
    {
        var steps = new System.Collections.Generic.List<string>();
        AI boss = null;
        using (Game game = Game.ToLobby(player => player.Tutorial = 0, () =>
        {
            Battle.Lay();
            Battle.LayTutorial();
            Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.StartCoroutine(PlayThrough(steps, b => boss = b)));
        }))
        {
            Assert.Equal(new[] { "TutorialStepTutorialStageStart", "TutorialStepAttackAndApproach", "TutorialStepApproachForUnionSkill",
                "TutorialStepAllMobDeadForUnionSkill", "TutorialStepSynastry", "TutorialStepSynastryTag", "TutorialStepWaitForBossDead" }, steps);
            Assert.False(boss.IsDead());
            Assert.Equal((int)(boss.GetMaxHP() * 0.3f), boss.GetHP());
            Assert.Equal((long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1, Global.me.TutorialMainStep);
        }
    }

    /// <summary>The player's hand through the tutorial battle's steps; after a while at the boss, the skip button.</summary>
    static IEnumerator PlayThrough(System.Collections.Generic.List<string> steps, System.Action<AI> boss)
    {
        while (!(LevelManager.Instance is LevelManagerTutorial tutorial && tutorial.isControlEnabled()))
            yield return null;
        LevelManagerTutorial level = (LevelManagerTutorial)LevelManager.Instance;
        TutorialLevelUI ui = LevelUIManager.Instance.tutorialUI;
        // The running step (the level keeps it to itself).
        var current = typeof(LevelManagerTutorial).GetProperty("CurrentStep", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        bool union = false, tag = false;
        for (int frame = 0; frame < 1200; frame++)   // the boss appears some 600 frames in
        {
            string step = current.GetValue(level).GetType().Name;
            if (steps.Count == 0 || steps[steps.Count - 1] != step)
            {
                steps.Add(step);
                Battle.HoldAttack();   // each step shows the pad anew: the player presses attack again
            }
            if (step == "TutorialStepAllMobDeadForUnionSkill" && !union)
                union = UICamera.Click(ui.GetUnionSkillButton().gameObject);
            if (ui.screenTouchMark.activeSelf)
                UICamera.Click(ui.screenTouchMark);
            if (step == "TutorialStepWaitForBossDead" && !tag)
                tag = UICamera.Click(ui.TagButton().gameObject);
            yield return null;
        }
        boss(LevelRoundData.Instance.GetMobAIList().Find(ai => ai.IsBoss()));
        UICamera.Click(ui.skipButton.gameObject);
    }
}
