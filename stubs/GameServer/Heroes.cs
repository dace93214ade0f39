// Stand-in for the game's HTTP server: the hero screens' requests that the general routes answer
// in another form than the screens send them.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        // A skill level step costs the gold of its row in HERO_SKILL.csv (levelUpGold).
        const int SkillStepGold = 100;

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
        }
    }
}
