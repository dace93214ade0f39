using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The item screens of the lobby against the game server stand-in: mail, inventory, ISO-8, special
/// equipment, cards, shop, shield lab, library and missions.
/// </summary>
public class ItemsTests
{
    [Fact]
    public void TheMailBoxListsMailAndHandsOverItsRewards()
    {
        using (Game game = Game.ToLobby())
        {
            SceneMailBox mailBox = game.Open<SceneMailBox>(SCENE.Mail);
            game.StepUntil(() => Global.me.myMail.defaultMailList.Count == 1);
            Assert.Single(mailBox.scrollView.mList);
            int coin = Global.me.Coin;
            mailBox.OnMessageReceive(Global.me.myMail.defaultMailList[0]);
            game.StepUntil(() => Global.me.Coin == coin + 5000);
            Assert.Equal(0, Global.me.myMail.UnreadMailCount);
            Assert.Empty(mailBox.scrollView.mList);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((coin + 5000, 0), (player.Gold, player.Mails.Count));
        }
    }

    [Fact]
    public void TheInventoryGrowsForCash()
    {
        using (Game game = Game.ToLobby())
        {
            Game.OnScene<SceneInventory>(s => Game.Fill(s, "panels", 6));   // its tab panels, as its scene holds them
            SceneInventory inventory = game.Open<SceneInventory>(SCENE.Inventory);
            int max = Global.me.MaxItemCount, cash = Global.me.Cash;
            inventory.OnClickInventoryAdd();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.MaxItemCount == max + Global.constant.InventoryAdd);
            Assert.Equal(cash - Global.constant.InventoryAddPrice, Global.me.Cash);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((max + Global.constant.InventoryAdd, cash - Global.constant.InventoryAddPrice), (player.MaxItems, player.Cash));
        }
    }

    static ShopScrollItem Goods(int id) =>
        Global.sceneMgr.GetCurrentScene().GetComponentsInChildren<ShopScrollItem>(true).FirstOrDefault(i => i.Data.id == id);

    /// <summary>
    /// The lobby's shop and gold buttons (shop buttons of the lobby scene) and the shop screen's four tabs, whose toggles call
    /// the screen's tab handler, as their scenes hold them.
    /// </summary>
    static (ButtonToShop Shop, ButtonToShop Gold) ShopButtons()
    {
        Game.OnScene<SceneShop>(s =>
        {
            Game.Fill(s.shopViewController, "tabs", 4);
            foreach (ShopTabGroupItem tab in s.shopViewController.tabs)
                (tab.toggle.group, tab.toggle.onChange) = (1, new List<EventDelegate> { new EventDelegate(s.shopViewController, "OnClickTab") });
        });
        ButtonToShop shop = Game.Part<ButtonToShop>(SceneLobby.Instance), gold = Game.Part<ButtonToShop>(SceneLobby.Instance);
        (gold.category, gold.type) = (SHOP_CATEGORY.GOLD, REWARD_TYPE.GOLD);
        return (shop, gold);
    }

    /// <summary>Clicks go once the screen takes touches (a screen shown takes none for a moment).</summary>
    internal static void Click(Game game, Component go)
    {
        bool clicked = false;
        game.StepUntil(() => clicked = clicked || UICamera.Click(go.gameObject));
    }

    static void ClickTab(Game game, SHOP_CATEGORY category) =>
        Click(game, Game.Screen<SceneShop>().shopViewController.tabs.Single(t => t.category == category).toggle);

    [Fact]
    public void TheShopsTabsSellForGoldAndCashAndDrawAHeroButNotForMoney()
    {
        using (Game game = Game.ToLobby())
        {
            var (shopButton, goldButton) = ShopButtons();
            LayHeroResult();

            // The gold button opens the gold tab: 1000 gold for 10 cash, bought after the confirm popup.
            int coin = Global.me.Coin, cash = Global.me.Cash;
            Click(game, goldButton);
            game.StepUntil(() => Goods(601) != null);
            Goods(601).OnClickBuy();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.Coin == coin + 1000);
            Assert.Equal(cash - 10, Global.me.Cash);

            // The cash tab: cash for real money is asked of the server for the store, which refuses (the game's billing ends):
            // nothing is granted. The energy tab lists its goods.
            ClickTab(game, SHOP_CATEGORY.CASH);
            Goods(501).OnClickBuy();
            Assert.Equal("cash_100", Plugins.FenretosIAP.itemCode);
            game.StepUntil(() => Plugins.FenretosIAP.itemCode == "");
            Assert.Equal((cash - 10, cash - 10), (Global.me.Cash, game.Server.PlayerOf(Global.me.userId).Cash));
            ClickTab(game, SHOP_CATEGORY.ENERGY);
            Assert.NotNull(Goods(701));
            Assert.Null(Goods(601));

            // The lobby's shop: its package tab, then its hero draw tab, whose draw for cash shows the drawn hero, owned now.
            Global.sceneMgr.SwitchToPrevScene();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            Click(game, shopButton);
            game.Shown<SceneShop>();
            ClickTab(game, SHOP_CATEGORY.PACKAGE);
            Assert.NotNull(Goods(211));
            ClickTab(game, SHOP_CATEGORY.GACHA);
            int[] owned = Global.me.myHeroes.Select(h => h.HeroGroupId).ToArray();
            int price = Goods(301).Data.price;
            Goods(301).OnClickBuy();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            MyHeroInfo drawn = Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.DoesNotContain(drawn.HeroGroupId, owned);
            Assert.Equal(cash - 10 - price, Global.me.Cash);
            Assert.NotNull(player.HeroById(drawn.HeroId));
            // Its team set tab (its cell as the prefab holds it): the TEAM_SET_BUFF.csv sets of its group (4: sets 1 and 2), the
            // one whose heroes are all owned now first.
            HeroResultInfo info = result.gachaPanel.heroInfo;
            game.StepUntil(() => info.gameObject.activeSelf);
            info.teamBuffScrollView.TemplatePrefab = Game.Part(info, "TeamSetBuffItem");
            info.OnTab2();
            game.Step(2);
            Assert.Equal(new[] { "Front Line", "Old Partners" }, info.teamBuffScrollView.mList.Select(i => i.GetContent<TeamSetBuffItem>().nameLabel.text));

            // Its buy again: back on the shop, the goods' confirm, OK once the shop has settled. Every group the draw gives is
            // owned now: the drawn hero comes as its maps (heroMapRefundCount of its HERO_LIST.csv row), and the result names it.
            int heroes = Global.me.myHeroes.Count;
            game.StepUntil(() => result.closeBtn.activeSelf);
            result.OnClickRepurchase();
            game.Step(30);
            Dictionary<int, int> held = Global.me.inventory.myItems.Select(i => i.itemId).Distinct().ToDictionary(id => id, Global.me.inventory.GetItemCount);
            Global.popup.OnClickOk();
            HeroResultGacha gacha = game.Shown<SceneHeroResult>().gachaPanel;
            HeroData hero = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
            game.StepUntil(() => gacha.heroMap.activeSelf);
            Assert.Equal(string.Format(Localization.Get("SHOP_HEROMAP_MAP_3"), hero.Name, hero.grade), gacha.heroMapLabel.text);
            int maps = held.GetValueOrDefault(hero.heroMapId) + hero.heroMapRefundCount;
            Assert.Equal((true, maps), (owned.Append(drawn.HeroGroupId).Contains(hero.HeroGroupId), Global.me.inventory.GetItemCount(hero.heroMapId)));
            Assert.Equal(maps, player.Items.Single(i => i.Id == hero.heroMapId).Qty);
            Assert.Equal((heroes, heroes), (Global.me.myHeroes.Count, player.Heroes.Count));
            Assert.Equal((cash - 10 - 2 * price, cash - 10 - 2 * price), (Global.me.Cash, player.Cash));
        }
    }

    [Fact]
    public void TheScreensThatShowItemsOpenFromTheLobby()
    {
        using (Game game = Game.ToLobby())
        {
            // The cards and the mission list from the lobby's buttons, each back to the lobby (a back within 0.3 s of the last
            // is dropped).
            void FromLobby<T>(System.Action click) where T : Component
            {
                click();
                Assert.NotNull(game.Shown<T>());
                game.Step(10);
                Global.sceneMgr.SwitchToPrevScene();
                game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            }
            FromLobby<SceneComicsCard>(SceneLobby.Instance.OnClickComicsCard);
            FromLobby<SceneMissionList>(SceneLobby.Instance.OnClickMissionList);
            // The ISO-8 screen from the manage button of a hero's info, the hero's from the lobby's hero list.
            HeroesTests.OpenLeaderInfo(game).OnClickISO8Manage();
            Assert.NotNull(game.Shown<SceneIso8>());
        }
    }

    [Fact]
    public void TheInventorySellsSeveralItemsForGold()
    {
        using (Game game = Game.ToLobby())
        {
            // The scene's tab panels, in INVENTORY_TAB order; the consumables' tab opens first.
            Game.OnScene<SceneInventory>(s => Game.Fill(s, "panels", 6));
            SceneInventory inventory = game.Open<SceneInventory>(SCENE.Inventory);
            InventoryPanel consumables = inventory.panels[0];
            int shown = consumables.scrollView.ItemCount, coin = Global.me.Coin;

            // The stacks of grades 1 and 2 (exp potions, clear tickets, siege resets) picked, sold after the confirm popup at the
            // price of their ITEM.csv rows (5 x 10 + 5 x 50 + 2 x 100).
            inventory.OnClickMultipleChoice();
            Assert.True(consumables.OnGradeSelected(new System.Collections.Generic.List<int> { 1, 2 }));
            inventory.OnClickSell();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.Coin == coin + 500);
            Assert.Equal(coin + 500, game.Server.PlayerOf(Global.me.userId).Gold);
            Assert.DoesNotContain(Global.me.inventory.myItems, i => i.itemType == ITEM_TYPE.ConsumableClearTicket);
            Assert.Equal(shown - 3, consumables.scrollView.ItemCount);
        }
    }

    [Fact]
    public void AnIso8PieceGoesIntoAHeroSlotAndOnePutOverItReplacesIt()
    {
        using (Game game = Game.ToLobby())
        {
            // The scene's eight hero slots and the popups' slots, joined to the scene as its asset joins them.
            Game.OnScene<SceneIso8>(s =>
            {
                Game.Fill(s.panelEquipped, "slots", 8);
                Game.Fill(s.cameraPopup.equipPopup, "listSlot", 8);
                s.panelEquipped.popup = s.cameraPopup;
                s.cameraPopup.equipPopup.scene = s.cameraPopup.warningPopup.scene = s;
            });
            // Opened for the hero the hero screen shows (its ISO-8 button).
            LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHero().HeroId;
            SceneIso8 iso = game.Open<SceneIso8>(SCENE.ISO8);
            MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
            long[] pieces = Global.me.inventory.myItems.Where(i => i.itemType == ITEM_TYPE.ISO8_WEAPON).Select(i => i.isn).ToArray();
            Assert.Equal(2, iso.panelItemList.scrollView.ItemCount);

            // A piece picked in the list, then the hero's open first slot: the equip popup sends it.
            Global.me.TargetItemISN = pieces[0];
            iso.panelItemList.OnClickEquip(true);
            iso.panelEquipped.slots[0].SendMessage("OnClick");
            iso.cameraPopup.equipPopup.OnClickSlot(0);
            iso.cameraPopup.equipPopup.OnClickEquip();
            game.StepUntil(() => hero.GetISO8(0) == pieces[0]);
            Assert.Equal(1, iso.panelItemList.scrollView.ItemCount);

            // The second piece over it, through the replace warning: the first is gone.
            Global.me.TargetItemISN = pieces[1];
            iso.panelItemList.OnClickEquip(true);
            iso.panelEquipped.slots[0].SendMessage("OnClick");
            iso.cameraPopup.warningPopup.OnClickEquip();
            Global.popup.OnClickOk();
            game.StepUntil(() => hero.GetISO8(0) == pieces[1]);
            Assert.Null(Global.me.inventory.GetItem(pieces[0]));
            Assert.Equal(0, iso.panelItemList.scrollView.ItemCount);
        }
    }

    [Fact]
    public void TheLobbyTakesTheDaysAttendanceOnceTheStoryStageIsCleared()
    {
        // Three days of the month's book attended before today.
        using (Game game = Game.ToLobby(p => p.AttendanceCount = 3))
        {
            // A new day: Login says so, but before the tutorial's story stage is cleared the lobby doesn't ask.
            Assert.True(Global.me.attendance.isNew);
            Assert.Equal(3, Global.me.attendance.monthAttendCount);

            // The weekly attendance event starts while the program is in the background; back in front, it renews its data.
            game.Server.EventsRunning = true;
            Player.Pause(true);
            Player.Pause(false);

            // The stage cleared (as its won result records it, see StageTests), back in the lobby: the day is attended, with the
            // reward of the fourth day's row of ATTEND_REWARD.csv and of the first day's row of WEEKLY_ATTEND_REWARD.csv (500
            // gold), which the preview shows (its list as the prefab holds it).
            Game.Lists(Global.GetPrefab<AttendRewardPreview>());
            int coin = Global.me.Coin;
            Global.me.stagePlayInfo.ClearStage(Global.constant.TutorialStoryStage, 3);
            Global.sceneMgr.SwitchScene(SCENE.Lobby);
            game.StepUntil(() => Global.me.attendance.monthAttendCount == 4);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((coin + 3500, coin + 3500, 1), (Global.me.Coin, player.Gold, player.WeekAttendanceCount));
            Assert.Equal((3000, 500, 1), (Global.me.attendance.monthRewards.Single().qty, Global.me.attendance.weekRewards.Single().qty, Global.me.attendance.weekDayCount));
            Assert.True(Global.me.attendance.enableAttendMonth && Global.me.attendance.enableAttendWeekly);
            Assert.Equal(2, Global.GetPrefab<AttendRewardPreview>().attendRewardScrollView.ItemCount);
            Assert.False(Global.me.attendance.isNew);
        }
    }
    [Fact]
    public void AnAchievedMissionGivesItsRewardFromTheMissionList()
    {
        using (Game game = Game.ToLobby())
        {
            // A member of an alliance, past the stage that makes achieved missions a notice (the alliance opens later still).
            game.Server.PlayerOf(Global.me.userId).AllianceId = 1;
            Global.me.stagePlayInfo.ClearStage(Global.constant.PopupAchievementUnlock, 3);
            SceneMissionList missions = game.Open<SceneMissionList>(SCENE.MissionList);
            MissionScrollItem daily = missions.scrollView.mList.Single().GetContent<MissionScrollItem>();

            // The day's login mission claimed: its gold, done; it counts for the alliance's mission of the day, now a notice.
            int coin = Global.me.Coin;
            daily.OnClickReward();
            game.StepUntil(() => Global.me.Coin == coin + 500);
            Assert.Equal(MISSION_STATUS.COMPLETE, Global.me.FindMission(100001).status);
            Assert.True(missions.scrollView.mList.Single().GetContent<MissionScrollItem>().complete.activeSelf);
            Assert.Equal(MISSION_STATUS.ACHIEVE, Global.me.FindMissionWithCategoryId(MISSION_CATEGORY.ALLIANCE_DAY).status);
            Assert.True(Global.me.HasMissionNotice());
        }
    }

    [Fact]
    public void TwoCardsOfItsGradeUpgradeACardToTheNextGradeAndItKeepsItsQuality()
    {
        // The three cards of quality 2 (the server sends a card's quality as its enLv).
        using (Game game = Game.ToLobby(p => p.Items.Where(i => i.Type == (int)ITEM_TYPE.ComicsCard).ToList().ForEach(i => i.EnLv = 2)))
        {
            // The card prefab a slot shows its card with, and the upgrade screen's material slots: as many as a grade 1 upgrade takes (CARD_PRICE.csv).
            Player.PlaceholderLoaded += (path, prefab) => { if (path == "ui/ComicsCard") prefab.GetComponent<ComicsCard>(); };
            Game.OnScene<SceneComicsCardUpgrade>(s => { Game.Part<ComicsCardSlot>(s.panelUpgradeInfo.grid); Game.Part<ComicsCardSlot>(s.panelUpgradeInfo.grid); });
            SceneComicsCard cards = game.Open<SceneComicsCard>(SCENE.ComicsCard);
            cards.OnClickTab2();
            ComicsCard first = cards.panelCardList.scrollView.mList[0].GetContent<ComicsCard>();
            long isn = first.MyItem.isn;
            int coin = Global.me.Coin;
            Assert.Equal((2, 0), (first.MyItem.Quality, first.MyItem.EnchantLv));

            // The card's detail, its upgrade, the other two picked by the auto select, confirmed.
            first.OnClick();
            game.Shown<SceneComicsCardDetail>().OnClickUpgrade();
            SceneComicsCardUpgrade upgrade = game.Shown<SceneComicsCardUpgrade>();
            upgrade.panelUpgradeInfo.OnClickAutoSelect();
            upgrade.panelUpgradeInfo.OnClickUpgrade();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.inventory.GetItem(isn).itemId == 4000002);
            Assert.Equal(coin - 1000, Global.me.Coin);
            Assert.Single(Global.me.myComicsCard.GetUneqipCards());
            Assert.Equal(isn, upgrade.panelUpgradeInfo.targetCard.MyItem.isn);
            Assert.Equal(2, Global.me.inventory.GetItem(isn).Quality);
        }
    }

    [Fact]
    public void ACardGoesIntoAnEquipSlotComesOffForCashAndSellsForGold()
    {
        // The cards' random option: attack +30 (RANDOM_OPTION.csv group 2, ability 5).
        using (Game game = Game.ToLobby(p => p.Items.Where(i => i.Type == (int)ITEM_TYPE.ComicsCard).ToList().ForEach(i => i.Opt = "2-5-30")))
        {
            // The card prefab a slot shows its card with, the shop popup prefab's camera, and the equip panel's six slots.
            Player.PlaceholderLoaded += (path, prefab) => { if (path == "ui/ComicsCard") prefab.GetComponent<ComicsCard>(); };
            Player.PlaceholderLoaded += (path, prefab) => { if (path == "ui/ShopPopup") Game.Part<UICamera>(prefab.transform); };
            Game.OnScene<SceneComicsCard>(s => { for (int i = 0; i < 6; i++) Game.Part<ComicsCardSlot>(s.panelManageEquipCard.grid); });
            SceneComicsCard cards = game.Open<SceneComicsCard>(SCENE.ComicsCard);
            ComicsCardSlot[] slots = cards.panelManageEquipCard.grid.GetComponentsInChildren<ComicsCardSlot>(true);

            // The equip panel's card shop button: the shop popup's card draw only (302, not the hero draw), its icon shown (its
            // BUNDLE_EACH.csv bundle fetched).
            ShopPopup shop = AbstractSigletonUI<ShopPopup>.instance;
            cards.panelManageEquipCard.OnClickShowCardShop();
            game.StepUntil(() => shop.GetComponentsInChildren<ShopGoodsIcon>().Any(i => i.icon.gameObject.activeSelf));
            Assert.Equal(new[] { 302 }, shop.GetComponentsInChildren<ShopGoodsGridItem>().Select(g => g.Data.id));
            shop.OnClose();

            // Shown again, the popup takes the touches from the top bar; closed by force, it gives back the cameras it took.
            cards.panelManageEquipCard.OnClickShowCardShop();
            game.StepUntil(() => AbstractSigletonUI<ShopPopup>.instance.GetComponentsInChildren<ShopGoodsGridItem>().Any());
            Assert.False(Global.sceneMgr.topMenu.uiCamera.IsCollisionEnabled());
            AbstractSigletonUI<ShopPopup>.ForceClose();
            Assert.True(Global.sceneMgr.topMenu.uiCamera.IsCollisionEnabled());
            Assert.True(Global.UiCollisionManager.IsEmpty);

            cards.OnClickTab2();
            cards.panelCardList.scrollView.mList[0].GetContent<ComicsCard>().OnClick();
            MyItem card = game.Shown<SceneComicsCardDetail>().comicsCard.MyItem;
            int cash = Global.me.Cash, coin = Global.me.Coin;

            // Equip from the detail: back on the equip panel, the first slot, confirmed.
            Game.Screen<SceneComicsCardDetail>().OnClickEquip();
            game.Shown<SceneComicsCard>();
            slots[0].OnClick();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myComicsCard.GetSlotIndex(card) == 0);
            Assert.True(card.equipped && slots[0].IsCard);

            // The equipped cards' option totals: each ability of CARD_AVAILABLE_ABILITY.csv by its kind (ABILITY_LIST.csv), the
            // card's attack +30 among them.
            cards.panelManageEquipCard.OnClickShowOption();
            game.Step(2);
            EquipComicsCardOptionPopup.instance.GenerateData(out var attack, out var defence, out var cc, out _);
            Assert.Equal((ABILITY.AttackPowerUp, 30f), (attack.Single().Id, attack.Single().Param));
            Assert.Equal(new[] { ABILITY.HPUp, ABILITY.DefensePowerUp }, defence.Select(a => a.Id));
            Assert.Empty(cc);
            EquipComicsCardOptionPopup.instance.OnClose();

            // The slot's card opens its detail; taking it off costs its grade's cash.
            slots[0].OnClick();
            game.Shown<SceneComicsCardDetail>().OnClickUnequip();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => !card.equipped);
            Assert.Equal(cash - 10, Global.me.Cash);
            Assert.Equal(-1, Global.me.myComicsCard.GetSlotIndex(card));

            // Sold from its detail for its price.
            SceneComicsCardDetail.START_OPTION = new SceneComicsCardDetail.StartOption(card, false, false);
            game.Open<SceneComicsCardDetail>(SCENE.ComicsCardDetail).OnClickSell();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.Coin == coin + 100);
            Assert.Null(Global.me.inventory.GetItem(card.isn));
            Assert.Equal(2, Global.me.myComicsCard.GetUneqipCards().Count);
        }
    }

    [Fact]
    public void AClearTicketClearsAStageItsReadyScreenShows()
    {
        // Stage 10101 cleared before (Login carries it with three stars).
        using (Game game = Game.ToLobby(p => p.ClearedStages.Add(10101)))
        {
            LevelPlayData.StageIndex = 10101;
            SceneStageReady ready = game.Open<SceneStageReady>(SCENE.StageReady);
            int coin = Global.me.Coin, energy = Global.me.Energy;

            ready.OnClickUseClearTicket();
            game.StepUntil(() => Global.me.inventory.GetItemCount(3010001) == 4);
            Assert.Equal((coin + 200, energy - 6), (Global.me.Coin, Global.me.Energy));
            Assert.True(ready.clearTicketSuccessPopup.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void TheAllianceMissionOfTheDayGivesItsRewardOnTheAllianceScreen()
    {
        // Past the stage that opens the alliance (and so past the one that makes achieved missions a notice), with an alliance's gold.
        using (Game game = Game.ToLobby(p => { p.Gold = 510000; p.ClearedStages.UnionWith(new[] { 10105, 10202 }); }))
        {
            // The alliance screen's tabs; an alliance founded on it.
            Game.OnScene<SceneAlliance>(a =>
            {
                Game.Fill(a, "menu", 5);
                foreach (SceneAlliance.Menu m in a.menu) (m.tab, m.alarm) = (Game.Part<UIToggle>(a), Game.Part<UISprite>(a));
            });
            SceneAlliance alliance = game.Open<SceneAlliance>(SCENE.Alliance);
            alliance.OnClickTab2();
            alliance.creationPanel.allianceName.value = "Wardens";
            alliance.creationPanel.OnClickCreateAlliance();
            game.Step();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.myAlliance.Has);

            // The day's login mission claimed on the mission list achieves the alliance's mission of the day: a notice.
            SceneMissionList missions = game.Open<SceneMissionList>(SCENE.MissionList);
            missions.scrollView.mList.Single().GetContent<MissionScrollItem>().OnClickReward();
            game.StepUntil(() => Global.me.FindMissionWithCategoryId(MISSION_CATEGORY.ALLIANCE_DAY)?.status == MISSION_STATUS.ACHIEVE);
            Assert.True(Global.me.HasMissionNotice());

            // The alliance screen's mission tab gives its reward.
            int coin = Global.me.Coin;
            Global.sceneMgr.SwitchSceneWithOption(SCENE.Alliance, SceneAlliance.Panel.Mission);
            AllianceMissionPanel panel = game.Shown<SceneAlliance>().missionPanel;
            panel.OnClickDailyReward();
            game.StepUntil(() => Global.me.Coin == coin + 1000);
            Assert.Equal(MISSION_STATUS.COMPLETE, Global.me.FindMissionWithCategoryId(MISSION_CATEGORY.ALLIANCE_DAY).status);
            Assert.False(panel.dailyRewardButton.isEnabled);

            // The mission of the day completed achieves the alliance's mission of the week, whose reward the same tab gives.
            Assert.True(panel.weeklyRewardButton.isEnabled);
            panel.OnClickWeeklyReward();
            game.StepUntil(() => Global.me.Coin == coin + 1000 + 5000);
            Assert.Equal(MISSION_STATUS.COMPLETE, Global.me.FindMissionWithCategoryId(MISSION_CATEGORY.ALLIANCE_WEEK).status);
            Assert.Equal((2, coin + 6000), (game.Server.PlayerOf(Global.me.userId).Missions[1000002].State, game.Server.PlayerOf(Global.me.userId).Gold));
            Assert.False(panel.weeklyRewardButton.isEnabled);
        }
    }

    [Fact]
    public void ACardOfTheTopGradeConvertsItsQualityWithAnotherOfItsGrade()
    {
        // Two cards of grade 2, which has no upgrade (CARD_PRICE.csv): their detail offers the conversion.
        using (Game game = Game.ToLobby(p => { for (int i = 0; i < 2; i++) p.Items.Add(new GameServer.Item { Isn = p.NewIsn(), Id = 4000002, Qty = 1, Type = (int)ITEM_TYPE.ComicsCard }); }))
        {
            Player.PlaceholderLoaded += (path, prefab) => { if (path == "ui/ComicsCard") prefab.GetComponent<ComicsCard>(); };
            SceneComicsCard cards = game.Open<SceneComicsCard>(SCENE.ComicsCard);
            cards.OnClickTab2();
            cards.panelCardList.OnComboChanged(3);   // the grade filter's "grade 2"
            cards.panelCardList.scrollView.mList[0].GetContent<ComicsCard>().OnClick();
            SceneComicsCardDetail detail = game.Shown<SceneComicsCardDetail>();
            MyItem card = detail.comicsCard.MyItem;
            Assert.True(detail.buttonConvert.gameObject.activeSelf);
            int coin = Global.me.Coin;

            // The convert screen: the other grade-2 card picked by the auto select, converted for its gold, confirmed.
            detail.OnClickConvert();
            SceneComicsCardConvert convert = game.Shown<SceneComicsCardConvert>();
            convert.panelConvertInfo.OnClickAutoSelect();
            convert.panelConvertInfo.OnClickConvert();
            Global.popup.OnClickOk();
            game.StepUntil(() => card.Quality == 1);
            Assert.Equal(coin - 500, Global.me.Coin);
            Assert.Equal(4000002, card.itemId);
            Assert.Equal(new[] { card }, Global.me.myComicsCard.GetUneqipCards(2));
            Assert.Same(card, convert.panelConvertInfo.targetCard.MyItem);
            Assert.True(convert.panelConvertInfo.materialCardSlot.IsEmpty);
        }
    }

    [Fact]
    public void TheMailBoxHandsOverAllItsMailAtOnce()
    {
        using (Game game = Game.ToLobby(p => p.Mails.Add(new GameServer.Mail { No = 2, RewardType = (int)REWARD_TYPE.CASH, RewardQty = 50, Title = "Gift" })))
        {
            SceneMailBox mailBox = game.Open<SceneMailBox>(SCENE.Mail);
            game.StepUntil(() => mailBox.scrollView.mList.Count == 2);
            int coin = Global.me.Coin, cash = Global.me.Cash;

            // "Receive all", confirmed: both mails' gold and cash, shown in the reward list popup (its list's cells as the prefab sets them).
            Game.Lists(AbstractSigletonUI<ItemRewardListPopup>.instance);
            mailBox.OnClickReceiveAll();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.Coin == coin + 5000);
            Assert.Equal(cash + 50, Global.me.Cash);
            Assert.Equal(0, Global.me.myMail.UnreadMailCount);
            Assert.Equal(0, mailBox.scrollView.ItemCount);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((coin + 5000, cash + 50, 0), (player.Gold, player.Cash, player.Mails.Count));
        }
    }

    [Fact]
    public void AnAchievedGuideQuestGivesItsRewardFromTheGuideQuestList()
    {
        // The grow guide's quest (GUIDE_QUEST.csv 300001) under way and achieved.
        using (Game game = Game.ToLobby(p => p.GuideQuest = (300001, true)))
        {
            // The guide quest list, as the guide quest popup opens it.
            Global.sceneMgr.SwitchSceneWithOption(SCENE.EventMissionList, MISSION_CATEGORY.GUIDE_GROW_QUEST);
            GuideQuestListPanel panel = game.Shown<SceneEventMissionList>().guideQuestListPanel;
            game.Step(5);
            int coin = Global.me.Coin;

            // Claimed for the gold of its row; the quest that requests it comes next, which the alarm's labels announce.
            Game.Fill(AbstractSigletonUI<MissionAlarmUI>.instance, "desc", 3);
            panel.scrollView.mList[0].GetContent<MissionScrollItem>().OnClickReward();
            game.StepUntil(() => Global.me.Coin == coin + 1000);
            Assert.Equal(MISSION_STATUS.COMPLETE, Global.me.FindMission(300001).status);
            Assert.True(panel.scrollView.mList[0].GetContent<MissionScrollItem>().complete.activeSelf);
            Assert.Equal((coin + 1000, 300002), (game.Server.PlayerOf(Global.me.userId).Gold, Global.me.guideQuest.curQuestId));
        }
    }

    [Fact]
    public void TheBundleScreenSellsItsGoodsForGoldButNotForMoney()
    {
        using (Game game = Game.ToLobby())
        {
            // The bundle screen's two goods rows, as its scene holds them.
            Game.OnScene<SceneShopBundleItem>(s => Game.Fill(s, "items", 2));
            Global.sceneMgr.MoveShop(SHOP_CATEGORY.PACKAGE, REWARD_TYPE.NONE);
            game.StepUntil(() => Global.db.GetShopItemData(211)?.BundleData != null);   // the shop's goods list with its bundles

            // A shop popup's bundle goods of bundle type 1 open the bundle's screen.
            AbstractSigletonUI<ShopPopup>.instance.Buy(Global.db.GetShopItemData(211));
            SceneShopBundleItem bundle = game.Shown<SceneShopBundleItem>();
            int coin = Global.me.Coin, energy = Global.me.Energy, cash = Global.me.Cash;

            // Its gold goods bought after the confirm popup: 10 energy for 300 gold.
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            bundle.items[0].OnClickBuy();
            Global.GetPrefab<BuyConfirmPopup>().OnClickOk();
            game.StepUntil(() => Global.me.Coin == coin - 300);
            Assert.Equal((energy + 10, coin - 300, energy + 10), (Global.me.Energy, player.Gold, player.Energy));

            // Its real-money goods are asked of the server for the store, which refuses (the game's billing ends): nothing is granted.
            bundle.items[1].OnClickBuy();
            Assert.Equal("package_1", Plugins.FenretosIAP.itemCode);
            game.StepUntil(() => Plugins.FenretosIAP.itemCode == "");
            Assert.Equal((coin - 300, cash, cash), (Global.me.Coin, Global.me.Cash, player.Cash));
        }
    }

    [Fact]
    public void AChatLineIsReportedFromItsSendersMenu()
    {
        using (Game game = Game.ToLobby())
        {
            // The menu prefab's camera; another player's line in a row of the lobby's chat list (a part of the lobby scene).
            Player.PlaceholderLoaded += (path, prefab) => { if (System.IO.Path.GetFileNameWithoutExtension(path) == "UserMenu") Game.Part<UICamera>(prefab.transform); };
            GameServer.Player other = game.Server.PlayerOf(Global.me.userId + 1);
            ChatItemDefault row = Game.Part<ChatItemDefault>(SceneLobby.Instance);
            row.SetData(new ChatData("cheap gold here", other.Uid, CHAT_TYPE.COMMON) { nick = other.Nick }, CHAT_SERVER_TYPE.LOBBY, Color.white);

            // The sender's nick opens the menu once the server has found the sender; its report sends the line.
            row.OnClickNick();
            UserMenu menu = AbstractSigletonUI<UserMenu>.instance;
            game.StepUntil(() => menu.GetComponentsInChildren<UICamera>(true)[0].gameObject.activeSelf);
            Assert.True(menu.btnReport.gameObject.activeSelf);
            menu.OnClickReport();
            game.StepUntil(() => game.Server.ChatReports.Count == 1);
            Assert.Equal((Global.me.userId, other.Uid, other.Nick, "cheap gold here"), game.Server.ChatReports[0]);
        }
    }

    // --- What the lobby and the config ask by themselves, under a condition the server's state at the start sets.

    /// <summary>The tutorial's story stage cleared and the day attended: the lobby's entry popups that need them come on.</summary>
    internal static void PastTheStory(GameServer.Player p)
    {
        p.ClearedStages.Add(Global.constant.TutorialStoryStage);
        (p.AttendanceCount, p.NextAttendance) = (1, GameServer.WebServer.NextMidnight);
    }

    /// <summary>Runs the lobby's entry popups until done, closing the news and the guide quest offer as they come.</summary>
    static void ThroughEntryPopups(Game game, System.Func<bool> done) => game.StepUntil(() =>
    {
        foreach (PopupBase popup in Object.FindObjectsOfType<PopupBase>())
            if ((popup is NewsPopup || popup is GuideQuestPopup) && popup.gameObject.activeInHierarchy) popup.Close();
        return done();
    });

    /// <summary>The hero result screen, with its preview slot and, on its new hero and draw panels, a name, grade and popup
    /// for each popup type.</summary>
    static void LayHeroResult()
    {
        Game.OnScene<SceneHeroResult>(s =>
        {
            Game.Fill(s.preview, "previewDatas", 1);
            foreach (HeroResultDefaultPanel panel in new[] { s.gotHeroPanel.heroResultDefaultPanel, s.gachaPanel.heroResultDefaultPanel })
                Game.FillAll(panel, (int)HeroResultDefaultPanel.POPUP_TYPE.MAX);
        });
        LayHeroInfo();
    }

    /// <summary>The hero result panels' hero profiles, with the scroll view the scene holds them in.</summary>
    static void LayHeroInfo() => Game.OnScene<SceneHeroResult>(s =>
    {
        foreach (HeroResultInfo info in new[] { s.gotHeroPanel.heroInfo, s.gachaPanel.heroInfo })
            info.heroIntroduce.scrollView = Game.Part<UIScrollView>(info.heroIntroduce);
    });

    [Fact]
    public void TheLobbyGivesTheWeeklyRewardOfTheDailyMissionsOnceTheyAreAttained()
    {
        int gold = 0;
        // The reward list popup's list cells, as its prefab sets them.
        using (Game game = Game.ToLobby(p => (p.DailyAttainment, gold) = (6, p.Gold), () => Player.PlaceholderLoaded += (path, prefab) =>
            { if (System.IO.Path.GetFileNameWithoutExtension(path) == "ItemRewardListPopup") Game.Lists(prefab.GetComponent<ItemRewardListPopup>()); }))
        {
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            game.StepUntil(() => Global.me.DailyStageAttainment == 0);
            Assert.True(player.Gold > gold);
            Assert.Equal((player.Gold, 0), (Global.me.Coin, player.DailyAttainment));
        }
    }

    [Fact]
    public void TheTermServiceGivesTheDaysHeroMapsPickedInTheLobby()
    {
        using (Game game = Game.ToLobby(p => { PastTheStory(p); p.TermServices.Add(((int)ABILITY.TermHeroMap, 3001, 0)); }))
        {
            // The picker's hero cells and stat rows, as its prefab holds them.
            SelectHeroGradePopup picker = Global.GetPrefab<SelectHeroGradePopup>();
            picker.prefabRanker1.GetComponent<SelectHeroListItem>();
            Game.Fill(picker.preview, "previewDatas", 1);
            Game.Fill(picker, "statLabelList", 5);
            Game.Fill(picker, "valueLabelList", 5);
            ThroughEntryPopups(game, () => picker.grid.GetComponentsInChildren<SelectHeroListItem>().Length == 1);
            picker.grid.GetComponentsInChildren<SelectHeroListItem>()[0].SendMessage("OnClick");
            picker.OnClickSelect();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.inventory.GetItemCount(1060004) == 1 + 5);
            Assert.Equal(GameServer.WebServer.NextMidnight, game.Server.PlayerOf(Global.me.userId).TermServices[0].RewardTime);
        }
    }

    [Fact]
    public void AFirstStageFailOffersAHeroTheLobbyGives()
    {
        using (Game game = Game.ToLobby(p => p.FirstFailRewarded = false))
        {
            LayHeroResult();
            // The hero list of the fail care popup (prefab ui/SelectHeroPopup3), as the prefab holds it.
            Player.PlaceholderLoaded += (path, prefab) => { if (path == "ui/SelectHeroPopup3") Game.Lists(prefab.GetComponent<FailCareSelectHeroPopup>()); };
            // A stage failed for the first time (as its finish answer records it), and back to the lobby.
            (LevelPlayData.levelResult, Global.me.FirstFail, Global.me.FirstFailRewardPickID) = (LEVEL_RESULT.Fail, true, Global.constant.FailCarePickId);
            SceneLoading.LoadLevel("lobby");
            game.StepUntil(() => Global.GetPrefab<FailCareSelectHeroPopup>().scrollView.mList.Count == 1, 1000);

            FailCareSelectHeroPopup popup = Global.GetPrefab<FailCareSelectHeroPopup>();
            popup.scrollView.mList[0].GetContent<FailCareSelectHeroListItem>().OnClick();
            popup.OnClickOk();
            Global.popup.OnClickOk();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            Assert.True(result.failCare);
            Assert.NotNull(Global.me.GetHeroByGroupId(4));
            Assert.True(game.Server.PlayerOf(Global.me.userId).FirstFailRewarded);
        }
    }

    [Fact]
    public void AHeroDrawEventNoticeGivesItsHeroFromTheHeroResult()
    {
        using (Game game = Game.ToLobby(PastTheStory))
        {
            LayHeroResult();
            ThroughEntryPopups(game, () => !Global.executor.IsPlaying);
            // Two hero draw events of one hero announced; the lobby fetches the notices again when its list is five minutes old,
            // and shows them in turn as it is entered next. A notice's claim shows its hero, not owned yet, on the hero result
            // screen, whose own claim takes it; the next notice waits until the screen is left.
            game.Server.DrawHeroNotices.AddRange(new[] { (7L, 1000401), (8L, 1000401) });
            game.Step(5 * 60 * 30);
            game.Open<SceneLibrary>(SCENE.Library);
            Global.sceneMgr.SwitchScene(SCENE.Lobby);
            NoticeMailPopup notice = Global.GetPrefab<NoticeMailPopup>();
            game.StepUntil(() => notice.gameObject.activeInHierarchy && notice.claimButton.activeSelf);
            notice.OnClickClaim();
            SceneHeroResult result = game.Shown<SceneHeroResult>();
            HeroData hero = Global.db.GetHeroData(1000401);
            game.StepUntil(() => result.gotHeroPanel.heroInfo.gameObject.activeSelf);
            Assert.Equal(hero.Name, result.gotHeroPanel.heroInfo.nameLabel.text);
            Assert.Null(Global.me.GetHeroByGroupId(4));
            Assert.False(notice.gameObject.activeInHierarchy);
            result.OnClickClaim();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Contains(7L, Global.me.claimedNoticeList);
            Assert.NotNull(Global.me.GetHeroByGroupId(4));
            Assert.NotNull(player.HeroByGroup(4));

            // The next notice's hero is owned now: its claim gives the hero's maps (heroMapRefundCount of its HERO_LIST.csv row),
            // which the screen shows as it stays; claimed again there, the notice's error, and the screen leaves.
            int maps = Global.me.inventory.GetItemCount(hero.heroMapId) + hero.heroMapRefundCount;
            game.StepUntil(() => notice.gameObject.activeInHierarchy && notice.claimButton.activeSelf);
            notice.OnClickClaim();
            result = game.Shown<SceneHeroResult>();
            result.OnClickClaim();
            game.StepUntil(() => Global.me.claimedNoticeList.Contains(8) && result.gotHeroPanel.heroMapLabel.gameObject.activeSelf);
            Assert.Equal(string.Format(Localization.Get("EVENT_DRAW_HERO_4"), hero.heroMapRefundCount), result.gotHeroPanel.heroMapLabel.text);
            Assert.Equal((maps, maps), (Global.me.inventory.GetItemCount(hero.heroMapId), player.Items.Single(i => i.Id == hero.heroMapId).Qty));
            result.OnClickClaim();
            game.StepUntil(() => Global.popup.labelMsg.text == string.Format(Localization.Get("NOTICE_ERROR_01"), "E0050036"));
            Global.popup.OnClickOk();
            game.StepUntil(() => Game.Screen<SceneLobby>() != null && !Global.executor.IsPlaying);
            Assert.False(notice.gameObject.activeInHierarchy);
            Assert.Equal(maps, Global.me.inventory.GetItemCount(hero.heroMapId));
            Assert.Equal(new long[] { 7, 8 }, player.ReadNotices);
        }
    }

    [Fact]
    public void TheMainHeroIsChangedFromTheConfigsAccountPanelWhileChangesAreLeft()
    {
        using (Game game = Game.ToLobby(p => p.RepHeroChanges = 1))
        {
            ConfigUI config = Global.GetPrefab<ConfigUI>();
            config.Show();
            SelectMainCharPopup popup = Global.GetPrefab<SelectMainCharPopup>();
            Game.Lists(popup);
            config.accountOptionPanel.OnClickRepresentativeHero();
            game.StepUntil(() => popup.scrollView.mList.Count == 3);

            popup.scrollView.mList[1].GetContent<SelectMainCharList>().OnClick();
            popup.OnClickSelect();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.mainHeroId == 1000201);
            Assert.Equal((0, 1000201), (Global.me.mainHeroChangeRemainCount, game.Server.PlayerOf(Global.me.userId).RepHero));
        }
    }

    [Fact]
    public void AGuideQuestToReachAScreenIsAchievedWhenTheScreenOpens()
    {
        // The guide quest of GUIDE_QUEST.csv 310001: open the inventory.
        using (Game game = Game.ToLobby(p => p.GuideQuest = (310001, false)))
        {
            Assert.True(Global.me.guideQuest.IsProgressQuest());
            Assert.False(Global.me.guideQuest.IsComplete());
            // The inventory's tab panels, the alarm's labels that announce the achieved quest.
            Game.OnScene<SceneInventory>(s => Game.Fill(s, "panels", 6));
            Game.Fill(AbstractSigletonUI<MissionAlarmUI>.instance, "desc", 3);
            game.Open<SceneInventory>(SCENE.Inventory);
            game.StepUntil(() => Global.me.guideQuest.IsComplete());
            Assert.True(game.Server.PlayerOf(Global.me.userId).GuideQuest.Complete);
        }
    }
}
