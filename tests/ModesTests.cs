using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play-mode screens from the lobby up to the start of a battle, against the game server stand-in:
/// the stage list, the stage ready screen and its start, the mode list, the villain siege alone, the
/// raid shortcut, the options.
/// </summary>
public class ModesTests
{
    /// <summary>The player's first hero grown to what co-op asks (MULTI_LIMIT_LEVEL, MULTI_LIMIT_GRADE), here and on the server.</summary>
    static void GrowFirstHero(Game game)
    {
        GameServer.Hero hero = game.Server.PlayerOf(Global.me.userId).Heroes[0];
        (hero.Id, hero.Lv) = (1000104, Global.constant.MultiLimitLevel);
        Global.me.myHeroes[0].SetData(hero.Id, hero.Lv, 0);
    }

    /// <summary>The program in the lobby; the screens' scene assets hold the stage list's tabs, the mode tiles and slots.</summary>
    static Game ToLobby()
    {
        Game game = Game.ToLobby();
        Game.OnScene<SceneStageList>(list => list.stageListNormalMission.stageTypes =
            new[] { STAGE_TYPE.Normal, STAGE_TYPE.DailyMission, STAGE_TYPE.SpecialMission, STAGE_TYPE.VillainSiege, STAGE_TYPE.Raid });
        Game.OnScene<SceneModeList>(modes =>
        {
            foreach (ModeScrollItem.Mode mode in Enum.GetValues(typeof(ModeScrollItem.Mode)))
                Game.Part<ModeScrollItem>(modes.grid, mode.ToString()).mode = mode;
        });
        Game.OnScene<AbstractSceneBase>(screen => Game.FillAll(screen, 5));
        return game;
    }

    [Fact]
    public void TheStageListShowsChapterOneAndItsStageLeadsToTheReadyScreen()
    {
        using (Game game = ToLobby())
        {
            SceneLobby.Instance.OnClickStageList();
            // Chapter 1 of the normal stages: its two stages, none cleared, the first one open.
            StageListNormalMission list = game.Shown<SceneStageList>().stageListNormalMission;
            Assert.Equal((2, 0), (list.clearGauge.maxCount, list.clearGauge.count));
            UIListItemButtonStage[] stages = list.scrollView.mList.Select(i => i.GetContent<UIListItemButtonStage>()).ToArray();
            Assert.Equal(new[] { 10101, 10202 }, stages.Select(b => b.Data.stageId));
            Assert.Equal((false, true), (stages[0].lock_.activeSelf, stages[1].lock_.activeSelf));

            stages[0].OnClick();
            game.StepUntil(() => Game.Screen<SceneStageReady>() != null);
            Assert.Equal(10101, LevelPlayData.StageIndex);
        }
    }

    [Fact]
    public void TheReadyScreenShowsTheDeckAndItsStartIsAnsweredAndLoadsTheBattle()
    {
        using (Game game = ToLobby())
        {
            LevelPlayData.StageIndex = 10101;
            SceneStageReady ready = game.Open<SceneStageReady>(SCENE.StageReady);
            Assert.Equal(new[] { 1000101, 1000201, 1000301 }, ready.deckHeroes.Take(3).Select(d => d.heroCard.HeroId));
            int energy = Global.me.Energy;

            ready.OnClickStart();
            game.StepUntil(() => SceneLoading.instance != null, 300);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal(STAGE_PROGRESS.StartOk, LevelPlayData.Progress);
            Assert.Equal(player.GameKey, LevelPlayData.GameKey);
            Assert.Equal(energy - 6, Global.me.Energy);
            Assert.Equal(player.Energy, Global.me.Energy);
        }
    }

    [Fact]
    public void TheModeListShowsTheModesAndCoopOpensForGrownHeroes()
    {
        using (Game game = ToLobby())
        {
            SceneLobby.Instance.OnClickModeList();
            ModeScrollItem[] tiles = game.Shown<SceneModeList>().grid.GetComponentsInChildren<ModeScrollItem>();
            ModeScrollItem Tile(ModeScrollItem.Mode mode) => tiles.Single(t => t.mode == mode);
            // Arena needs its stage cleared and alliance war an alliance; co-op is open.
            Assert.Equal((true, true, false), (Tile(ModeScrollItem.Mode.PVP).lockUI.IsLock(), Tile(ModeScrollItem.Mode.ALLIANCE).lockUI.IsLock(),
                Tile(ModeScrollItem.Mode.CHAOTICMULTI).lockUI.IsLock()));

            // Co-op takes heroes of a level and grade: with none it stays here, with one it opens.
            Tile(ModeScrollItem.Mode.CHAOTICMULTI).OnClick();
            game.Step(30);
            Assert.Equal(SCENE.ModeList, Global.sceneMgr.CurScene);
            GrowFirstHero(game);
            Tile(ModeScrollItem.Mode.CHAOTICMULTI).OnClick();
            game.StepUntil(() => Game.Screen<SceneChaoticMultiReady>() != null);
        }
    }

    [Fact]
    public void TheOptionsAreSavedOnTheServerWhenClosed()
    {
        using (Game game = ToLobby())
        {
            ConfigUI config = Global.GetPrefab<ConfigUI>();
            config.Show();
            game.Step(5);
            int controls = ConfigUI.Controls;
            config.gameOptionPanel.controls.SetOn(!config.gameOptionPanel.controls.IsOn());
            config.OnClickHide();
            game.StepUntil(() => game.Server.PlayerOf(Global.me.userId).OptData != "");
            Assert.Equal(1 - controls, ConfigUI.Controls);
            Assert.Equal(ConfigUI.GetString_Controls_Graphics_Performance(), game.Server.PlayerOf(Global.me.userId).OptData);
        }
    }

    [Fact]
    public void TheVillainSiegeStartIsAnsweredAndLoadsTheBattle()
    {
        using (Game game = ToLobby())
        {
            // The stage list's villain siege entry of chapter 1.
            LevelPlayData.StageIndex = 90101;
            SceneChaoticReady ready = game.Open<SceneChaoticReady>(SCENE.ChaoticReady);
            // The siege has a deck of its own: the player picks a hero for it.
            ChaoticReadyHeroCard hero = ready.heroListScrollView.mList[0].GetContent<ChaoticReadyHeroCard>();
            hero.OnClick();
            Assert.Equal(hero.heroCard.HeroId, Global.me.GetCurrentDeckHeroId(0));
            ready.OnClickStart();
            game.StepUntil(() => SceneLoading.instance != null, 300);
            Assert.Equal(STAGE_PROGRESS.StartOk, LevelPlayData.Progress);
            Assert.Equal((90101, game.Server.PlayerOf(Global.me.userId).GameKey), (LevelPlayData.StageIndex, LevelPlayData.GameKey));
        }
    }

    [Fact]
    public void TheRaidShortcutAsksForTheRaidsAndNoneIsOpen()
    {
        using (Game game = ToLobby())
        {
            // The raid boss shortcut: the stage list on its raid tab, which asks the server first.
            Global.sceneMgr.SwitchSceneWithOption(SCENE.StageList, STAGE_TYPE.Raid);
            game.StepUntil(() => Global.me.raidData.CurrentDaliyLimit.DailyPlayCountLimit == 3);
            game.Step(5);
            Assert.False(Global.me.raidData.IsEnableRaid);
            StageListNormalMission list = Game.Screen<SceneStageList>().stageListNormalMission;
            Assert.Equal((false, true), (list.raid_root.activeSelf, list.scrollView.gameObject.activeSelf));
        }
    }
}
