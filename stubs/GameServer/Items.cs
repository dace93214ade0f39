// Stand-in for the game's HTTP server: the item screens' requests — inventory size and sales, cards, clear tickets, missions, the shop's goods
// (hero draws and costumes among them) bought with gold or cash (real-money goods go to the store, which refuses them: nothing is granted here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>A goods row of the shop: what it costs (PRICE_TYPE 1 gold, 2 cash, 3 real money) and what it gives (REWARD_TYPE).</summary>
        sealed record Goods(int Id, int Category, int PriceType, int Price, int Type, int Value, int Qty, string ItemCode = "", int Bundle = 0);

        // The stand-in's own catalogue (no shipped table holds the goods). SHOP_CATEGORY 5 cash, 6 gold, 7 energy.
        static readonly Goods[] Shop =
        {
            new Goods(501, 5, 3, 0, 2, 0, 100, "cash_100"),
            new Goods(601, 6, 2, 10, 3, 0, 1000),
            new Goods(701, 7, 1, 500, 1, 0, 10),
            // SHOP_CATEGORY 2 package: bundle 1, one goods for gold and one for real money.
            new Goods(211, 2, 1, 300, 1, 0, 10, "", 1),
            new Goods(212, 2, 3, 0, 2, 0, 500, "package_1", 1),
            // A package for cash: ITEM.csv's package item 5000001 (REWARD_TYPE 100), its rows in ITEM_PACKAGE.csv.
            new Goods(213, 2, 2, 200, 100, 5000001, 1),
            // SHOP_CATEGORY 3 gacha: a hero draw (REWARD_TYPE 103) for cash, and a card draw: a draw of its value's RANDOM_PICK.csv group.
            new Goods(301, 3, 2, 100, 103, 0, 1),
            new Goods(302, 3, 2, 100, 103, 4001, 1),
        };
        // The costumes' goods ids and price, and the catalogue's version, are the stand-in's own too.
        const int CostumeGoodsBase = 800000, CostumePrice = 100;
        const string GoodsVersion = "1";

        /// <summary>The shop's goods: those above and, in SHOP_CATEGORY 8, one goods for cash per costume that the shipped
        /// HERO_LIST.csv rows name (column costumeId; REWARD_TYPE 105, its value the costume).</summary>
        static IEnumerable<Goods> ShopList() => Shop.Concat(Tables.Rows("HERO_LIST").Select(r => r.Int(32)).Where(c => c > 0).Distinct()
            .Select(c => new Goods(CostumeGoodsBase + c, 8, 2, CostumePrice, 105, c, 1)));

        /// <summary>A draw's hero: one of the shipped HERO_LIST.csv rows on show (visible) of the first grade and tier, without
        /// costume and with its hero map (heroMapId, what a duplicate gives), of a group the player doesn't own yet while one is
        /// left; null when the table has none.</summary>
        static string[] DrawHero(Player p)
        {
            string[][] rows = Tables.Rows("HERO_LIST").Where(r => r.Int(2) == 1 && r.Int(3) == 1 && r.Int(32) == 0 && r.Int(43) <= 1 && r.Int(12) != 0).ToArray();
            string[][] unowned = rows.Where(r => p.HeroByGroup(r.Int(1)) == null).ToArray();
            rows = unowned.Length > 0 ? unowned : rows;
            return rows.Length == 0 ? null : rows[random.Next(rows.Length)];
        }

        /// <summary>A card draw: a draw whose RANDOM_PICK.csv group gives only cards (ITEM.csv items of ITEM_TYPE 400).</summary>
        static bool CardDraw(Goods g) => g.Type == 103 && Tables.Where("RANDOM_PICK", 0, g.Value).ToArray() is { Length: > 0 } picks &&
            picks.All(r => r.Int(2) == 100 && Tables.Row("ITEM", 0, r.Int(3)).Int(2) == 400);

        static JsonObject GoodsJson(Goods g) => new JsonObject
        {
            ["goodsID"] = g.Id, ["category"] = g.Category, ["showCategory"] = g.Category, ["priceType"] = g.PriceType,
            ["price"] = g.Price, ["goodsType"] = g.Type, ["goodsValue"] = g.Value, ["goodsQty"] = g.Qty, ["itemCode"] = g.ItemCode,
            ["iapPrice"] = g.PriceType == 3 ? "$0.99" : "", ["startTime"] = 0, ["endTime"] = 4100000000L,   // always on sale
            ["bundleID"] = g.Bundle,
            // the shops of other screens it shows in: the ISO-8 auto change's short-of-gold shop the goods that buy gold (REWARD_TYPE 3),
            // the comics cards' card shop the card draws
            ["exposeIso8AutoChange"] = g.Type == 3, ["exposeComicsCard"] = CardDraw(g),
            // its icon: a bundle of BUNDLE_EACH.csv, the texture in it
            ["icon"] = "goods_" + g.Id, ["texPath"] = "ui/shopItem/goods_" + g.Id + ".png", ["alphaTexPath"] = "ui/shopItem/goods_" + g.Id + "_alpha.png",
        };

        const int NotEnoughGold = 40023, GoodsNotFound = 40001;

        /// <summary>A card's row of CARD_PRICE.csv (grade, upgradeGoldPrice, convertGoldPrice, unequipCashPrice, upgradeMaterialCount):
        /// the one of its grade (ITEM.csv column 3).</summary>
        static string[] CardPrice(Item card) => Tables.Row("CARD_PRICE", 0, Tables.Row("ITEM", 0, card.Id).Int(3));
        // The month's attendance book: the first group of ATTEND_REWARD.csv (attendGroupId, count, rewardType, rewardValue, rewardCount)
        // past the new players' (1) and the returning players' (2) books, as AttendData reads them.
        static int AttendGroup => Tables.Rows("ATTEND_REWARD").Select(r => r.Int(0)).FirstOrDefault(g => g > 2);
        static string[] MissionRow(int id) => Tables.Row("ACHIEVEMENTS", 0, id) ?? Tables.Row("ALLIANCE_ACHIEVEMENTS", 0, id);
        static JsonObject MissionJson(int id, (int Acc, int State) m) => new JsonObject { ["achID"] = id, ["acc"] = m.Acc, ["state"] = m.State };

        void AddItemsRoutes()
        {
            // "items": Base64 "isn-count,...": each item sold for its price; the changed stacks go back.
            Route("SellSeveralItems", q =>
            {
                Player p = q.Player;
                var changed = new List<Item>();
                foreach (string entry in q.Base64("items").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    long[] numbers = entry.Split('-').Select(x => long.TryParse(x, out long v) ? v : 0).ToArray();
                    Item item = numbers.Length == 2 ? p.ItemByIsn(numbers[0]) : null;
                    if (item == null || item.Wear) continue;
                    int count = (int)Math.Min(numbers[1], item.Qty);
                    p.Gold += Tables.Row("ITEM", 0, item.Id).Int(5) * count;   // sellPrice
                    changed.Add(p.UseItem(item.Isn, count));
                }
                return new JsonObject { ["updateItemList"] = Player.ItemList(changed), ["ugi"] = p.Ugi() };
            });
            // For GAME_CONFIG.csv's INVENTORY_ADD_PRICE in cash, INVENTORY_ADD more places.
            Route("ExpandInventory", q =>
            {
                Player p = q.Player;
                int price = Tables.Config("INVENTORY_ADD_PRICE");
                if (p.Cash < price) return Err(NotEnoughCash);
                p.Cash -= price;
                p.MaxItems += Tables.Config("INVENTORY_ADD");
                return new JsonObject { ["maxis"] = p.MaxItems, ["ugi"] = p.Ugi() };
            });

            // ---- ISO-8 on a hero's deck: a piece put into an occupied slot destroys the one it replaces ("del").
            Route("UseItemISO8", q =>
            {
                Player p = q.Player;
                Hero hero = p.HeroById(q.Int("heroID"));
                Item piece = p.ItemByIsn(q.Long("isn") ?? 0);
                int deck = q.Int("isoDeckNo", 1), slot = q.Int("slot");
                if (hero == null || piece == null || deck < 1 || deck > 3 || slot < 0 || slot >= 8) return Err(GoodsNotFound);
                long old = hero.Iso[deck - 1][slot];
                if (old != 0) p.Items.RemoveAll(i => i.Isn == old);
                hero.Iso[deck - 1][slot] = piece.Isn;
                piece.Wear = true;
                return new JsonObject { ["del"] = old != 0, ["isn"] = old, ["slot"] = slot, ["isoDeckNo"] = deck };
            });
            Route("ChangeISODeck", q =>
            {
                Hero hero = q.Player.HeroByGroup(q.Int("heroGroupID"));
                if (hero != null) hero.IsoDeck = Math.Clamp(q.Int("curIsoDeckNo", 1), 1, 3);
                return new JsonObject { ["heroGroupID"] = q.Int("heroGroupID"), ["curIsoDeckNo"] = hero?.IsoDeck ?? 1 };
            });

            // ---- attendance: a day is a new day until the player attends; it is attended until the next midnight. Login says
            // so ("attendanceNew") and carries the stages cleared; the lobby asks once the tutorial's story stage is among them.
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                JsonNode answer = login(q);
                if (answer is JsonObject o && !o.ContainsKey("err") && q.Player is Player p)
                {
                    o["attendanceNew"] = p.NextAttendance <= Now;
                    o.Insert(0, "attendanceCount", p.AttendanceCount);
                    o.Insert(0, "attendanceRewardGroupID", AttendGroup);
                    o["stagePlayInfo"] ??= new JsonObject
                    {
                        ["stageClearInfo"] = Array(p.ClearedStages.Select(id => new JsonObject { ["id"] = id, ["cc"] = 1, ["br"] = 3 })),
                    };
                    o.Insert(o.IndexOf("inventory") + 1, "comicsCardList", Array(p.CardSlots.Select(isn => (JsonNode)isn)));   // after the inventory it refers to
                    o.Insert(0, "achievementList", new JsonObject { ["progressList"] = Array(p.Missions.Select(m => MissionJson(m.Key, m.Value))) });   // ahead of the stage records
                    // The goods list, when the one the game keeps is of another version (first: the game's reading of the sign-in
                    // doesn't reach the end).
                    if (q.Text("shopVersion") != GoodsVersion)
                    {
                        o["shopVersion"] = GoodsVersion;
                        o.Insert(0, "goodsList", Array(ShopList().Select(g => GoodsJson(g))));
                    }
                }
                return answer;
            });
            // A new day's attendance counts one more day of the book and brings that day's row ("ar", as the preview shows it);
            // while the weekly attendance event runs, one more day of its book too, and that day's row ("ear").
            Route("AttendanceInfo", q =>
            {
                Player p = q.Player;
                var (rewards, weekRewards, updated) = (new JsonArray(), new JsonArray(), new JsonArray());
                var items = new List<Item>();
                void Pay(string[] day, JsonArray to)
                {
                    items.Add(Grant(p, day.Int(2), day.Int(3), day.Int(4)));
                    to.Add(Reward(day.Int(2), day.Int(3), day.Int(4)));
                }
                if (p.NextAttendance <= Now)
                {
                    (p.AttendanceCount, p.NextAttendance) = (p.AttendanceCount + 1, NextMidnight);
                    string[] day = Tables.Where("ATTEND_REWARD", 0, AttendGroup).FirstOrDefault(r => r.Int(1) == p.AttendanceCount);
                    if (day != null) Pay(day, rewards);
                    if (EventsRunning && Tables.Where("WEEKLY_ATTEND_REWARD", 0, WeeklyAttendGroup).FirstOrDefault(r => r.Int(1) == p.WeekAttendanceCount + 1) is string[] weekDay)
                    {
                        p.WeekAttendanceCount++;
                        Pay(weekDay, weekRewards);
                        updated.Add(WeeklyAttendanceNo);
                    }
                }
                return new JsonObject
                {
                    ["attendanceCount"] = p.AttendanceCount, ["attendanceRewardGroupID"] = AttendGroup, ["ar"] = rewards,
                    ["eventAttendance"] = EventsRunning ? new JsonArray(new JsonObject { ["eventNo"] = WeeklyAttendanceNo, ["count"] = p.WeekAttendanceCount }) : new JsonArray(),
                    ["updateEventNoList"] = updated, ["ear"] = weekRewards,
                    ["unreadMailCount"] = p.Mails.Count, ["updateItemList"] = Player.ItemList(items), ["ugi"] = p.Ugi(),
                };
            });

            Route("GetGoodsList", q => new JsonObject
            {
                ["goodsVersion"] = GoodsVersion, ["goodsList"] = Array(ShopList().Select(g => GoodsJson(g))),
                // The bundles (bundle type 1: a screen of their own).
                ["bundle"] = new JsonArray(new JsonObject { ["bID"] = 1, ["bi"] = "bundle_1", ["bt"] = 1, ["gID1"] = 211, ["gID2"] = 212 }),
            });
            Route("BuyGoods", q =>
            {
                Player p = q.Player;
                Goods g = ShopList().FirstOrDefault(x => x.Id == q.Int("goodsID"));
                // Real-money goods are bought only through the store, never here.
                if (g == null || g.PriceType == 3) return Err(GoodsNotFound);
                // A draw gives the hero it draws; where the player has its group, the player's hero of it (in newHeroList, by which the
                // game names the result) and its heroMapRefundCount of its hero maps (as a mail's hero). An owned costume isn't sold again.
                // A package (an ITEM.csv item of ITEM_TYPE 500) gives its ITEM_PACKAGE.csv rows (id, order, type, value, qty) but the
                // costumes owned, for its price less theirs (its heroes in newHeroList, as a draw's).
                // A draw with a value gives one reward of its RANDOM_PICK.csv group (type, value, qty) instead.
                string[] pick = g.Type == 103 ? Pick(g.Value) : null;
                string[] drawn = g.Type == 103 && pick == null ? DrawHero(p) : null;
                Hero owned = drawn == null ? null : p.HeroByGroup(drawn.Int(1));
                (int type, int value, int qty) = pick != null ? (pick.Int(2), pick.Int(3), pick.Int(4))
                    : drawn == null ? (g.Type, g.Value, g.Qty) : (101, owned?.Id ?? drawn.Int(0), g.Qty);
                var rows = type == 100 && Tables.Row("ITEM", 0, value).Int(2) == 500
                    ? Tables.Where("ITEM_PACKAGE", 0, value).Select(r => (Type: r.Int(2), Value: r.Int(3), Qty: r.Int(4))).ToList() : new() { (type, value, qty) };
                int price = g.Price - CostumePrice * rows.RemoveAll(r => r.Type == 105 && p.Costumes.ContainsKey(r.Value));
                if (g.Type == 103 && drawn == null && pick == null || rows.Count == 0) return Err(GoodsNotFound);
                if (g.PriceType == 1 && p.Gold < price) return Err(NotEnoughGold);
                if (g.PriceType == 2 && p.Cash < price) return Err(NotEnoughCash);
                if (g.PriceType == 1) p.Gold -= price; else p.Cash -= price;
                List<Item> items = owned != null ? new() { Grant(p, 100, drawn.Int(12), drawn.Int(14)) } : rows.Select(r => Grant(p, r.Type, r.Value, r.Qty)).ToList();
                var answer = new JsonObject
                {
                    ["attachList"] = new JsonArray(rows.Select(r => Reward(r.Type, r.Value, r.Qty)).ToArray()), ["updateItemList"] = Player.ItemList(items),
                    ["boughtGoodsID"] = g.Id, ["maxis"] = p.MaxItems, ["unreadMailCount"] = p.Mails.Count, ["ugi"] = p.Ugi(),
                };
                if (owned != null) (answer["duplicateHeroGroupID"], answer["heroMapCount"]) = (owned.Gid, drawn.Int(14));
                Hero[] heroes = rows.Where(r => r.Type == 101).Select(r => p.HeroById(r.Value)).Where(h => h != null).ToArray();
                if (heroes.Length > 0) (answer["newHeroList"], answer["newHeroInfo"]) = (Array(heroes.Select(h => h.Json())), heroes[0].Json());
                if (rows.Any(r => r.Type == 105))
                    answer["newCostume"] = Array(rows.Where(r => r.Type == 105).Select(r => new JsonObject { ["cosID"] = r.Value, ["equipYN"] = false }));
                return answer;
            });
            // The purchase payload the store gets; the store stand-in refuses every purchase.
            Route("StartBilling", q => new JsonObject { ["itemID"] = q.Text("itemID"), ["targetUID"] = q.Text("targetUID") });

            // ---- cards: an upgrade turns the card into the one of the next grade (the next item id) for the materials (cards of its
            // id) and the gold its grade's CARD_PRICE.csv row asks; its quality stays. A grade whose upgrade gold isn't above 0 is the
            // last (as the game reads it).
            Route("CardUpgrade", q =>
            {
                Player p = q.Player;
                Item card = p.ItemByIsn(q.Long("isn") ?? 0);
                string[] price = card == null ? null : CardPrice(card);
                List<long> materials = q.Longs("materialISN");
                if (card == null || price.Int(1) <= 0 || materials.Count != price.Int(4) || materials.Any(m => p.ItemByIsn(m)?.Id != card.Id)) return Err(GoodsNotFound);
                if (p.Gold < price.Int(1)) return Err(NotEnoughGold);
                p.Gold -= price.Int(1);
                foreach (long isn in materials) p.UseItem(isn, 1);
                card.Id++;
                return new JsonObject
                {
                    ["isn"] = card.Isn, ["id"] = card.Id, ["quality"] = card.EnLv, ["option"] = "",
                    ["mISN"] = Array(materials.Select(m => (JsonNode)m)), ["ugi"] = p.Ugi(),
                };
            });

            // A conversion gives the card its next quality for one other card of its id and the convert gold of its grade's
            // CARD_PRICE.csv row; its id stays.
            Route("ConvertQuality", q =>
            {
                Player p = q.Player;
                Item card = p.ItemByIsn(q.Long("isn") ?? 0);
                List<long> materials = q.Longs("materialISN");
                if (card == null || materials.Count != 1 || materials[0] == card.Isn || p.ItemByIsn(materials[0])?.Id != card.Id) return Err(GoodsNotFound);
                int gold = CardPrice(card).Int(2);
                if (p.Gold < gold) return Err(NotEnoughGold);
                p.Gold -= gold;
                p.UseItem(materials[0], 1);
                card.EnLv++;
                return new JsonObject { ["isn"] = card.Isn, ["quality"] = card.EnLv, ["option"] = "", ["mISN"] = new JsonArray(materials[0]), ["ugi"] = p.Ugi() };
            });

            // A card put into a slot replaces (and uses up) the one there; taking one off costs the cash of its grade's CARD_PRICE.csv row
            // (unequipCashPrice).
            Route("EquipCard", q =>
            {
                Player p = q.Player;
                Item card = p.ItemByIsn(q.Long("isn") ?? 0);
                int slot = q.Int("slotNo", -1);
                if (card == null || card.Type != 400 || slot < 0 || slot >= p.CardSlots.Length) return Err(GoodsNotFound);
                p.Items.RemoveAll(i => i.Isn == p.CardSlots[slot]);
                p.CardSlots[slot] = card.Isn;
                card.Wear = true;
                return new JsonObject { ["isn"] = card.Isn, ["slotNo"] = slot };
            });
            Route("UnequipCard", q =>
            {
                Player p = q.Player;
                int slot = q.Int("slotNo", -1);
                Item card = p.ItemByIsn(q.Long("isn") ?? 0);
                if (card == null || slot < 0 || slot >= p.CardSlots.Length || p.CardSlots[slot] != card.Isn) return Err(GoodsNotFound);
                int cash = CardPrice(card).Int(3);
                if (p.Cash < cash) return Err(NotEnoughCash);
                p.Cash -= cash;
                p.CardSlots[slot] = 0;
                card.Wear = false;
                return new JsonObject { ["isn"] = card.Isn, ["slotNo"] = slot, ["ugi"] = p.Ugi() };
            });

            // ---- a clear ticket clears a stage cleared before at once, for the stage's energy (STAGE.csv's requireEnergy, as StartStages
            // takes it); the tickets left go back as "cTicket", the currencies in "ugi".
            Route("UseItemClearTicket", q =>
            {
                Player p = q.Player;
                Item ticket = p.ItemByIsn(q.Long("isn") ?? 0);
                if (ticket == null || ticket.Type != 301 || !p.ClearedStages.Contains(q.Int("stageID"))) return Err(GoodsNotFound);
                int energy = Tables.Row("STAGE", 0, q.Int("stageID")).Int(8);
                if (p.Energy < energy) return Err(NotEnoughEnergy);
                p.Energy -= energy;
                p.UseItem(ticket.Isn, 1);
                JsonObject answer = FinishStage(q, true);
                answer["cTicket"] = ticket.Qty;
                answer["ugi"] = p.Ugi();
                return answer;
            });

            // ---- missions: an achieved one gives the reward of its row (ACHIEVEMENTS.csv or ALLIANCE_ACHIEVEMENTS.csv: category at 3,
            // complete at 10, reward type, value and count at 12-14) once. A mission of the day completed by a member of an alliance
            // counts for the alliance's mission of the day, whose completion counts for its mission of the week.
            Route("GetAchievementReward", q =>
            {
                Player p = q.Player;
                int id = q.Int("missionID");
                string[] row = MissionRow(id);
                if (row == null || !p.Missions.TryGetValue(id, out var mission) || mission.State != 1) return Err(GoodsNotFound);
                p.Missions[id] = (mission.Acc, 2);
                Item item = Grant(p, row.Int(12), row.Int(13), row.Int(14));
                var answer = new JsonObject
                {
                    ["attachedItemList"] = new JsonArray(Reward(row.Int(12), row.Int(13), row.Int(14))), ["updateItemList"] = Player.ItemList(new[] { item }),
                    ["unreadMailCount"] = p.Mails.Count, ["ugi"] = p.Ugi(),
                };
                int counts = row.Int(3) switch { 1 => 100, 100 => 101, _ => 0 };   // MISSION_CATEGORY DAY -> ALLIANCE_DAY -> ALLIANCE_WEEK
                string[] alliance = Tables.Row("ALLIANCE_ACHIEVEMENTS", 3, counts);
                if (alliance != null && p.AllianceId != 0 && p.Missions.TryGetValue(alliance.Int(0), out var team) && team.State == 0)
                {
                    int acc = team.Acc + 1;
                    p.Missions[alliance.Int(0)] = (acc, acc >= alliance.Int(10) ? 1 : 0);
                    answer["achievement"] = new JsonArray(MissionJson(alliance.Int(0), p.Missions[alliance.Int(0)]));
                }
                return answer;
            });
        }
    }
}
