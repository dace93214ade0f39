extern alias room;

using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play-mode screens from the lobby up to the start of a battle, against the game server stand-in:
/// the stage list, the stage ready screen and its start, the mode list, the villain siege alone and in a room
/// of the room server stand-in, the raid shortcut and a scheduled raid, a dimension rift, the running events'
/// stages and missions, the options.
/// </summary>
public class ModesTests
{
    /// <summary>The player's nth hero (the first) grown to what co-op asks (MULTI_LIMIT_LEVEL, MULTI_LIMIT_GRADE), here and on the server.</summary>
    internal static void GrowHero(Game game, int n = 0)
    {
        GameServer.Hero hero = game.Server.PlayerOf(Global.me.userId).Heroes[n];
        (hero.Id, hero.Lv) = (1000004 + hero.Gid * 100, Global.constant.MultiLimitLevel);
        Global.me.myHeroes[n].SetData(hero.Id, hero.Lv, 0);
    }

    /// <summary>The program in the lobby; the screens' scene assets hold the stage list's tabs, the mode tiles and slots.</summary>
    internal static Game ToLobby(Action<GameServer.Player> starting = null)
    {
        Game game = Game.ToLobby(starting);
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
            GrowHero(game);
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

    /// <summary>Runs action as a client of its own: MonsterNetwork's singleton and its (static) listeners are that client's meanwhile.</summary>
    sealed class Use : Monster.MonsterNetwork
    {
        public static void As(Monster.MonsterNetwork network, Action action)
        {
            var kept = (mInstance, mEventListeners, mAddEventListeners, mRemoveEventListeners);
            (mInstance, mEventListeners, mAddEventListeners, mRemoveEventListeners) = (network, new(), new(), new());
            try { action(); }
            finally { (mInstance, mEventListeners, mAddEventListeners, mRemoveEventListeners) = kept; }
        }
    }

    /// <summary>Another player's client in the room stand-in, run beside the game's own (as in MonsterTests).</summary>
    internal sealed class Friend
    {
        public readonly Monster.NetworkingPeer peer;
        readonly Monster.MonsterNetwork network;

        public Friend(string name, ulong uid)
        {
            var go = new GameObject(name);
            network = go.AddComponent<Monster.MonsterNetwork>();
            go.SetActive(false);   // pumped here, not by the game's frames
            peer = go.GetComponent<Monster.NetworkingPeer>();
            (peer.localPlayer.userId, peer.localPlayer.nick, peer.isClientLoadLevelComplete) = (uid, name, true);
        }

        public void Do(Action action) => Use.As(network, action);
    }

    /// <summary>Runs the game's frames and the friends' network until done holds.</summary>
    internal static void Pump(Game game, Func<bool> done, params Friend[] friends) => game.StepUntil(() =>
    {
        foreach (Friend f in friends) f.Do(() => f.peer.netClient.RunFrameMove());
        System.Threading.Thread.Sleep(2);
        return done();
    }, 2000);

    [Fact]
    public void CoopVillainSiegeMakesARoomOfThreeOnTheRoomServerAndItsStartLoadsTheBattle()
    {
        var rooms = new room::GameRoomService();
        rooms.Start(0);
        try
        {
            using (Game game = ToLobby())
            {
                game.Server.RoomServerPort = rooms.Port;
                GrowHero(game);
                Game.OnScene<SceneChaoticMultiReady>(r => Game.Fill(r.preview, "previewDatas", 3));
                SceneChaoticMultiReady ready = game.Open<SceneChaoticMultiReady>(SCENE.ChaoticMultiReady);
                // The player picks the grown hero and makes a secret room: the server list names the room server.
                ready.heroListScrollView.mList[0].GetContent<HeroManageHeroListItem>().OnClick();
                Assert.Equal(1000104, Global.me.GetCurrentDeckHeroId(0));
                ready.OnClickCreateSecretRoom();
                game.StepUntil(() => Monster.MonsterNetwork.isInRoom && Monster.MonsterNetwork.player.isReady);
                Assert.Equal(((ushort)rooms.Port, true), (Monster.MonsterNetwork.serverPort, Monster.MonsterNetwork.isMasterClient));
                Assert.False(ready.readyButton.isEnabled);

                // Two friends join the room by its number and password and get ready: the master may start.
                Monster.MonsterNetwork.roomIndex = Monster.MonsterNetwork.netPeer.currentRoom.roomNumber;
                Friend[] friends = { new Friend("friend1", 900001), new Friend("friend2", 900002) };
                foreach (Friend f in friends)
                {
                    f.Do(() => f.peer.TryConnectAndJoinRoom());
                    Pump(game, () => f.peer.isInRoom, friends);
                    f.Do(() => f.peer.SetReady(true));
                }
                Pump(game, () => ready.readyButton.isEnabled, friends);

                ready.OnClickReady();
                Pump(game, () => SceneLoading.instance != null, friends);
                Assert.Equal((190101, game.Server.PlayerOf(Global.me.userId).GameKey), (LevelPlayData.StageIndex, LevelPlayData.GameKey));
                Assert.Equal(190101, Monster.MonsterNetwork.room.stageId);
            }
        }
        finally
        {
            rooms.Stop();
        }
    }

    [Fact]
    public void TheScheduledRaidBossIsPickedOnTheStageListAndItsStartLoadsTheRaidBattle()
    {
        using (Game game = ToLobby())
        {
            // A raid on now, and the three heroes of the top grade a raid takes.
            game.Server.Raid = (1, 2000101, 80201);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            for (int i = 0; i < 3; i++)
            {
                player.Heroes[i].Id += 5;
                Global.me.myHeroes[i].SetData(player.Heroes[i].Id, 1, 0);
            }
            // The ready screen's three view roots (boss, team, assists), as its scene holds them.
            Game.OnScene<SceneRaidReady>(r => Game.Fill(r, "viewRoot", 3));

            Global.sceneMgr.SwitchSceneWithOption(SCENE.StageList, STAGE_TYPE.Raid);
            game.StepUntil(() => Global.me.raidData.IsOpenCurrentStage());
            game.Step(5);
            StageListNormalMission list = Game.Screen<SceneStageList>().stageListNormalMission;
            Assert.True(list.raid_root.activeSelf);
            list.raidScrollView.mList[0].GetContent<RaidBossCard>().OnClickSingle();
            SceneRaidReady ready = game.Shown<SceneRaidReady>();
            Assert.Equal((SceneRaidReady.View.Boss, "0/1"), (SceneRaidReady.ViewState, ready.lbScore.text));   // no kill of its goal (WORLD_BOSS_RAID_DIFFICULTY.csv)

            // The team: the three heroes picked on the team view; no assists, confirmed on the popup.
            ready.OnClickGoTeamDeck();
            foreach (UIListItem hero in ready.selectHeroDeck.heroScrollview.mList)
                hero.GetContent<ReadyHeroCard>().OnClick();
            ready.OnClickGoAssistDeck();
            Assert.Equal(SceneRaidReady.View.AssistDeck, SceneRaidReady.ViewState);
            ready.OnClickStart();
            Global.popup.OnClickOk();
            game.StepUntil(() => SceneLoading.instance != null, 300);
            Assert.Equal((STAGE_PROGRESS.StartOk, 80201, player.GameKey), (LevelPlayData.Progress, LevelPlayData.StageIndex, LevelPlayData.GameKey));
            Assert.Equal(1, player.RaidPlays);
        }
    }

    [Fact]
    public void ADimensionRiftIsSearchedAndOpenedUntilTheDaysEnd()
    {
        using (Game game = ToLobby())
        {
            // The rift opens once its unlock stage is cleared; the login gave the day's one chance.
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            player.ClearedStages.Add(Global.constant.DimensionRiftUnlock);
            Global.me.stagePlayInfo.ClearStage(Global.constant.DimensionRiftUnlock, 3);
            Assert.Equal(1, Global.me.hiddenStage.remainOpenChanceCount);

            // The screen's first show comes before its Start, which leaves the list to the next list update; shown again, it lists.
            game.Open<SceneHiddenStage>(SCENE.HiddenStage);
            Global.sceneMgr.SwitchToPrevScene(true);
            game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            SceneHiddenStage screen = game.Open<SceneHiddenStage>(SCENE.HiddenStage);
            HiddenStageScrollItem Rift() => screen.scrollView.mList[0].GetContent<HiddenStageScrollItem>();
            Assert.True(Rift().searchBtn.gameObject.activeSelf);
            Rift().OnClickSearch();
            game.StepUntil(() => Rift().openBtn.gameObject.activeSelf);
            Assert.Equal((1, 1), (Rift().Data.groupID, Global.me.hiddenStage.searchCount));

            // Searched again for the research cost (GAME_CONFIG.csv), paid on the popup's button; the first search was free.
            int coin = Global.me.Coin;
            Rift().OnClickResearch();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.hiddenStage.searchCount == 2);
            Assert.Equal((coin - 100, coin - 100), (Global.me.Coin, player.Gold));

            Rift().OnClickOpen();
            Global.popup.OnClickOk();
            game.StepUntil(() => Rift().enterBtn.gameObject.activeSelf);
            MyHiddenStageData rift = Rift().Data;
            Assert.Equal((Global.me.userId, 1, MyHiddenStageData.State.Opened), (rift.uID, rift.groupID, rift.hiddenState));
            Assert.Equal((0, 0), (Global.me.hiddenStage.remainOpenChanceCount, player.RiftChances));
            Assert.True(rift.isEnable);
        }
    }

