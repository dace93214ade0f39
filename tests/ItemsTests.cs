using System.Linq;
using UnityEngine;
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
}
