// Stand-in for the game's HTTP server: the hero screens' requests — skills, growth for items (evolution, awakening,
// tier-up, a new hero for its hero map, tier-two hero maps made, evolution/awakening/tier tickets), ISO-8 set change
// and awakening, the shield lab's antimatter, machine upgrade and hero dispatch, special equipment, costumes —
// answered from and applied to the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        // The tables the game reads for each machine of the shield lab (SHIELD_LAB: 1 generator, 2 dimension shifting,
        // 3 converter, 4 dimension shop; DBTable) and the column of their reqGold, as their loaders read them.
        static readonly (string Table, int Gold)[] MachineTables =
            { default, ("MACHINE_ANTIMATTER", 2), ("MACHINE_WARP", 3), ("MACHINE_BIOMETRICS", 3), ("MACHINE_ITEMSTORE", 3) };

        /// <summary>The level cap of a hero id: limitLevel of its HERO_LIST.csv row.</summary>
        static int LimitLevel(int id) => Tables.Row("HERO_LIST", 0, id).Int(24);

        /// <summary>When the generator's next antimatter is made: the time of its level's MACHINE_ANTIMATTER.csv row on.</summary>
        static long NextAntimatter(Player p) => Now + Tables.Row("MACHINE_ANTIMATTER", 0, p.Machines.GetValueOrDefault(1)).Int(9);

        static JsonObject DispatchJson(int mission, (string Heroes, long Start, long End, int State) d) => new JsonObject
        {
            ["mID"] = mission, ["heroList"] = d.Heroes, ["st"] = d.Start, ["et"] = d.End, ["state"] = d.State,
        };

        /// <summary>The shield lab: the antimatter the generator made ("pa"), the machines' levels, the dispatches (Equipment.cs adds the dimension shop).</summary>
        static JsonObject ShieldLab(Player p) => new JsonObject
        {
            ["shieldLab"] = new JsonObject
            {
                ["pa"] = p.AntimatterMade, ["napt"] = NextAntimatter(p), ["cc"] = 0,
                ["mi"] = Array(p.Machines.Select(m => new JsonObject { ["id"] = m.Key, ["lv"] = m.Value })),
                ["dispatch"] = Array(p.Dispatches.Select(d => DispatchJson(d.Key, d.Value))),
            },
            ["antimatter"] = p.Antimatter,
        };

        /// <summary>Sets up the state of each player the server creates at its first sign-in (tests start from it).</summary>
        public Action<Player> Starting;

        /// <summary>The hero takes the id of another grade; the decks and the representative follow it.</summary>
        static void Evolve(Player p, Hero hero, int id)
        {
            for (int i = 0; i < p.Decks.Length; i++)
                if (p.Decks[i] == hero.Id) p.Decks[i] = id;
            if (p.RepHero == hero.Id) p.RepHero = id;
            hero.Id = id;
        }

        void AddHeroesRoutes()
        {
            Route("EnhanceSkill", q =>
            {
                // "skill": the screen's upgrades, "fromId-toId,...": the level sits in the id's last digits. Each level gained
                // costs the levelUpGold of its row in HERO_SKILL.csv (as SkillUpgradeDesc.GetUpgradeCost sums them).
                Player p = q.Player;
                Hero hero = p.HeroById(q.Int("heroID"));
                if (hero == null) return new JsonObject { ["skill"] = new JsonArray() };
                foreach (string entry in q.Base64("skill").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    int[] ids = entry.Split('-').Select(s => int.TryParse(s, out int v) ? v : 0).ToArray();
                    int i = hero.Skills.IndexOf(ids[0]);
                    if (ids.Length != 2 || i < 0 || ids[1] <= ids[0]) continue;
                    int gold = Enumerable.Range(ids[0] + 1, ids[1] - ids[0]).Sum(id => Tables.Row("HERO_SKILL", 0, id).Int(18));
                    if (gold > p.Gold) break;
                    p.Gold -= gold;
                    hero.Skills[i] = ids[1];
                }
                return new JsonObject { ["skill"] = Array(hero.Skills.Select(s => (JsonNode)s)), ["ugi"] = p.Ugi() };
            });
            Route("Awaken", q =>
            {
                // One grade of awakening, up to HERO_AWAKENING_MAX_STEP, for the hero maps and the awakening items of its
                // HERO_AWAKENING.csv row (the hero's group and the next awakening level; their ids and counts), and its cost in gold.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                string[] row = hero == null || hero.Awaken >= Tables.Config("HERO_AWAKENING_MAX_STEP") ? null
                    : Tables.Where("HERO_AWAKENING", 0, hero.Gid).FirstOrDefault(r => r.Int(1) == hero.Awaken + 1);
                Item map = p.ItemByIsn(q.Long("heroMapISN") ?? 0), stone = p.ItemByIsn(q.Long("awakeningItemISN") ?? 0);
                if (row == null || map?.Id != row.Int(3) || map.Qty < row.Int(4) || stone?.Id != row.Int(5) || stone.Qty < row.Int(6))
                    return Err(GoodsNotFound);
                if (p.Gold < row.Int(2)) return Err(NotEnoughGold);
                p.UseItem(map.Isn, row.Int(4));
                p.UseItem(stone.Isn, row.Int(6));
                p.Gold -= row.Int(2);
                hero.Awaken++;
                return new JsonObject
                {
                    ["id"] = hero.Id, ["aLv"] = hero.Awaken, ["mISN"] = map.Isn, ["mQty"] = map.Qty,
                    ["aISN"] = stone.Isn, ["aQty"] = stone.Qty, ["ugi"] = p.Ugi(),
                };
            });
            Route("UseItemHeroMap", q =>
            {
                // The hero map of a group the player lacks brings that group's first grade (id 1000000 + group * 100 + 1, as
                // HeroData.ComputeHeroId computes it), with its group's skills.
                Player p = q.Player;
                int gid = q.Int("heroGroupID");
                Hero hero = p.HeroByGroup(gid);
                if (hero != null || gid <= 0) return Err(GoodsNotFound);
                Item used = p.UseItem(q.Long("isn") ?? 0, 1);
                p.Heroes.Add(hero = NewHero(1000000 + gid * 100 + 1));
                return new JsonObject { ["newHero"] = hero.Json(), ["updateItemList"] = Player.ItemList(new[] { used }) };
            });
            Route("UpgradeHeroTier", q =>
            {
                // The hero's top grade of tier one becomes the nextTierHeroId of its HERO_LIST.csv row, with that row's level
                // cap; the group's HERO_TIER_UP.csv row takes its materials ("isn": the isn of each, in the row's order, as
                // HeroInfoTierEvolutionPanel sends them; the qty of each) and its enchantPrice in gold.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                int next = hero == null ? 0 : Tables.Row("HERO_LIST", 0, hero.Id).Int(46);
                if (next == 0) return Err(GoodsNotFound);
                string[] tier = Tables.Row("HERO_TIER_UP", 0, hero.Gid);
                if (p.Gold < tier.Int(11)) return Err(NotEnoughGold);
                int[] qty = Enumerable.Range(0, 5).Where(i => tier.Int(1 + i * 2) != 0).Select(i => tier.Int(2 + i * 2)).ToArray();
                Item[] used = q.Longs("isn").Select((isn, i) => p.UseItem(isn, qty.ElementAtOrDefault(i))).ToArray();
                p.Gold -= tier.Int(11);
                Evolve(p, hero, next);
                hero.LvMax = LimitLevel(next);
                return new JsonObject { ["item"] = Player.ItemList(used), ["hero"] = hero.Json(), ["repHeroId"] = p.RepHero, ["ugi"] = p.Ugi() };
            });
            Route("EvolveHero", q =>
            {
                // The next grade of the group (id + 1, as HeroData.ReplaceTierAndGrade computes it) for the hero maps its
                // HERO_LIST.csv row names (heroMapId, heroMapCount); the level cap rises as limitLevel does from row to row.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                string[] next = hero == null ? null : Tables.Row("HERO_LIST", 0, hero.Id + 1);
                Item map = p.ItemByIsn(q.Long("heroMapISN") ?? 0);
                if (next == null || map?.Id != next.Int(12) || map.Qty < next.Int(13)) return Err(GoodsNotFound);
                p.UseItem(map.Isn, next.Int(13));
                hero.LvMax += LimitLevel(hero.Id + 1) - LimitLevel(hero.Id);
                Evolve(p, hero, hero.Id + 1);
                return new JsonObject
                {
                    ["isn"] = map.Isn, ["qty"] = map.Qty, ["id"] = hero.Id, ["mLv"] = hero.LvMax, ["skill"] = string.Join(",", hero.Skills),
                };
            });
            Route("T2UpgradeHeroMap", q =>
            {
                // The tier-two hero map of the grade (its RANKUP_COMPOSE.csv row): the count of its material (requierQty) and
                // its gold (requierPrice) go, the map made (itemID) comes.
                Player p = q.Player;
                string[] recipe = Tables.Row("RANKUP_COMPOSE", 1, q.Int("grade"));
                if (recipe == null) return Err(GoodsNotFound);
                Item material = p.ItemByIsn(q.Long("isn") ?? 0);
                if (material == null || material.Qty < recipe.Int(3)) return Err(GoodsNotFound);
                if (p.Gold < recipe.Int(4)) return Err(NotEnoughGold);
                p.Gold -= recipe.Int(4);
                Item[] changed = { p.UseItem(material.Isn, recipe.Int(3)), p.AddItem(recipe.Int(0), 1, material.Type) };
                return new JsonObject { ["updateItemList"] = Player.ItemList(changed), ["ugi"] = p.Ugi() };
            });
            Route("UseItemEvoluteAwakeHero", q =>
            {
                // An evolution ticket takes the hero to the grade it names, an awakening ticket to its awakening grade (the
                // useValue of its ITEM.csv row); an evolution raises the level cap as limitLevel rises from row to row.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                Item ticket = p.ItemByIsn(q.Long("isn") ?? 0);
                int grade = ticket == null ? 0 : Tables.Row("ITEM", 0, ticket.Id).Int(6);
                if (hero == null || grade <= 0) return Err(GoodsNotFound);
                p.UseItem(ticket.Isn, 1);
                bool awake = q.Int("itemType") is 305 or 307;
                if (awake)
                    hero.Awaken = grade;
                else
                {
                    int id = hero.Id - hero.Id % 10 + grade;   // as HeroData.ReplaceTierAndGrade computes it
                    hero.LvMax += LimitLevel(id) - LimitLevel(hero.Id);
                    Evolve(p, hero, id);
                }
                return new JsonObject
                {
                    ["id"] = hero.Id, ["aLv"] = hero.Awaken, ["mLv"] = hero.LvMax, ["isn"] = ticket.Isn, ["qty"] = ticket.Qty,
                    ["skill"] = string.Join(",", hero.Skills),
                };
            });
            Route("UseItemTierEvoluteHero", q =>
            {
                // A hero of tier one (the tier of its HERO_LIST.csv row), flat in the answer beside the ticket's count: the top
                // grade of its group's tier-two rows (tier 2, no costume) with that row's level cap, fully awakened
                // (HERO_AWAKENING_MAX_STEP), at the level cap it had.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                Item ticket = p.ItemByIsn(q.Long("isn") ?? 0);
                string[] top = hero == null ? null : Tables.Where("HERO_LIST", 1, hero.Gid).Where(r => r.Int(43) == 2 && r.Int(32) == 0).MaxBy(r => r.Int(3));
                if (top == null || ticket == null || Tables.Row("HERO_LIST", 0, hero.Id).Int(43) == 2) return Err(GoodsNotFound);
                p.UseItem(ticket.Isn, 1);
                Evolve(p, hero, top.Int(0));
                (hero.Lv, hero.Awaken, hero.LvMax) = (hero.LvMax, Tables.Config("HERO_AWAKENING_MAX_STEP"), top.Int(24));
                JsonObject answer = hero.Json();
                answer["isn"] = ticket.Isn;
                answer["itemQty"] = ticket.Qty;
                answer["repHeroId"] = p.RepHero;
                return answer;
            });
            Route("ChangeISOSet", q =>
            {
                // The hero's current ISO-8 deck draws the next set of ISO8_SET.csv (sets 1 to its row count) for the
                // changePrice of its set's row. Auto (1) draws again, each draw paid, until a set of targetCount pieces
                // comes, ISO8_AUTO_CHANGE draws are made or the gold runs short; "changeResult": the sets drawn, the last kept.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                if (hero == null) return Err(GoodsNotFound);
                int deck = Math.Clamp(q.Int("isoDeckNo", 1), 1, hero.IsoSet.Length) - 1;
                bool auto = q.Int("auto") == 1;
                var drawn = new List<int>();
                string[] set = Tables.Row("ISO8_SET", 0, hero.IsoSet[deck]);
                while (drawn.Count < (auto ? Tables.Config("ISO8_AUTO_CHANGE") : 1) && p.Gold >= set.Int(10))
                {
                    p.Gold -= set.Int(10);
                    drawn.Add(hero.IsoSet[deck] = hero.IsoSet[deck] % Tables.Rows("ISO8_SET").Count + 1);
                    set = Tables.Row("ISO8_SET", 0, hero.IsoSet[deck]);
                    if (auto && set.Skip(1).Take(8).Count(t => t != "0") == q.Int("targetCount")) break;
                }
                if (drawn.Count == 0) return Err(NotEnoughGold);
                return new JsonObject { ["isoSetID"] = hero.IsoSet[deck], ["changeResult"] = string.Join(",", drawn), ["ugi"] = p.Ugi() };
            });
            Route("AwakenISO8", q =>
            {
                // The piece becomes the ISO-8 of the next grade (the grade is the last digit of its ITEM.csv id) for the
                // materials ("materialISN") and the price of the ITEM_MIX.csv row of its type and ITEM.csv grade (as
                // PanelISO8AwakenTarget looks it up); it keeps its isn and enchant level.
                Player p = q.Player;
                Item piece = p.ItemByIsn(q.Long("isn") ?? 0);
                if (piece == null) return Err(GoodsNotFound);
                int gold = Tables.Where("ITEM_MIX", 1, piece.Type).FirstOrDefault(r => r.Int(2) == Tables.Row("ITEM", 0, piece.Id).Int(3)).Int(3);
                if (p.Gold < gold) return Err(NotEnoughGold);
                List<long> materials = q.Longs("materialISN");
                foreach (long isn in materials) p.UseItem(isn, 1);
                p.Gold -= gold;
                piece.Id++;
                return new JsonObject
                {
                    ["id"] = piece.Id, ["type"] = piece.Type, ["isn"] = piece.Isn, ["opt"] = "", ["enLv"] = piece.EnLv,
                    ["mISN"] = Array(materials.Select(m => (JsonNode)m)), ["ugi"] = p.Ugi(),
                };
            });
            Route("EnterShieldLab", q => ShieldLab(q.Player));
            Route("ChangeSpecialEquipment", q =>
            {
                // The special equipment leaves the inventory (qty 0) onto the hero; the one worn before comes back.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                Item item = p.ItemByIsn(q.Long("isn") ?? 0), before = hero?.Special;
                if (hero == null || item == null) return Err(GoodsNotFound);
                p.Items.Remove(item);
                if (before != null) p.Items.Add(before);
                hero.Special = item;
                var changed = new JsonArray(new JsonObject { ["isn"] = item.Isn, ["id"] = item.Id, ["qty"] = 0, ["type"] = item.Type });
                if (before != null) changed.Add(before.Json());
                return new JsonObject { ["Hero"] = new JsonArray(hero.Json()), ["updateItemList"] = changed };
            });
            Route("UpgradeShieldMachine", q =>
            {
                // The machine's next level for its materials (one stack each, "isn") and the reqGold of that level's row in
                // the machine's table.
                Player p = q.Player;
                int type = q.Int("type"), level = p.Machines.GetValueOrDefault(type) + 1;
                var (table, column) = type > 0 && type < MachineTables.Length ? MachineTables[type] : default;
                int gold = table == null ? 0 : Tables.Row(table, 0, level).Int(column);
                if (p.Gold < gold) return Err(NotEnoughGold);
                p.Gold -= gold;
                List<Item> used = q.Longs("isn").Select(isn => p.UseItem(isn, 1)).ToList();
                p.Machines[type] = level;
                return new JsonObject { ["machineLv"] = level, ["updateItemList"] = Player.ItemList(used), ["ugi"] = p.Ugi() };
            });
            Route("DispatchHero", q =>
            {
                // The heroes ("heroGroupIDList") go on the mission for the time (seconds; 0: done at once) and the reqAntimatter
                // of its MACHINE_WARP_LIST.csv row.
                Player p = q.Player;
                int mission = q.Int("missionID");
                string[] row = Tables.Row("MACHINE_WARP_LIST", 0, mission);
                if (p.Dispatches.ContainsKey(mission) || p.Antimatter < row.Int(4)) return Err(GoodsNotFound);
                p.Antimatter -= row.Int(4);
                var d = p.Dispatches[mission] = (q.Base64("heroGroupIDList").Replace(',', '.'), Now, Now + row.Int(2), 0);
                return new JsonObject { ["dispatchInfo"] = DispatchJson(mission, d), ["antimatter"] = p.Antimatter };
            });
            Route("GetDispatchReward", q =>
            {
                // The mission (-1: every one) whose time is up succeeds: its heroes take the rewardExp of its MACHINE_WARP_LIST.csv
                // row, the player the first reward of each of its rewardPickIDs (RANDOM_PICK.csv).
                Player p = q.Player;
                int mission = q.Int("missionID");
                var done = p.Dispatches.Where(d => (mission == -1 || d.Key == mission) && d.Value.State == 0 && d.Value.End <= Now).ToList();
                var results = new JsonArray();
                var rewards = new JsonArray();
                var items = new List<Item>();
                foreach (var (id, d) in done)
                {
                    string[] row = Tables.Row("MACHINE_WARP_LIST", 0, id);
                    List<Hero> heroes = d.Heroes.Split('.').Select(g => p.HeroByGroup(int.TryParse(g, out int v) ? v : 0)).Where(h => h != null).ToList();
                    heroes.ForEach(h => h.Exp += row.Int(9));
                    foreach (string[] pick in new[] { row.Int(11), row.Int(12) }.Where(k => k > 0).Select(k => Tables.Row("RANDOM_PICK", 0, k)).Where(k => k != null))
                    {
                        if (Grant(p, pick.Int(2), pick.Int(3), pick.Int(4)) is Item item) items.Add(item);
                        rewards.Add(new JsonObject { ["id"] = id, ["type"] = pick.Int(2), ["value"] = pick.Int(3), ["qty"] = pick.Int(4) });
                    }
                    p.Dispatches[id] = (d.Heroes, d.Start, d.End, 1);
                    results.Add(new JsonObject
                    {
                        ["missionID"] = id, ["clearResult"] = 1, ["im"] = false, ["Hero"] = Array(heroes.Select(h => h.Json())),
                    });
                }
                return new JsonObject
                {
                    ["dispatchRstList"] = results, ["attachedItemList"] = rewards, ["updateItemList"] = Player.ItemList(items),
                    ["sLv"] = p.ShieldLevel, ["sExp"] = p.ShieldExp, ["ugi"] = p.Ugi(),
                };
            });
            Route("CollectAntimatter", q =>
            {
                // What the generator made goes into the store, as much as fits (antimatterMax of the player's SHIELD_LEVEL.csv
                // row); the rest waits.
                Player p = q.Player;
                int taken = Math.Min(p.AntimatterMade, Math.Max(0, Tables.Row("SHIELD_LEVEL", 0, p.ShieldLevel).Int(5) - p.Antimatter));
                p.Antimatter += taken;
                p.AntimatterMade -= taken;
                return new JsonObject { ["antimatter"] = p.Antimatter, ["pa"] = p.AntimatterMade, ["napt"] = NextAntimatter(p) };
            });
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                // The sign-in as the start's routes give it, with the costumes the player owns (put first: at the end of the
                // answer the game's reading of the sign-in did not take them in).
                JsonNode answer = login(q);
                if (answer is JsonObject o && lastPlayer != null)
                    o.Insert(0, "costumeInfo", Array(lastPlayer.Costumes.Select(c => new JsonObject { ["cosID"] = c.Key, ["gid"] = c.Value })));
                return answer;
            });
            Route("CostumeEquip", q =>
            {
                // An owned costume gives the hero the HERO_LIST.csv row of its group, grade and tier with that costumeId; none
                // (0) gives the group's own id (1000000 + group * 100, + 20 at tier two, + grade), as HeroData.ComputeHeroId
                // finds them. The decks follow.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                int costume = q.Int("costumeID");
                if (hero == null || costume != 0 && p.Costumes.GetValueOrDefault(costume) != hero.Gid) return Err(GoodsNotFound);
                string[] own = Tables.Row("HERO_LIST", 0, hero.Id);
                int id = costume == 0 ? 1000000 + hero.Gid * 100 + (own.Int(43) == 2 ? 20 : 0) + own.Int(3)
                    : Tables.Where("HERO_LIST", 1, hero.Gid).FirstOrDefault(r => r.Int(3) == own.Int(3) && r.Int(32) == costume && r.Int(43) == own.Int(43)).Int(0);
                if (id == 0) return Err(GoodsNotFound);
                Evolve(p, hero, id);
                return new JsonObject
                {
                    ["desc"] = new JsonObject
                    {
                        ["gid"] = hero.Gid, ["cosID"] = costume, ["id"] = hero.Id,
                        ["deck"] = Array(p.Decks.Skip((p.CurDeck - 1) * 3).Take(3).Select(d => (JsonNode)d)),
                        ["skill"] = Array(hero.Skills.Select(s => (JsonNode)s)),
                    },
                };
            });
        }
    }
}
