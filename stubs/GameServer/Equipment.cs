// Stand-in for the game's HTTP server: the equipment screens' requests — raising a hero's equipment a rank (or to the top)
// and drawing its random option again, enhancing special equipment, changing its option,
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

        // Consecutive draws of an equipment's option: EQUIPMENT_OPTION_CHANGE_COUNT (the game's default; GAME_CONFIG.csv doesn't set it).
        const int OptionDraws = 10;

        long shopEnd;   // when the dimension shop's list ends

        /// <summary>A row of HERO_EQUIPMENT.csv by its equipItemId, columns as EquipmentData.LoadCSV reads them: 1 heroGroupId,
        /// 2 equipType, 3 equipRank (also the item's last two digits), 4 equipLevel, 5 rankUpPrice (the gold to reach the row's
        /// rank), 6 equipItemId, 7 optionGroup (the random option the rank opens), 8..17 five material id/quantity pairs (to reach
        /// the rank), 18 optionChangePrice (a new draw of the option the row opens), 19 rankUpCashPrice (the cash to leave the rank).</summary>
        static string[] EquipRow(int item) => Tables.Row("HERO_EQUIPMENT", 6, item);

        /// <summary>The hero of the request and its worn equipment of the request's type.</summary>
        static (Hero, Item) Worn(Request q)
        {
            Hero hero = q.Player.HeroByGroup(q.Int("heroGroupID"));
            return (hero, hero?.Equipment.FirstOrDefault(e => e.Type == q.Int("equipType")));
        }

        /// <summary>A draw of RANDOM_OPTION.csv's option group (columns 1 group, 3 ability, 4 min, 5 max): "group-ability-value".</summary>
        static string Draw(int group)
        {
            string[][] rows = Tables.Where("RANDOM_OPTION", 1, group).ToArray();
            string[] row = rows[random.Next(rows.Length)];
            return group + "-" + row.Int(3) + "-" + random.Next(row.Int(4), row.Int(5) + 1);
        }

        /// <summary>
        /// Raises the worn equipment a rank (auto: rank after rank, while the hero's level and the player's means allow): for the
        /// next row's gold and materials (from the stacks the request names, any when it names none) or for the current row's
        /// cash; a rank that opens an option draws it. The first rank that can't be paid is refused.
        /// </summary>
        JsonObject Enchant(Request q, bool cash, bool auto)
        {
            Player p = q.Player;
            var (hero, worn) = Worn(q);
            List<long> named = q.Longs("isn").Where(isn => isn != 0).ToList();
            var used = new List<Item>();
            int ranks = 0;
            while (worn != null && (auto || ranks == 0))
            {
                string[] row = EquipRow(worn.Id), next = EquipRow(worn.Id + 1);
                if (row == null || next == null || next.Int(4) > hero.Lv) break;
                var materials = Enumerable.Range(0, 5).Select(i => (Id: next.Int(8 + 2 * i), Qty: next.Int(9 + 2 * i))).Where(m => m.Id != 0)
                    .Select(m => (Stack: p.Items.FirstOrDefault(i => i.Id == m.Id && (named.Count == 0 || named.Contains(i.Isn))), m.Qty)).ToList();
                int error = cash ? (row.Int(19) <= 0 ? GoodsNotFound : p.Cash < row.Int(19) ? NotEnoughCash : 0)
                    : p.Gold < next.Int(5) ? NotEnoughGold : materials.Any(m => m.Stack == null || m.Stack.Qty < m.Qty) ? GoodsNotFound : 0;
                if (error != 0 && ranks == 0) return Err(error);
                if (error != 0) break;
                if (cash) p.Cash -= row.Int(19);
                else
                {
                    p.Gold -= next.Int(5);
                    used.AddRange(materials.Select(m => p.UseItem(m.Stack.Isn, m.Qty)));
                }
                worn.Id = next.Int(6);
                if (next.Int(7) > 0) worn.Opt += (worn.Opt.Length > 0 ? "," : "") + Draw(next.Int(7));
                ranks++;
            }
            if (ranks == 0) return Err(GoodsNotFound);
            return new JsonObject { ["equip"] = hero.EquipJson(worn), ["updateItemList"] = Player.ItemList(used.Distinct()), ["ugi"] = p.Ugi() };
        }

        /// <summary>
        /// Draws the worn equipment's option of the request's group again, for the optionChangePrice of the row that opens it;
        /// auto: up to OptionDraws draws until one of the target ability comes, each paid (refused unless all can be). "opt" is
        /// the option now, "col" (auto) the draws in turn, the last of them the one kept.
        /// </summary>
        JsonObject ChangeOption(Request q)
        {
            Player p = q.Player;
            var (hero, worn) = Worn(q);
            int group = q.Int("optionGroupID");
            bool auto = q.Flag("auto");
            List<string> options = worn?.Opt.Split(',', StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();
            int slot = options.FindIndex(o => o.StartsWith(group + "-"));
            string[] opens = worn == null ? null : Tables.Where("HERO_EQUIPMENT", 1, hero.Gid).FirstOrDefault(r => r.Int(2) == worn.Type && r.Int(7) == group);
            if (slot < 0 || opens == null) return Err(GoodsNotFound);
            int price = opens.Int(18);
            if (p.Gold < price * (auto ? OptionDraws : 1)) return Err(NotEnoughGold);
            var draws = new List<string>();
            do draws.Add(Draw(group));
            while (auto && draws.Count < OptionDraws && !draws.Last().StartsWith(group + "-" + q.Int("targetOptionType") + "-"));
            p.Gold -= price * draws.Count;
            options[slot] = draws.Last();
            worn.Opt = string.Join(",", options);
            return new JsonObject { ["opt"] = worn.Opt, ["tryCnt"] = draws.Count, ["col"] = auto ? string.Join(",", draws) : "", ["ugi"] = p.Ugi() };
        }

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
            [hero != null ? "equip" : "item"] = hero != null ? hero.EquipJson(target) : target.Json(),
        };

        void AddEquipmentRoutes()
        {
            Route("EnchantEquipment", q => Enchant(q, q.Flag("useCash"), false));
            Route("AutoEnchantEquipment", q => Enchant(q, q.Flag("useCash"), true));
            Route("ChangeEquipmentOption", ChangeOption);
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
