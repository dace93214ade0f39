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
    /// </summary>
    [Fact]
    public void ANewPlayerStartsInTheTutorialBattleAndSkipsItIntoTheLobby()
    {
        bool tutorialBattle = false;
        using (Game game = Game.ToLobby(player => player.Tutorial = 0, () =>
        {
            Battle.Lay();
            Battle.LayTutorial();
            Game.OnScene<SceneLevel>(level => LevelUIManager.Instance.StartCoroutine(SkipOnceInControl(() => tutorialBattle = true)));
        }))
        {
            Assert.True(tutorialBattle);
            Assert.Equal((long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1, game.Server.PlayerOf(Global.me.userId).Tutorial);
            Assert.Equal((long)TUTORIAL_MAINSTEP.CLEAR_STAGE_1, Global.me.TutorialMainStep);
            Assert.Equal(1, Global.me.currentDeckNo);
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
