using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's hero screens against the game server stand-in: each opened as the program does, its
/// action run, its answer checked in Global.me, the screen and the server's player.
/// </summary>
public class HeroesTests
{
    /// <summary>The hero list screen's deck slots, locked team tabs and preview slots, as its scene holds them.</summary>
    static void HeroManage() => Game.OnScene<SceneHeroManage>(s =>
    {
        Game.Fill(s, "deckHeroes", 3);
        Game.Fill(s.preview, "previewDatas", 3);
        Game.Fill(s.teamButtonGroup, "lockSprite", 5);
        Game.Part<UILabel>(s.changeTeamAlarm.transform);
    });

    /// <summary>The hero info screen's tab panels, stat rows and preview slot.</summary>
    static void HeroInfo() => Game.OnScene<SceneHeroInfo_Intergration>(s =>
    {
        Game.Fill(s.preview, "previewDatas", 1);
        Game.Fill(s, "pannelRoot", 4);
        Game.Fill(s, "btnTabs", 4);
        Game.Fill(s.statPanel, "statLabelList", 6);
        Game.Fill(s.statPanel, "valueLabelList", 6);
        Game.Part<UILabel>(s.changeTeamAlarm.transform);
    });

    /// <summary>Opens the hero info of the leader from its card on the hero list, as the player does.</summary>
    static SceneHeroInfo_Intergration OpenLeaderInfo(Game game)
    {
        HeroManage();
        HeroInfo();
        SceneLobby.Instance.OnClickMenuHeroList();
        game.StepUntil(() => !string.IsNullOrEmpty(Game.Screen<SceneHeroManage>()?.deckHeroes[0].name.text));
        Game.Screen<SceneHeroManage>().deckHeroes[0].OnClick();
        return game.Shown<SceneHeroInfo_Intergration>();
    }

    [Fact]
    public void TheHeroBookListsTheHeroesAndCountsTheOwnedOnes()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<SceneHeroBook>(s => { Game.Fill(s, "listScrollView", 5); Game.Fill(s, "toggleList", 5); });
            SceneLobby.Instance.OnClickBook();
            SceneHeroBook book = game.Shown<SceneHeroBook>();
            Assert.Equal("3 / 3", book.labelCount.text);
            Assert.Equal(3, book.listScrollView.Single(v => v.gameObject.activeSelf).mList.Count);
        }
    }

    [Fact]
    public void TheHeroRankShowsTheUsageRankingTheServerCounts()
    {
        using (Game game = Game.ToLobby())
        {
            // The scene's root script is SceneHeroHotRank, which the scene's name doesn't tell the stand-in.
            Game.OnScene<SceneHeroHotRank>(s => { Game.Fill(s, "tabs", 3); Game.Fill(s, "tabPanelRoot", 3); }, "herorank");
            SceneLobby.Instance.OnClickHeroRank();
            SceneHeroHotRank rank = game.Shown<SceneHeroHotRank>();
            Assert.Single(Global.me.heroHotRank.RankNormalList);
            Assert.Single(rank.scrollviewNormal.mList);
            Assert.False(rank.noData.activeSelf);
        }
    }

    [Fact]
    public void TheSkillTabRaisesASkillLevelForGold()
    {
        using (Game game = Game.ToLobby())
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            MyHeroInfo hero = Global.me.GetCurrentDeckHero(0);
            screen.OnClickTab_Skill();
            game.Step();
            var first = screen.skillPanel.scrollView.mList[0].GetContent<SkillListGridItem>();
            int skill = hero.mySkillList[0], gold = Global.me.Coin;

            first.OnClickAddUpgrade();
            screen.skillPanel.OnClickUpgrade();
            Global.popup.OnClickOk();
            game.StepUntil(() => hero.mySkillList.Contains(skill + 1));
            Assert.Equal(gold - 100, Global.me.Coin);
            Assert.Equal(skill + 1, game.Server.PlayerOf(Global.me.userId).HeroById(hero.HeroId).Skills[0]);
        }
    }

    [Fact]
    public void TheHeroListSwapsDeckHeroesAndUnlocksTheFourthTeam()
    {
        using (Game game = Game.ToLobby())
        {
            HeroManage();
            SceneLobby.Instance.OnClickMenuHeroList();
            game.StepUntil(() => Game.Screen<SceneHeroManage>()?.heroListScrollView.mList.Count == 3);
            SceneHeroManage screen = Game.Screen<SceneHeroManage>();
            int[] deck = Enumerable.Range(0, 3).Select(i => Global.me.GetCurrentDeckHeroId(i)).ToArray();
            Assert.Equal(deck.OrderBy(id => id), screen.heroListScrollView.mList.Select(i => i.GetContent<HeroManageHeroListItem>().heroCard.HeroId).OrderBy(id => id));

            // The third hero's card dropped on the leader's slot: the two change places.
            screen.deckHeroes[0].SendMessage("ChangeDeck", deck[2]);
            Assert.Equal(new[] { deck[2], deck[1], deck[0] }, Enumerable.Range(0, 3).Select(i => Global.me.GetCurrentDeckHeroId(i)));

            // The locked fourth team's tab: its price in cash, paid on the popup's button.
            screen.teamButtonGroup.OnClickTeam4();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.numDecksPurchased == 1);
            Assert.Equal(200, Global.me.Cash);
            Assert.False(screen.teamButtonGroup.lockSprite[3].activeSelf);

            // Leaving the screen sends the changed deck.
            Global.sceneMgr.SwitchToPrevScene();
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            game.StepUntil(() => Game.Screen<SceneLobby>() != null && player.Decks[0] == deck[2]);
            Assert.Equal(new[] { deck[2], deck[1], deck[0] }, player.Decks.Take(3));
        }
    }
}
