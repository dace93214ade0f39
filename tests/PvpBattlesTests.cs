extern alias room;

using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The PvP battles, from the lobby to their finish request and result screen: the player's heroes against the opponent's,
/// which fight on computer play; the player holds the attack button (again after each tag-in) until one side is down.
/// </summary>
public class PvpBattlesTests
{
    /// <summary>Runs the battle until its result: the player's active hero attacks, pressed anew after each tag-in.</summary>
    static void Fight(Game game)
    {
        game.StepUntil(() => LevelManager.Instance is LevelManagerPvP2 && LevelManager.Instance.isControlEnabled()
            && LevelManager.Instance.GetActiveEnemyAI() != null, 1500);
        game.StepUntil(() =>
        {
            if (!ClickSkill.isNormalPressing && LevelManager.Instance.isControlEnabled())
                Battle.HoldAttack();
            return LevelPlayData.levelResult != LEVEL_RESULT.None;
        }, 12000);
    }

    /// <summary>The battle laid for a room match: the network prefab of a player's hero or a mob; the game server's lists name the room server.</summary>
    internal static void LayRoom(Game game, room::GameRoomService rooms)
    {
        Battle.Lay();
        Player.PlaceholderLoaded += (path, prefab) =>
        {
            if (path != "pve/NetworkController") return;
            prefab.AddComponent<Monster.MonNetworkView>();
            prefab.AddComponent<Monster.MonNetworkTransformView>();
            prefab.AddComponent<NetworkController>();
            Player.Laid(prefab);
        };
        game.Server.RoomServerPort = rooms.Port;
    }

    /// <summary>Another player's client with its deck: the player's own heroes as they are now, for want of another.</summary>
    static ModesTests.Friend Rival()
    {
        var rival = new ModesTests.Friend("Rival", 200002);
        Object.DontDestroyOnLoad(rival.peer.gameObject);
        PvePlayer deck = PvePlayer.CreateMy();
        deck.userId = 200002;
        rival.peer.localPlayer.properties_0.SetValueProtoBuf(Monster.CustomProperty.MY_PLAYER_SS, deck);
        return rival;
    }

    /// <summary>
    /// The game's client, searching, is told to wait; the rival quick-joins and, matched, sends its level data (its active
    /// slots); the game, first in the room, starts the match and loads battle T. The rival's client places its heroes and
    /// reports them loaded (its own level runs elsewhere); both sides are loaded, so the room starts the match.
    /// </summary>
    static void Matched<T>(Game game, ModesTests.Friend rival, int activeSlots, int heroes) where T : LevelManager
    {
        game.StepUntil(() => Monster.MonsterNetwork.isConnected, 900);
        SocialTests.WaitHeard waiting = new GameObject("waiting").AddComponent<SocialTests.WaitHeard>();
        Monster.MonsterNetwork.instance.AddEventListener(waiting.gameObject);
        game.StepUntil(() => { System.Threading.Thread.Sleep(1); return waiting.seconds > 0; });
        rival.Do(() => rival.peer.TryConnectAndQuickJoin());
        ModesTests.Pump(game, () => rival.peer.isInRoom, rival);
        rival.Do(() =>
        {
            rival.peer.localPlayer.properties_1.SetValueForKey(Monster.CustomProperty.LEVEL_PLAYER_SS, new Monster.LevelPlayerSsData { numActiveSlot = activeSlots });
            rival.peer.UpdatePlayerPropertiesImmediately();
        });
        ModesTests.Pump(game, () => LevelManager.Instance is T, rival);
        rival.Do(() => { rival.peer.isClientLoadLevelComplete = false; NetworkController.CreateMyPlayer(Vector3.zero, Quaternion.identity); });
        ModesTests.Pump(game, () => rival.peer.currentRoom.sceneObjects.Count(o => o.creater_uid == 200002) == heroes, rival);
        rival.Do(() => rival.peer.currentRoom.sceneObjects.Where(o => o.creater_uid == 200002).ToList()
            .ForEach(o => rival.peer.SetLoadingState(o.view_id, eLoadingState.LS_Complete)));
        ModesTests.Pump(game, () => LevelManager.Instance.isControlEnabled(), rival);
    }

    [Fact]
    public void TheArenaBattleIsFoughtToItsResult()
    {
        // The player's lead hero has grown a level; the matched opponent fields the same heroes at level 1.
        using (Game game = Game.ToLobby(p => p.HeroById(1000101).Lv = 2))
        {
            Battle.Lay();
            Game.OnScene<ScenePvpMatch>(match => Game.Fill(match.panelStart.characterView, "previewDatas", 6));
            SocialTests.ArenaReady(game).OnClickStart();
            ScenePvpMatch match = game.Shown<ScenePvpMatch>();
            game.StepUntil(() => Global.userMgr.enemyData != null);
            match.OnClickStart();

            Fight(game);
            Assert.Equal(LEVEL_RESULT.Win, LevelPlayData.levelResult);
            // The victory text hands on to the finish request; its answer shows the arena result with the points won.
            PanelPVPLevelResult result = LevelUIManager.Instance.pvpResultPanel;
            game.StepUntil(() => result.gameObject.activeInHierarchy);
            Assert.Equal((20, 20), (Global.me.myPVP.thisWeekPoint, game.Server.PlayerOf(Global.me.userId).ArenaPoint));
            Assert.Contains("(+20)", result.labelArenaPoint.text);
        }
    }

