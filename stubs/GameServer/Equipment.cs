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
        // Taking off special equipment costs the cash of GAME_CONFIG.csv's SPECIAL_ITEM_REMOVE_ of its ITEM.csv grade (grades 0
        // and 1 the first).
        static int ClearCash(int item) => Tables.Config("SPECIAL_ITEM_REMOVE_" + Math.Max(1, Tables.Row("ITEM", 0, item).Int(3)));

        /// <summary>A row of ITEM_MIX_SPECIAL.csv by the ITEM.csv type and grade of an item, columns as EquipSpecialEnhanceData.LoadCSV
        /// reads them: 1 type, 2 grade, 3 maxPoint, 4 materialPoint, 5 enhancePrice (what a material of it brings and costs),
        /// 9 optionChangeItemQty, 10 optionChangeCost (the materials and gold a new option of it takes).</summary>
        static string[] MixRow(int item)
        {
            string[] it = Tables.Row("ITEM", 0, item);
            return Tables.Rows("ITEM_MIX_SPECIAL").FirstOrDefault(r => r.Int(1) == it.Int(2) && r.Int(2) == it.Int(3));
        }

        /// <summary>The row of a shield lab machine table (MACHINE_ITEMSTORE.csv, MACHINE_BIOMETRICS.csv) at the player's level of
        /// the machine (SHIELD_LAB: 3 converter, 4 dimension shop), of the converter type (column 20) where one is given.</summary>
        static string[] MachineRow(string table, Player p, int machine, int type = 0) => Tables.Where(table, 0, p.Machines.GetValueOrDefault(machine))
            .FirstOrDefault(r => type == 0 || r.Int(20) == type);

        // A convert takes two materials (the game's MyShieldLabInfo.MATERIAL_COUNT_FOR_CONVERT; no table holds it).
        const int ConvertMaterials = 2;
        static readonly Random random = new Random();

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
        static string DrawOption(int group)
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
                if (next.Int(7) > 0) worn.Opt += (worn.Opt.Length > 0 ? "," : "") + DrawOption(next.Int(7));
                ranks++;
            }
            if (ranks == 0) return Err(GoodsNotFound);
            return new JsonObject { ["equip"] = hero.EquipJson(worn), ["updateItemList"] = Player.ItemList(used.Distinct()), ["ugi"] = p.Ugi() };
        }

        /// <summary>
        /// Draws the worn equipment's option of the request's group again, for the optionChangePrice of the row that opens it;
        /// auto: up to EQUIPMENT_OPTION_CHANGE_COUNT (GAME_CONFIG.csv) draws until one of the target ability comes, each paid
        /// (refused unless all can be). "opt" is the option now, "col" (auto) the draws in turn, the last of them the one kept.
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
            int price = opens.Int(18), most = Tables.Config("EQUIPMENT_OPTION_CHANGE_COUNT");
            if (p.Gold < price * (auto ? most : 1)) return Err(NotEnoughGold);
            var draws = new List<string>();
            do draws.Add(DrawOption(group));
            while (auto && draws.Count < most && !draws.Last().StartsWith(group + "-" + q.Int("targetOptionType") + "-"));
            p.Gold -= price * draws.Count;
            options[slot] = draws.Last();
            worn.Opt = string.Join(",", options);
            return new JsonObject { ["opt"] = worn.Opt, ["tryCnt"] = draws.Count, ["col"] = auto ? string.Join(",", draws) : "", ["ugi"] = p.Ugi() };
        }

        /// <summary>The dimension shop's list, which lasts the time (column 11, seconds) of the shop's MACHINE_ITEMSTORE.csv row.</summary>
        void AddShop(JsonNode answer, Player p)
        {
            if (answer is JsonObject o && o["shieldLab"] is JsonObject lab)
            {
                if (p.ShopEnd <= Now) p.ShopEnd = Now + MachineRow("MACHINE_ITEMSTORE", p, 4).Int(11);
                lab["storeVersion"] = p.ShopEnd.ToString();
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
                int cash = ClearCash(hero.Special.Id);
                if (p.Cash < cash) return Err(NotEnoughCash);
                p.Cash -= cash;
                Item item = hero.Special;
                hero.Special = null;
                p.Items.Add(item);
                return new JsonObject { ["updateItemList"] = Player.ItemList(new[] { item }), ["ugi"] = p.Ugi() };
            });
            Route("EquipSpecialEnhance", q =>
            {
                // The materials go into the equipment as the materialPoint of their rows in ITEM_MIX_SPECIAL.csv, for the
                // enhancePrice of those rows; the equipment keeps its grade (a rule of the stand-in).
                var (p, hero, target, materials) = SpecialWork(q);
                if (target == null || materials.Count == 0) return Err(GoodsNotFound);
                List<string[]> rows = materials.Select(isn => MixRow(p.ItemByIsn(isn).Id)).ToList();
                if (p.Gold < rows.Sum(r => r.Int(5))) return Err(NotEnoughGold);
                p.Gold -= rows.Sum(r => r.Int(5));
                materials.ForEach(isn => p.UseItem(isn, 1));
                target.EnPt += rows.Sum(r => r.Int(4));
                return SpecialAnswer(p, hero, target, materials);
            });
            Route("ChangeSpecialEquipmentOption", q =>
            {
                // Equipment draws a new random option for the optionChangeItemQty materials and the optionChangeCost gold of its
                // row in ITEM_MIX_SPECIAL.csv (the game offers it at the top grade, whose row asks for one). The option, ability 183
                // of ABILITY_LIST.csv in option group 1 at 10..100, is a rule of the stand-in: RANDOM_OPTION.csv holds no group 1.
                var (p, hero, target, materials) = SpecialWork(q);
                string[] row = target == null ? null : MixRow(target.Id);
                if (row == null || materials.Count < row.Int(9)) return Err(GoodsNotFound);
                if (p.Gold < row.Int(10)) return Err(NotEnoughGold);
                p.Gold -= row.Int(10);
                materials.ForEach(isn => p.UseItem(isn, 1));
                target.Opt = "1-183-" + random.Next(1, 11) * 10;
                return SpecialAnswer(p, hero, target, materials);
            });
            Route("UnlockIsoDeck", q =>
            {
                // The hero's next ISO-8 deck opens for its cash: the second and third cost GAME_CONFIG.csv's UNLOCK_ISO8_GROUP_2 / _3.
                Player p = q.Player;
                Hero hero = p.HeroById(q.Int("heroID"));
                if (hero == null || hero.IsoDeckAdded + 1 >= hero.Iso.Length) return Err(GoodsNotFound);
                int cash = Tables.Config("UNLOCK_ISO8_GROUP_" + (hero.IsoDeckAdded + 2));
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
                // "items": "isn-count" of the materials; each two of them make one convert. The converter's MACHINE_BIOMETRICS.csv
                // row (columns as ShieldLabConvertData.LoadCSV reads them: 10 antimatter a convert, 11 converts a day, 12..18 the
                // picks of the days of the week) sets the cost and the limit; each convert gives an item of the day's pick,
                // a reward of RANDOM_PICK.csv (2 REWARD_TYPE, 3 its item, 4 qty) drawn among the pick's rows.
                Player p = q.Player;
                var used = q.Base64("items").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('-'))
                    .Select(a => (Item: p.ItemByIsn(long.TryParse(a[0], out long isn) ? isn : 0), Qty: a.Length > 1 && int.TryParse(a[1], out int n) ? n : 0)).ToList();
                int count = used.Sum(u => u.Qty) / ConvertMaterials;
                string[] row = MachineRow("MACHINE_BIOMETRICS", p, 3, q.Int("convertType"));
                string[][] picks = Tables.Where("RANDOM_PICK", 0, row.Int(11 + p.DayOfWeek)).Where(r => r.Int(2) == 100).ToArray();
                if (count == 0 || picks.Length == 0 || used.Any(u => u.Item == null || u.Item.Qty < u.Qty)) return Err(GoodsNotFound);
                if (p.Converts + count > row.Int(11) || p.Antimatter < row.Int(10) * count) return Err(NotEnoughEnergy);
                p.Antimatter -= row.Int(10) * count;
                p.Converts += count;
                List<Item> changed = used.Select(u => p.UseItem(u.Item.Isn, u.Qty)).ToList();
                for (int i = 0; i < count; i++)
                {
                    string[] pick = picks[random.Next(picks.Length)];
                    changed.Add(p.AddItem(pick.Int(3), pick.Int(4), Tables.Row("ITEM", 0, pick.Int(3)).Int(2)));
                }
                return new JsonObject { ["updateItemList"] = Player.ItemList(changed.Distinct()), ["cc"] = p.Converts, ["antimatter"] = p.Antimatter };
            });

            // ---- the shield lab's dimension shop
            Func<Request, JsonNode> enter = routes["EnterShieldLab"];
            Route("EnterShieldLab", q => { JsonNode a = enter(q); AddShop(a, q.Player); return a; });
            Route("ChangeShieldGoodsList", q =>
            {
                // A new list now, for the cash of the shop's MACHINE_ITEMSTORE.csv row (column 13): its goods can be bought again.
                Player p = q.Player;
                string[] shop = MachineRow("MACHINE_ITEMSTORE", p, 4);
                if (shop == null) return Err(GoodsNotFound);
                if (p.Cash < shop.Int(13)) return Err(NotEnoughCash);
                p.Cash -= shop.Int(13);
                p.ShopBought.Clear();
                p.ShopEnd = Now + shop.Int(11);
                JsonNode a = enter(q);
                AddShop(a, p);
                a["ugi"] = p.Ugi();
                return a;
            });
            Route("BuyShieldGoods", q =>
            {
                // Goods of the list, once each: their MACHINE_ITEMSTORE_LIST.csv row (columns as DimensionShopItemData.LoadCSV reads
                // them: 1 goodsId, 2 item of ITEM.csv, 3 qty, 4 price's REWARD_TYPE, 5 price), paid from the in-game balance it names
                // (2 cash, 3 gold, 4 friendship, 8 antimatter: balances the game keeps).
                Player p = q.Player;
                int id = q.Int("goodsID");
                string[] g = Tables.Row("MACHINE_ITEMSTORE_LIST", 1, id);
                if (!p.ShopGoods.Contains(id) || g == null) return Err(GoodsNotFound);
                int have = g.Int(4) switch { 2 => p.Cash, 3 => p.Gold, 4 => p.FriendshipPoint, 8 => p.Antimatter, _ => -1 };
                if (have < 0 || p.ShopBought.Contains(id)) return Err(GoodsNotFound);
                if (have < g.Int(5)) return Err(g.Int(4) == 2 ? NotEnoughCash : NotEnoughGold);
                Grant(p, g.Int(4), 0, -g.Int(5));
                p.ShopBought.Add(id);
                Item item = p.AddItem(g.Int(2), g.Int(3), Tables.Row("ITEM", 0, g.Int(2)).Int(2));
                return new JsonObject
                {
                    ["attachList"] = new JsonArray(Reward(100, g.Int(2), g.Int(3))), ["updateItemList"] = Player.ItemList(new[] { item }),
                    ["antimatter"] = p.Antimatter, ["friendshipPoint"] = p.FriendshipPoint, ["ugi"] = p.Ugi(),
                };
            });
        }
    }
}