    /// <summary>The events start while the program is in the background; back in front, it renews its data and hears of them.</summary>
    static void StartEvents(Game game)
    {
        game.Server.EventsRunning = true;
        UnityEngine.StandIn.Player.Pause(true);
        UnityEngine.StandIn.Player.Pause(false);
        game.StepUntil(() => Global.me.serverEventManager.IsActive(EVENT_TYPE.EVENT_QUEST));
    }

    /// <summary>The lobby's button of a running event (a part of the lobby scene), clicked.</summary>
    static void ClickEventButton(EVENT_TYPE type)
    {
        EventButton button = Game.Part<EventButton>(SceneLobby.Instance);
        button.eventType = type;
        button.OnClickEventStage();
    }

    [Fact]
    public void TheRunningEventListsItsStagesAndAStageLeadsToTheReadyScreen()
    {
        using (Game game = ToLobby())
        {
            StartEvents(game);
            ClickEventButton(EVENT_TYPE.EVENT_STAGE);
            SceneEventStageList screen = game.Shown<SceneEventStageList>();
            EventStageListItem stage = screen.stageScrollView.mList.Single().GetContent<EventStageListItem>();
            Assert.Equal((100101, "0"), (stage.Data.stageId, screen.ticketLabel.text));

            stage.OnClickEnter();
            game.StepUntil(() => Game.Screen<SceneStageReady>() != null);
            Assert.Equal(100101, LevelPlayData.StageIndex);
        }
    }