    [Fact]
    public void TheAllianceWarBattleIsFoughtToItsResult()
    {
        using (Game game = Game.ToLobby(p => p.Gold = 500000))
        {
            Battle.Lay();
            // The player has founded an alliance (through the game server, as the alliance screen's request does).
            using (var http = new System.Net.Http.HttpClient())
                http.GetStringAsync(game.Server.Url + "CreateGuild?country=en&guildName=V2FyZGVucw==&uID=" + Global.me.userId).Wait();
            int coin = game.Server.PlayerOf(Global.me.userId).Gold;
            SceneAllianceWarList list = game.Open<SceneAllianceWarList>(SCENE.AllianceWarList);
            list.OnClickReady();
            SceneAllianceWarReady ready = game.Shown<SceneAllianceWarReady>();
            foreach (int hero in new[] { 1000101, 1000201, 1000301 })
                ready.OnClickHero(hero);
            ready.OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled()
                && LevelRoundData.Instance.GetMobAIList().Count == 1, 1500);
            Battle.HoldAttack();
            game.StepUntil(() => LevelPlayData.Progress == STAGE_PROGRESS.FinishOk, 6000);
            // The finish request was answered with the alliance; its result panel shows the mob's score (its 300 hp per 5, and a
            // kill bonus of 5: GAME_CONFIG.csv), the player's and the alliance's war scores, and the reward of the step passed
            // (100 gold past 50: ALLIANCE_BATTLE_SCORE_REWARD.csv).
            Assert.Equal((LEVEL_RESULT.Clear, "Wardens"), (LevelPlayData.levelResult, Global.me.myAlliance.myInfo.name));
            PanelAllianceLevelResult result = LevelUIManager.Instance.AllianceLevelResultPanel;
            game.StepUntil(() => result.gameObject.activeInHierarchy);
            Assert.Equal(("65", "65", "65"), (result.lb_record.text, result.lb_recordMergy.text, result.lb_recordAlliance.text));
            Assert.Equal((coin + 100, coin + 100), (Global.me.Coin, game.Server.PlayerOf(Global.me.userId).Gold));
        }
    }

    [Fact]
    public void TheTournamentMatchIsFoughtToItsResult()
    {
        using (Game game = Game.ToLobby(p => p.HeroById(1000101).Lv = 2))
        {
            Battle.Lay();
            Game.OnScene<SceneTournament>(t =>
            {
                Game.Fill(t, "buttons", 4);
                Game.Fill(t.tableListPanel, "matchTableList", 4);
                TOURNAMENT_ROUND[] rounds = { TOURNAMENT_ROUND.ROUND_16, TOURNAMENT_ROUND.ROUND_8, TOURNAMENT_ROUND.ROUND_4, TOURNAMENT_ROUND.ROUND_FINAL };
                for (int i = 0; i < 4; i++) t.tableListPanel.matchTableList[i].round = rounds[i];
            });
            Game.OnScene<SceneTournamentReady>(r => Game.Fill(r.panelStart.characterView, "previewDatas", 6));
            Game.OnScene<SceneTournamentTeamSetting>(t => Game.FillAll(t, 3));
            // Two alliances in the round of 16, founded by other players; the player is a member of the first.
            foreach ((long uid, string request) in new[] { (200002L, "CreateGuild?country=en&guildName=S25pZ2h0cw=="),
                (200003L, "CreateGuild?country=en&guildName=UmFuZ2Vycw=="), (Global.me.userId, "JoinGuild?guID=5001") })
                using (var http = new System.Net.Http.HttpClient())
                    http.GetStringAsync(game.Server.Url + request + "&uID=" + uid).Wait();
            // Before the tournament the player sets its team, its first hero leading the third and the second.
            game.Server.TournamentPeriod = (int)TOURNAMENT_PERIOD.PREVIOUS;
            Game.Part<TournamentButton>(null).OnClickTournament();
            game.Shown<SceneTournament>().OnClickTeamSetting();
            SceneTournamentTeamSetting team = game.Shown<SceneTournamentTeamSetting>();
            foreach (int hero in new[] { 1000101, 1000301, 1000201 })
                team.OnClickHero(hero);
            team.OnClickTeamSettingComplete();
            game.StepUntil(() => Global.tournament.GetHeroGroupId(0) != 0);
            // The round of 16 has begun when the player comes back to the tournament from the lobby.
            Global.sceneMgr.SwitchScene(SCENE.Lobby);
            game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            game.Server.TournamentPeriod = (int)TOURNAMENT_PERIOD.ROUND_16;
            Game.Part<TournamentButton>(null).OnClickTournament();
            SceneTournament scene = game.Shown<SceneTournament>();
            Assert.True(scene.matchButton.SetMyMatch());
            scene.matchButton.OnClickMatchResult();
            UIReuseScrollView opponents = game.Shown<SceneTournamentMatch>().opponentChoicePanel.scrollview;
            game.StepUntil(() => opponents.ItemCount == 1);
            opponents.mList[0].GetContent<TournamentUserItem>().OnClickMatch();
            SceneTournamentReady ready = game.Shown<SceneTournamentReady>();
            game.StepUntil(() => Global.tournament.enemyUserId == 200003);
            ready.OnClickMatch();

            game.StepUntil(() => LevelManager.Instance is LevelManagerPvP2 && LevelManager.Instance.GetHeroSlotAIList().All(a => a != null), 1500);
            Assert.Equal(new[] { 1000101, 1000301, 1000201 }, LevelManager.Instance.GetHeroSlotAIList().Select(a => a.characterId));
            Fight(game);
            Assert.Equal(LEVEL_RESULT.Win, LevelPlayData.levelResult);
            // The victory text hands on to the tournament's finish request; its answer shows the match won and its point.
            PanelTournamentLevelResult result = LevelUIManager.Instance.tournamentResultPanel;
            game.StepUntil(() => result.pont.text != "", 600);
            Assert.Equal((true, "1", "1"), (result.victory.gameObject.activeSelf, result.pont.text, result.accumPoint.text));
        }
    }

    [Fact]
    public void TheRealtimeArenaMatchIsFoughtToItsResult()
    {
        var rooms = new room::GameRoomService();
        rooms.Start(0);
        try
        {
            using (Game game = Game.ToLobby())
            {
                LayRoom(game, rooms);
                ModesTests.Friend rival = Rival();
                // The player's lead hero has grown a level since.
                game.Server.PlayerOf(Global.me.userId).HeroById(1000101).Lv = 2;
                Global.me.myHeroes.First(h => h.HeroId == 1000101).SetData(1000101, 2, 0);
                ScenePvpReady ready = SocialTests.ArenaReady(game, realtime: true);
                // On the ready screen, which stays open while matching, the third hero's card dropped on the second slot:
                // the search waits for the server to hold the new team.
                int[] team = { Global.me.GetCurrentDeckHeroId(0), Global.me.GetCurrentDeckHeroId(2), Global.me.GetCurrentDeckHeroId(1) };
                ready.deckHeroes[1].SendMessage("ChangeDeck", team[1]);
                ready.OnClickStart();
                game.StepUntil(() => Monster.MonsterNetwork.isConnected, 900);
                Assert.Equal(team, game.Server.PlayerOf(Global.me.userId).Decks.Take(3));
                Matched<LevelManagerPvP2>(game, rival, 1, 3);
                Assert.Equal((3, 3), (LevelManager.Instance.GetHeroSlotAIList().Count(a => a != null), LevelManager.Instance.GetEnemySlotAIList().Count(a => a != null)));

                // The rival's client is lost mid-match: the game plays its heroes on and the match is fought to its result.
                rival.Do(() => rival.peer.Disconnect());
                // Played on here, the rival's lead hero comes at the player's (which stands) and strikes it.
                AI lead = LevelManager.Instance.GetActiveHeroAI();
                game.StepUntil(() => lead.GetHP() < lead.GetMaxHP(), 600);
                Fight(game);
                Assert.Equal(LEVEL_RESULT.Win, LevelPlayData.levelResult);
                PanelPVPLevelResult result = LevelUIManager.Instance.pvpResultPanel;
                game.StepUntil(() => result.gameObject.activeInHierarchy);
                Assert.Equal(20, game.Server.PlayerOf(Global.me.userId).ArenaPoint);
                Assert.Contains("(+20)", result.labelArenaPoint.text);
            }
        }
        finally
        {
            rooms.Stop();
        }
    }

    [Fact]
    public void TheRealtimeEventArenaMatchIsFoughtToItsResult()
    {
        var rooms = new room::GameRoomService();
        rooms.Start(0);
        try
        {
            // Two more heroes (groups 4 and 5 of HERO_LIST.csv) make the team of five the event arena asks for.
            using (Game game = Game.ToLobby(SocialTests.FiveHeroes))
            {
                LayRoom(game, rooms);
                // The running realtime event arena, entered; its team of five searches through the room server.
                SceneEventArenaReady ready = SocialTests.RealtimeEventArenaEntered(game);
                ModesTests.Friend rival = Rival();
                ready.OnClickRealtimeSearch();
                Matched<LevelManagerEvent>(game, rival, 2, 5);
                Assert.Equal((2, 2), (LevelManager.Instance.GetHeroSlotAIList().Count(a => a != null), LevelManager.Instance.GetEnemySlotAIList().Count(a => a != null)));

                // The rival's client is lost mid-match: the game plays its heroes on, and the player fights to the result.
                rival.Do(() => rival.peer.Disconnect());
                BattlesTests.WonToTheEventArenaResult(game);
            }
        }
        finally
        {
            rooms.Stop();
        }
    }
}
