// Stand-in for the game's HTTP server: the item screens' requests — inventory size, the shop's goods
// bought with gold or cash (real-money goods go to the store, which refuses them: nothing is granted here).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>A goods row of the shop: what it costs (PRICE_TYPE 1 gold, 2 cash, 3 real money) and what it gives (REWARD_TYPE).</summary>
        sealed record Goods(int Id, int Category, int PriceType, int Price, int Type, int Value, int Qty, string ItemCode = "");

        // SHOP_CATEGORY 5 cash, 6 gold, 7 energy.
        static readonly Goods[] Shop =
        {
            new Goods(501, 5, 3, 0, 2, 0, 100, "cash_100"),
            new Goods(601, 6, 2, 10, 1, 0, 1000),
            new Goods(701, 7, 1, 500, 3, 0, 10),
        };

        static JsonObject GoodsJson(Goods g) => new JsonObject
        {
            ["goodsID"] = g.Id, ["category"] = g.Category, ["showCategory"] = g.Category, ["priceType"] = g.PriceType,
            ["price"] = g.Price, ["goodsType"] = g.Type, ["goodsValue"] = g.Value, ["goodsQty"] = g.Qty, ["itemCode"] = g.ItemCode,
            ["iapPrice"] = g.PriceType == 3 ? "$0.99" : "", ["startTime"] = 0, ["endTime"] = 4100000000L,   // always on sale
        };

        const int InventoryAddPrice = 100, InventoryAdd = 10, NotEnoughGold = 40023, GoodsNotFound = 40001;

        void AddItemsRoutes()
        {
            Route("ExpandInventory", q =>
            {
                Player p = q.Player;
                if (p.Cash < InventoryAddPrice) return Err(NotEnoughCash);
                p.Cash -= InventoryAddPrice;
                p.MaxItems += InventoryAdd;
                return new JsonObject { ["maxis"] = p.MaxItems, ["ugi"] = p.Ugi() };
            });

            Route("GetGoodsList", q => new JsonObject { ["goodsVersion"] = "1", ["goodsList"] = Array(Shop.Select(g => (JsonNode)GoodsJson(g))) });
            Route("BuyGoods", q =>
            {
                Player p = q.Player;
                Goods g = Shop.FirstOrDefault(x => x.Id == q.Int("goodsID"));
                // Real-money goods are bought only through the store, never here.
                if (g == null || g.PriceType == 3) return Err(GoodsNotFound);
                if (g.PriceType == 1 && p.Gold < g.Price) return Err(NotEnoughGold);
                if (g.PriceType == 2 && p.Cash < g.Price) return Err(NotEnoughCash);
                if (g.PriceType == 1) p.Gold -= g.Price; else p.Cash -= g.Price;
                Item item = Grant(p, g.Type, g.Value, g.Qty);
                return new JsonObject
                {
                    ["attachList"] = new JsonArray(Reward(g.Type, g.Value, g.Qty)), ["updateItemList"] = Player.ItemList(new[] { item }),
                    ["boughtGoodsID"] = g.Id, ["maxis"] = p.MaxItems, ["unreadMailCount"] = p.Mails.Count, ["ugi"] = p.Ugi(),
                };
            });
            // The purchase payload the store gets; the store stand-in refuses every purchase.
            Route("StartBilling", q => new JsonObject { ["itemID"] = q.Text("itemID"), ["targetUID"] = q.Text("targetUID") });
        }
    }
}
