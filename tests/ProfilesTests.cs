using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Other players as the lobby's screens show them: a friend's profile and its heroes, the event arena's first screen
/// and its ranking, the arena league's players and their info, the leagues' moves, the last season's league reward.
/// </summary>
public class ProfilesTests
{
    [Fact]
    public void AFriendsProfileAndOneOfItsHeroesAreShown()
    {
        using (Game game = Game.ToLobby())
        {
            // The friend raised its second hero's level limit (the player's stays at 60) and reached shield level 12.
            GameServer.Player friend = game.Server.PlayerOf(200002);
            (friend.Heroes[1].LvMax, friend.ShieldLevel) = (70, 12);
            GameFriendScrollItem row = SocialTests.FriendRow(game, out _);
            Game.OnScene<SceneUserInfo>(profile => Game.Fill(profile, "deckHeroes", 3));
            Game.OnScene<SceneUserHeroInfo>(heroInfo =>
            {
                Game.Fill(heroInfo.preview, "previewDatas", 6);
                Game.Fill(heroInfo.statPanel, "statLabelList", 6);
                Game.Fill(heroInfo.statPanel, "valueLabelList", 6);
            });

            row.OnClickVisit();
            SceneUserInfo shown = game.Shown<SceneUserInfo>();
            Assert.Equal(("Player200002", 3), (shown.nick.text, shown.heroScrollView.ItemCount));
            Assert.Equal(string.Format(Localization.Get("COMMON_LV"), 12), shown.shieldLevel.text);
            Assert.Equal(friend.Decks.Take(3), shown.deckHeroes.Select(card => card.HeroId));

            // That hero, tapped, opens the hero screen on it.
            shown.heroScrollView.mList.Select(i => i.GetContent<UserInfoHeroListItem>()).Single(h => h.heroCard.HeroId == 1000201).OnClick();
            SceneUserHeroInfo heroInfo = game.Shown<SceneUserHeroInfo>();
            Assert.Equal((1000201, "1 / 70"), (LobbyPreviewManager.PreviewHeroId, heroInfo.statPanel.lvLabel.text));
        }
    }

    [Fact]
    public void TheEventArenaIsEnteredFromTheModeListAndLeadsToItsReadyScreen()
    {
        using (Game game = ModesTests.ToLobby())
        {
            // A running event arena against computer opponents, which the daily renewal brings. Another player played it
            // to 40 points; the player to 20, its last team heroes of groups 3 and 2.
            (game.Server.EventArenaNo, game.Server.EventArenaRealtime) = (7, false);
            GameServer.Player other = game.Server.PlayerOf(200002), me = game.Server.PlayerOf(Global.me.userId);
            (other.EventArenaPlays, other.EventArenaPoint, me.EventArenaPlays, me.EventArenaPoint) = (3, 40, 1, 20);
            me.EventArenaTeam.AddRange(new[] { 3, 2 });
            Global.me.UpdateRenewData(null, true);
            game.StepUntil(() => Global.me.eventArena.IsOpenEvent(false));

            SceneLobby.Instance.OnClickModeList();
            game.Shown<SceneModeList>().grid.GetComponentsInChildren<ModeScrollItem>().Single(t => t.mode == ModeScrollItem.Mode.EVENTARENA).OnClick();
            SceneEventArenaEnemyList arena = game.Shown<SceneEventArenaEnemyList>();
            game.StepUntil(() => arena.rankScrollView.ItemCount == 2);
            Assert.Equal(new[] { "Player200002", Global.me.nick }, arena.rankScrollView.mList.Select(i => i.GetContent<EventArenaRankSlot>().nick.text));
            Assert.Equal((2, 20, 2), (Global.me.eventArena.myRank_.rank, Global.me.eventArena.myRank_.eventArenaPoint, Global.me.eventArena.GetEnterUserCnt()));

            // The ready screen, its team the last one.
            arena.OnClickReady();
            game.Shown<SceneEventArenaReady>();
            Assert.Equal(new[] { 1000301, 1000201, 0 }, Enumerable.Range(0, 3).Select(Global.me.GetCurrentDeckHeroId));
        }
    }

