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
        // A skill level step costs the gold of its row in HERO_SKILL.csv (levelUpGold).
        const int SkillStepGold = 100;
        // An awakening grade costs the gold of its row in HERO_AWAKENING.csv (cost).
        const int AwakenGold = 1000;
        // A tier-up costs the gold and takes the material count of its row in HERO_TIER_UP.csv (enchantPrice, qty1).
        const int TierGold = 5000, TierMaterialQty = 2;
        // An ISO-8 set change costs the changePrice of its row in ISO8_SET.csv, which holds sets 1 and 2.
        const int IsoSetGold = 500, IsoSets = 2;
        // An ISO-8 awakening costs the price of its row in ITEM_MIX.csv.
        const int IsoAwakenGold = 1000;
        // The antimatter a player holds at most: antimatterMax of SHIELD_LEVEL.csv.
        const int AntimatterMax = 100;
        // A costume's hero rows in HERO_LIST.csv take the ids of the group's own rows plus this for each costume number
        // (costume 1001 of hero 1000101 is hero 2000101).
        const int CostumeIdStep = 1000000, CostumeBase = 1000;

        // A dispatch lasts the time of its MACHINE_WARP_LIST.csv row (seconds; 0: done at once), takes its reqAntimatter,
        // and brings each hero its rewardExp and the reward of its rewardPickID (RANDOM_PICK.csv 2001: gold).
        const int DispatchSeconds = 0, DispatchAntimatter = 10, DispatchExp = 100, DispatchGold = 500;
        // A machine's next level costs the reqGold of its row (MACHINE_ANTIMATTER.csv): (SHIELD_LAB, level) -> gold.
        static readonly Dictionary<(int, int), int> MachineGold = new Dictionary<(int, int), int> { [(1, 2)] = 1000 };

        static JsonObject DispatchJson(int mission, (string Heroes, long Start, long End, int State) d) => new JsonObject
        {
            ["mID"] = mission, ["heroList"] = d.Heroes, ["st"] = d.Start, ["et"] = d.End, ["state"] = d.State,
        };

        /// <summary>The shield lab: the antimatter the generator made ("pa"), the machines' levels, the dispatches (Equipment.cs adds the dimension shop).</summary>
        static JsonObject ShieldLab(Player p) => new JsonObject
        {
            ["shieldLab"] = new JsonObject
            {
                ["pa"] = p.AntimatterMade, ["napt"] = Now + 3600, ["cc"] = 0,
                ["mi"] = Array(p.Machines.Select(m => (JsonNode)new JsonObject { ["id"] = m.Key, ["lv"] = m.Value })),
                ["dispatch"] = Array(p.Dispatches.Select(d => (JsonNode)DispatchJson(d.Key, d.Value))),
            },
            ["antimatter"] = p.Antimatter,
        };

        // A tier-two hero map of a grade (RANKUP_COMPOSE.csv): the map made, the material and count it takes, its gold.
        static readonly Dictionary<int, (int Item, int Qty, int Gold)> MapRecipes = new Dictionary<int, (int, int, int)> { [2] = (1060002, 2, 1000) };
        // The grade an evolution ticket raises a hero to, the awakening grade an awakening ticket gives (ITEM.csv useValue).
        static readonly Dictionary<int, int> TicketGrade = new Dictionary<int, int> { [3040002] = 2, [3050001] = 1 };
        // A tier evolution ticket makes the hero the top grade of tier two (HERO_LIST.csv 1000126: id + 20, level cap 170).
        const int TierTopGrade = 6, TierTopLvMax = 170;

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
                // "skill": the screen's upgrades, "fromId-toId,...": the level sits in the id's last digits.
                Player p = q.Player;
                Hero hero = p.HeroById(q.Int("heroID"));
                if (hero == null) return new JsonObject { ["skill"] = new JsonArray() };
                foreach (string entry in q.Base64("skill").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    int[] ids = entry.Split('-').Select(s => int.TryParse(s, out int v) ? v : 0).ToArray();
                    int i = hero.Skills.IndexOf(ids[0]);
                    if (ids.Length != 2 || i < 0 || ids[1] <= ids[0]) continue;
                    int gold = (ids[1] - ids[0]) * SkillStepGold;
                    if (gold > p.Gold) break;
                    p.Gold -= gold;
                    hero.Skills[i] = ids[1];
                }
                return new JsonObject { ["skill"] = Array(hero.Skills.Select(s => (JsonNode)s)), ["ugi"] = p.Ugi() };
            });
            Route("Awaken", q =>
            {
                // One grade of awakening for the hero map and the awakening item of its HERO_AWAKENING.csv row, and its gold.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                if (hero == null || p.Gold < AwakenGold) return Err(NotEnoughGold);
                Item map = p.UseItem(q.Long("heroMapISN") ?? 0, 1), stone = p.UseItem(q.Long("awakeningItemISN") ?? 0, 1);
                p.Gold -= AwakenGold;
                hero.Awaken++;
                return new JsonObject
                {
                    ["id"] = hero.Id, ["aLv"] = hero.Awaken, ["mISN"] = map?.Isn ?? 0, ["mQty"] = map?.Qty ?? 0,
                    ["aISN"] = stone?.Isn ?? 0, ["aQty"] = stone?.Qty ?? 0, ["ugi"] = p.Ugi(),
                };
            });
            Route("UseItemHeroMap", q =>
            {
                // The hero map of a group the player lacks brings that group's first grade (id 1000000 + group * 100 + 1),
                // with its group's skills.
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
                // Grade 6 of tier one becomes grade 1 of tier two (id + 20 - 5, as HeroData.ReplaceTierAndGrade computes it),
                // its level cap that of its HERO_LIST.csv row; the materials ("isn": the isn of each) and the gold go.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                if (hero == null || hero.Id % 100 != 6) return Err(GoodsNotFound);
                if (p.Gold < TierGold) return Err(NotEnoughGold);
                Item[] used = q.Longs("isn").Select(isn => p.UseItem(isn, TierMaterialQty)).ToArray();
                p.Gold -= TierGold;
                Evolve(p, hero, hero.Id + 15);
                hero.LvMax = 120;
                return new JsonObject { ["item"] = Player.ItemList(used), ["hero"] = hero.Json(), ["repHeroId"] = p.RepHero, ["ugi"] = p.Ugi() };
            });
            Route("EvolveHero", q =>
            {
                // The next grade of the group for its hero map (HERO_LIST.csv heroMapId).
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                Item map = p.UseItem(q.Long("heroMapISN") ?? 0, 1);
                if (hero == null) return new JsonObject();
                Evolve(p, hero, hero.Id + 1);
                hero.LvMax += 10;
                return new JsonObject
                {
                    ["isn"] = map?.Isn ?? 0, ["qty"] = map?.Qty ?? 0, ["id"] = hero.Id, ["mLv"] = hero.LvMax, ["skill"] = string.Join(",", hero.Skills),
                };
            });
            Route("T2UpgradeHeroMap", q =>
            {
                // The recipe of the grade: its material and gold go, the map made comes.
                Player p = q.Player;
                if (!MapRecipes.TryGetValue(q.Int("grade"), out var recipe)) return Err(GoodsNotFound);
                Item material = p.ItemByIsn(q.Long("isn") ?? 0);
                if (material == null || material.Qty < recipe.Qty) return Err(GoodsNotFound);
                if (p.Gold < recipe.Gold) return Err(NotEnoughGold);
                p.Gold -= recipe.Gold;
                Item[] changed = { p.UseItem(material.Isn, recipe.Qty), p.AddItem(recipe.Item, 1, material.Type) };
                return new JsonObject { ["updateItemList"] = Player.ItemList(changed), ["ugi"] = p.Ugi() };
            });
            Route("UseItemEvoluteAwakeHero", q =>
            {
                // An evolution ticket takes the hero to the grade it names, an awakening ticket to its awakening grade.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                Item ticket = p.ItemByIsn(q.Long("isn") ?? 0);
                if (hero == null || ticket == null || !TicketGrade.TryGetValue(ticket.Id, out int grade)) return Err(GoodsNotFound);
                p.UseItem(ticket.Isn, 1);
                bool awake = q.Int("itemType") is 305 or 307;
                if (awake)
                    hero.Awaken = grade;
                else
                {
                    hero.LvMax += (grade - hero.Id % 10) * 10;
                    Evolve(p, hero, hero.Id - hero.Id % 10 + grade);
                }
                return new JsonObject
                {
                    ["id"] = hero.Id, ["aLv"] = hero.Awaken, ["mLv"] = hero.LvMax, ["isn"] = ticket.Isn, ["qty"] = ticket.Qty,
                    ["skill"] = string.Join(",", hero.Skills),
                };
            });
            Route("UseItemTierEvoluteHero", q =>
            {
                // The hero, flat in the answer beside the ticket's count: tier two's top grade, fully awakened, at the level cap it had.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                Item ticket = p.ItemByIsn(q.Long("isn") ?? 0);
                if (hero == null || ticket == null || hero.Id % 100 > 10) return Err(GoodsNotFound);
                p.UseItem(ticket.Isn, 1);
                Evolve(p, hero, hero.Id - hero.Id % 100 + 20 + TierTopGrade);
                (hero.Lv, hero.Awaken, hero.LvMax) = (hero.LvMax, TierTopGrade, TierTopLvMax);
                JsonObject answer = hero.Json();
                answer["isn"] = ticket.Isn;
                answer["itemQty"] = ticket.Qty;
                answer["repHeroId"] = p.RepHero;
                return answer;
            });
            Route("ChangeISOSet", q =>
            {
                // The hero's current ISO-8 deck draws the next set of ISO8_SET.csv for its gold.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                if (hero == null) return Err(GoodsNotFound);
                if (p.Gold < IsoSetGold) return Err(NotEnoughGold);
                p.Gold -= IsoSetGold;
                int deck = Math.Clamp(q.Int("isoDeckNo", 1), 1, hero.IsoSet.Length) - 1;
                hero.IsoSet[deck] = hero.IsoSet[deck] % IsoSets + 1;
                return new JsonObject { ["isoSetID"] = hero.IsoSet[deck], ["changeResult"] = "1", ["ugi"] = p.Ugi() };
            });
            Route("AwakenISO8", q =>
            {
                // The piece becomes the ISO-8 of the next grade (the grade is the last digit of its ITEM.csv id) for the
                // materials ("materialISN") and the gold of its ITEM_MIX.csv row; it keeps its isn and enchant level.
                Player p = q.Player;
                Item piece = p.ItemByIsn(q.Long("isn") ?? 0);
                if (piece == null) return Err(GoodsNotFound);
                if (p.Gold < IsoAwakenGold) return Err(NotEnoughGold);
                List<long> materials = q.Longs("materialISN");
                foreach (long isn in materials) p.UseItem(isn, 1);
                p.Gold -= IsoAwakenGold;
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
                // The machine's next level for its materials (one stack each, "isn") and its gold.
                Player p = q.Player;
                int type = q.Int("type"), level = p.Machines.GetValueOrDefault(type) + 1, gold = MachineGold.GetValueOrDefault((type, level));
                if (p.Gold < gold) return Err(NotEnoughGold);
                p.Gold -= gold;
                List<Item> used = q.Longs("isn").Select(isn => p.UseItem(isn, 1)).ToList();
                p.Machines[type] = level;
                return new JsonObject { ["machineLv"] = level, ["updateItemList"] = Player.ItemList(used), ["ugi"] = p.Ugi() };
            });
            Route("DispatchHero", q =>
            {
                // The heroes ("heroGroupIDList") go on the mission for its time and antimatter.
                Player p = q.Player;
                int mission = q.Int("missionID");
                if (p.Dispatches.ContainsKey(mission) || p.Antimatter < DispatchAntimatter) return Err(GoodsNotFound);
                p.Antimatter -= DispatchAntimatter;
                var d = p.Dispatches[mission] = (q.Base64("heroGroupIDList").Replace(',', '.'), Now, Now + DispatchSeconds, 0);
                return new JsonObject { ["dispatchInfo"] = DispatchJson(mission, d), ["antimatter"] = p.Antimatter };
            });
            Route("GetDispatchReward", q =>
            {
                // The mission (-1: every one) whose time is up succeeds: its heroes take the exp, the player the gold.
                Player p = q.Player;
                int mission = q.Int("missionID");
                var done = p.Dispatches.Where(d => (mission == -1 || d.Key == mission) && d.Value.State == 0 && d.Value.End <= Now).ToList();
                var results = new JsonArray();
                var rewards = new JsonArray();
                foreach (var (id, d) in done)
                {
                    List<Hero> heroes = d.Heroes.Split('.').Select(g => p.HeroByGroup(int.TryParse(g, out int v) ? v : 0)).Where(h => h != null).ToList();
                    heroes.ForEach(h => h.Exp += DispatchExp);
                    p.Gold += DispatchGold;
                    p.Dispatches[id] = (d.Heroes, d.Start, d.End, 1);
                    results.Add(new JsonObject
                    {
                        ["missionID"] = id, ["clearResult"] = 1, ["im"] = false, ["Hero"] = Array(heroes.Select(h => (JsonNode)h.Json())),
                    });
                    rewards.Add(new JsonObject { ["id"] = id, ["type"] = 3, ["value"] = 0, ["qty"] = DispatchGold });
                }
                return new JsonObject
                {
                    ["dispatchRstList"] = results, ["attachedItemList"] = rewards, ["updateItemList"] = new JsonArray(),
                    ["sLv"] = p.ShieldLevel, ["sExp"] = p.ShieldExp, ["ugi"] = p.Ugi(),
                };
            });
            Route("CollectAntimatter", q =>
            {
                // What the generator made goes into the store, as much as fits; the rest waits.
                Player p = q.Player;
                int taken = Math.Min(p.AntimatterMade, Math.Max(0, AntimatterMax - p.Antimatter));
                p.Antimatter += taken;
                p.AntimatterMade -= taken;
                return new JsonObject { ["antimatter"] = p.Antimatter, ["pa"] = p.AntimatterMade, ["napt"] = Now + 3600 };
            });
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                // The sign-in as the start's routes give it, with the costumes the player owns (put first: at the end of the
                // answer the game's reading of the sign-in did not take them in).
                JsonNode answer = login(q);
                if (answer is JsonObject o && lastPlayer != null)
                    o.Insert(0, "costumeInfo", Array(lastPlayer.Costumes.Select(c => (JsonNode)new JsonObject { ["cosID"] = c.Key, ["gid"] = c.Value })));
                return answer;
            });
            Route("CostumeEquip", q =>
            {
                // An owned costume (0: none) gives the hero its costume's row; the decks follow.
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                int costume = q.Int("costumeID");
                if (hero == null || costume != 0 && p.Costumes.GetValueOrDefault(costume) != hero.Gid) return Err(GoodsNotFound);
                Evolve(p, hero, CostumeIdStep + hero.Id % CostumeIdStep + (costume == 0 ? 0 : (costume - CostumeBase) * CostumeIdStep));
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
