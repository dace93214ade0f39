// Stand-in for the game's HTTP server: the equipment screens' requests — enhancing special equipment, changing its option,
// taking it off for cash, buying ISO-8 decks, the shield lab's converter and dimension shop (goods for in-game balances) —
// applied to the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        // Taking off special equipment costs the cash of SPECIAL_ITEM_REMOVE_1 (grades 0 and 1; the only grade held).
        const int SpecialClearCash = 100;
        // The second and third ISO-8 deck cost UNLOCK_ISO8_GROUP_2 / _3 in cash.
        static readonly int[] IsoDeckCash = { 100, 200 };
        // The dimension shop's goods (MACHINE_ITEMSTORE_LIST.csv): goods id -> item, its ITEM_TYPE, qty,
        // price (REWARD_TYPE: 2 cash, 3 gold, 4 friendship, 8 antimatter: balances the game keeps) and its amount.
        static readonly Dictionary<int, (int Item, int Type, int Qty, int PriceType, int Price)> ShopGoods =
            new Dictionary<int, (int, int, int, int, int)> { [1] = (3010001, 301, 1, 3, 100) };
        // A new list before its time costs the cash of MACHINE_ITEMSTORE.csv; the list lasts an hour.
        const int ShopRenewCash = 50, ShopSeconds = 3600;

        // A special equipment material of grade 1 brings the materialPoint and costs the enhancePrice of its row in
        // ITEM_MIX_SPECIAL.csv; the points stay below the next grade's maxPoint (grade 1 is the only one ITEM.csv holds).
        const int SpecialMaterialPoint = 30, SpecialEnhanceGold = 200;

        // A convert (MACHINE_BIOMETRICS.csv) takes two materials and its antimatter, five a day, and gives the reward of
        // the day's pick (RANDOM_PICK.csv 2002: a hero map of ITEM.csv).
        const int ConvertMaterials = 2, ConvertAntimatter = 10, ConvertsADay = 5;
        static readonly (int Item, int Type, int Qty) ConvertReward = (1060004, 106, 1);

        // A new option takes the optionChangeItemQty materials and the optionChangeCost gold of the top grade's row in ITEM_MIX_SPECIAL.csv.
        const int OptionMaterials = 1, OptionGold = 300;
        static readonly Random random = new Random();

        long shopEnd;   // when the dimension shop's list ends

        void AddShop(JsonNode answer, Player p)
        {
            if (answer is JsonObject o && o["shieldLab"] is JsonObject lab)
            {
                if (shopEnd <= Now) shopEnd = Now + ShopSeconds;
                lab["storeVersion"] = shopEnd.ToString();
                lab["storeItemList"] = Array(p.ShopGoods.Select(g => (JsonNode)g));
                lab["purchaseList"] = Array(p.ShopBought.Select(g => (JsonNode)g));
            }
        }

        /// <summary>The special equipment worked on: the one worn (equipYN 1, the hero's group) or held (sourceISN), and its materials.</summary>
        static (Player, Hero, Item, List<long>) SpecialWork(Request q)
        {
            Player p = q.Player;
            Hero hero = q.Flag("equipYN") ? p.HeroByGroup(q.Int("heroGroupID")) : null;
            Item target = hero != null ? hero.Special : p.ItemByIsn(q.Long("sourceISN") ?? 0);
            return (p, hero, target, q.Longs("materialISN").Where(isn => isn != target?.Isn && p.ItemByIsn(isn) != null).ToList());
        }

        /// <summary>The materials used and the equipment as it is now: "equip" when worn, "item" when held.</summary>
        static JsonObject SpecialAnswer(Player p, Hero hero, Item target, List<long> materials) => new JsonObject
        {
            ["mISN"] = Array(materials.Select(m => (JsonNode)m)), ["rt"] = 1, ["ugi"] = p.Ugi(),
            [hero != null ? "equip" : "item"] = hero != null ? hero.Json()["equipments"][0].DeepClone() : target.Json(),
        };

        void AddEquipmentRoutes()
        {
            Route("ClearSpecialEquipment", q =>
            {
                // The worn special equipment comes back to the inventory for its cash.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                if (hero?.Special == null) return Err(GoodsNotFound);
                if (p.Cash < SpecialClearCash) return Err(NotEnoughCash);
                p.Cash -= SpecialClearCash;
                Item item = hero.Special;
                hero.Special = null;
                p.Items.Add(item);
                return new JsonObject { ["updateItemList"] = Player.ItemList(new[] { item }), ["ugi"] = p.Ugi() };
            });
            Route("EquipSpecialEnhance", q =>
            {
                // The materials go into the equipment as points.
                var (p, hero, target, materials) = SpecialWork(q);
                if (target == null || materials.Count == 0) return Err(GoodsNotFound);
                if (p.Gold < SpecialEnhanceGold * materials.Count) return Err(NotEnoughGold);
                p.Gold -= SpecialEnhanceGold * materials.Count;
                materials.ForEach(isn => p.UseItem(isn, 1));
                target.EnPt += SpecialMaterialPoint * materials.Count;
                return SpecialAnswer(p, hero, target, materials);
            });
            Route("ChangeSpecialEquipmentOption", q =>
            {
                // Equipment at the top grade draws a new random option (ability 183 of ABILITY_LIST.csv, option group 1).
                var (p, hero, target, materials) = SpecialWork(q);
                if (target == null || materials.Count < OptionMaterials) return Err(GoodsNotFound);
                if (p.Gold < OptionGold) return Err(NotEnoughGold);
                p.Gold -= OptionGold;
                materials.ForEach(isn => p.UseItem(isn, 1));
                target.Opt = "1-183-" + random.Next(1, 11) * 10;
                return SpecialAnswer(p, hero, target, materials);
            });
            Route("UnlockIsoDeck", q =>
            {
                // The hero's next ISO-8 deck opens for its cash.
                Player p = q.Player;
                Hero hero = p.HeroById(q.Int("heroID"));
                if (hero == null || hero.IsoDeckAdded >= IsoDeckCash.Length) return Err(GoodsNotFound);
                int cash = IsoDeckCash[hero.IsoDeckAdded];
                if (p.Cash < cash) return Err(NotEnoughCash);
                p.Cash -= cash;
                int deck = ++hero.IsoDeckAdded;
                return new JsonObject
                {
                    ["heroID"] = hero.Id, ["heroGroupID"] = hero.Gid, ["addIsoDeckCount"] = deck,
                    ["newDeck"] = new JsonObject { ["no"] = deck + 1, ["setID"] = hero.IsoSet[deck], ["slots"] = string.Join(",", hero.Iso[deck]) },
                    ["ugi"] = p.Ugi(),
                };
            });

            Route("ConvertMachine", q =>
            {
                // "items": "isn-count" of the materials; each two of them make one convert.
                Player p = q.Player;
                var used = q.Base64("items").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('-'))
                    .Select(a => (Item: p.ItemByIsn(long.TryParse(a[0], out long isn) ? isn : 0), Qty: a.Length > 1 && int.TryParse(a[1], out int n) ? n : 0)).ToList();
                int count = used.Sum(u => u.Qty) / ConvertMaterials;
                if (count == 0 || used.Any(u => u.Item == null || u.Item.Qty < u.Qty)) return Err(GoodsNotFound);
                if (p.Converts + count > ConvertsADay || p.Antimatter < ConvertAntimatter * count) return Err(NotEnoughEnergy);
                p.Antimatter -= ConvertAntimatter * count;
                p.Converts += count;
                List<Item> changed = used.Select(u => p.UseItem(u.Item.Isn, u.Qty)).ToList();
                changed.Add(p.AddItem(ConvertReward.Item, ConvertReward.Qty * count, ConvertReward.Type));
                return new JsonObject { ["updateItemList"] = Player.ItemList(changed), ["cc"] = p.Converts, ["antimatter"] = p.Antimatter };
            });

            // ---- the shield lab's dimension shop
            Func<Request, JsonNode> enter = routes["EnterShieldLab"];
            Route("EnterShieldLab", q => { JsonNode a = enter(q); AddShop(a, q.Player); return a; });
            Route("ChangeShieldGoodsList", q =>
            {
                // A new list now, for cash: its goods can be bought again.
                Player p = q.Player;
                if (p.Cash < ShopRenewCash) return Err(NotEnoughCash);
                p.Cash -= ShopRenewCash;
                p.ShopBought.Clear();
                shopEnd = Now + ShopSeconds;
                JsonNode a = enter(q);
                AddShop(a, p);
                a["ugi"] = p.Ugi();
                return a;
            });
            Route("BuyShieldGoods", q =>
            {
                // Goods of the list, once each, for the in-game balance their row names.
                Player p = q.Player;
                int id = q.Int("goodsID");
                if (!p.ShopGoods.Contains(id) || !ShopGoods.TryGetValue(id, out var g)) return Err(GoodsNotFound);
                int have = g.PriceType switch { 2 => p.Cash, 3 => p.Gold, 4 => p.FriendshipPoint, 8 => p.Antimatter, _ => -1 };
                if (have < 0 || p.ShopBought.Contains(id)) return Err(GoodsNotFound);
                if (have < g.Price) return Err(g.PriceType == 2 ? NotEnoughCash : NotEnoughGold);
                Grant(p, g.PriceType, 0, -g.Price);
                p.ShopBought.Add(id);
                Item item = p.AddItem(g.Item, g.Qty, g.Type);
                return new JsonObject
                {
                    ["attachList"] = new JsonArray(Reward(100, g.Item, g.Qty)), ["updateItemList"] = Player.ItemList(new[] { item }),
                    ["antimatter"] = p.Antimatter, ["friendshipPoint"] = p.FriendshipPoint, ["ugi"] = p.Ugi(),
                };
            });
        }
    }
}