    [Fact]
    public void AnArenaLeaguePlayersInfoIsShownFromTheArenaList()
    {
        using (Game game = Game.ToLobby())
        {
            // Another player of the league leads it with 150 points, its leader evolved to grade 4; one plays in another league.
            GameServer.Player other = game.Server.PlayerOf(200002);
            (other.ArenaPoint, other.Heroes[0].Id, other.Decks[0]) = (150, 1000104, 1000104);
            game.Server.PlayerOf(200003).ArenaLeague = 2;
            PVPUserInfoPopup popup = Global.GetPrefab<PVPUserInfoPopup>();
            Game.Fill(popup.userInfoPanel, "heroCards", 3);

            // The list: that player first (its rank and points shown), then the computer rival of the player's rank.
            ScenePvPEnemyList arena = game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList);
            LobbyBattleEnemyListPanel league = arena.enemyListPanel;
            game.StepUntil(() => league.scrollView.ItemCount == 2);
            LobbyBattleEnemyListItem[] rows = league.scrollView.mList.Select(i => i.GetContent<LobbyBattleEnemyListItem>()).ToArray();
            Assert.Equal(new[] { "Player200002", "Rival1" }, rows.Select(r => r.nickLabel.text));
            Assert.Equal(("Rank 1", "150 points"), (rows[0].rankLabel.text, rows[0].pointLabel.text));

            // Tapped, its arena info: its nick and team.
            rows[0].OnClick();
            game.StepUntil(() => popup.userInfoPanel.nameLabel.text == "Player200002");
            Assert.Equal(new[] { 1000104, 1000201, 1000301 }, popup.userInfoPanel.heroCards.Select(card => card.HeroId));

            // The leagues' popup: the shares of each league's players ARENA_LEAGUE.csv moves up and down.
            PVPLeaguePopup leagues = Global.GetPrefab<PVPLeaguePopup>();
            Game.Fill(leagues, "desc", 6);
            arena.OnClickLeague();
            Assert.Equal(new[] { "", "The top 20% move up a league.", "The top 15% move up a league.\nThe bottom 15% move down a league." },
                leagues.desc.Take(3).Select(label => label.text));
            Assert.Equal("The bottom 20% move down a league.", leagues.desc[5].text);
        }
    }

    [Fact]
    public void TheLastSeasonsArenaRankRewardIsReceivedOnce()
    {
        // The season that ended: rank 4 of the gold league (3) of 10 players, which the daily renewal brings.
        using (Game game = Game.ToLobby(p => p.LastSeason = (3, 4, 10)))
        {
            Global.me.UpdateRenewData(null, true);
            game.StepUntil(() => Global.me.myPVP.prevWeekLeague == PVPLeague.Gold);

            // The arena list's league rewards show it: its league, its rank and the reward of ARENA_RANK_REWARD.csv's row of the gold
            // league's ranks 2 to 10.
            ScenePvPEnemyList arena = game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList);
            PVPLeagueRewardPopup rewards = Global.GetPrefab<PVPLeagueRewardPopup>();
            Game.Lists(rewards);
            arena.OnClickShowReward();
            Assert.Equal(("Gold league", "Last week: rank 4 (top 40%)"), (rewards.prevLeague.text, rewards.labelPrevRank.text));
            Assert.True(rewards.rewardItem.gameObject.activeSelf);
            Assert.Equal(("Rank 2~Rank 10", "150"), (rewards.rewardItem.rankLabel.text, rewards.rewardItem.itemIcon.labelCount.text));

            // Received from the list's reward panel (with the last season as the player's data holds it), it goes to the
            // mailbox; asked again, nothing more.
            ArenaRewardPanel panel = Game.Part<ArenaRewardPanel>(arena);
            Game.Part<UIGrid>(panel);
            (panel.prevRank, panel.prevUsrCnt) = (Global.me.myPVP.prevWeekRank, Global.me.myPVP.prevWeekUserCount);
            panel.OnClickReceiveReward();
            game.StepUntil(() => ItemRewardPopup.IsExist() && ItemRewardPopup.instance.gameObject.activeSelf);
            ItemRewardPopup.instance.gameObject.SetActive(false);
            panel.OnClickReceiveReward();
            game.Step(30);
            Assert.False(ItemRewardPopup.instance.gameObject.activeSelf);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((2, 2, true), (Global.me.myMail.UnreadMailCount, player.Mails.Count, player.LastSeasonRewarded));

            // The mail brings the reward the popup showed.
            game.Open<SceneMailBox>(SCENE.Mail);
            game.StepUntil(() => Global.me.myMail.defaultMailList.Count == 2);
            MailData mail = Global.me.myMail.defaultMailList.Single(m => m.mailNo != 1);
            Assert.Equal((REWARD_TYPE.TROPHY, 150), (mail.FirstAttachedRewardType, mail.FirstAttachedRewardQty));
        }
    }

    [Fact]
    public void TheArenaListsRewardPanelShowsNoRankWithoutALastSeason()
    {
        // A player who played no season that ended: the player's data holds no last rank and no players of it.
        using (Game game = Game.ToLobby())
        {
            ScenePvPEnemyList arena = game.Open<ScenePvPEnemyList>(SCENE.PvPEnemyList);
            ArenaRewardPanel panel = Game.Part<ArenaRewardPanel>(arena);
            Game.Part<UIGrid>(panel);
            MyPVP pvp = Global.me.myPVP;
            (panel.prevRank, panel.prevUsrCnt, panel.prevPoint) = (pvp.prevWeekRank, pvp.prevWeekUserCount, pvp.prevWeekPoint);
            game.Step(5);
            Assert.Equal(("Last week: rank - (top -%)", "0 points"), (panel.labelPrevRank.text, panel.labelPrevPoint.text));
            Assert.False(panel.rewardItem.gameObject.activeSelf);
        }
    }
}
