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
    /// <summary>
    /// The arena's ready screen with what its scene holds, opened from the enemy list once the daily renewal brought the
    /// arena entries; realtime: the server data turns realtime matching on.
    /// </summary>
    internal static ScenePvpReady ArenaReady(Game game, bool realtime = false)
    {
        Game.OnScene<ScenePvpReady>(ready =>
        {
            Game.Fill(ready, "deckHeroes", 3);
            Game.Fill(ready.lobbyCharacterView, "previewDatas", 6);
            Game.Fill(ready.heroBonusGroup, "synastryItems", 4);
        });
        Global.me.UpdateRenewData(null, true);
        game.StepUntil(() => Global.me.myPVP.life == 5);
        if (realtime)
            ServerInfo.content.REALTIME_1VS1_PVP = true;
        game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList).OnClickReady();
        return game.Shown<ScenePvpReady>();
    }

    [Fact]
    public void TheArenaMatchesAnOpponentAndStartsTheBattle()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<ScenePvpMatch>(match => Game.Fill(match.panelStart.characterView, "previewDatas", 6));
            ScenePvpReady ready = ArenaReady(game);
            // Its hero bonus: ARENA_HERO_BONUS.csv's row of one hero of each class the player's heroes are of, none of the fourth.
            Assert.Equal(new[] { ("1 heroes", "Attack +2% for your combat heroes"), ("1 heroes", "HP +2% for your speed heroes"),
                ("1 heroes", "Defense +2% for your blast heroes"), (Localization.Get("LB_ARENA_HERO_BONUS_NONE"), "-") },
                ready.heroBonusGroup.synastryItems.Select(b => (b.labelNumOfHero.text, b.labelDesc.text)));
            ready.OnClickStart();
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

        /// <summary>Its client then answers a match as the event arena's matching panel does: with its player data again.</summary>
        public Peer AnswersMatch()
        {
            GameObject hears = new GameObject("peer matched");
            hears.AddComponent<SendsPlayerData>();
            listeners[0].Add(hears);   // among its client's listeners
            return this;
        }

        void Do(Action action)
        {
            Use.Swap(ref network, ref listeners);
            try { action(); } finally { Use.Swap(ref network, ref listeners); }
        }

        public void Pump() => Do(() => peer.netClient.RunFrameMove());
    }

    /// <summary>Sends its player data again once matched (heard in Peer's client, whose MonsterNetwork is then the current one).</summary>
    public class SendsPlayerData : MonoBehaviour
    {
        public void OnMonsterNet_SuccessMatching(eErrorCode errorCode)
        {
            Monster.MonsterNetwork.player.properties_0.SetValueProtoBuf(Monster.CustomProperty.MY_PLAYER_SS, PvePlayer.CreateMy());
            Monster.MonsterNetwork.player.properties_1.SetValueForKey(Monster.CustomProperty.LEVEL_PLAYER_SS, new Monster.LevelPlayerSsData { numActiveSlot = 2 });
            Monster.MonsterNetwork.netPeer.UpdatePlayerPropertiesImmediately();
        }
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
                ScenePvpReady ready = ArenaReady(game, realtime: true);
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
            // Entered as its lobby button does, its ready screen opened.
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
            for (int i = 0; i < 4; i++)
            {
                t.tableListPanel.matchTableList[i].round = rounds[i];
                Game.Fill(t.tableListPanel.matchTableList[i], "resultButtons", 4);
            }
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

            // Its reward guide lists the tournament's group of TOURNAMENT_EVENT_REWARD.csv: the winners' ranks, the MVP's, the voters'.
            UnityEngine.StandIn.Player.PlaceholderLoaded += (path, prefab) => { if (path.EndsWith("TournamentGuidePopup")) Game.Lists(prefab.GetComponent<TournamentGuidePopup>()); };
            vote.OnClickReward();
            TournamentGuidePopup guide = TournamentGuidePopup.instance;
            game.Step(2);
            Assert.Equal((5, 2), (guide.rewardScrollview.ItemCount, guide.voteRewardScollview.ItemCount));
            Assert.Equal(Localization.Get("TOURNAMENT034"), guide.mvpReward.name.text);
            Assert.Equal("Winners' ranks up to 4", guide.rewardScrollview.mList[2].GetContent<RankRewardSlot>().name.text);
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
    internal static SceneAlliance CreateAlliance(Game game, string name)
    {
        LayAlliance();
        game.Server.PlayerOf(Global.me.userId).Mails.Add(new GameServer.Mail { No = 2, RewardType = (int)REWARD_TYPE.GOLD, RewardQty = 500000, Title = "Funds" });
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

            // Its manage tab lists the abilities ALLIANCE_SKILL.csv gives level 1; the ability popup compares them with level 2's
            // and then level 3's, the last an HP bonus, where its next button goes off (GAME_CONFIG.csv's ALLIANCE_LEVEL_MAX).
            AllianceManagePanel manage = scene.managePanel;
            Assert.Equal(1, manage.currentAbilityListScrollView.ItemCount);
            AllianceAbilityPopup abilities = manage.abilityPopup;
            foreach (UIReuseScrollView list in new[] { abilities.currentScrollView, abilities.nextScrollView })   // its rows, as the scene holds them
                (list.TemplatePrefab ??= Game.Part(list, "row")).GetComponent<AllianceAbilityListItem>();
            manage.OnClickShowAbility();
            Assert.Equal((1, 2), (abilities.currentScrollView.ItemCount, abilities.nextScrollView.ItemCount));
            abilities.OnClickNext();
            Assert.Equal(3, abilities.nextScrollView.ItemCount);
            Assert.Contains("HP +", abilities.nextScrollView.mList[2].GetContent<AllianceAbilityListItem>().ability.text);
            Assert.False(abilities.nextBtn.gameObject.activeSelf);
            abilities.OnClickNext();
            Assert.Equal((3, Localization.Get("LB_MAX_LV")), (abilities.nextScrollView.ItemCount, abilities.nextLevelLabel.text));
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

            // Its rewards: ALLIANCE_BATTLE_RANK_REWARD.csv's ranks, rates and MVP.
            UnityEngine.StandIn.Player.PlaceholderLoaded += (path, prefab) => { if (path.EndsWith("AllianceWarRewardListPopup")) Game.Lists(prefab.GetComponent<AllianceWarRewardListPopup>()); };
            list.OnClickReward();
            AllianceWarRewardListPopup rewards = AllianceWarRewardListPopup.instance;
            game.Step(2);
            Assert.Equal(new[] { "Rank 1", "Rank 2~3", "Rank 4~10" }, rewards.scrollviewRank.mList.Select(i => i.GetContent<RankRewardSlot>().name.text));
            Assert.Equal(new[] { "0% ~ 10%", "10% ~ 50%" }, rewards.scrollviewRate.mList.Select(i => i.GetContent<RankRewardSlot>().name.text));
            Assert.Equal(Localization.Get("ALLIANCEWAR_MVP"), rewards.mvp.name.text);
            rewards.OnClose();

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

    /// <summary>
    /// The stand-in reports a running influence war (number 3), which the daily renewal brings; the lobby's preview asks for a
    /// camp first: the first camp is picked and confirmed. Returns the preview.
    /// </summary>
    internal static InfluenceWarPreview FirstCampPicked(Game game)
    {
        game.Server.InfluenceWarNo = 3;
        Global.me.UpdateRenewData(null, true);
        game.StepUntil(() => Global.me.influenceWar.active);
        InfluenceWarPreview preview = Game.Part<InfluenceWarPreview>(null);
        preview.OnClickGotoScene();
        InfluenceWarSelectPopup.instance.OnClickYesCamps();
        Global.popup.OnClickOk();
        game.StepUntil(() => Global.me.influenceWar.isYesCamp);
        Global.popup.OnClickOk();
        return preview;
    }

    [Fact]
    public void APlayerPicksACampOfTheInfluenceWarAndEntersIt()
    {
        using (Game game = Game.ToLobby())
        {
            InfluenceWarPreview preview = FirstCampPicked(game);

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
    internal static string Other(Game game, long uid, string request)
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

            // The member tab: the player's contribution towards ALLIANCE_EXP_REWARD.csv's first total, whose popup lists the
            // rewards of the totals and of the day's contribution.
            scene.OnClickTab2();
            AllianceMemberPanel members = scene.memberPanel;
            Assert.Equal((0f, "Contribution 0/1000"), (members.sliderContributionAccum.value, members.labelSliderContributionAccum.text));
            UnityEngine.StandIn.Player.PlaceholderLoaded += (path, prefab) => { if (path.EndsWith("AllianceContributionRewardPopup")) Game.Lists(prefab.GetComponent<AllianceContributionRewardPopup>()); };
            members.OnClickShowContributionReward();
            AllianceContributionRewardPopup rewards = AllianceContributionRewardPopup.instance;
            game.Step(2);
            Assert.Equal((3, 2), (rewards.scrollviewAccum.ItemCount, rewards.scrollviewDaily.ItemCount));
            Assert.Equal("Contribution 0/5000", rewards.scrollviewAccum.mList[1].GetContent<AllianceContributionRewardSlot>().labelGauge.text);
        }
    }

    [Fact]
    public void AFriendRequestIsAcceptedAndTheFriendIsListed()
    {
        using (Game game = Game.ToLobby())
        {
            Other(game, 200002, "ReqBuddy?buddyUID=" + Global.me.userId);
            // The friend list seen before (no friend yet, kept 600 s), the request accepted on the making tab's row.
            SceneFriendList scene = FriendRequestsTests.MakeFriendTab(game, out MakeFriendPanel making);
            game.StepUntil(() => making.requestScrollView.ItemCount == 1);
            making.requestScrollView.mList[0].GetContent<FriendRequestScrollItem>().OnClickAdd();
            game.StepUntil(() => making.requestScrollView.ItemCount == 0);

            scene.OnClickTab2();
            GameFriendPanel panel = scene.gameFriends.GetComponent<GameFriendPanel>();
            game.StepUntil(() => panel.scrollView.ItemCount == 1);
            Assert.Equal(200002, panel.scrollView.mList[0].GetContent<GameFriendScrollItem>().User.userId);
            Assert.Contains(200002L, game.Server.PlayerOf(Global.me.userId).Friends);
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

    /// <summary>Two more heroes (groups 4 and 5 of HERO_LIST.csv) make the team of five the event arena asks for.</summary>
    internal static void FiveHeroes(GameServer.Player p)
    {
        foreach (int group in new[] { 4, 5 })
            p.Heroes.Add(new GameServer.Hero { Id = 1000001 + group * 100, Gid = group, Skills = { 10001101, 10001201 } });
    }

    /// <summary>The running realtime event arena, which the daily renewal brings, entered; its team of five picked.</summary>
    internal static SceneEventArenaReady RealtimeEventArenaEntered(Game game)
    {
        game.Server.EventArenaNo = 7;
        Global.me.UpdateRenewData(null, true);
        game.StepUntil(() => Global.me.eventArena.IsOpenEvent(true));
        Assert.True(Global.me.eventArena.Enter());
        SceneEventArenaReady ready = game.Open<SceneEventArenaReady>(SCENE.EventArenaReady);
        foreach (MyHeroInfo hero in Global.me.myHeroes.ToList())
            ready.OnClickHero(hero.HeroId);
        return ready;
    }

    /// <summary>
    /// A running event arena against computer opponents, which the daily renewal brings: its lobby button enters it, its
    /// first screen (once answered) leads to the ready screen, the team of five is picked and the single search matches it.
    /// </summary>
    internal static SceneEventArenaReady EventArenaMatched(Game game)
    {
        (game.Server.EventArenaNo, game.Server.EventArenaRealtime) = (7, false);
        Global.me.UpdateRenewData(null, true);
        game.StepUntil(() => Global.me.eventArena.IsOpenEvent(false));
        Game.Part<EventArenaButton>(null).OnClickEventArena();
        SceneEventArenaEnemyList arena = game.Shown<SceneEventArenaEnemyList>();
        game.StepUntil(() => arena.rankScrollView.ItemCount == 1);
        arena.OnClickReady();
        SceneEventArenaReady ready = game.Shown<SceneEventArenaReady>();
        foreach (MyHeroInfo hero in Global.me.myHeroes.ToList())
            ready.OnClickHero(hero.HeroId);
        ready.OnClickSingleSearch();
        game.StepUntil(() => ready.matchRoot.gameObject.activeSelf);
        return ready;
    }

    [Fact]
    public void TheEventArenaMatchesATeamOfFiveWithAnOpponentAndStartsTheMatch()
    {
        using (Game game = Game.ToLobby(FiveHeroes))
        {
            SceneEventArenaReady ready = EventArenaMatched(game);
            Assert.Equal((900002, 5), (Global.userMgr.enemyData.userId, Global.me.GetCurrentDeckList().Count));

            // Three rematches, each for the event's fee, then the limit is met: a fourth is not asked.
            int before = Global.me.Coin;
            for (int i = 1; i <= 3; i++)
            {
                ready.matchRoot.OnClickReMatch();
                game.StepUntil(() => Global.me.eventArena.rematchCount_ == i);
            }
            ready.matchRoot.OnClickReMatch();
            Global.popup.OnClickOk();
            game.Step(30);
            Assert.Equal(("0/3", 3), (ready.matchRoot.rematchLabel.text, game.Server.PlayerOf(Global.me.userId).EventArenaRematches));
            Assert.Equal((before - 300, before - 300), (Global.me.Coin, game.Server.PlayerOf(Global.me.userId).Gold));

            // The start pays the entrance fee and loads the event arena's battle.
            int gold = Global.me.Coin;
            ready.matchRoot.OnClickStart();
            game.StepUntil(() => Application.loadedLevelName == "sceneLevel_event", 600);
            Assert.Equal((1, gold - 100), (LevelPlayData.GameKey, Global.me.Coin));
        }
    }
    /// <summary>
    /// The player's alliance with a second member (200002, who joined it): the screen, shown again once its refresh is due,
    /// lists both on its member tab; returns the other's row.
    /// </summary>
    static AllianceMemberListItem AllianceWithMember(Game game, out SceneAlliance scene)
    {
        scene = CreateAlliance(game, "Wardens");
        Other(game, 200002, "JoinGuild?guID=5001");
        SceneAlliance.ClearRefreshTime();
        scene.ReShow();
        game.StepUntil(() => Global.me.myAlliance.myInfo?.currentNum == 2);
        scene.OnClickTab2();
        UIReuseScrollView members = scene.memberPanel.scrollView;
        game.StepUntil(() => members.ItemCount == 2);
        return Enumerable.Range(0, 2).Select(i => members.mList[i].GetContent<AllianceMemberListItem>()).Single(row => row.nick.text.Contains("Player200002"));
    }

    [Fact]
    public void TheMasterPromotesAMemberAndBanishesIt()
    {
        using (Game game = Game.ToLobby())
        {
            AllianceMemberListItem row = AllianceWithMember(game, out SceneAlliance scene);
            row.OnClickManage();
            AllianceMenuPopup menu = scene.memberPanel.menuPopup;
            menu.OnClickChangeGrade();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.GetMember(200002).allianceGrade == ALLIANCE_GRADE.FirstGrade);

            row = Enumerable.Range(0, 2).Select(i => scene.memberPanel.scrollView.mList[i].GetContent<AllianceMemberListItem>()).Single(r => r.nick.text.Contains("Player200002"));
            row.OnClickManage();
            menu.OnClickBanish();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.myInfo.currentNum == 1);
            Assert.Null(Global.me.myAlliance.GetMember(200002));
            Assert.Equal(0, game.Server.PlayerOf(200002).AllianceId);
        }
    }

    [Fact]
    public void TheMasterHandsTheAllianceOverAndLeavesIt()
    {
        using (Game game = Game.ToLobby())
        {
            AllianceMemberListItem row = AllianceWithMember(game, out SceneAlliance scene);
            row.OnClickManage();
            scene.memberPanel.menuPopup.OnClickDelegateMaster();
            Global.popup.OnClickOk();
            game.StepUntil(() => !Global.me.myAlliance.IsMaster());

            // No longer master, the manage popup's leave button withdraws from the alliance.
            scene.OnClickTab1();
            scene.managePanel.OnClickManage();
            scene.managePanel.managePopup.OnClickLeave();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.myAllianceId == 0);
            Global.popup.OnClickOk();
            game.StepUntil(() => scene.menu[0].panel == SceneAlliance.Panel.Search);
            // The alliance stays with its new master alone.
            Assert.Contains("\"owner\":200002,\"ownNick\"", Other(game, 200002, "ViewGuildInfo?guID=5001"));
            Assert.Equal(0, game.Server.PlayerOf(Global.me.userId).AllianceId);
        }
    }
    [Fact]
    public void TheMasterWritesTheAllianceNoticeAndTurnsAutoJoinOff()
    {
        using (Game game = Game.ToLobby())
        {
            SceneAlliance scene = CreateAlliance(game, "Wardens");
            game.StepUntil(() => scene.menu[0].panel == SceneAlliance.Panel.Manage);
            scene.managePanel.OnClickManage();
            AllianceManagePopup manage = scene.managePanel.managePopup;
            // The notice popup's input and text, as the popup's prefab holds them.
            (manage.noticePopup.input, manage.noticePopup.text) = (Game.Part<UIInput>(manage.noticePopup), Game.Part<UILabel>(manage.noticePopup));
            manage.OnClickAutoJoin();
            manage.OnClickNotice();
            manage.noticePopup.input.value = "Raid at noon";
            manage.noticePopup.OnClickOK();

            // Closing the popup asks to keep the changes; they are sent and the alliance shows them.
            manage.OnClickCancel();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.myInfo.notice == "Raid at noon");
            Assert.False(Global.me.myAlliance.myInfo.autoJoin);
            Assert.Contains("\"autoJoinYN\":false", Other(game, 200002, "ViewGuildInfo?guID=5001"));
        }
    }

    [Fact]
    public void TheMasterApprovesARequestToJoin()
    {
        using (Game game = Game.ToLobby())
        {
            SceneAlliance scene = CreateAlliance(game, "Wardens");
            // The alliance takes members only by approval; another player asks to join.
            Global.packetTransfer.ChangeAllianceSetting(null, Global.me.myAlliance.myAllianceId, "", "en", false);
            game.StepUntil(() => !Global.me.myAlliance.myInfo.autoJoin);
            Other(game, 200002, "JoinGuild?guID=5001");

            // The requests tab lists it; its row's approval, confirmed, makes it a member.
            game.StepUntil(() => scene.menu[2].panel == SceneAlliance.Panel.Awaiter);
            scene.OnClickTab3();
            UIReuseScrollView requests = scene.awaiterPanel.scrollView;
            game.StepUntil(() => requests.ItemCount == 1);
            requests.mList[0].GetContent<AllianceMemberListItem>().OnClickApprovalJoin();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.myInfo.currentNum == 2);
            Assert.Equal(ALLIANCE_GRADE.Member, Global.me.myAlliance.GetMember(200002).allianceGrade);
            Assert.Equal(5001, game.Server.PlayerOf(200002).AllianceId);
        }
    }
    /// <summary>The friend list's game friends tab, the player and 200002 being friends: the friend's row.</summary>
    internal static GameFriendScrollItem FriendRow(Game game, out GameFriendPanel panel)
    {
        Other(game, 200002, "ReqBuddy?buddyUID=" + Global.me.userId);
        Other(game, Global.me.userId, "AcceptBuddy?buddyUID=200002");
        Game.OnScene<SceneFriendList>(f => { Game.Fill(f, "tabs", 4); f.gameFriends.GetComponent<GameFriendPanel>(); });
        Global.sceneMgr.SwitchSceneWithOption(SCENE.FriendList, SceneFriendList.Tabs.GameFriends, false);
        GameFriendPanel friends = panel = game.Shown<SceneFriendList>().gameFriends.GetComponent<GameFriendPanel>();
        game.StepUntil(() => friends.scrollView.ItemCount == 1);
        return friends.scrollView.mList[0].GetContent<GameFriendScrollItem>();
    }

    [Fact]
    public void AFriendIsGivenFriendshipPointsAndThePlayerEarnsAsManyBack()
    {
        using (Game game = Game.ToLobby())
        {
            GameFriendScrollItem row = FriendRow(game, out _);
            // The notice of earned points, as its prefab holds it: one label and root per kind.
            EarnBuddyPointtAlarmUI earned = EarnBuddyPointtAlarmUI.instance;
            Game.Fill(earned, "labels", 2);
            Game.Fill(earned, "typeRoots", 2);

            row.OnClickGiveBuddyPoint();
            game.StepUntil(() => earned.labels[1].text == "+10");
            Assert.Equal((10, 10), (game.Server.PlayerOf(200002).FriendshipPoint, game.Server.PlayerOf(Global.me.userId).FriendshipPoint));
        }
    }

    [Fact]
    public void TheSnsTabListsTheFriendsWhoPlayAndTheirGiftEarnsPointsTheMailListTells()
    {
        using (Game game = Game.ToLobby())
        {
            // The platform's SNS friends: two players of the server, by their channel ids, and one who doesn't play.
            GameServer.Player[] friends = { game.Server.PlayerOf(200003), game.Server.PlayerOf(200005) };
            game.Server.PlayerOf(200004);   // plays, not an SNS friend
            PluginsCallback.instance.SendMessage("OnRequestFacebookFriends", "[" + string.Join(",", friends.Select(f => f.Cid).Append("nobody")
                .Select(cid => "{\"playerID\":\"" + cid + "\",\"name\":\"sns-" + cid + "\"}")) + "]");
            Game.OnScene<SceneFriendList>(f => { Game.Fill(f, "tabs", 4); f.fbFriends.GetComponent<FBFriendPanel>(); });
            Global.sceneMgr.SwitchSceneWithOption(SCENE.FriendList, SceneFriendList.Tabs.FaceBookFriends, false);
            FBFriendPanel sns = game.Shown<SceneFriendList>().fbFriends.GetComponent<FBFriendPanel>();
            game.StepUntil(() => sns.scrollView.ItemCount == 2);
            Assert.Equal(friends.Select(f => $"{f.Nick} (sns-{f.Cid})").OrderBy(n => n),
                sns.scrollView.mList.Select(i => i.GetContent<GameFriendScrollItem>().nick.text).OrderBy(n => n));

            // Given points all at once, each friend gets them and the player earns as many, which the mail list tells.
            int earning = sns.GetAllEarningPoint();
            Game.Fill(EarnBuddyPointtAlarmUI.instance, "labels", 2);
            Game.Fill(EarnBuddyPointtAlarmUI.instance, "typeRoots", 2);
            sns.OnClickGiveBuddyPointAll();
            Global.popup.OnClickOk();
            game.StepUntil(() => EarnBuddyPointtAlarmUI.instance.labels[0].text == "+" + earning);
            game.Open<SceneMailBox>(SCENE.Mail);
            game.StepUntil(() => Global.me.todayBuddyPoint == earning);
            Assert.Equal((20, 10, 10), (game.Server.PlayerOf(Global.me.userId).BuddyPointsEarned, friends[0].FriendshipPoint, friends[1].FriendshipPoint));
        }
    }

    [Fact]
    public void AFriendIsDeletedFromTheList()
    {
        using (Game game = Game.ToLobby())
        {
            GameFriendScrollItem row = FriendRow(game, out GameFriendPanel panel);
            row.OnClickDelete();
            Global.popup.OnClickOk();
            game.StepUntil(() => panel.scrollView.ItemCount == 0);
            Assert.Equal(1, Global.me.deleteBuddyCount);
            Assert.Empty(game.Server.PlayerOf(200002).Friends);
        }
    }
    [Fact]
    public void TheMasterDisbandsTheAlliance()
    {
        using (Game game = Game.ToLobby())
        {
            SceneAlliance scene = CreateAlliance(game, "Wardens");
            game.StepUntil(() => scene.menu[0].panel == SceneAlliance.Panel.Manage);
            // The master's leave button disbands the alliance, once confirmed.
            scene.managePanel.OnClickManage();
            scene.managePanel.managePopup.OnClickLeave();
            Global.popup.OnClickOk();
            game.StepUntil(() => !Global.me.myAlliance.Has);
            Global.popup.OnClickOk();
            game.StepUntil(() => scene.menu[0].panel == SceneAlliance.Panel.Search);
            Assert.DoesNotContain("\"guID\":5001", Other(game, 200002, "ViewGuildInfo?guID=5001"));
            Assert.Equal(0, game.Server.PlayerOf(Global.me.userId).AllianceId);
        }
    }

    [Fact]
    public void APlayerAsksToJoinAnAllianceAndTakesTheRequestBack()
    {
        using (Game game = Game.ToLobby())
        {
            // Another player's alliance that takes members by approval.
            LayAlliance();
            Other(game, 200002, "CreateGuild?country=en&guildName=" + B64("Knights"));
            Other(game, 200002, "ChangeGuildSetting?guID=5001&autoJoinYN=0&notice=&country=en");

            SceneAlliance scene = game.Open<SceneAlliance>(SCENE.Alliance);
            scene.searchPanel.searchName.value = "Knights";
            scene.searchPanel.OnClickSearch();
            game.StepUntil(() => scene.searchPanel.scrollView.ItemCount == 1);
            AllianceListItem row = scene.searchPanel.scrollView.mList[0].GetContent<AllianceListItem>();
            row.OnClickJoin();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.allianceIdToJoin == 5001);
            Assert.False(Global.me.myAlliance.Has);

            // The alliance's info offers to take the request back; confirmed, the request is gone.
            row.OnClickShowAlliance();
            game.StepUntil(() => AllianceInfoPopup.IsExist() && AllianceInfoPopup.instance.cancelToJoinButton.gameObject.activeSelf);
            AllianceInfoPopup.instance.OnClickCancelToJoin();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.allianceIdToJoin == 0);
            Assert.Equal(0, game.Server.PlayerOf(Global.me.userId).AllianceToJoin);
        }
    }
    [Fact]
    public void TheRealtimeEventArenaMatchesATeamOfFiveWithAnotherPlayerAndLoadsTheBattle()
    {
        using (Game game = Game.ToLobby(FiveHeroes))
        {
            room::GameRoomService rooms = RoomServer(game);
            try
            {
                // The running realtime event arena, entered, its team of five searches through the room server.
                RealtimeEventArenaEntered(game).OnClickRealtimeSearch();
                Waiting(game);

                // Matched with another player's client, the game (master of the room) has the start answered for both.
                var other = new Peer("Rival").AnswersMatch();
                game.StepUntil(() => { other.Pump(); System.Threading.Thread.Sleep(1); return Application.loadedLevelName == "sceneLevel_event"; }, 1200);
                Assert.Equal((1, "Rival", true), (LevelPlayData.GameKey, Global.userMgr.enemyData.nick, LevelPlayData.MultiPlay));
            }
            finally { rooms.Stop(); }
        }
    }
    /// <summary>
    /// The tournament of Knights (5001, founded by 200002) and Rangers (5002, by 200003), a player outside cheering for
    /// Knights: Knights' master beat a Rangers member, who then lost attacking back.
    /// </summary>
    static void MatchesPlayed(Game game)
    {
        Other(game, 200002, "CreateGuild?country=en&guildName=" + B64("Knights"));
        Other(game, 200003, "CreateGuild?country=en&guildName=" + B64("Rangers"));
        game.Server.TournamentPeriod = (int)TOURNAMENT_PERIOD.VOTE;
        Other(game, 200004, "CheerGuildTournament?gID=5001");
        game.Server.TournamentPeriod = (int)TOURNAMENT_PERIOD.ROUND_16;
        foreach ((long uid, long opponent, long alliance, int finish) in new[] { (200002L, 200003L, 5002L, 1), (200003L, 200002L, 5001L, 2) })
        {
            Other(game, uid, $"StartGuildTournament?gID={alliance}&opponentUID={opponent}&opponentGID={alliance}");
            Other(game, uid, "FinishGuildTournament?finishType=" + finish);
        }
    }

    [Fact]
    public void TheTournamentResultScreenShowsTheMatchesOfAPairing()
    {
        using (Game game = Game.ToLobby())
        {
            // A result row's two sides, as its prefab holds them.
            Game.OnScene<SceneTournamentResult>(r =>
            {
                Game.Fill(r.buffLeft, "icons", 3);
                Game.Fill(r.buffRight, "icons", 3);
                UIReuseScrollView list = r.resultPanel.scrollview;
                list.TemplatePrefab ??= Game.Part(list, "row");
                TournamentResultItem row = list.TemplatePrefab.GetComponent<TournamentResultItem>();
                foreach (TournamentResultUserItem side in new[] { row.item, row.opponentItem })
                    (side.nick, side.attack, side.attackSuccess, side.attackFail) = (Game.Part<UILabel>(row), Game.Part(row, "attack"), Game.Part(row, "success"), Game.Part(row, "fail"));
            });
            MatchesPlayed(game);
            SceneTournament scene = OpenTournament(game, TOURNAMENT_PERIOD.ROUND_16_DELAY, false);

            // The round of 16's first result button: the pairing of seeds 0 and 1.
            scene.tableListPanel.matchTableList[0].resultButtons[0].OnClickMatchResult();
            SceneTournamentResult result = game.Shown<SceneTournamentResult>();
            Assert.Equal(("Knights", "Rangers"), (result.allianceItemLeft.name_.text, result.allianceItemRight.name_.text));
            UIReuseScrollView rows = result.resultPanel.scrollview;
            Assert.Equal(2, rows.ItemCount);
            // Each row marks its attacker's side: Knights' attack succeeded, Rangers' failed.
            var marks = Enumerable.Range(0, 2).Select(i => rows.mList[i].GetContent<TournamentResultItem>())
                .Select(r => (r.item.nick.text, r.item.attack.activeSelf, r.item.attackSuccess.activeSelf, r.opponentItem.attackFail.activeSelf)).ToList();
            Assert.Contains(("Player200002", true, true, false), marks);
            Assert.Contains(("Player200002", false, false, true), marks);
            Assert.Equal(1, Global.tournament.GetAllianceData(5001).point);
            // Knights, cheered for once, have TOURNAMENT_EVENT_BUFF.csv's buff of one vote; Rangers none.
            Assert.Equal((true, false), (result.buffLeft.gameObject.activeSelf, result.buffRight.gameObject.activeSelf));
            Assert.Equal(new[] { true, false, false }, result.buffLeft.icons.Select(icon => icon.gameObject.activeSelf));
        }
    }

    [Fact]
    public void TheHallOfFameShowsTheTournamentThatEnded()
    {
        using (Game game = Game.ToLobby())
        {
            MatchesPlayed(game);
            // The tournament ends; none runs when the player opens the screen.
            game.Server.TournamentPeriod = (int)TOURNAMENT_PERIOD.END;
            game.Server.TournamentPeriod = -1;
            LayTournament();
            Game.Part<TournamentButton>(null).OnClickTournament();
            SceneTournament scene = game.Shown<SceneTournament>();

            // The popup's lists, as its prefab sets them.
            UnityEngine.StandIn.Player.PlaceholderLoaded += (path, prefab) => { if (path.EndsWith("TournamentHonorPopup")) Game.Lists(prefab.GetComponent<TournamentHonorPopup>()); };
            scene.OnClickHonor();
            game.StepUntil(() => TournamentHonorPopup.IsExist() && TournamentHonorPopup.instance.rankScrollview_.ItemCount == 2);
            TournamentHonorPopup honor = TournamentHonorPopup.instance;
            // Knights first with the match its master won, who is the best player.
            TournamentHonorRankItem first = Enumerable.Range(0, 2).Select(i => honor.rankScrollview_.mList[i].GetContent<TournamentHonorRankItem>())
                .Single(r => r.allianceName_.text == "Knights");
            Assert.Equal("ranking_1", first.rankSprite_.spriteName);
            Assert.True(first.winRoot_.activeSelf);
            Assert.Equal(("Player200002", "Knights"), (honor.selectMvpMemberName_.text, honor.selectMvpAllianceName_.text));
            Assert.Equal(1, honor.scrollview_.ItemCount);
        }
    }
    [Fact]
    public void TheAllianceWarWeeklyRankingLoadsItsNextPageAtTheEndOfTheList()
    {
        using (Game game = Game.ToLobby())
        {
            // The player's alliance and 24 founded by others: two pages of 20, in a list scrolled up and down.
            Game.OnScene<SceneAllianceWarList>(l => l.allianceWarWeeklyRank.scrollview.movement = UIScrollView.Movement.Vertical);
            CreateAlliance(game, "Wardens");
            for (int i = 0; i < 24; i++)
                Other(game, 200002 + i, "CreateGuild?country=en&guildName=" + B64("Alliance" + i));
            SceneAllianceWarList scene = game.Open<SceneAllianceWarList>(SCENE.AllianceWarList);
            UIReuseScrollView ranks = scene.allianceWarWeeklyRank.scrollview;
            Assert.Equal((20, 2), (ranks.ItemCount, Global.me.myAlliance.WarTotalPageCount));

            // Scrolled to its end, the list asks for the second page and adds it.
            ranks.MoveRelative(new Vector3(0, 20 * 100, 0));
            game.StepUntil(() => ranks.ItemCount == 25);
            // The rows in view, at its end, run on into the second page (the 22nd alliance founded ranks 22nd).
            Assert.Equal(25, Global.me.myAlliance.warJoinGuildCount);
            Assert.Contains(ranks.mList, row => row.Index == 21 && row.GetContent<AllianceWarRankSlot>().allianceName.text == "Alliance20");
        }
    }
    [Fact]
    public void TheArenaReadyScreensOpponentListIsRefreshed()
    {
        using (Game game = Game.ToLobby())
        {
            // The opponent list panel the ready screen's asset holds (no script of the game's names it).
            PvpReadyEnemyListPanel panel = null;
            Game.OnScene<ScenePvpReady>(ready =>
            {
                Game.Fill(ready, "deckHeroes", 3);
                Game.Fill(ready.lobbyCharacterView, "previewDatas", 6);
                panel = Game.Part<PvpReadyEnemyListPanel>(ready);
            });
            game.Server.PlayerOf(Global.me.userId).ArenaPoint = 120;
            game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList).OnClickReady();
            game.Shown<ScenePvpReady>();
            Func<string> shown = () => string.Join(",", panel.dragPanel.mList.Select(row => row.Target.GetComponent<UIListItemPvpSelectEnemyListItem>().pointLabel.text));
            game.StepUntil(() => shown() == "120");

            // The player's rank rose since; the refresh asks for the list again: an opponent of the new rank.
            game.Server.PlayerOf(Global.me.userId).ArenaPoint = 140;
            panel.OnClickRefresh();
            game.StepUntil(() => shown() == "140");
        }
    }
}