    [Fact]
    public void TheRunningEventQuestListsItsMissionsAndGivesTheRewardOfAnAchievedOne()
    {
        // The event quest's mission (ACHIEVEMENTS.csv 200001, five of its goal) achieved.
        using (Game game = ToLobby(p => p.Missions[200001] = (5, 1)))
        {
            StartEvents(game);
            ClickEventButton(EVENT_TYPE.EVENT_QUEST);
            EventMissionListPanel panel = game.Shown<SceneEventMissionList>().eventMissionListPanel;
            game.Step(5);
            Assert.Equal("Event quest", panel.title.text);
            MissionScrollItem mission = panel.scrollView.mList.Single().GetContent<MissionScrollItem>();
            Assert.Equal("5/5", mission.progressLabel.text);

            // Claimed: the gold of its row.
            int coin = Global.me.Coin;
            mission.OnClickReward();
            game.StepUntil(() => Global.me.FindMission(200001).status == MISSION_STATUS.COMPLETE);
            Assert.Equal((coin + 1000, coin + 1000), (Global.me.Coin, game.Server.PlayerOf(Global.me.userId).Gold));
            Assert.True(panel.scrollView.mList.Single().GetContent<MissionScrollItem>().complete.activeSelf);
        }
    }

    [Fact]
    public void AVipBuysTheStagesHeroMapChargeOnTheReadyScreen()
    {
        // A VIP of level 1, whose benefits (VIP.csv) include the hero map charge; two of the stage's three charges a day
        // (GAME_CONFIG.csv's HERO_MAP_CHARGE_MAX) were bought earlier today.
        using (Game game = Game.ToLobby(p => { p.Vip = 1; p.HeroMapCharges.AddRange(new[] { (10101, GameServer.WebServer.Now), (10101, GameServer.WebServer.Now) }); }))
        {
            LevelPlayData.StageIndex = 10101;
            SceneStageReady ready = game.Open<SceneStageReady>(SCENE.StageReady);
            int cash = Global.me.Cash;
            Assert.Equal(0, Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(10101));

            // The server tells the charges left; the cash popup's use pays for the last one: the stage's drops today are its
            // daily limit (none, STAGE.csv) and one for each charge.
            ready.OnClickHeroMapChargeCount();
            game.StepUntil(() => Global.IsPrefabShow<CashPopup>());
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(10101) == 3);
            Assert.Equal((cash - Global.constant.VIP_MISSION_PRICE, 3), (Global.me.Cash, game.Server.PlayerOf(Global.me.userId).HeroMapCharges.Count));
            // None is left today: the button says so instead of offering one.
            ready.OnClickHeroMapChargeCount();
            game.StepUntil(() => Global.popup.labelMsg.text == Localization.Get("VIP_7"));
            Assert.False(Global.IsPrefabShow<CashPopup>());
        }
    }

    [Fact]
    public void AResetTicketFreesAHeroTheVillainSiegeUsed()
    {
        using (Game game = ToLobby())
        {
            LevelPlayData.StageIndex = 90101;
            SceneChaoticReady ready = game.Open<SceneChaoticReady>(SCENE.ChaoticReady);
            // The first hero fought a siege today (as the siege's result leaves it, here and on the server); the popup's list grid,
            // as its prefab holds it.
            Global.me.stagePlayInfo.VillainSiegeModeUsedHeroList.Add(Global.me.myHeroes[0].HeroGroupId);
            game.Server.PlayerOf(Global.me.userId).VillainSiegeUsed.Add(Global.me.myHeroes[0].HeroGroupId);
            int tickets = Global.me.inventory.GetItemCount(3130001);
            VillainSiegeHeroResetPopup popup = Global.GetPrefab<VillainSiegeHeroResetPopup>();
            UIGrid grid = Game.Part<UIGrid>(popup.scrollView);

            // The hero picked in the reset popup, reset for one ticket after the confirm popup.
            ready.OnClickResetHeroTicket();
            grid.GetChild(0).GetComponent<VillainSiegeHeroResetListItem>().OnClickSelect();
            popup.OnClickUse();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.stagePlayInfo.VillainSiegeModeUsedHeroList.Count == 0);
            Assert.Empty(game.Server.PlayerOf(Global.me.userId).VillainSiegeUsed);
            Assert.Equal(tickets - 1, Global.me.inventory.GetItemCount(3130001));
            Assert.False(popup.gameObject.activeSelf);
        }
    }
}
