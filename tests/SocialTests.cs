using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's screens between players: arena, alliance tournament, alliances, friends, the nick. The stand-in's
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
            Game.OnScene<SceneTournament>(t =>
            {
                Game.Fill(t, "buttons", 4);
                Game.Fill(t.tableListPanel, "matchTableList", 4);
                for (int i = 0; i < 4; i++) t.tableListPanel.matchTableList[i].round = (TOURNAMENT_ROUND)i;
            });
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
            Game.OnScene<SceneAlliance>(a =>
            {
                Game.Fill(a, "menu", 5);
                foreach (SceneAlliance.Menu m in a.menu) (m.tab, m.alarm) = (Game.Part<UIToggle>(a), Game.Part<UISprite>(a));
            });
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
