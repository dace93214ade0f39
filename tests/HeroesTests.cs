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
        // The evolution map's slot sits deeper in the scene than the stand-in lays parts.
        HeroMapForEvolution map = s.statButtonPanel.heroMapForEvolution;
        map.heroMapSlot = Game.Part<EquipSlot>(map, "heroMapSlot");
    });

    /// <summary>The result screen of a hero's growth, with its preview slot.</summary>
    static void HeroResult() => Game.OnScene<SceneHeroResult>(s =>
    {
        Game.Fill(s.preview, "previewDatas", 1);
        Game.FillAll(s.awakenPanel.heroResultDefaultPanel, 1);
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
            // The three owned heroes and the one whose hero map the player holds.
            game.StepUntil(() => Game.Screen<SceneHeroManage>()?.heroListScrollView.mList.Count == 4);
            SceneHeroManage screen = Game.Screen<SceneHeroManage>();
            int[] deck = Enumerable.Range(0, 3).Select(i => Global.me.GetCurrentDeckHeroId(i)).ToArray();
            Assert.Equal(deck.Append(1000401).OrderBy(id => id), screen.heroListScrollView.mList.Select(i => i.GetContent<HeroManageHeroListItem>().heroCard.HeroId).OrderBy(id => id));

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
    [Fact]
    public void AnExpPotionRaisesTheHerosLevel()
    {
        using (Game game = Game.ToLobby())
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            MyHeroInfo hero = Global.me.GetCurrentDeckHero(0);
            screen.statPanel.OnClickShowExpPotion();
            HeroExpPotionPopup popup = Global.GetPrefab<HeroExpPotionPopup>();
            HeroExpPotionListItem potion = popup.scrollView.GetComponentInChildren<UIGrid>().GetChildList()[0].GetComponent<HeroExpPotionListItem>();
            potion.OnClickPlus();
            game.Step(30);
            popup.OnClickUse();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.GetHero(hero.HeroId).Level == 2);
            Assert.Equal("2 / 60", screen.statPanel.lvLabel.text);
            Assert.Equal(4, Global.me.inventory.GetItemCount(3020001));
            Assert.Equal(2, game.Server.PlayerOf(Global.me.userId).HeroById(hero.HeroId).Lv);
        }
    }
    [Fact]
    public void EvolutionSpendsTheHeroMapAndRaisesTheGrade()
    {
        using (Game game = Game.ToLobby())
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            int id = Global.me.GetCurrentDeckHeroId(0);
            HeroResult();
            Game.Fill(Global.GetPrefab<HeroInfoEvolutionPanel>(), "ability", 5);
            screen.statButtonPanel.OnClickEvolution();
            Global.GetPrefab<HeroInfoEvolutionPanel>().OnClickEvolution();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(SceneHeroResult.RESULT.Evolution, result.resultType);
            Assert.Equal(id + 1, Global.me.GetCurrentDeckHeroId(0));
            Assert.Equal(2, Global.me.GetHero(id + 1).Grade);
            Assert.Equal(1, Global.me.inventory.GetItemCount(1060001));
            Assert.Equal(id + 1, game.Server.PlayerOf(Global.me.userId).Decks[0]);
        }
    }
    [Fact]
    public void AwakeningSpendsItsMaterialsAndGold()
    {
        using (Game game = Game.ToLobby())
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            int id = Global.me.GetCurrentDeckHeroId(0), gold = Global.me.Coin;
            HeroResult();
            HeroInfoAwakeningPanel panel = Global.GetPrefab<HeroInfoAwakeningPanel>();
            Game.Fill(panel, "ability", 5);
            screen.statButtonPanel.OnClickAwakening();
            panel.OnClickAwakening();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(Global.me.GetHero(id).Name, result.awakenPanel.heroResultDefaultPanel.heroNameLabels[0].text);
            Assert.Equal(1, Global.me.GetHero(id).AwakenGrade);
            Assert.Equal(gold - 1000, Global.me.Coin);
            Assert.Equal(0, Global.me.inventory.GetItemCount(1070001));
            Assert.Equal(1, Global.me.inventory.GetItemCount(1060001));
            Assert.Equal(1, game.Server.PlayerOf(Global.me.userId).HeroById(id).Awaken);
        }
    }
    [Fact]
    public void TheHeroMapOfAnUnownedHeroBringsTheHero()
    {
        using (Game game = Game.ToLobby())
        {
            HeroManage();
            HeroResult();
            SceneLobby.Instance.OnClickMenuHeroList();
            game.StepUntil(() => Game.Screen<SceneHeroManage>()?.heroListScrollView.mList.Count == 4);
            HeroCard card = Game.Screen<SceneHeroManage>().heroListScrollView.mList
                .Select(i => i.GetContent<HeroManageHeroListItem>().heroCard).Single(c => c.HeroId == 1000401);
            card.OnClick();
            Global.GetPrefab<PopupGotHero>().OnClickGetHero();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(SceneHeroResult.RESULT.GotHero, result.resultType);
            Assert.Equal(1, Global.me.GetHero(1000401).Grade);
            Assert.Equal(0, Global.me.inventory.GetItemCount(1060004));
            Assert.NotNull(game.Server.PlayerOf(Global.me.userId).HeroById(1000401));
        }
    }
    [Fact]
    public void AHeroOfTheBookOpensItsInfo()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<SceneHeroBook>(s => { Game.Fill(s, "listScrollView", 5); Game.Fill(s, "toggleList", 5); });
            Game.OnScene<SceneBookHeroInfo>(s => { Game.Fill(s.preview, "previewDatas", 1); Game.Fill(s, "statLabelList", 6); Game.Fill(s, "valueLabelList", 6); });
            SceneLobby.Instance.OnClickBook();
            SceneHeroBook book = game.Shown<SceneHeroBook>();
            HeroBookListItem item = book.listScrollView.Single(v => v.gameObject.activeSelf).mList[0].GetContent<HeroBookListItem>();
            item.SendMessage("OnClick");
            SceneBookHeroInfo info = game.Shown<SceneBookHeroInfo>();
            Assert.Equal(Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId).Name, info.labelName.text);
        }
    }
    [Fact]
    public void TheGrowingGuideMenuOpensAChaptersGuides()
    {
        using (Game game = Game.ToLobby())
        {
            // The guide screen's panels, one for each guide of GUIDE.csv.
            Game.OnScene<SceneGrowingGuide>(s => s.guides = new[] { 101, 102, 201 }
                .Select(id => new SceneGrowingGuide.Guide { id = id, panel = Game.Part(s, "guide" + id) }).ToArray());
            SceneLobby.Instance.OnClickGrowingGuide();
            SceneGrowingGuideMenu menu = game.Shown<SceneGrowingGuideMenu>();
            Assert.Equal(2, menu.scrollview.mList.Count);

            menu.scrollview.mList[0].GetContent<GrowingGuideMenuItem>().OnClick();
            SceneGrowingGuide guide = game.Shown<SceneGrowingGuide>();
            Assert.Equal(2, guide.scrollView.mList.Count);
            Assert.True(guide.guides[0].panel.activeSelf);
            guide.scrollView.mList[1].GetContent<GrowingGuideListItem>().OnClick();
            Assert.Equal(new[] { false, true, false }, guide.guides.Select(g => g.panel.activeSelf));
        }
    }
    [Fact]
    public void TheHeroFinderListsAllHeroesAndOpensAnOwnedOnesInfo()
    {
        using (Game game = Game.ToLobby())
        {
            HeroManage();
            HeroInfo();
            SceneLobby.Instance.OnClickMenuHeroList();
            game.Shown<SceneHeroManage>().OnClickHeroFindScene();
            SceneHeroFind find = game.Shown<SceneHeroFind>();
            Assert.Equal("3 / 4", find.labelCount.text);
            int id = Global.me.GetCurrentDeckHeroId(1);
            find.heroListScrollView.mList.Select(i => i.GetContent<HeroManageHeroListItem>().heroCard).Single(c => c.HeroId == id).OnClick();
            game.Shown<SceneHeroInfo_Intergration>();
            Assert.Equal(id, Global.lobbyPreviewMgr.GetPreviewHeroInfo().HeroId);
        }
    }
}
