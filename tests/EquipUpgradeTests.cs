using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The equipment upgrade screen (SCENE.EquipUpgrade) of the leader's weapon, opened from the hero info's equipment tab, against
/// the game server stand-in: ranks of HERO_EQUIPMENT.csv bought with gold and materials, with cash, or all at once, and the
/// weapon's random option drawn again from RANDOM_OPTION.csv; each shown by EquipUpgradeResult.
/// </summary>
public class EquipUpgradeTests
{
    // The leader's weapon: 100010100 at rank 0, its last two digits the rank (HERO_EQUIPMENT.csv holds ranks 0 to 3).
    const int Weapon0 = 100010100;

    static SceneEquipUpgrade Open(Game game)
    {
        HeroesTests.OpenLeaderInfo(game).OnClickEquipTabButton(0);
        return game.Shown<SceneEquipUpgrade>();
    }

    /// <summary>The leader's hero info, the stat panel's four equipment slots opening this screen at their piece, as the scene sets them.</summary>
    static SceneHeroInfo_Intergration Info(Game game) => HeroesTests.OpenLeaderInfo(game, 0, s => s.statPanel.equipSlotList = Enumerable.Range(0, 4)
        .Select(i => { var slot = Game.Part<HeroInfoEquipSlot>(s.statPanel); (slot.switchScene, slot.equipIndex) = (SCENE.EquipUpgrade, i); return (EquipSlot)slot; }).ToList());

    /// <summary>Opens the screen from the hero info's slot of the piece (1 the head).</summary>
    static SceneEquipUpgrade OpenAt(Game game, SceneHeroInfo_Intergration info, int piece)
    {
        ((HeroInfoEquipSlot)info.statPanel.equipSlotList[piece]).OnRelease();
        return game.Shown<SceneEquipUpgrade>();
    }

    static EquipmentInfo Weapon => Global.me.GetHeroByGroupId(1).GetEquipmentWithItemType(ITEM_TYPE.EquipWeapon);

    static GameServer.Item Kept(GameServer.Player p) => p.HeroByGroup(1).Equipment.Single(e => e.Type == (int)ITEM_TYPE.EquipWeapon);

    /// <summary>The weapon at rank 1 with the option it opened (group 2: HP 10), and the option popups' lists and the result's ability rows as their prefabs hold them.</summary>
    static Game WithOption(System.Action<GameServer.Player> more = null)
    {
        Game game = Game.ToLobby(p =>
        {
            (Kept(p).Id, Kept(p).Opt) = (Weapon0 + 1, "2-1-10");
            more?.Invoke(p);
        });
        Player.PlaceholderLoaded += (path, prefab) =>
        {
            if (path.EndsWith("EquipChangeRandomOption")) Game.Lists(prefab.GetComponent<EquipChangeRandomOption>());
            if (path.EndsWith("EquipmentOptionChangePopup")) Game.Lists(prefab.GetComponent<EquipmentOptionChangePopup>());
            if (path.EndsWith("EquipUpgradeResult"))
            {
                EquipUpgradeResult result = prefab.GetComponent<EquipUpgradeResult>();
                Game.Fill(result.defaultAbility, "itemList", 2);
                Game.Fill(result.randomAbility, "itemList", 2);
            }
        };
        return game;
    }

    [Fact]
    public void TheWeaponRisesARankForTheGoldAndMaterialsOfItsNextRankAndOpensItsOption()
    {
        // Rank 1 takes 500 gold and a hero map 1060001 (two held) and opens an option of group 2.
        using (Game game = Game.ToLobby())
        {
            // The head seen from its slot, then back: the equipment tab opens the weapon.
            SceneHeroInfo_Intergration info = Info(game);
            OpenAt(game, info, 1);
            Global.sceneMgr.SwitchToPrevScene();
            game.Shown<SceneHeroInfo_Intergration>();
            info.OnClickEquipTabButton(0);
            SceneEquipUpgrade screen = game.Shown<SceneEquipUpgrade>();
            int gold = Global.me.Coin;

            screen.OnClickUpgrade();
            game.StepUntil(() => Weapon.ItemId == Weapon0 + 1);
            EquipUpgradeResult result = Global.GetPrefab<EquipUpgradeResult>();
            Assert.True(result.gameObject.activeSelf);
            Assert.Equal((Weapon0, 1, true), (result.EquipInfo.ItemId, result.ResultEquipData.equipRank, result.objButtonEnhance.activeSelf));
            Assert.Equal((gold - 500, 1), (Global.me.Coin, Global.me.inventory.GetItemCount(1060001)));
            Assert.Equal(2, Weapon.randomOption.abilities.Single().RandOptionGroupId);

            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((Weapon0 + 1, Weapon.randomOption.GetOptionAsString()), (Kept(player).Id, Kept(player).Opt));
            Assert.Equal((gold - 500, 1), (player.Gold, player.Items.Single(i => i.Id == 1060001).Qty));
        }
    }

