using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's core job, from the lobby: the ready screen of stage 10101 starts it (StartStages to the game
/// server stand-in), the battle scene loads and the level script brings its two mobs. The player, on a first
/// play (no auto play yet) with the default pad controls, holds the attack button: the hero walks and dashes
/// to the nearest mob and attacks, the hits land on the clips' skill signals, the mobs fight back and die,
/// the stage is cleared, FinishStages is answered and the result panel shows: the gold the stage and its mobs' drops brought
/// and the exp its mobs gave each deck hero (StartStages' "expList" lets it count), the same in the game and on the server.
/// </summary>
public class StageTests
{
    [Fact]
    public void StageOneIsPlayedFromTheLobbyToItsResult()
    {
        // The shield is 5 exp short of its next level (SHIELD_LEVEL.csv: 1000 at level 1); its lab (open once 10202 is cleared)
        // holds 90 antimatter, its generator made 60 more.
        using (Game game = Game.ToLobby(p =>
        {
            (p.ShieldExp, p.Antimatter, p.AntimatterMade, p.Machines[(int)SHIELD_LAB.ANTIMATTER_GENERATOR]) = (995, 90, 60, 1);
            p.ClearedStages.Add(10202);
        }))
        {
            Battle.Lay();

            // The adventure map's stage button, then the ready screen's start.
            LevelPlayData.StageIndex = 10101;
            int coin = Global.me.Coin;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 2);
            Assert.Equal(10101, LevelPlayData.StageIndex);
            Assert.False(LevelPlayData.AutoPlayOn);

            AI hero = LevelManager.Instance.GetActiveHeroAI();
            var mobs = new List<AI>(LevelRoundData.Instance.GetMobAIList());
            Vector3 start = hero.GetPosition();
            Battle.HoldAttack();

            game.StepUntil(() => LevelPlayData.levelResult != LEVEL_RESULT.None, 3000);
            Assert.Equal(LEVEL_RESULT.Clear, LevelPlayData.levelResult);
            Assert.True(Vector3.Distance(start, hero.GetPosition()) > 8f);
            Assert.All(mobs, mob => Assert.Equal(0, mob.GetHP()));
            Assert.InRange(hero.GetHP(), 1, hero.status.MaxHp - 1);

            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Contains(10101, player.ClearedStages);
            game.StepUntil(() => LevelUIManager.Instance.ResultPanel.gameObject.activeInHierarchy);
            // The clear's 200 gold and the gold the mobs dropped as they died, as picked in the battle (StartStages offers the two
            // mobs' 10 each, their MOB_STATUS.csv exp; the game hands them one to each mob, as a mob drops one); each of the three
            // deck heroes gained the two mobs' 10 exp.
            int picked = LevelPlayData.ItemDrop.GetPickCoin();
            Assert.Equal(20, picked);
            FinishStageResult finish = LevelUIManager.Instance.ResultPanel.finishStageResult;
            Assert.Equal((coin + 200 + picked, coin + 200 + picked, picked), (Global.me.Coin, player.Gold, finish.addCoinMob));
            Assert.All(new[] { 0, 1, 2 }, slot => Assert.Equal((1, 20, 20), (Global.me.GetCurrentDeckHero(slot).Level,
                Global.me.GetCurrentDeckHero(slot).Exp, player.HeroById(Global.me.GetCurrentDeckHeroId(slot)).Exp)));
            // The clear's 10 shield exp (STAGE_CLEAR_REWARD.csv) raise the shield to level 2, with 5 over.
            Assert.Equal((2, 5, 2, 5), (Global.me.ShieldLevel, Global.me.ShieldExp, player.ShieldLevel, player.ShieldExp));
            // Level 2's row holds 200 antimatter (level 1's 100): back in the lobby, the lab collects all 60.
            LevelUIManager.Instance.ResultPanel.OnClickExit();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null, 900);
            Game.OnScene<SceneShieldLab>(s => Game.Fill(s.rotateModel, "objMachines", 4));
            SceneLobby.Instance.OnClickShieldLab();
            game.Shown<SceneShieldLab>().CollectAntimatter();
            game.StepUntil(() => Global.me.shieldLabInfo.Antimatter != 90);
            Assert.Equal((150, 200, 150, 0), (Global.me.shieldLabInfo.Antimatter, Global.me.shieldLabInfo.AntimatterMax, player.Antimatter, player.AntimatterMade));
        }
    }

    /// <summary>Stage 10101 started from its ready screen, the pause button pressed, and the pause panel's button
    /// (btnIndex as the panel asset sets it: 2 replay, 3 exit) clicked and confirmed.</summary>
    static void PauseAndClick(Game game, int btnIndex)
    {
        Battle.Lay();
        LevelPlayData.StageIndex = 10101;
        game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
        game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled());
        LevelUIManager.Instance.PauseGame(true);
        var button = Game.Part<ClickPausePanelButton>(LevelUIManager.Instance.PausePanel);
        button.btnIndex = btnIndex;
        button.SendMessage("OnClick");
        Global.popup.OnClickOk();
    }

    [Fact]
    public void ThePauseMenusExitGivesTheStoryStageUpWithTheServerAndReturnsToTheLobby()
    {
        using (Game game = Game.ToLobby())
        {
            PauseAndClick(game, 3);
            Assert.Equal(LEVEL_RESULT.GiveUp, LevelPlayData.levelResult);
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk);
            Assert.DoesNotContain(10101, game.Server.PlayerOf(Global.me.userId).ClearedStages);
            Assert.NotNull(game.Shown<SceneLobby>());
        }
    }

    [Fact]
    public void ThePauseMenusReplayGivesTheStageUpAndReturnsToItsReadyScreen()
    {
        using (Game game = Game.ToLobby())
        {
            PauseAndClick(game, 2);
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk);
            Assert.NotNull(game.Shown<SceneStageReady>());
            Assert.Equal(10101, LevelPlayData.StageIndex);
        }
    }
}
