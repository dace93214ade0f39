extern alias room;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's screens between players: arena (also realtime, through the room server stand-in), event arena, alliance
/// tournament, alliances and their war, influence war, friends, the nick. The stand-in's
/// scenes hold only their root script, so each test lays the slots the scene asset holds (Game.OnScene).
/// </summary>
public class SocialTests
{
    [Fact]
    public void TheArenaMatchesAnOpponentAndStartsTheBattle()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<ScenePvpReady>(ready => { Game.Fill(ready, "deckHeroes", 3); Game.Fill(ready.lobbyCharacterView, "previewDatas", 6); });
            Game.OnScene<ScenePvpMatch>(match => Game.Fill(match.panelStart.characterView, "previewDatas", 6));
            // The daily renewal brings the arena entries.
            Global.me.UpdateRenewData(null, true);
            game.StepUntil(() => Global.me.myPVP.life == 5);

            game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList).OnClickReady();
            game.Shown<ScenePvpReady>().OnClickStart();
            ScenePvpMatch match = game.Shown<ScenePvpMatch>();
            game.StepUntil(() => Global.userMgr.enemyData != null);
            Assert.Equal(900001, Global.userMgr.enemyData.userId);

            match.OnClickStart();
            game.StepUntil(() => Application.loadedLevelName == "sceneLevel_pvp2", 600);
            Assert.Equal((4, 1), (Global.me.myPVP.life, LevelPlayData.GameKey));
        }
    }

    [Fact]
    public void TheTournamentScreenShowsThatNoTournamentIsRunning()
    {
        using (Game game = Game.ToLobby())
        {
            LayTournament();
            TournamentButton button = Game.Part<TournamentButton>(null);
            game.Step(2);
            Assert.False(button.activeObject.activeSelf);

            button.OnClickTournament();
            SceneTournament scene = game.Shown<SceneTournament>();
            Assert.False(Global.tournament.isActive);
            // Neither a member nor voting: only the vote result button is shown.
            Assert.Equal(new[] { false, true, false, false }, scene.buttons.Select(b => b.activeSelf).ToArray());

            // The vote result screen: no alliance to vote for, none voted, no time left.
            scene.OnClickVote();
            SceneTournamentVote vote = game.Shown<SceneTournamentVote>();
            Assert.Empty(Global.tournament.voteAllianceList);
            Assert.False(vote.votedAlliance.gameObject.activeSelf);
            Assert.Equal("", vote.remainTime.text);
        }
    }

    /// <summary>Swaps MonsterNetwork's singleton and its (static) listener sets with a client's own, and back.</summary>
    sealed class Use : Monster.MonsterNetwork
    {
        public static void Swap(ref Monster.MonsterNetwork network, ref HashSet<GameObject>[] listeners)
        {
            (mInstance, network) = (network, mInstance);
            HashSet<GameObject>[] held = { mEventListeners, mRemoveEventListeners, mAddEventListeners };
            (mEventListeners, mRemoveEventListeners, mAddEventListeners) = (listeners[0], listeners[1], listeners[2]);
            listeners = held;
        }
    }

    /// <summary>
    /// Another player's game client on the room server stand-in: it quick-joins the room mode the game asked for, its deck
    /// (the game's own, for want of another) in its player data. The engine's frames don't run it; Pump does.
    /// </summary>
    sealed class Peer
    {
        Monster.MonsterNetwork network;
        HashSet<GameObject>[] listeners = { new HashSet<GameObject>(), new HashSet<GameObject>(), new HashSet<GameObject>() };
        readonly Monster.NetworkingPeer peer;

        public Peer(string nick)
        {
            var go = new GameObject(nick);
            network = go.AddComponent<Monster.MonsterNetwork>();
            peer = go.GetComponent<Monster.NetworkingPeer>();
            go.SetActive(false);
            (peer.localPlayer.userId, peer.localPlayer.nick) = (200002, nick);
            peer.localPlayer.properties_0.SetValueProtoBuf(Monster.CustomProperty.MY_PLAYER_SS, PvePlayer.CreateMy());
            Do(() => peer.TryConnectAndQuickJoin());
        }

        void Do(Action action)
        {
            Use.Swap(ref network, ref listeners);
            try { action(); } finally { Use.Swap(ref network, ref listeners); }
        }

        public void Pump() => Do(() => peer.netClient.RunFrameMove());
    }

    /// <summary>Hears the room server's notices to the game's client, as the matching panel does.</summary>
    public class WaitHeard : MonoBehaviour
    {
        public int seconds;
        public void OnMonsterNet_WaitMatching(int waitingTime) { seconds = waitingTime; }
    }

    /// <summary>Runs frames until the game's client is connected and then told to wait for an opponent.</summary>
    static void Waiting(Game game)
    {
        game.StepUntil(() => Monster.MonsterNetwork.isConnected, 900);
        WaitHeard waiting = new GameObject("waiting").AddComponent<WaitHeard>();
        Monster.MonsterNetwork.instance.AddEventListener(waiting.gameObject);
        game.StepUntil(() => { System.Threading.Thread.Sleep(1); return waiting.seconds > 0; });
    }

    /// <summary>The room server stand-in in-process on a free port, named by the game server's lists.</summary>
    static room::GameRoomService RoomServer(Game game)
    {
        var server = new room::GameRoomService();
        server.Start(0);
        game.Server.RoomServerPort = server.Port;
        return server;
    }

    [Fact]
    public void RealtimeArenaMatchesAnotherPlayerAndLoadsTheBattle()
    {
        using (Game game = Game.ToLobby())
        {
            room::GameRoomService rooms = RoomServer(game);
            try
            {
                Game.OnScene<ScenePvpReady>(ready =>
                {
                    Game.Fill(ready, "deckHeroes", 3);
                    Game.Fill(ready.lobbyCharacterView, "previewDatas", 6);
                    Game.Fill(ready.heroBonusGroup, "synastryItems", 4);
                });
                Global.me.UpdateRenewData(null, true);
                game.StepUntil(() => Global.me.myPVP.life == 5);
                // The server data turns realtime matching on.
                ServerInfo.content.REALTIME_1VS1_PVP = true;

                game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList).OnClickReady();
                ScenePvpReady ready = game.Shown<ScenePvpReady>();
                ready.OnClickStart();
                Waiting(game);
                Assert.True(ready.realtimePVPMatchingPanel.matchingRoot.activeSelf);

                var other = new Peer("Rival");
                game.StepUntil(() => { other.Pump(); System.Threading.Thread.Sleep(1); return Application.loadedLevelName == "sceneLevel_pvp2"; }, 1200);
                // The game, first in the room, had the start answered: its game key, the opponent's deck and nick.
                Assert.Equal((1, "Rival", true), (LevelPlayData.GameKey, Global.userMgr.enemyData.nick, LevelPlayData.MultiPlay));
            }
            finally { rooms.Stop(); }
        }
    }

    [Fact]
    public void TheRunningEventArenaIsEnteredAndAsksForAFullTeam()
    {
        using (Game game = Game.ToLobby())
        {
            // The stand-in reports a running realtime event arena; the daily renewal brings it.
            game.Server.EventArenaNo = 7;
            Global.me.UpdateRenewData(null, true);
            game.StepUntil(() => Global.me.eventArena.IsOpenEvent(true));
            // Its lobby button enters it (the enemy list scene between has no script of the game's).
            Assert.True(Global.me.eventArena.Enter());
            SceneEventArenaReady ready = game.Open<SceneEventArenaReady>(SCENE.EventArenaReady);
            Assert.Equal((7, 100), (Global.me.eventArena.enterEventId, Global.me.eventArena.entranceCost_.qty));

            // The realtime search wants a team of five; the player owns three heroes (the data lists four groups).
            ready.OnClickRealtimeSearch();
            game.Step(30);
            Assert.False(Monster.MonsterNetwork.isConnected);
        }
    }

    /// <summary>The tournament screen's slots, as its scene holds them.</summary>
    static void LayTournament()
    {
        Game.OnScene<SceneTournament>(t =>
        {
            Game.Fill(t, "buttons", 4);
            Game.Fill(t.tableListPanel, "matchTableList", 4);
            TOURNAMENT_ROUND[] rounds = { TOURNAMENT_ROUND.ROUND_16, TOURNAMENT_ROUND.ROUND_8, TOURNAMENT_ROUND.ROUND_4, TOURNAMENT_ROUND.ROUND_FINAL };
            for (int i = 0; i < 4; i++) t.tableListPanel.matchTableList[i].round = rounds[i];
        });
    }

    /// <summary>
    /// The tournament screen, opened from its lobby button, with the stand-in's tournament in the period given: other
    /// players found the alliances named (ids 5001 on), the player joins the first when member.
    /// </summary>
    static SceneTournament OpenTournament(Game game, TOURNAMENT_PERIOD period, bool member, params string[] names)
    {
        LayTournament();
        for (int i = 0; i < names.Length; i++)
            Other(game, 200002 + i, "CreateGuild?country=en&guildName=" + B64(names[i]));
        if (member)
            Other(game, Global.me.userId, "JoinGuild?guID=5001");
        game.Server.TournamentPeriod = (int)period;
        Game.Part<TournamentButton>(null).OnClickTournament();
        return game.Shown<SceneTournament>();
    }

    [Fact]
    public void APlayerOutsideTheTournamentVotesForAnAlliance()
    {
        using (Game game = Game.ToLobby())
        {
            SceneTournament scene = OpenTournament(game, TOURNAMENT_PERIOD.VOTE, false, "Knights", "Rangers");
            Assert.True(Global.tournament.voteEnable);
            Assert.Equal(new[] { true, false, false, false }, scene.buttons.Select(b => b.activeSelf).ToArray());

            scene.OnClickVote();
            SceneTournamentVote vote = game.Shown<SceneTournamentVote>();
            Assert.Equal(2, vote.scrollview.ItemCount);
            TournamentAllianceItem knights = Enumerable.Range(0, 2).Select(i => vote.scrollview.mList[i].GetContent<TournamentAllianceItem>())
                .First(item => item.name_.text == "Knights");
            knights.OnClickVote();
            TournamentVoteConfirmPopup.instance.OnOk();
            game.StepUntil(() => Global.tournament.voteAllianceId != 0);

            // The vote is counted and shown; no second vote is offered.
            Assert.Equal(1, Global.tournament.GetAllianceData(Global.tournament.voteAllianceId).voteCount);
            Assert.Equal("Knights", Global.tournament.GetAllianceData(Global.tournament.voteAllianceId).allianceName);
            game.Step(2);
            Assert.True(vote.votedAlliance.gameObject.activeSelf);
            Assert.False(Global.tournament.voteEnable);
        }
    }

    [Fact]
    public void ATournamentMemberSetsItsTeam()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<SceneTournamentTeamSetting>(t => Game.FillAll(t, 3));
            SceneTournament scene = OpenTournament(game, TOURNAMENT_PERIOD.PREVIOUS, true, "Knights");
            Assert.True(Global.tournament.isTournamentMember && Global.tournament.teamSettingPeriod);
            Assert.Equal(new[] { false, false, true, false }, scene.buttons.Select(b => b.activeSelf).ToArray());

            // Three heroes picked, the team is saved.
            scene.OnClickTeamSetting();
            SceneTournamentTeamSetting team = game.Shown<SceneTournamentTeamSetting>();
            foreach (int hero in new[] { 1000301, 1000101, 1000201 })
                team.OnClickHero(hero);
            team.OnClickTeamSettingComplete();
            game.StepUntil(() => Global.tournament.GetHeroGroupId(0) != 0);
            Assert.Equal(new[] { 3, 1, 2 }, Enumerable.Range(0, 3).Select(i => Global.tournament.GetHeroGroupId(i)).ToArray());
        }
    }

    /// <summary>The alliance screen's tabs, as its scene holds them.</summary>
    static void LayAlliance()
    {
        Game.OnScene<SceneAlliance>(a =>
        {
            Game.Fill(a, "menu", 5);
            foreach (SceneAlliance.Menu m in a.menu) (m.tab, m.alarm) = (Game.Part<UIToggle>(a), Game.Part<UISprite>(a));
        });
    }

    /// <summary>The player founds an alliance on the alliance screen, with gold a mail of the stand-in brought.</summary>
    static SceneAlliance CreateAlliance(Game game, string name)
    {
        LayAlliance();
        game.Server.PlayerOf(Global.me.userId).Mails.Add(new GameServer.Mail { No = 2, RewardType = 1, RewardQty = 500000, Title = "Funds" });
        Global.packetTransfer.MailReceiveItem(null, 2);
        game.StepUntil(() => Global.me.Coin >= 500000);

        SceneAlliance scene = game.Open<SceneAlliance>(SCENE.Alliance);
        scene.OnClickTab2();
        Assert.Equal(SceneAlliance.Panel.Creation, scene.menu[1].panel);
        scene.creationPanel.allianceName.value = name;
        scene.creationPanel.OnClickCreateAlliance();
        game.Step();
        Global.popup.OnClickOk();
        game.StepUntil(() => Global.me.myAlliance.Has);
        return scene;
    }

    [Fact]
    public void APlayerFoundsAnAllianceForItsGold()
    {
        using (Game game = Game.ToLobby())
        {
            int gold = Global.me.Coin;
            SceneAlliance scene = CreateAlliance(game, "Wardens");
            Assert.Equal(("Wardens", 1), (Global.me.myAlliance.myInfo.name, Global.me.myAlliance.myInfo.currentNum));
            Assert.Equal(gold, Global.me.Coin);   // the 500,000 the mail brought went on the alliance
            game.StepUntil(() => scene.menu[0].panel == SceneAlliance.Panel.Manage);
        }
    }

    [Fact]
    public void TheAllianceWarIsStartedFromItsListAndReadyScreens()
    {
        using (Game game = Game.ToLobby())
        {
            CreateAlliance(game, "Wardens");
            SceneAllianceWarList list = game.Open<SceneAllianceWarList>(SCENE.AllianceWarList);
            Assert.Equal(3, Global.me.myAlliance.warRemainTicket);

            // A team of three starts the war: the alliance stage loads with its game key.
            list.OnClickReady();
            SceneAllianceWarReady ready = game.Shown<SceneAllianceWarReady>();
            foreach (int hero in new[] { 1000101, 1000201, 1000301 })
                ready.OnClickHero(hero);
            ready.OnClickStart();
            game.StepUntil(() => Application.loadedLevelName == "sceneLevel_alliance");
            Assert.Equal(1, LevelPlayData.GameKey);
        }
    }

    [Fact]
    public void APlayerPicksACampOfTheInfluenceWarAndEntersIt()
    {
        using (Game game = Game.ToLobby())
        {
            // The stand-in reports a running influence war; the daily renewal brings it.
            game.Server.InfluenceWarNo = 3;
            Global.me.UpdateRenewData(null, true);
            game.StepUntil(() => Global.me.influenceWar.active);

            // The lobby's preview asks for a camp first; the first camp is picked and confirmed.
            InfluenceWarPreview preview = Game.Part<InfluenceWarPreview>(null);
            preview.OnClickGotoScene();
            InfluenceWarSelectPopup.instance.OnClickYesCamps();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.influenceWar.isYesCamp);
            Global.popup.OnClickOk();

            // Then it enters the war's screen, which stays while the war runs.
            preview.OnClickGotoScene();
            SceneInfluenceWar scene = game.Shown<SceneInfluenceWar>();
            game.Step(60);
            Assert.Equal((3, true), (Global.me.influenceWar.enterEvent.eventNo, scene.info.activeSelf));
            Assert.Same(scene.gameObject, Global.sceneMgr.GetCurrentScene());
        }
    }

    [Fact]
    public void ATournamentMemberPicksAnOpponentAndStartsTheMatch()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<SceneTournamentReady>(r => Game.Fill(r.panelStart.characterView, "previewDatas", 6));
            SceneTournament scene = OpenTournament(game, TOURNAMENT_PERIOD.ROUND_16, true, "Knights", "Rangers");
            Assert.Equal(new[] { false, false, false, true }, scene.buttons.Select(b => b.activeSelf).ToArray());

            // The player's match: the other alliance's members to pick from.
            Assert.True(scene.matchButton.SetMyMatch());
            scene.matchButton.OnClickMatchResult();
            SceneTournamentMatch match = game.Shown<SceneTournamentMatch>();
            UIReuseScrollView opponents = match.opponentChoicePanel.scrollview;
            game.StepUntil(() => opponents.ItemCount == 1);
            opponents.mList[0].GetContent<TournamentUserItem>().OnClickMatch();

            // Its ready screen shows the opponent; the match starts.
            SceneTournamentReady ready = game.Shown<SceneTournamentReady>();
            game.StepUntil(() => Global.tournament.enemyUserId == 200003);
            ready.OnClickMatch();
            game.StepUntil(() => Application.loadedLevelName == "sceneLevel_pvp2");
            Assert.Equal((1, TOURNAMENT_ROUND.ROUND_16), (LevelPlayData.GameKey, Global.tournament.playRound));
        }
    }

    /// <summary>A request of another player (uID) to the game server stand-in, as its own client would send it.</summary>
    static string Other(Game game, long uid, string request)
    {
        using (var http = new System.Net.Http.HttpClient())
            return http.GetStringAsync(game.Server.Url + request + (request.Contains("?") ? "&" : "?") + "uID=" + uid).Result;
    }

    static string B64(string text) { return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)); }

    [Fact]
    public void APlayerFindsAnAllianceAndJoinsIt()
    {
        using (Game game = Game.ToLobby())
        {
            LayAlliance();
            Other(game, 200002, "CreateGuild?country=en&guildName=" + B64("Knights"));

            SceneAlliance scene = game.Open<SceneAlliance>(SCENE.Alliance);
            Assert.Equal(SceneAlliance.Panel.Search, scene.menu[0].panel);
            scene.searchPanel.searchName.value = "Knights";
            scene.searchPanel.OnClickSearch();
            game.StepUntil(() => scene.searchPanel.scrollView.ItemCount == 1);
            AllianceListItem row = scene.searchPanel.scrollView.mList[0].GetContent<AllianceListItem>();
            Assert.Equal("Knights", row.allianceName.text);

            row.OnClickJoin();
            game.Step();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.myAllianceId != 0);
            Assert.Equal("Knights", Global.me.myAlliance.myInfo.name);
            Assert.Equal(2, Global.me.myAlliance.myInfo.currentNum);
            // Its notice closed, the screen shows the member's tabs.
            Global.popup.OnClickOk();
            game.StepUntil(() => scene.menu[1].panel == SceneAlliance.Panel.Member);
            Assert.Equal(new[] { SceneAlliance.Panel.Manage, SceneAlliance.Panel.Member, SceneAlliance.Panel.Mission },
                scene.menu.Take(3).Select(m => m.panel).ToArray());
        }
    }

    [Fact]
    public void AFriendRequestIsAcceptedAndTheFriendIsListed()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<SceneFriendList>(f => { Game.Fill(f, "tabs", 4); f.gameFriends.GetComponent<GameFriendPanel>(); });
            Other(game, 200002, "ReqBuddy?buddyUID=" + Global.me.userId);

            // The request list and its row's accept button.
            List<UserData> requests = null;
            Global.userMgr.GetUserList(USER_STATE.REQUESTED, list => requests = list);
            game.StepUntil(() => requests != null && requests.Count == 1);
            FriendRequestScrollItem row = Game.Part<FriendRequestScrollItem>(null);
            row.SetData(requests[0], null, null);
            row.OnClickAdd();
            game.Step(3);

            Global.sceneMgr.SwitchSceneWithOption(SCENE.FriendList, SceneFriendList.Tabs.GameFriends, false);
            GameFriendPanel panel = game.Shown<SceneFriendList>().gameFriends.GetComponent<GameFriendPanel>();
            game.StepUntil(() => panel.scrollView.ItemCount == 1);
            Assert.Equal(200002, panel.scrollView.mList[0].GetContent<GameFriendScrollItem>().User.userId);
        }
    }

    [Fact]
    public void TheNickInputChangesThePlayersNick()
    {
        using (Game game = Game.ToLobby())
        {
            SceneLobby.Instance.OnNickNameInput();
            NickNameInputPopup popup = Global.GetPrefab<NickNameInputPopup>();
            popup.input.value = " Hawkeye ";
            popup.OnClickOk();
            game.StepUntil(() => Global.me.nick == "Hawkeye");
            // Other players find the new nick.
            Assert.Contains("\"uID\":" + Global.me.userId, Other(game, 200002, "SearchUID?nick=" + B64("Hawkeye")));
        }
    }
}