    [Fact]
    public void TheCashUpgradeReachesTheRankItsPopupPricesForTheCashOfEachRankLeft()
    {
        // Leaving rank 0 costs 50 cash, rank 1 60, rank 2 70: 120 cash reach rank 2, for 110.
        using (Game game = Game.ToLobby(p => p.Cash = 120))
        {
            SceneEquipUpgrade screen = Open(game);
            int gold = Global.me.Coin;

            screen.OnClickCashUpgrade();
            EquipCashUpgradeConfirmPopup popup = Global.GetPrefab<EquipCashUpgradeConfirmPopup>();
            Assert.Equal("110", popup.costLabel.text);
            popup.OnClickUpgrade();
            game.StepUntil(() => Weapon.ItemId == Weapon0 + 2);
            EquipUpgradeResult result = Global.GetPrefab<EquipUpgradeResult>();
            Assert.Equal((2, true), (result.ResultEquipData.equipRank, result.objButtonOK.activeSelf));
            Assert.Equal((10, gold), (Global.me.Cash, Global.me.Coin));

            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((Weapon0 + 2, 10, gold), (Kept(player).Id, player.Cash, player.Gold));
        }
    }

    [Fact]
    public void TheMaxUpgradeRaisesTheWeaponToItsTopForAllItsRanksCosts()
    {
        // Ranks 1 to 3: 500 + 800 + 1000 gold, two hero maps 1060001 and four exp potions 3020001 (five held); ranks 1 and 3
        // open the options of groups 2 and 3; rank 3 asks hero level 5.
        using (Game game = Game.ToLobby(p => p.Heroes[0].Lv = 5))
        {
            SceneEquipUpgrade screen = Open(game);
            int gold = Global.me.Coin;

            screen.OnClickMaxUpgrade();
            EquipMaxUpgradeConfirmPopup popup = Global.GetPrefab<EquipMaxUpgradeConfirmPopup>();
            Assert.Equal(CommonUtil.GetRequiredCoin(2300, false), popup.lbCost.text);
            popup.OnClickUpgrade();
            game.StepUntil(() => Weapon.ItemId == Weapon0 + 3);
            EquipUpgradeResult result = Global.GetPrefab<EquipUpgradeResult>();
            Assert.Equal((Weapon0, 3, true), (result.EquipInfo.ItemId, result.ResultEquipData.equipRank, result.objButtonOK.activeSelf));
            Assert.Equal((gold - 2300, 0, 1), (Global.me.Coin, Global.me.inventory.GetItemCount(1060001), Global.me.inventory.GetItemCount(3020001)));
            Assert.Equal(new[] { 2, 3 }, Weapon.randomOption.abilities.Select(a => a.RandOptionGroupId));

            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal((Weapon0 + 3, Weapon.randomOption.GetOptionAsString()), (Kept(player).Id, Kept(player).Opt));
            Assert.Equal((gold - 2300, 1), (player.Gold, player.Items.Single(i => i.Id == 3020001).Qty));
            Assert.DoesNotContain(player.Items, i => i.Id == 1060001);
        }
    }

    [Fact]
    public void AShortHeroLevelOrMaterialIsRefusedBeforeAsking()
    {
        // The weapon at rank 2, whose rank 3 asks hero level 5 (the leader is at 1); the head at rank 0, whose rank 1 asks a hero
        // map 1060001, none held.
        using (Game game = Game.ToLobby(p => { Kept(p).Id = Weapon0 + 2; p.Items.RemoveAll(i => i.Id == 1060001); }))
        {
            SceneHeroInfo_Intergration info = Info(game);
            int gold = Global.me.Coin;
            info.OnClickEquipTabButton(0);
            game.Shown<SceneEquipUpgrade>().OnClickUpgrade();
            Assert.Equal(string.Format(Localization.Get("HERO_INFO_EQUIPRANKUP_REQUIRE_LEVEL"), 1, 5), Global.popup.labelMsg.text);
            Global.popup.OnClickOk();

            Global.sceneMgr.SwitchToPrevScene();
            game.Shown<SceneHeroInfo_Intergration>();
            OpenAt(game, info, 1).OnClickUpgrade();
            Assert.Equal(Localization.Get("SYS_ITEM_LACK"), Global.popup.labelMsg.text);
            game.Step(30);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            EquipmentInfo head = Global.me.GetHeroByGroupId(1).GetEquipmentWithItemType(ITEM_TYPE.EquipHead);
            Assert.Equal((Weapon0 + 2, Weapon0 + 100, gold), (Weapon.ItemId, head.ItemId, Global.me.Coin));
            Assert.Equal((Weapon0 + 2, Weapon0 + 100, gold), (Kept(player).Id, player.HeroByGroup(1).Equipment.Single(e => e.Type == (int)ITEM_TYPE.EquipHead).Id, player.Gold));
        }
    }

