using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's equipment screens against the game server stand-in: special equipment, ISO-8 decks and sets,
/// the shield lab's dimension shop; each opened as the program does, its action run, its answer checked.
/// </summary>
public class EquipmentTests
{
    /// <summary>The leader at the special slot's level wearing special equipment of ITEM.csv (grade 1), and what starting adds.</summary>
    static Game WearingSpecial(System.Action<GameServer.Player> starting = null) => Game.ToLobby(p =>
    {
        p.Heroes[0].Lv = 30;
        p.Heroes[0].Special = new GameServer.Item { Isn = p.NewIsn(), Id = 7000001, Qty = 1, Type = (int)ITEM_TYPE.EquipSpecial };
        starting?.Invoke(p);
    });

    /// <summary>Opens the special equipment screen from the hero info's special slot (its target scene set as the scene sets it).</summary>
    static SceneEquipSpecial OpenSpecial(Game game)
    {
        SceneHeroInfo_Intergration info = HeroesTests.OpenLeaderInfo(game, 0, s =>
        {
            s.statPanel.equipSlotList = Enumerable.Range(0, 5).Select(i => (EquipSlot)Game.Part<HeroInfoEquipSlot>(s.statPanel)).ToList();
            (((HeroInfoEquipSlot)s.statPanel.equipSlotList[4]).switchScene, ((HeroInfoEquipSlot)s.statPanel.equipSlotList[4]).equipIndex) = (SCENE.EquipSpecial, 4);
        });
        ((HeroInfoEquipSlot)info.statPanel.equipSlotList[4]).OnRelease();
        return game.Shown<SceneEquipSpecial>();
    }

