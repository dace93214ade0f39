using System.Collections;
using UnityEngine;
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
    /// A new player (no tutorial step done): the title loads the tutorial battle (stage 80101, three tutorial heroes in
    /// deck 2) instead of the lobby. Once the battle gives the player control, the player clicks the tutorial's skip
    /// button: the tutorial stage is recorded as cleared (FinishTutorial, answered) and the battle exits to the lobby.
    /// There the lobby's guide (tutorialData.txt) plays a guide an entry, each recorded on the server as the player ends
    /// it: stage 2's and the story stage's start and clear by a touch, the nickname's by its input popup, after which chat
    /// connects. With the guide over, the next entry brings the day's popups: the weekly reward of the daily missions.
    /// </summary>
    [Fact]
    public void ANewPlayerGoesFromTheTutorialBattleThroughTheLobbysGuideToTheDaysPopupsAndChat()
    {
        bool tutorialBattle = false;
        var chat = new ChatService();
        chat.Start(0);
        try
        {
            using (Game game = Game.ToLobby(player => { player.Tutorial = 0; player.DailyAttainment = 6; }, () =>
            {
                Battle.Lay();
                Battle.LayTutorial();
                Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.StartCoroutine(SkipOnceInControl(() => tutorialBattle = true)));
                Game.OnScene<SceneLobby>(LayGuide);
                Game.OnScene<SceneStageList>(list =>
                {
                    list.stageListNormalMission.stageTypes = new[] { STAGE_TYPE.Normal, STAGE_TYPE.DailyMission, STAGE_TYPE.SpecialMission,
                        STAGE_TYPE.VillainSiege, STAGE_TYPE.Raid };
                    Game.FillAll(list, 5);
                });
            }, chat))
            {
                Assert.True(tutorialBattle);
                GameServer.Player server = game.Server.PlayerOf(Global.me.userId);
                long done = (long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1;
                Assert.Equal((done, done), (server.Tutorial, Global.me.TutorialMainStep));
                Assert.Equal(1, Global.me.currentDeckNo);
                int coin = Global.me.Coin;
                ItemRewardListPopup reward = ItemRewardListPopup.instance;
                Game.Lists(reward);   // its list's cells, as its prefab holds them

                foreach (var (step, guide) in new[] { (901, TUTORIAL_MAINSTEP.CLEAR_STAGE_2), (801, TUTORIAL_MAINSTEP.MAKE_NICK_NAME),
                    (2004, TUTORIAL_MAINSTEP.START_STAGE_NORMAL), (5900, TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR) })
                {
                    game.StepUntil(() => Global.Tutorial.ui != null && Global.Tutorial.UI.CurrentStep == step);
                    Assert.True(Global.Tutorial.IsCurrent(guide));
                    if (guide == TUTORIAL_MAINSTEP.MAKE_NICK_NAME)
                    {
                        // No chat before the nickname; the guide's step opens its input.
                        Assert.False(Global.chatClient.EnableChat);
                        NickNameInputPopup nick = Global.GetPrefab<NickNameInputPopup>();
                        game.StepUntil(() => nick.gameObject.activeInHierarchy);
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

                // The guide over, the entry's day's popups: the weekly reward, here and on the server.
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
    /// The lobby's guide as its scene holds it: a touch to go on (stage 2, the story stage's start and clear) and the
    /// nickname's input.
    /// </summary>
    static void LayGuide(SceneLobby lobby)
    {
        TutorialComponent touch = Game.Part<TutorialComponent>(lobby);
        touch.stepList.AddRange(new[] { 901, 2004, 5900 });
        touch.nextTouchScreen = true;
        TutorialComponent nick = Game.Part<TutorialComponent>(lobby);
        nick.stepList.Add(801);
        nick.onStart.Add(new EventDelegate(lobby, "OnNickNameInput"));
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
