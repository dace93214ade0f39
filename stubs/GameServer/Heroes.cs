// Stand-in for the game's HTTP server: the hero screens' requests — skills, and growth for items (evolution,
// awakening, a new hero for its hero map) — where the general routes answer in another form than the screens read.
using System;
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
                // with the skills of its HERO_LIST.csv row.
                Player p = q.Player;
                int gid = q.Int("heroGroupID");
                Hero hero = p.HeroByGroup(gid);
                if (hero != null || gid <= 0) return Err(GoodsNotFound);
                Item used = p.UseItem(q.Long("isn") ?? 0, 1);
                p.Heroes.Add(hero = new Hero { Id = 1000000 + gid * 100 + 1, Gid = gid, Skills = { 10001101, 10001201 } });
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
        }
    }
}
