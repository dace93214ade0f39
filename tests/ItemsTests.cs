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
        }
    }

    [Fact]
    public void TheInventoryGrowsForCash()
    {
        using (Game game = Game.ToLobby())
        {
            SceneInventory inventory = game.Open<SceneInventory>(SCENE.Inventory);
            int max = Global.me.MaxItemCount, cash = Global.me.Cash;
            inventory.OnClickInventoryAdd();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.MaxItemCount == max + Global.constant.InventoryAdd);
            Assert.Equal(cash - Global.constant.InventoryAddPrice, Global.me.Cash);
        }
    }

    static ShopScrollItem Goods(int id) =>
        Global.sceneMgr.GetCurrentScene().GetComponentsInChildren<ShopScrollItem>(true).FirstOrDefault(i => i.Data.id == id);

    [Fact]
    public void TheShopSellsForGoldAndCashButNotForMoney()
    {
        using (Game game = Game.ToLobby())
        {
            // The gold shop (SHOP_WITH_CATEGORY): 1000 gold for 10 cash, bought after the confirm popup.
            int coin = Global.me.Coin, cash = Global.me.Cash;
            Global.sceneMgr.SwitchSceneWithCondition(SCENE.SHOP_WITH_CATEGORY, (int)SHOP_CATEGORY.GOLD);
            game.StepUntil(() => Goods(601) != null);
            Goods(601).OnClickBuy();
            Global.popup.OnClickOk();
            game.StepUntil(() => Global.me.Coin == coin + 1000);
            Assert.Equal(cash - 10, Global.me.Cash);

            // Cash for real money goes to the store, which refuses: nothing is granted.
            Global.sceneMgr.MoveShop(SHOP_CATEGORY.CASH, REWARD_TYPE.NONE);
            game.StepUntil(() => Goods(501) != null);
            Goods(501).OnClickBuy();
            game.Step(100);
            Assert.Equal(cash - 10, Global.me.Cash);
        }
    }

    [Fact]
    public void TheScreensThatShowItemsOpenFromTheLobby()
    {
        using (Game game = Game.ToLobby())
        {
            Assert.NotNull(game.Open<SceneLibrary>(SCENE.Library));
            Assert.NotNull(game.Open<SceneComicsCard>(SCENE.ComicsCard));
            Assert.NotNull(game.Open<SceneIso8>(SCENE.ISO8));
            Assert.NotNull(game.Open<SceneMissionList>(SCENE.MissionList));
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

            // The two stacks of grade 2 (clear tickets, siege resets) picked, sold after the confirm popup at their price (5 x 50 + 2 x 100).
            inventory.OnClickMultipleChoice();
            Assert.True(consumables.OnGradeSelected(new System.Collections.Generic.List<int> { 2 }));
            inventory.OnClickSell();
            Global.GetPrefab<CashPopup>().OnClickUse();
            game.StepUntil(() => Global.me.Coin == coin + 450);
            Assert.DoesNotContain(Global.me.inventory.myItems, i => i.itemType == ITEM_TYPE.ConsumableClearTicket);
            Assert.Equal(shown - 2, consumables.scrollView.ItemCount);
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
        using (Game game = Game.ToLobby())
        {
            // A new day: Login says so, but before the tutorial's story stage is cleared the lobby doesn't ask.
            Assert.True(Global.me.attendance.isNew);
            Assert.Equal(0, Global.me.attendance.monthAttendCount);

            // The stage cleared (as its won result records it, see StageTests), back in the lobby: the day is attended.
            int coin = Global.me.Coin;
            Global.me.stagePlayInfo.ClearStage(Global.constant.TutorialStoryStage, 3);
            Global.sceneMgr.SwitchScene(SCENE.Lobby);
            game.StepUntil(() => Global.me.attendance.monthAttendCount == 1);
            Assert.Equal(coin + 1000, Global.me.Coin);
            Assert.True(Global.me.attendance.enableAttendMonth);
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
}
