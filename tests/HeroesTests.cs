using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

    /// <summary>The hero info screen's tab panels, stat rows and preview slot, and what lay adds.</summary>
    static void HeroInfo(System.Action<SceneHeroInfo_Intergration> lay = null) => Game.OnScene<SceneHeroInfo_Intergration>(s =>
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
        lay?.Invoke(s);
    });

    /// <summary>The leader at tier one's top: grade 6, level cap reached, fully awakened, its equipment at the top rank (3).</summary>
    static void AtTierOnesTop(GameServer.Player p)
    {
        GameServer.Hero leader = p.Heroes[0];
        p.Decks[0] = p.RepHero = leader.Id = 1000106;
        (leader.Lv, leader.LvMax, leader.Awaken) = (110, 110, 6);
        leader.Equipment.ForEach(e => e.Id += 3);
    }

    /// <summary>The result screen of a hero's growth, with its preview slot.</summary>
    internal static void HeroResult() => Game.OnScene<SceneHeroResult>(s =>
    {
        Game.Fill(s.preview, "previewDatas", 1);
        Game.FillAll(s.awakenPanel.heroResultDefaultPanel, 1);
    });

    /// <summary>
    /// Opens the hero info of the leader (or the deck slot's hero) from its card on the hero list, as the player does; lay
    /// adds to what its scene holds.
    /// </summary>
    internal static SceneHeroInfo_Intergration OpenLeaderInfo(Game game, int slot = 0, System.Action<SceneHeroInfo_Intergration> lay = null)
    {
        HeroManage();
        HeroInfo(lay);
        SceneLobby.Instance.OnClickMenuHeroList();
        game.StepUntil(() => !string.IsNullOrEmpty(Game.Screen<SceneHeroManage>()?.deckHeroes[0].name.text));
        Game.Screen<SceneHeroManage>().deckHeroes[slot].OnClick();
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
            // Another player, whose team is the first hero and the fourth, and who started the scheduled raid with them and the
            // second hero to assist.
            GameServer.Player other = game.Server.PlayerOf(Global.me.userId + 1);
            other.Heroes.Add(new GameServer.Hero { Id = 1000401, Gid = 4 });
            (other.Decks[1], other.Decks[2]) = (1000401, 0);
            other.RaidTeams.Add((80201, new[] { 1, 4 }, new[] { 2 }));

            // The scene's root script is SceneHeroHotRank, which the scene's name doesn't tell the stand-in.
            Game.OnScene<SceneHeroHotRank>(s => { Game.Fill(s, "tabs", 3); Game.Fill(s, "tabPanelRoot", 3); }, "herorank");
            SceneLobby.Instance.OnClickHeroRank();
            SceneHeroHotRank rank = game.Shown<SceneHeroHotRank>();
            // One entry per hero group: the first is in both teams, the others in one of the two.
            Assert.Equal(new[] { (1, 1, 100f), (2, 2, 50f), (3, 3, 50f), (4, 4, 50f) },
                Global.me.heroHotRank.RankNormalList.Select(h => (h.heroGroupId, h.rank, h.usePercent)));
            Assert.Equal(4, rank.scrollviewNormal.ItemCount);
            Assert.False(rank.noData.activeSelf);

            // The raid tab: the raid's one team and its assist hero.
            rank.OnClickTab2();
            HeroHotRankRaid raid = Global.me.heroHotRank.RankRaidList.Single();
            HeroHotRankTeam.Team team = raid.RankTeam.TeamList.Single();
            Assert.Equal((1, 100f), (raid.raidId, team.useRate));
            Assert.Equal(new[] { 1, 4, 0 }, team.heroGroupId);
            Assert.Equal(2, raid.RankAssist.Single().heroGroupId);
            Assert.Equal(1, rank.scrollviewRaid.ItemCount);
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
    public void TheHeroListSwapsDeckHeroesUnlocksTheFourthTeamAndKeepsBothTeams()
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

            // The team set popup (its list as the prefab holds it) lists the sets of TEAM_SET_BUFF.csv.
            TeamSetBuffPopup sets = Global.GetPrefab<TeamSetBuffPopup>();
            Game.Lists(sets);
            screen.OnClickTeamSetBuff();
            Assert.Equal(3, sets.scrollView.ItemCount);
            Assert.Equal("Old Partners", sets.scrollView.mList[0].GetContent<TeamSetBuffItem>().nameLabel.text);
            sets.OnClickClose();

            // The third hero's card dropped on the leader's slot: the two change places.
            screen.deckHeroes[0].SendMessage("ChangeDeck", deck[2]);
            Assert.Equal(new[] { deck[2], deck[1], deck[0] }, Enumerable.Range(0, 3).Select(i => Global.me.GetCurrentDeckHeroId(i)));

            // The locked fourth team's tab: its price in cash, paid on the popup's button.
            screen.teamButtonGroup.OnClickTeam4();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.numDecksPurchased == 1);
            Assert.Equal(200, Global.me.Cash);
            Assert.False(screen.teamButtonGroup.lockSprite[3].activeSelf);
            // The fifth team's higher price (GAME_CONFIG.csv) takes the rest.
            screen.teamButtonGroup.OnClickTeam5();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.numDecksPurchased == 2);
            Assert.Equal((0, 0), (Global.me.Cash, game.Server.PlayerOf(Global.me.userId).Cash));

            // The fourth team chosen (it starts as a copy of the first), then the screen left: the server keeps the
            // first team as edited and the fourth as the current one.
            screen.teamButtonGroup.OnClickTeam4();
            Assert.Equal(4, Global.me.currentDeckNo);
            Global.sceneMgr.SwitchToPrevScene();
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            game.StepUntil(() => Game.Screen<SceneLobby>() != null && player.CurDeck == 4);
            Assert.Equal(new[] { deck[2], deck[1], deck[0] }, player.Decks.Take(3));
            Assert.Equal(new[] { deck[2], deck[1], deck[0] }, player.Decks.Skip(9).Take(3));
        }
    }
    [Fact]
    public void ExpPotionsRaiseTheHerosLevelByTheStatusTable()
    {
        // Eight potions of 100 exp (ITEM.csv useValue): levels 1, 2 and 3 take 100, 200 and 300 (HERO_STATUS.csv), so
        // the leader reaches level 4 with 200 exp; its level 4 row (HP 1300) shows, and grade 2's (HP 1500) beside it.
        using (Game game = Game.ToLobby(p => p.AddItem(3020001, 3, (int)ITEM_TYPE.ConsumableExpPotion)))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            MyHeroInfo hero = Global.me.GetCurrentDeckHero(0);
            screen.statPanel.OnClickShowExpPotion();
            HeroExpPotionPopup popup = Global.GetPrefab<HeroExpPotionPopup>();
            HeroExpPotionListItem potion = popup.scrollView.GetComponentInChildren<UIGrid>().GetChildList()[0].GetComponent<HeroExpPotionListItem>();
            potion.OnClickMax();
            game.Step(60);
            Assert.Equal(CommonColor.Increase + "4[-] / 60", popup.level.text);
            popup.OnClickUse();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.GetHero(hero.HeroId).Level == 4);
            Assert.Equal("4 / 60", screen.statPanel.lvLabel.text);
            Assert.Equal(200, Global.me.GetHero(hero.HeroId).Exp);
            int hp = screen.statPanel.statLabelList.FindIndex(l => l.text == Localization.Get("STAT_HP"));
            Assert.Equal("1300", screen.statPanel.valueLabelList[hp].text);
            Assert.Equal(0, Global.me.inventory.GetItemCount(3020001));
            GameServer.Hero served = game.Server.PlayerOf(Global.me.userId).HeroById(hero.HeroId);
            Assert.Equal((4, 200), (served.Lv, served.Exp));

            Game.Fill(Global.GetPrefab<HeroInfoEvolutionPanel>(), "ability", 5);
            screen.statButtonPanel.OnClickEvolution();
            HeroChangeAbility row = Global.GetPrefab<HeroInfoEvolutionPanel>().ability.Single(a => a.labelKind.text == Localization.Get("STAT_HP"));
            Assert.Equal(("1300", "1500"), (row.labelOldValue.text, row.labelNewValue.text));
        }
    }
    /// <summary>Sends what the screen would not (it refuses first) and runs frames until the answer came (the busy indicator gone).</summary>
    static void SendRefused(Game game, System.Action send)
    {
        send();
        game.Step(2);
        game.StepUntil(() => !Global.progress.gameObject.activeSelf);
    }

    [Fact]
    public void EvolutionSpendsTheNextGradesHeroMapsAndIsRefusedShort()
    {
        // The third deck hero at grade 1 of group 3 with three of its hero maps, stage 1-2 (10202) open, which drops a fourth
        // (STAGE_INFO.csv): grade 2 asks one, grade 3 two, grade 4 three (HERO_LIST.csv).
        using (Game game = Game.ToLobby(p => { p.AddItem(1060103, 3, (int)ITEM_TYPE.MaterialHeroMap); p.ClearedStages.Add(10101); }))
        {
            // The stage won, its result offers the evolution the maps allow (LevelResultPanel.ShowHeroDirectUpgrade), taken there.
            Battle.Lay();
            HeroResult();
            LevelPlayData.StageIndex = 10202;
            game.Open<SceneStageReady>(SCENE.StageReady).OnClickStart();
            game.StepUntil(() => LevelManager.Instance != null && LevelManager.Instance.isControlEnabled());
            LevelResultPanel stage = Battle.LayResultPanel();
            Battle.HoldAttack();
            game.StepUntil(() => Global.IsPrefabShow<DirectHeroUpgradePopup>(), 3000);
            Global.GetPrefab<DirectHeroUpgradePopup>().OnClickEvolution();
            Assert.Equal(SceneHeroResult.RESULT.Evolution, game.Shown<SceneHeroResult>().resultType);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((1000302, 3), (Global.me.GetCurrentDeckHeroId(2), Global.me.inventory.GetItemCount(1060103)));
            Assert.Equal((1000302, 3), (player.HeroByGroup(3).Id, player.Items.Single(i => i.Id == 1060103).Qty));
            game.Shown<SceneHeroResult>().OnClickClose();
            stage.OnClickExit();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null, 900);

            // The hero info's evolution: grade 3 for two maps.
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game, 2);
            Game.Fill(Global.GetPrefab<HeroInfoEvolutionPanel>(), "ability", 5);
            screen.statButtonPanel.OnClickEvolution();
            Global.GetPrefab<HeroInfoEvolutionPanel>().OnClickEvolution();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(SceneHeroResult.RESULT.Evolution, result.resultType);
            Assert.Equal((1000303, 3, 80), (Global.me.GetCurrentDeckHeroId(2), Global.me.GetHero(1000303).Grade, Global.me.GetHero(1000303).LevelMax));
            Assert.Equal(1, Global.me.inventory.GetItemCount(1060103));
            Assert.Equal((1000303, 1000303, 1), (player.Decks[2], player.HeroByGroup(3).Id, player.Items.Single(i => i.Id == 1060103).Qty));

            // One map left for grade 4's three: the screen refuses before asking, nothing changes.
            result.OnClickClose();
            game.Shown<SceneHeroInfo_Intergration>().statButtonPanel.OnClickEvolution();
            Global.GetPrefab<HeroInfoEvolutionPanel>().OnClickEvolution();
            Assert.Equal((Localization.Get("SYS_2"), false), (Global.popup.labelMsg.text, Global.progress.gameObject.activeSelf));
            Global.popup.OnClickOk();
            game.Step(30);
            Assert.Equal((1000303, 1), (player.HeroByGroup(3).Id, player.Items.Single(i => i.Id == 1060103).Qty));
            Assert.Equal((1000303, 1), (Global.me.GetCurrentDeckHeroId(2), Global.me.inventory.GetItemCount(1060103)));
        }
    }
    [Fact]
    public void AwakeningSpendsItsMaterialsAndGoldUpToTheMaxStep()
    {
        // The third deck hero of group 4 at grade 6, awakened five times, with 21 of its hero maps and two awakening items:
        // the sixth step (HERO_AWAKENING_MAX_STEP) takes ten maps, one item and 1000 gold (HERO_AWAKENING.csv).
        using (Game game = Game.ToLobby(p =>
        {
            GameServer.Hero third = p.Heroes[2];
            (third.Id, third.Gid, third.Awaken, third.LvMax, p.Decks[2]) = (1000406, 4, 5, 110, 1000406);
            p.AddItem(1060004, 20, (int)ITEM_TYPE.MaterialHeroMap);
            p.AddItem(1070001, 1, (int)ITEM_TYPE.MaterialAwaken);
        }))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game, 2);
            string[] Stats() => game.Shown<SceneHeroInfo_Intergration>().statPanel.valueLabelList.Select(l => l.text).ToArray();
            string[] before = Stats();
            int gold = Global.me.Coin;
            HeroResult();
            HeroInfoAwakeningPanel panel = Global.GetPrefab<HeroInfoAwakeningPanel>();
            Game.Fill(panel, "ability", 5);
            screen.statButtonPanel.OnClickAwakening();
            panel.OnClickAwakening();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(Global.me.GetHero(1000406).Name, result.awakenPanel.heroResultDefaultPanel.heroNameLabels[0].text);
            Assert.Equal(6, Global.me.GetHero(1000406).AwakenGrade);
            Assert.Equal((gold - 1000, 11, 1), (Global.me.Coin, Global.me.inventory.GetItemCount(1060004), Global.me.inventory.GetItemCount(1070001)));
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((6, gold - 1000, 11), (player.HeroByGroup(4).Awaken, player.Gold, player.Items.Single(i => i.Id == 1060004).Qty));
            result.OnClickClose();
            // The info screen's physical attack, both defenses and HP: grade 6's (HERO_STATUS.csv) raised by step 6's 300‰
            // (HERO_AWAKENING.csv), step 5's 250‰ before.
            Assert.Equal(new[] { "250", "125", "125", "2500" }, before.Take(4));
            Assert.Equal(new[] { "260", "130", "130", "2600" }, Stats().Take(4));

            // Past the max step, with the materials and gold at hand: refused, nothing taken.
            SendRefused(game, () => Global.packetTransfer.Awaken(null, Global.me.inventory.GetItemISN(1060004), Global.me.inventory.GetItemISN(1070001), 4));
            Assert.Equal((6, gold - 1000, 11, 1), (player.HeroByGroup(4).Awaken, player.Gold, player.Items.Single(i => i.Id == 1060004).Qty,
                player.Items.Single(i => i.Id == 1070001).Qty));
            Assert.Equal((6, gold - 1000), (Global.me.GetHero(1000406).AwakenGrade, Global.me.Coin));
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
            // The skills of its group's HERO_SKILL.csv rows.
            Assert.Equal(new[] { 10004101, 10004201 }, Global.me.GetHero(1000401).mySkillList);
            Assert.Equal(new[] { 10004101, 10004201 }, game.Server.PlayerOf(Global.me.userId).HeroById(1000401).Skills);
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
    [Fact]
    public void TierEvolutionTurnsAHeroAtTheTopOfTierOneIntoTierTwo()
    {
        using (Game game = Game.ToLobby(AtTierOnesTop))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            int gold = Global.me.Coin;
            HeroResult();
            Game.OnScene<SceneHeroTierEvolution>(s => { Game.Fill(s.preview, "previewDatas", 1); Game.Fill(s.evolutionPanel, "ability", 5); });
            screen.statButtonPanel.OnClickEvolution();
            game.Shown<SceneHeroTierEvolution>().evolutionPanel.OnClickEvolution();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(SceneHeroResult.RESULT.TierEvolution, result.resultType);
            MyHeroInfo hero = Global.me.GetHeroByGroupId(1);
            Assert.Equal((1000121, true, 120), (hero.HeroId, hero.IsNewTier, hero.LevelMax));
            Assert.Equal(1000121, Global.me.GetCurrentDeckHeroId(0));
            Assert.Equal((gold - 5000, 0), (Global.me.Coin, Global.me.inventory.GetItemCount(1060001)));
            Assert.Equal(1000121, game.Server.PlayerOf(Global.me.userId).Decks[0]);
        }
    }
    [Fact]
    public void HeroMapsRaiseTheLevelOfATierTwoHero()
    {
        // The second deck hero one born at tier two (heroTierExp of its HERO_LIST.csv row), below its level cap.
        using (Game game = Game.ToLobby(p => { GameServer.Hero hero = p.Heroes[1]; p.Decks[1] = hero.Id = 1000621; (hero.Gid, hero.LvMax) = (6, 120); }))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game, 1);
            int maps = Global.me.inventory.GetItemCount(1060001);
            screen.statButtonPanel.OnClickEvolution();
            HeroExpPotionPopup popup = Global.GetPrefab<HeroExpPotionPopup>();
            popup.scrollView.GetComponentInChildren<UIGrid>().GetChildList()[0].GetComponent<HeroExpPotionListItem>().OnClickPlus();
            game.Step(30);
            popup.OnClickUse();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.GetHero(1000621).Level == 2);
            Assert.Equal(maps - 1, Global.me.inventory.GetItemCount(1060001));
            Assert.Equal(2, game.Server.PlayerOf(Global.me.userId).HeroById(1000621).Lv);
        }
    }
    [Fact]
    public void TheIso8SetTabShowsTheWornSetsBuffThenChangesTheHerosSetForGold()
    {
        // The leader's ISO-8 deck holds set 1 of ISO8_SET.csv (ITEM_TYPE 200 and 201); a piece of type 200 of grade 7 beside the
        // new player's pieces of grade 1. The list's kind tabs, the hero's slots, the equip popup's and the set tab's two piece
        // slots, as the scene holds them.
        using (Game game = Game.ToLobby(p => { p.Heroes[0].IsoSet[0] = 1; p.AddItem(2000007, 1, (int)ITEM_TYPE.ISO8_WEAPON); }))
        {
            Game.OnScene<SceneIso8>(s =>
            {
                (s.panelEquipped.popup, s.cameraPopup.equipPopup.scene) = (s.cameraPopup, s);
                Game.Fill(s.panelEquipped, "slots", 8);
                Game.Fill(s.cameraPopup.equipPopup, "listSlot", 8);
                Game.Fill(s.panelItemList, "tabs", 9);
                Game.Part<ISOSetSlot>(s.panelSet); Game.Part<ISOSetSlot>(s.panelSet);
            });
            LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHero().HeroId;
            SceneIso8 iso = game.Open<SceneIso8>(SCENE.ISO8);
            MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
            StatusData before = null, status = null;
            StatusData.GetHeroStatus(ref before, hero, Global.me, CHARACTER_TYPE.Player);

            // The top piece of the first kind's tab (the grade 7), then of the second's, each into the next open slot.
            for (int slot = 0; slot < 2; slot++)
            {
                if (slot > 0) iso.panelItemList.tabs[slot].SendMessage("OnClick");
                UIListItemISO8 piece = iso.panelItemList.scrollView.mList[0].GetContent<UIListItemISO8>();
                piece.OnClickEquip();
                iso.panelEquipped.slots[slot].SendMessage("OnClick");
                iso.cameraPopup.equipPopup.OnClickSlot(slot);
                iso.cameraPopup.equipPopup.OnClickEquip();
                game.StepUntil(() => hero.GetISO8(slot) == piece.GetISN());
            }
            Assert.Equal(new[] { hero.GetISO8(0), hero.GetISO8(1) }, game.Server.PlayerOf(Global.me.userId).HeroById(hero.HeroId).Iso[0].Take(2));

            // The set tab shows the set worn, with the ISO8_SET_BUFF.csv row of its grades (7 + 1: row 2, attack +50, HP +300),
            // which the hero's stats carry.
            int gold = Global.me.Coin;
            iso.OnClickTabButton3();
            Assert.True(iso.panelSet.objSetEff.activeSelf);
            Assert.Equal(Localization.Get("ABILITY_5") + " 50\n" + Localization.Get("ABILITY_1") + " 300", iso.panelSet.lbAbility.text);
            StatusData.GetHeroStatus(ref status, hero, Global.me, CHARACTER_TYPE.Player);
            Assert.Equal(2, status.iso8SetBuff.buffID);
            Assert.Equal((before.BaseHp + 300, before.BasePhysicalAttackPower + 50), (status.BaseHp, status.BasePhysicalAttackPower));

            // Changed for gold, the set is the next one, whose pieces aren't worn.
            iso.panelSet.OnClickChange();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => hero.ISOSetId == 2);
            Assert.Equal((ISO8Set.GetName(2), false), (iso.panelSet.lbSetName.text, iso.panelSet.objSetEff.activeSelf));
            Assert.Equal(gold - 500, Global.me.Coin);
            Assert.Equal(2, game.Server.PlayerOf(Global.me.userId).HeroById(hero.HeroId).IsoSet[0]);
        }
    }
    [Fact]
    public void AnIso8PieceOfTheAwakeningGradeAwakensToTheNextGrade()
    {
        // Two unequipped ISO-8 pieces of the grade awakening starts at, enchanted to the top; the awakening panel's one
        // material slot (ITEM_MIX.csv awakenqty), as its scene holds it.
        using (Game game = Game.ToLobby(p => { for (int i = 0; i < 2; i++) p.Items.Add(new GameServer.Item { Isn = p.NewIsn(), Id = 2000006, Qty = 1, Type = (int)ITEM_TYPE.ISO8_WEAPON, EnLv = 5 }); }))
        {
            Game.OnScene<SceneIso8>(s => Game.Fill(s.panelEquipped, "slots", 8));
            Game.OnScene<SceneISO8Upgrade>(s => Game.Fill(s.awakenTarget.GetComponent<PanelISO8AwakenTarget>(), "listItemIcon", 1));
            LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHero().HeroId;
            SceneIso8 iso = game.Open<SceneIso8>(SCENE.ISO8);
            int gold = Global.me.Coin;

            // The top piece's awaken button, the other piece picked as the material, confirmed.
            iso.panelItemList.scrollView.mList[0].GetContent<UIListItemISO8>().OnClickUpgradeOrMix();
            long isn = Global.me.TargetItemISN;
            PanelISO8AwakenTarget panel = game.Shown<SceneISO8Upgrade>().awakenTarget.GetComponent<PanelISO8AwakenTarget>();
            panel.panelItemList.scrollView.mList[0].GetContent<UIListItemISO8Upgrade>().OnClickSelect();
            panel.OnClickUpgrade();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.inventory.GetItem(isn)?.itemId == 2000007);
            Assert.Equal(gold - 1000, Global.me.Coin);
            Assert.Equal(0, Global.me.inventory.GetItemCount(2000006));
            Assert.Equal(2000007, game.Server.PlayerOf(Global.me.userId).ItemByIsn(isn).Id);
        }
    }
    [Fact]
    public void TheShieldLabCollectsTheAntimatterItsGeneratorMade()
    {
        // The generator built (level 1 of MACHINE_ANTIMATTER.csv) and 30 antimatter made, 90 held of the 100 the
        // shield level holds (SHIELD_LEVEL.csv): the collect takes what fits. The lab opens once its stage is cleared.
        using (Game game = Game.ToLobby(p => { p.Machines[(int)SHIELD_LAB.ANTIMATTER_GENERATOR] = 1; (p.Antimatter, p.AntimatterMade) = (90, 30); p.ClearedStages.Add(10202); }))
        {
            // The lab's four machines on its turning model, as its scene holds them.
            Game.OnScene<SceneShieldLab>(s => Game.Fill(s.rotateModel, "objMachines", 4));
            SceneLobby.Instance.OnClickShieldLab();
            SceneShieldLab lab = game.Shown<SceneShieldLab>();
            Assert.Equal("90/100", lab.lbAntimatter.text);
            lab.CollectAntimatter();
            game.StepUntil(() => Global.me.shieldLabInfo.Antimatter == 100);
            Assert.Equal(("10", 20), (lab.lbGetAntimatter.text, Global.me.shieldLabInfo.AntimatterProductAmount));
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((100, 20), (player.Antimatter, player.AntimatterMade));
        }
    }
    [Fact]
    public void TheCostumeRoomSellsACostumeForCashAndPutsItOnItsHero() => CostumeRoom(false);

    [Fact]
    public void TheCostumeRoomSellsThePackageOfACostumeAndPutsItOnItsHero() => CostumeRoom(true);

    static void CostumeRoom(bool package)
    {
        // Costume 1001 of the leader's group (its HERO_LIST.csv rows 2000101, 2000106), on sale in the shop's goods; the costume
        // list's four category lists (a private serialized field) and the room's preview slot and stat rows, as their scenes hold them.
        using (Game game = Game.ToLobby())
        {
            FieldInfo lists = typeof(SceneHeroCostume).GetField("listScrollView", BindingFlags.NonPublic | BindingFlags.Instance);
            Game.OnScene<SceneHeroCostume>(s => lists.SetValue(s, Enumerable.Range(0, 4).Select(i => Game.Part<UIReuseScrollView>(s)).ToList()));
            Game.OnScene<SceneHeroCostumeRoom>(r =>
            {
                Game.Fill(r.preview, "previewDatas", 1);
                Game.Fill(r.heroStatPanel, "statLabelList", 6);
                Game.Fill(r.heroStatPanel, "valueLabelList", 6);
            });
            SceneLobby.Instance.OnClickCostume();
            SceneHeroCostume shop = game.Shown<SceneHeroCostume>();
            shop.OnClickTabAll();
            UIReuseScrollView all = ((List<UIReuseScrollView>)lists.GetValue(shop))[(int)COSTUME_SHOP_CATEGORY.ALL];
            all.mList.Single().GetContent<HeroBookListItem>().SendMessage("OnClick");

            // The room opens on the costume, with its title (UNIFORM.csv) and the package that holds it (ITEM_PACKAGE.csv).
            SceneHeroCostumeRoom room = game.Shown<SceneHeroCostumeRoom>();
            Assert.True(room.costumeImage.gameObject.activeSelf && room.packageGroup.activeSelf);
            // The package's price, and its button's preview of the three rows (its list's cells as the prefab sets them).
            Game.Lists(PackageItemPopup.instance);
            Game.Fill(PackageItemRewardPopup.instance, "itemIcons", 4);
            room.OnClickBuyPackage();
            Assert.Equal(("200", 3), (room.lableBuyPackage.text, PackageItemPopup.instance.scrollView.mList.Count));

            // Bought from the preview (the costume, 5000 gold and five exp potions for the package's 200 cash), or alone after the
            // confirm popup, for its price in cash; the room's package then goes, all its costumes owned.
            int cash = Global.me.Cash, coin = Global.me.Coin, potions = Global.me.inventory.GetItemCount(3020001);
            (int price, int gold, int got) = package ? (200, 5000, 5) : (ShopItemData.GetShopItemDataWithCostumeId(1001).price, 0, 0);
            if (package)
                PackageItemPopup.instance.OnClickBuy();
            else
            {
                PackageItemPopup.instance.OnClickClose();
                room.OnClickBuyCostume();
                Global.popup.OnClickOk();
            }
            game.StepUntil(() => Global.me.myCostume.HasCostume(1, 1001));
            Assert.Equal((cash - price, coin + gold, potions + got, false),
                (Global.me.Cash, Global.me.Coin, Global.me.inventory.GetItemCount(3020001), room.packageGroup.activeSelf));
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((1, cash - price, coin + gold, potions + got),
                (player.Costumes[1001], player.Cash, player.Gold, player.Items.Where(i => i.Id == 3020001).Sum(i => i.Qty)));

            // Equipped, the hero takes its row and the decks follow.
            room.OnClickEquipCostume();
            game.StepUntil(() => Global.me.GetHeroByGroupId(1).HeroId == 2000101);
            Assert.Equal(2000101, Global.me.GetCurrentDeckHeroId(0));
            Assert.True(room.equipNotify.activeSelf);
            Assert.Equal(2000101, player.Decks[0]);
        }
    }
    /// <summary>Opens the shield lab from the lobby, with its four machines on its turning model and what lay adds, as its scene holds them.</summary>
    static SceneShieldLab OpenShieldLab(Game game, System.Action<SceneShieldLab> lay = null)
    {
        Game.OnScene<SceneShieldLab>(s => { Game.Fill(s.rotateModel, "objMachines", 4); lay?.Invoke(s); });
        SceneLobby.Instance.OnClickShieldLab();
        return game.Shown<SceneShieldLab>();
    }
    [Fact]
    public void TheShieldLabUpgradesItsGeneratorForGold()
    {
        // The generator built; its level 2 of MACHINE_ANTIMATTER.csv, the table's top, costs 1000 gold.
        using (Game game = Game.ToLobby(p => { p.Machines[(int)SHIELD_LAB.ANTIMATTER_GENERATOR] = 1; p.ClearedStages.Add(10202); }))
        {
            SceneShieldLab lab = OpenShieldLab(game);
            int gold = Global.me.Coin;
            lab.OnClickUpgrade();
            Global.GetPrefab<ShieldLabUpgradePopup>().OnClickUpgrade();
            game.StepUntil(() => Global.me.shieldLabInfo.GetMachineLevel(SHIELD_LAB.ANTIMATTER_GENERATOR) == 2);
            Assert.Equal(gold - 1000, Global.me.Coin);
            Assert.False(lab.btnUpgradeAntimatter.gameObject.activeSelf);
            Assert.Equal(2, game.Server.PlayerOf(Global.me.userId).Machines[(int)SHIELD_LAB.ANTIMATTER_GENERATOR]);
        }
    }
    [Fact]
    public void TheShieldLabDispatchesAHeroAndCollectsTheMissionsReward()
    {
        // The generator built; the dimension shifting machine built on the make popup (MACHINE_WARP.csv level 1). Its mission of
        // MACHINE_WARP_LIST.csv takes one hero and 10 antimatter, brings each hero 100 exp and the gold of its reward pick; the
        // panel's three hero slots, as its scene holds them.
        using (Game game = Game.ToLobby(p => { p.Machines[(int)SHIELD_LAB.ANTIMATTER_GENERATOR] = 1; p.Antimatter = 50; p.ClearedStages.Add(10202); }))
        {
            SceneShieldLab lab = OpenShieldLab(game, s => Game.Fill(s.panelDimensionShifting, "listRegistedHero", 3));
            lab.ActiveDimensionShifting();
            lab.OnClickMake();
            ShieldLabMakePopup make = Global.GetPrefab<ShieldLabMakePopup>();
            Assert.True(make.btnMake.isEnabled);
            make.OnClickMake();
            game.StepUntil(() => Global.me.shieldLabInfo.IsMakeCompleted(SHIELD_LAB.DIMENSION_SHIFTING));
            Assert.Equal(1, game.Server.PlayerOf(Global.me.userId).Machines[(int)SHIELD_LAB.DIMENSION_SHIFTING]);
            make.OnClickResultOk();
            lab.OnShowPanelDimensionShifting();
            ShieldDimensionShiftingPanel panel = lab.panelDimensionShifting;
            DimensionShiftingHeroListItem hero = panel.scrollViewHero.mList[0].GetContent<DimensionShiftingHeroListItem>();
            int group = hero.HeroGroupId, gold = Global.me.Coin;
            hero.OnClick();
            panel.OnClickDispatch();
            game.StepUntil(() => panel.btnReward.gameObject.activeSelf);
            Assert.Equal(40, Global.me.shieldLabInfo.Antimatter);

            panel.OnClickGetReward();
            game.StepUntil(() => Global.me.shieldLabInfo.GetMyMissionState(1) == DIMENSION_SHIFTING_STATE.COMPLETE);
            Assert.Equal((gold + 500, 100), (Global.me.Coin, Global.me.GetHeroByGroupId(group).Exp));
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((40, 1, 100), (player.Antimatter, player.Dispatches[1].State, player.HeroByGroup(group).Exp));
        }
    }
    [Fact]
    public void TheSpecialSlotOfTheHeroInfoOpensTheSpecialEquipmentThatPutsOneOn()
    {
        // The leader at the level the special slot opens (SPECIAL_ITEM_EQUIP_LEVEL), a special equipment of ITEM.csv held;
        // the stat panel's five equipment slots, the special one's target scene set as the scene sets it.
        using (Game game = Game.ToLobby(p => { p.Heroes[0].Lv = 30; p.AddItem(7000001, 1, (int)ITEM_TYPE.EquipSpecial); }))
        {
            Game.OnScene<SceneHeroInfo_Intergration>(s =>
            {
                s.statPanel.equipSlotList = Enumerable.Range(0, 5).Select(i => (EquipSlot)Game.Part<HeroInfoEquipSlot>(s.statPanel)).ToList();
                (((HeroInfoEquipSlot)s.statPanel.equipSlotList[4]).switchScene, ((HeroInfoEquipSlot)s.statPanel.equipSlotList[4]).equipIndex) = (SCENE.EquipSpecial, 4);
            });
            SceneHeroInfo_Intergration info = OpenLeaderInfo(game);
            ((HeroInfoEquipSlot)info.statPanel.equipSlotList[4]).OnRelease();
            SceneEquipSpecial screen = game.Shown<SceneEquipSpecial>();
            screen.OnClickChangeEquip();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.GetHeroByGroupId(1).GetEquipmentWithItemType(ITEM_TYPE.EquipSpecial)?.ItemId == 7000001);
            Assert.Equal(Global.db.GetItemData(7000001).Name, screen.curEquipName.text);
            Assert.Equal(0, Global.me.inventory.GetItemCount(7000001));
            Assert.Equal(7000001, game.Server.PlayerOf(Global.me.userId).HeroByGroup(1).Special.Id);
        }
    }
    [Fact]
    public void TheShopButtonOfANativeTierTwoHeroMixesAHigherHeroMap()
    {
        // The second deck hero one born at tier two; RANKUP_COMPOSE.csv makes map 1060002 of two 1060001 and 1000 gold.
        using (Game game = Game.ToLobby(p => { GameServer.Hero hero = p.Heroes[1]; p.Decks[1] = hero.Id = 1000621; (hero.Gid, hero.LvMax) = (6, 120); }))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game, 1);
            int gold = Global.me.Coin;
            screen.statButtonPanel.OnClickShop();
            game.Step();
            NewTierMaterialMixPopup popup = NewTierMaterialMixPopup.instance;
            Assert.Equal("2/2", popup.sourCount.text);
            popup.OnClickMix();
            game.StepUntil(() => Global.me.inventory.GetItemCount(1060002) == 1);
            Assert.Equal((gold - 1000, 0, "0/2"), (Global.me.Coin, Global.me.inventory.GetItemCount(1060001), popup.sourCount.text));
            Assert.Equal(1, game.Server.PlayerOf(Global.me.userId).Items.Single(i => i.Id == 1060002).Qty);
        }
    }
    /// <summary>Opens the growth panel's item picker (its list laid as the prefab holds it), picks the first ticket and confirms its use.</summary>
    static void UseFirstTicket(Game game, System.Action openPicker)
    {
        SelectHeroMapPopup picker = Global.GetPrefab<SelectHeroMapPopup>();
        Game.Lists(picker);
        openPicker();
        game.Step();
        picker.scrollView.mList[0].GetContent<SelectHeroListItem>().SendMessage("OnClick");
        picker.OnClickSelect();
        Global.GetPrefab<HeroRankupConfirmPopup>().OnClickRankup();
    }
    [Fact]
    public void AnEvolutionTicketRaisesTheHeroToItsGradeAndAnAwakeningTicketAwakensIt()
    {
        // An evolution ticket to grade 2 and an awakening ticket to grade 1 (ITEM.csv useValue).
        using (Game game = Game.ToLobby(p => { p.AddItem(3040002, 1, (int)ITEM_TYPE.ConsumableEvoluteHero); p.AddItem(3050001, 1, (int)ITEM_TYPE.ConsumableAwakeHero); }))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            int id = Global.me.GetCurrentDeckHeroId(0);
            HeroResult();
            Game.Fill(Global.GetPrefab<HeroInfoEvolutionPanel>(), "ability", 5);
            screen.statButtonPanel.OnClickEvolution();
            UseFirstTicket(game, Global.GetPrefab<HeroInfoEvolutionPanel>().OnClickUseEvolutionItem);
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.Equal(SceneHeroResult.RESULT.Evolution, result.resultType);
            Assert.Equal((id + 1, 2, 70), (Global.me.GetCurrentDeckHeroId(0), Global.me.GetHero(id + 1).Grade, Global.me.GetHero(id + 1).LevelMax));
            Assert.Equal(0, Global.me.inventory.GetItemCount(3040002));

            // Back on the hero's info, the awakening panel's ticket.
            Global.sceneMgr.SwitchToPrevScene();
            screen = game.Shown<SceneHeroInfo_Intergration>();
            Game.Fill(Global.GetPrefab<HeroInfoAwakeningPanel>(), "ability", 5);
            screen.statButtonPanel.OnClickAwakening();
            UseFirstTicket(game, Global.GetPrefab<HeroInfoAwakeningPanel>().OnClickUseAwakeningItem);
            game.StepUntil(() => Global.me.GetHero(id + 1).AwakenGrade == 1);
            Assert.Equal(SceneHeroResult.RESULT.Awaken, game.Shown<SceneHeroResult>().resultType);
            Assert.Equal(0, Global.me.inventory.GetItemCount(3050001));
            GameServer.Hero hero = game.Server.PlayerOf(Global.me.userId).HeroByGroup(1);
            Assert.Equal((id + 1, 1, 70), (hero.Id, hero.Awaken, hero.LvMax));
        }
    }
    [Fact]
    public void ATierEvolutionTicketMakesTheHeroTierTwosTopGrade()
    {
        // The leader at tier one's top, as the tier evolution needs it, and a tier evolution ticket (ITEM.csv 3080001).
        using (Game game = Game.ToLobby(p =>
        {
            AtTierOnesTop(p);
            p.AddItem(3080001, 1, (int)ITEM_TYPE.ConsumableTierEvoluteHero);
        }))
        {
            SceneHeroInfo_Intergration screen = OpenLeaderInfo(game);
            HeroResult();
            Game.OnScene<SceneHeroTierEvolution>(s => { Game.Fill(s.preview, "previewDatas", 1); Game.Fill(s.evolutionPanel, "ability", 5); });
            screen.statButtonPanel.OnClickEvolution();
            UseFirstTicket(game, game.Shown<SceneHeroTierEvolution>().evolutionPanel.OnClickUseTierEvolutionItem);
            Assert.Equal(SceneHeroResult.RESULT.TierEvolution, game.Shown<SceneHeroResult>().resultType);
            MyHeroInfo hero = Global.me.GetHeroByGroupId(1);
            Assert.Equal((1000126, true, 110, 170, 6), (hero.HeroId, hero.IsNewTier, hero.Level, hero.LevelMax, hero.AwakenGrade));
            Assert.Equal((1000126, 1000126, 0), (Global.me.GetCurrentDeckHeroId(0), Global.me.mainHeroId, Global.me.inventory.GetItemCount(3080001)));
            Assert.Equal(1000126, game.Server.PlayerOf(Global.me.userId).Decks[0]);
        }
    }
}