    [Fact]
    public void TheOptionIsDrawnAgainFromItsGroupForThePriceOfTheRankThatOpensIt()
    {
        // A draw of group 2 (RANDOM_OPTION.csv: HP 10-50, attack or defence 5-20) costs rank 1's optionChangePrice, 100 gold.
        using (Game game = WithOption())
        {
            SceneEquipUpgrade screen = Open(game);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            int gold = Global.me.Coin;

            screen.OnClickChangeOption();
            Global.GetPrefab<EquipChangeRandomOption>().OnClickDoChangeOption();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.Coin == gold - 100);
            EquipUpgradeResult result = Global.GetPrefab<EquipUpgradeResult>();
            Assert.True(result.gameObject.activeSelf);
            Assert.Same(Weapon, result.EquipInfo);
            Ability option = Weapon.randomOption.abilities.Single();
            Assert.Equal(2, option.RandOptionGroupId);
            Assert.Contains(option.Id, new[] { ABILITY.HPUp, ABILITY.AttackPowerUp, ABILITY.DefensePowerUp });
            Assert.Equal((Weapon.randomOption.GetOptionAsString(), gold - 100), (Kept(player).Opt, player.Gold));

            // Once more from the result.
            result.OnClickDoChangeOptionAgain();
            game.StepUntil(() => Global.me.Coin == gold - 200);
            Assert.Equal((Weapon.randomOption.GetOptionAsString(), gold - 200), (Kept(player).Opt, player.Gold));
        }
    }

    [Fact]
    public void ConsecutiveDrawsStopAtTheChosenAbilityOrAfterTenEachPaid()
    {
        // Up to EQUIPMENT_OPTION_CHANGE_COUNT (10) draws of group 2 for 100 gold each, aiming at the list's first ability (HP).
        using (Game game = WithOption())
        {
            SceneEquipUpgrade screen = Open(game);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            int gold = Global.me.Coin;

            screen.OnClickChangeOption();
            Global.GetPrefab<EquipChangeRandomOption>().OnClickDoConsecutiveChangeOption();
            Global.GetPrefab<EquipmentOptionChangePopup>().OnClickChange();
            game.StepUntil(() => Global.me.Coin < gold);
            EquipUpgradeResult result = Global.GetPrefab<EquipUpgradeResult>();
            game.StepUntil(() => result.buttonGroupChangeOptionOk.activeSelf || result.buttonGroupChangeOptionRetry.activeSelf, 1200);

            // The result replays the draws and keeps the last: the chosen ability, or the tenth draw.
            int draws = (gold - Global.me.Coin) / 100;
            Ability option = Weapon.randomOption.abilities.Single();
            Assert.True(result.consecutiveResult.activeSelf);
            Assert.Equal(result.buttonGroupChangeOptionOk.activeSelf, option.Id == ABILITY.HPUp);
            Assert.True(option.Id == ABILITY.HPUp || draws == 10);
            Assert.InRange(draws, 1, 10);
            Assert.Equal((Weapon.randomOption.GetOptionAsString(), gold - 100 * draws), (Kept(player).Opt, player.Gold));
        }
    }

    [Fact]
    public void TooLittleGoldForTenDrawsIsRefusedBeforeAsking()
    {
        // Ten draws cost 1000 gold: 999 held.
        using (Game game = WithOption(p => p.Gold = 999))
        {
            SceneEquipUpgrade screen = Open(game);

            screen.OnClickChangeOption();
            Global.GetPrefab<EquipChangeRandomOption>().OnClickDoConsecutiveChangeOption();
            Assert.Equal(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.popup.labelMsg.text);
            Assert.False(Global.IsPrefabShow<EquipmentOptionChangePopup>());
            game.Step(30);
            GameServer.Player player = game.Server.PlayerOf(Global.me.userId);
            Assert.Equal(("2-1-10", 999, 999), (Kept(player).Opt, player.Gold, Global.me.Coin));
        }
    }
}