    [Fact]
    public void TheWornSpecialEquipmentIsEnhancedWithAHeldOneForGold()
    {
        // A second one held as the material: it brings the points and costs the gold of its ITEM_MIX_SPECIAL.csv row.
        using (Game game = WearingSpecial(p => p.AddItem(7000001, 1, (int)ITEM_TYPE.EquipSpecial)))
        {
            // The enhance panel's five material slots and their locks, as the scene holds them.
            Game.OnScene<SceneEquipSpecial>(s => { Game.Fill(s.equipEnhace, "listItemIcon", 5); Game.Fill(s.equipEnhace, "lockImageList", 5); });
            SceneEquipSpecial screen = OpenSpecial(game);
            int gold = Global.me.Coin;
            screen.OnClickEnhanceTargetItem();
            screen.OnClickAutoSelect();
            Assert.Equal(1, screen.equipEnhace.GetRegistedItemCount());
            screen.equipEnhace.OnClickEnhance();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.inventory.GetItemCount(7000001) == 0);
            Assert.Equal(gold - 200, Global.me.Coin);

            // The result closed, the hero wears the equipment with its new points.
            screen.equipEnhace.enhanceResult.OnClickOK();
            Assert.Equal(30, Global.me.GetHeroByGroupId(1).GetEquipmentWithItemType(ITEM_TYPE.EquipSpecial).UpgradePoint);
            Assert.Equal(30, game.Server.PlayerOf(Global.me.userId).HeroByGroup(1).Special.EnPt);
        }
    }

    [Fact]
    public void TheWornSpecialEquipmentOfTheTopGradeDrawsANewOptionForItsMaterial()
    {
        // Worn at the top grade (7000006), its option change row of ITEM_MIX_SPECIAL.csv takes one 7000001 and 300 gold.
        using (Game game = WearingSpecial(p => { p.Heroes[0].Special.Id = 7000006; p.AddItem(7000001, 1, (int)ITEM_TYPE.EquipSpecial); }))
        {
            Game.OnScene<SceneEquipSpecial>(s => { Game.Fill(s.equipEnhace, "listItemIcon", 5); Game.Fill(s.equipEnhace, "lockImageList", 5); });
            SceneEquipSpecial screen = OpenSpecial(game);
            int gold = Global.me.Coin;
            screen.OnClickEnhanceTargetItem();
            screen.OnClickAutoSelect();
            screen.equipEnhace.OnClickEnhance();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.inventory.GetItemCount(7000001) == 0);
            Ability option = Global.me.GetHeroByGroupId(1).GetEquipmentWithItemType(ITEM_TYPE.EquipSpecial).randomOption.abilities.Single();
            Assert.Equal((ABILITY)183, option.Id);
            Assert.Equal(gold - 300, Global.me.Coin);
            Assert.StartsWith("1-183-", game.Server.PlayerOf(Global.me.userId).HeroByGroup(1).Special.Opt);
        }
    }

    [Fact]
    public void TheSpecialEquipmentScreenTakesTheWornOneOffForCash()
    {
        // Taking off grade 1 costs the cash of SPECIAL_ITEM_REMOVE_1.
        using (Game game = WearingSpecial())
        {
            SceneEquipSpecial screen = OpenSpecial(game);
            Assert.Equal(Global.db.GetItemData(7000001).Name, screen.curEquipName.text);
            int cash = Global.me.Cash;

            screen.OnClickEquipClear();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.inventory.GetItemCount(7000001) == 1);
            Assert.Null(Global.me.GetHeroByGroupId(1).GetEquipmentWithItemType(ITEM_TYPE.EquipSpecial));
            Assert.Equal((cash - 100, string.Empty), (Global.me.Cash, screen.curEquipName.text));
            Assert.Null(game.Server.PlayerOf(Global.me.userId).HeroByGroup(1).Special);
        }
    }

    [Fact]
    public void TheHeroInfoBuysTheSecondIso8DeckAndTheServerKeepsItAsTheCurrentOne()
    {
        using (Game game = Game.ToLobby())
        {
            // The ISO-8 tab's three deck buttons, as the scene holds them.
            SceneHeroInfo_Intergration info = HeroesTests.OpenLeaderInfo(game, 0, s => Game.Fill(s.iso8DeckPanel, "buttons", 3));
            info.OnClickTab_ISO8();
            game.Step();
            ISO8DeckPanel decks = info.iso8DeckPanel;
            MyHeroInfo hero = Global.me.GetHeroByGroupId(1);
            Assert.Equal(ISO8DeckState.LOCK, decks.buttons[1].State);
            int cash = Global.me.Cash;

            // The locked second deck, bought for UNLOCK_ISO8_GROUP_2 cash, opens and becomes the current deck.
            decks.OnClick2();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => hero.iso8DeckOpenCount == 2);
            Assert.Equal((2, ISO8DeckState.SELECTED, cash - 100), (hero.iso8DeckCurrentNo, decks.buttons[1].State, Global.me.Cash));

            // Leaving the screen tells the server the deck now in use.
            Global.sceneMgr.SwitchToPrevScene();
            GameServer.Hero kept = game.Server.PlayerOf(Global.me.userId).HeroByGroup(1);
            game.StepUntil(() => kept.IsoDeck == 2);
            Assert.Equal(1, kept.IsoDeckAdded);
        }
    }

    [Fact]
    public void TheIso8SetAutoChangeDrawsAndPaysUntilASetOfTheTargetsPiecesComes()
    {
        // The leader's ISO-8 deck holds set 1 of ISO8_SET.csv; sets 2 and 3 after it hold two and three pieces, 500 gold a
        // change. 19500 gold: short of the ISO8_AUTO_CHANGE_GOODS_CONDITION (20000) an auto change asks for.
        using (Game game = Game.ToLobby(p => { p.Heroes[0].IsoSet[0] = 1; p.Gold = 19500; }))
        {
            Game.OnScene<SceneIso8>(s => { Game.Fill(s.panelEquipped, "slots", 8); Game.Part<ISOSetSlot>(s.panelSet); Game.Part<ISOSetSlot>(s.panelSet); });
            LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHero().HeroId;
            SceneIso8 iso = game.Open<SceneIso8>(SCENE.ISO8);
            MyHeroInfo hero = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
            iso.OnClickTabButton3();

            // Three pieces asked: sets 2 and 3 drawn, both paid; the popup plays them and tells the target met.
            iso.panelSet.OnClickAutoChange();
            ISOAutoSetChangePopup popup = ISOAutoSetChangePopup.instance;
            popup.OnClickSet3();
            popup.OnClickStart();
            // Short of gold, the start opens the gold shop: only the goods that buy gold (1000 for 10 cash); one bought, it starts.
            ShopPopup shop = AbstractSigletonUI<ShopPopup>.instance;
            game.StepUntil(() => shop.GetComponentsInChildren<ShopGoodsGridItem>().Any());
            ShopGoodsGridItem[] goods = shop.GetComponentsInChildren<ShopGoodsGridItem>();
            Assert.Equal(new[] { REWARD_TYPE.GOLD }, goods.Select(g => g.Data.goodsType).Distinct());
            goods[0].OnClickBuy();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.Coin == 20500);
            popup.OnClickStart();
            game.StepUntil(() => popup.title.text == Localization.Get("ISO8_AUTO_CHANGE_POP_RESULT"));
            Assert.Equal(Localization.Get("ISO8_AUTO_CHANGE_POP_RESULT_1"), popup.descLabel.text);
            Assert.Equal((3, 19500), (hero.ISOSetId, Global.me.Coin));
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((3, 19500), (player.HeroById(hero.HeroId).IsoSet[0], player.Gold));
            // Closed, the set tab shows set 3's effect: its group's first row of ISO8_SET_BUFF.csv (the pieces not worn).
            popup.OnClose();
            Assert.Equal(Localization.Get("ABILITY_1") + " 500\n" + Localization.Get("ABILITY_17") + " 30", iso.panelSet.lbAbility.text);
        }
    }

    [Fact]
    public void TheIso8SellTabSellsTwoPiecesAndTheyLeaveTheListAtOnce()
    {
        using (Game game = Game.ToLobby())
        {
            // The sell tab's tray of slots, joined to the list as the scene joins them.
            Game.OnScene<SceneIso8>(s =>
            {
                Game.Fill(s.panelEquipped, "slots", 8);
                Game.Fill(s.panelSell, "slots", 4);
                s.panelItemList.panelSell = s.panelSell;
            });
            LobbyPreviewManager.PreviewHeroId = Global.me.GetCurrentDeckHero().HeroId;
            SceneIso8 iso = game.Open<SceneIso8>(SCENE.ISO8);
            iso.OnClickTapButton2();
            Assert.Equal(2, iso.panelItemList.scrollView.ItemCount);
            // The sell tab's button clicked again while on it: the rows still offer selling, not wearing.
            iso.OnClickTapButton2();
            UIListItemISO8[] rows = iso.panelItemList.scrollView.mList.Take(2).Select(i => i.GetContent<UIListItemISO8>()).ToArray();
            Assert.All(rows, r => Assert.Equal((true, false), (r.buttonSell.gameObject.activeSelf, r.buttonWear.gameObject.activeSelf)));

            // Both pieces picked in the list, sold from the tray and confirmed.
            int coin = Global.me.Coin;
            for (int i = 0; i < 2; i++)
                rows[i].OnClickSell();
            iso.panelSell.OnClickSell();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => !Global.me.inventory.myItems.Any(i => i.itemType == ITEM_TYPE.ISO8_WEAPON));
            Assert.Equal(0, iso.panelItemList.scrollView.ItemCount);
            // Their sell price (ITEM.csv): 100 each.
            Assert.Equal((coin + 200, coin + 200), (Global.me.Coin, game.Server.PlayerOf(Global.me.userId).Gold));
        }
    }

    [Fact]
    public void TheDimensionShopSellsItsGoodsOnceForGoldAndRenewsItsListForCash()
    {
        // The dimension shop built; its list holds goods 1 of MACHINE_ITEMSTORE_LIST.csv: a clear ticket for 100 gold.
        using (Game game = Game.ToLobby(p => { p.Machines[(int)SHIELD_LAB.DIMENSION_SHOP] = 1; p.ClearedStages.Add(10202); }))
        {
            Game.OnScene<SceneShieldLab>(s => Game.Fill(s.rotateModel, "objMachines", 4));
            SceneLobby.Instance.OnClickShieldLab();
            SceneShieldLab lab = game.Shown<SceneShieldLab>();
            lab.OnShowPanelDimensionShop();
            ShieldDimensionShopPanel shop = lab.panelDimensionShop;
            game.StepUntil(() => shop.scrollView.ItemCount == 1);
            int gold = Global.me.Coin, tickets = Global.me.inventory.GetItemCount(3010001);

            shop.OnClickShopItem(1);
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.shieldLabInfo.IsPurchaseItem(1));
            Assert.Equal((gold - 100, tickets + 1), (Global.me.Coin, Global.me.inventory.GetItemCount(3010001)));
            shop.OnClickShopItem(1);
            Assert.False(shop.IsEnableBuy());
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((gold - 100, 1), (player.Gold, player.ShopBought.Single()));

            // A new list before its time, for the cash of MACHINE_ITEMSTORE.csv: its goods can be bought again.
            int cash = Global.me.Cash;
            Global.popup.OnClickCancel();
            shop.OnClickRefresh();
            Global.GetPrefab<CashPopup>().OnClickUse();
            Global.popup.OnClickOk();
            game.StepUntil(() => !Global.me.shieldLabInfo.IsPurchaseItem(1));
            Assert.Equal((cash - 50, 0), (Global.me.Cash, player.ShopBought.Count));
        }
    }
    [Fact]
    public void TheConverterTurnsTwoHeroMapsIntoTheDaysPickForAntimatter()
    {
        // The converter built (MACHINE_BIOMETRICS.csv: 10 antimatter a convert, the day's pick 2002 of RANDOM_PICK.csv);
        // the two hero maps of group 1 held are its materials.
        using (Game game = Game.ToLobby(p => { p.Machines[(int)SHIELD_LAB.CONVERTER] = 1; p.Antimatter = 50; p.ClearedStages.Add(10202); }))
        {
            ShieldLabConverterPanel panel = OpenConverter(game, 2);
            ConverterBiometricsSlot maps = panel.scrollViewMyBiometrics.mList.Select(i => i.GetContent<ConverterBiometricsSlot>()).Single(c => c.ItemId == 1060001);
            maps.OnClick();
            maps.OnClick();
            Assert.True(panel.convertButtons[0].btnConvert.isEnabled);

            panel.OnClickConvert1();
            game.StepUntil(() => Global.me.shieldLabInfo.convertCount == 1);
            Assert.Equal((0, 2, 40), (Global.me.inventory.GetItemCount(1060001), Global.me.inventory.GetItemCount(1060004), Global.me.shieldLabInfo.Antimatter));
            Assert.Equal("4 / 5", panel.lbDayLimit.text);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((1, 40), (player.Converts, player.Antimatter));
        }
    }

    [Fact]
    public void TheConverterTakesOnlyTwoMapsOfThreeSelectedStacks()
    {
        // The player's hero maps: one each of groups 1, 2 and 3 (HERO_LIST.csv's heroMapId), all three selected for one
        // convert, which takes two of them (the day's pick gives a map of group 4).
        int[] ids = { 1060001, 1060102, 1060103 };
        using (Game game = Game.ToLobby(p =>
        {
            (p.Machines[(int)SHIELD_LAB.CONVERTER], p.Antimatter) = (1, 50);
            p.Items.RemoveAll(i => i.Type == (int)ITEM_TYPE.MaterialHeroMap);
            foreach (int id in ids)
                p.AddItem(id, 1, 106);
            p.ClearedStages.Add(10202);
        }))
        {
            ShieldLabConverterPanel panel = OpenConverter(game, 3);
            foreach (ConverterBiometricsSlot maps in panel.scrollViewMyBiometrics.mList.Select(i => i.GetContent<ConverterBiometricsSlot>()).Where(c => ids.Contains(c.ItemId)))
                maps.OnClick();
            Assert.True(panel.convertButtons[0].btnConvert.isEnabled);

            panel.OnClickConvert1();
            game.StepUntil(() => Global.me.shieldLabInfo.convertCount == 1);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((1, 1, 40, 40), (ids.Sum(Global.me.inventory.GetItemCount), player.Items.Where(i => ids.Contains(i.Id)).Sum(i => i.Qty),
                Global.me.shieldLabInfo.Antimatter, player.Antimatter));
        }
    }

    /// <summary>Opens the shield lab's converter, its material slots and its one-convert button laid as the scene holds them.</summary>
    static ShieldLabConverterPanel OpenConverter(Game game, int slots)
    {
        Game.OnScene<SceneShieldLab>(s =>
        {
            Game.Fill(s.rotateModel, "objMachines", 4);
            ShieldLabConverterPanel c = s.panelConverter;
            Game.Fill(c, "listMaterialSlot", slots);
            c.convertButtons = new[] { new ShieldLabConverterPanel.ConvertButton
            {
                btnConvert = Game.Part<UIButton>(c), lbConvert = Game.Part<UILabel>(c), lbPrice = Game.Part<UILabel>(c), alarm = Game.Part(c, "alarm"), convertCount = 1,
            } };
        });
        SceneLobby.Instance.OnClickShieldLab();
        SceneShieldLab lab = game.Shown<SceneShieldLab>();
        lab.OnShowPanelConverter();
        return lab.panelConverter;
    }
}
