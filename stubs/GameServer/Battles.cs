// Stand-in for the game's HTTP server: the finish of the play modes' battles beyond what their start routes answer, and the special missions' state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>The kills of the raid on now: each cleared raid battle is one.</summary>
        public int RaidKills;

        /// <summary>The stage plays reported lost (StatStageClear): the stage, and the hero a friend lent, its level and owner (0s without).</summary>
        public readonly List<(int stage, int hero, int heroLv, long buddy)> StageStats = new List<(int, int, int, long)>();

        /// <summary>The special missions' stages (STAGE.csv, stage type 13) and their acts.</summary>
        static readonly Dictionary<int, int> SpecialMissionActs = new Dictionary<int, int> { [130101] = 1, [130201] = 2 };

        static JsonObject SpecialMissions(Player p) => new JsonObject
        {
            ["acts"] = Array(SpecialMissionActs.Values.Distinct().Select(act => new JsonObject
            {
                ["act"] = act, ["ap"] = p.SpecialMissionAp.GetValueOrDefault(act), ["lastHotTime"] = p.SpecialMissionHotTime.GetValueOrDefault(act),
            })),
            ["hotTimeLength"] = 3600, ["dailyPlayCount"] = p.SpecialMissionPlays,
        };

        static Hero DeckHero(Player p, int slot) => p.HeroById(p.Decks[(p.CurDeck - 1) * 3 + slot]);

        /// <summary>
        /// The exp a hero can gain in a stage (StartStages' "expList", the most FinishStages applies): that of each mob its level
        /// script brings; none at its top level.
        /// </summary>
        static int StageExp(int stage, Hero hero) => hero.Lv >= hero.LvMax ? 0 : Tables.StageMobs(stage).Sum(mob => MobStatus(mob).Int(18));

        /// <summary>A mob's row of MOB_STATUS.csv: its status (MOB_LIST.csv) at its level, grade 0, as the game reads a mob's.</summary>
        static string[] MobStatus(int mob)
        {
            string[] m = Tables.Row("MOB_LIST", 0, mob);
            return Tables.Where("MOB_STATUS", 0, m.Int(3)).FirstOrDefault(r => r.Int(1) == 0 && r.Int(2) == m.Int(23));
        }

        /// <summary>
        /// A stage's drops (idx from 1, item 0 for gold), as StartStages hands them out and FinishStages pays those its "idx"
        /// says were picked: gold from each mob its level script brings, as much as the mob's MOB_STATUS.csv exp (the tables
        /// name no gold of a mob), then one of each item its STAGE_INFO.csv rows list (info type 3, the items the stage shows).
        /// </summary>
        static List<(int Idx, int Item, int Count)> StageDrops(int stage) => Tables.StageMobs(stage).Select(mob => (0, MobStatus(mob).Int(18)))
            .Concat(Tables.Where("STAGE_INFO", 0, stage).Where(r => r.Int(1) == 3).Select(r => (r.Int(2), 1)))
            .Select((d, i) => (i + 1, d.Item1, d.Item2)).ToList();

        static JsonArray DropsJson(List<(int Idx, int Item, int Count)> drops, bool gold) => Array(drops.Where(d => (d.Item == 0) == gold)
            .Select(d => new JsonObject { ["idx"] = d.Idx, ["itemID"] = d.Item, ["count"] = d.Count }));

        /// <summary>
        /// Adds battle exp as the game does (MyHeroInfo.AddExp): past its level's exp (Hero.ExpMax) the hero levels up; at its
        /// top level it keeps none.
        /// </summary>
        static void GainExp(Hero hero, int exp)
        {
            if (hero.Lv >= hero.LvMax) return;
            hero.Exp += exp;
            for (int max; hero.Exp > (max = hero.ExpMax());)
            {
                hero.Exp -= max;
                if (++hero.Lv >= hero.LvMax) (hero.Lv, hero.Exp) = (hero.LvMax, 0);
            }
        }

        /// <summary>Whether a time is since today's midnight.</summary>
        static bool IsToday(long time) => time >= NextMidnight - 86400;

        /// <summary>The entries of a stage (plays, charges) since today's midnight.</summary>
        static int Today(List<(int Stage, long Time)> entries, int stage) => entries.Count(e => e.Stage == stage && IsToday(e.Time));

        static JsonArray SiegeUsed(Player p, bool multi = false) => Array((multi ? p.VillainSiegeMultiUsed : p.VillainSiegeUsed).Select(g => (JsonNode)g));

        /// <summary>Today's villain siege of each chapter fought ("vsph"): its clears, and the boss HP its last finish left.</summary>
        static JsonArray SiegeDay(Player p) => Array(p.SiegeFinishes.Where(f => IsToday(f.Time)).GroupBy(f => f.Chapter)
            .Select(c => new JsonObject { ["chapID"] = c.Key, ["tc"] = c.Count(f => f.Won), ["bhv"] = c.Last().BossHp, ["bhp"] = c.Last().BossHpPercent }));

        /// <summary>
        /// The villain siege's recommended heroes of each chapter: a hero group for each of the chapter's BOSS_REWARD_REC.csv rows
        /// (the reward the hero brings, in their order), the visible groups of HERO_LIST.csv in turn from the chapter's own on.
        /// </summary>
        static JsonArray SiegeRecommended() => Array(Tables.Rows("BOSS_REWARD_REC").GroupBy(r => r.Int(0)).Select(c => new JsonObject
        {
            ["chapter"] = c.Key, ["recommendList"] = Array(c.Select((r, i) => (JsonNode)SiegeRecommendedHero(c.Key, i))),
        }));

        static int SiegeRecommendedHero(int chapter, int row)
        {
            int[] groups = Tables.Rows("HERO_LIST").Where(r => r.Int(2) == 1).Select(r => r.Int(1)).Distinct().ToArray();
            return groups[(chapter - 1 + row) % groups.Length];
        }

        /// <summary>An auto run's battle won uses its clear tickets (GAME_CONFIG.csv's AUTO_RUN_CLEAR_TICKETS); the answer tells those left.</summary>
        static void UseAutoRunTicket(Player p, long isn, JsonObject answer)
        {
            Item ticket = p.ItemByIsn(isn);
            if (ticket == null) return;
            p.UseItem(isn, Tables.Config("AUTO_RUN_CLEAR_TICKETS"));
            answer["clearTicketsLeft"] = ticket.Qty;
        }

        void AddBattlesRoutes()
        {
            Route("StatStageClear", q =>
            {
                StageStats.Add((q.Int("stageID"), q.Int("heroID"), q.Int("heroLv"), q.Long("buddyUID") ?? 0));
                return new JsonObject();
            });
            // A cleared battle of the raid on now counts a kill; the answer brings the raid's renewed score.
            Func<Request, JsonNode> finishRaid = routes["FinishRaid"];
            Route("FinishRaid", q =>
            {
                JsonNode answer = finishRaid(q);
                if (Raid.id > 0 && q.Int("stageID") == Raid.stage && q.Int("finished") == 1 && answer is JsonObject o)
                {
                    RaidKills++;
                    o["raidInfo"] = RaidInfo();
                }
                return answer;
            });
            // The week's daily mission entries, the villain siege's recommended heroes, its day and the heroes used (alone and co-op)
            // come with the login's stage records; a cleared daily mission (stage type 3) uses one entry.
            // The special missions' state and the co-op siege's fever gauge come at the sign-in too, ahead of the stage records, whose
            // reader goes on to the answer's end.
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                JsonNode answer = login(q);
                if (answer?["stagePlayInfo"] is JsonObject stages && q.Player != null)
                    (stages["weeklyDungeonTicketCount"], stages["villainSiegeUsedHeroList"], stages["villainSiegeRecommendHeroList"], stages["vsph"],
                        stages["villainSiegeMultiUsedHeroList"]) = (q.Player.WeeklyTickets, SiegeUsed(q.Player), SiegeRecommended(), SiegeDay(q.Player),
                        SiegeUsed(q.Player, true));
                if (answer is JsonObject o && !o.ContainsKey("err") && q.Player != null)
                {
                    o.Insert(0, "specialMissionsInfo", SpecialMissions(q.Player));
                    o.Insert(0, "feverPoint", q.Player.SiegeFever);
                }
                return answer;
            });
            // The renew brings the villain siege's day and the heroes used too, with the day's plays of the stages, which the renew's
            // reading of these records takes anew (a stage they don't list reads as not played today).
            Func<Request, JsonNode> renew = routes["RenewData"];
            Route("RenewData", q =>
            {
                JsonNode answer = renew(q);
                if (answer?["desc"] is JsonObject desc)
                    desc["stagePlayCountList"] = new JsonObject
                    {
                        ["todayStagePlayCountList"] = Array(q.Player.StagePlays.Select(s => s.Stage).Distinct().Where(s => Today(q.Player.StagePlays, s) > 0)
                            .Select(s => new JsonObject { ["id"] = s, ["pc"] = Today(q.Player.StagePlays, s) })),
                        ["vsph"] = SiegeDay(q.Player), ["villainSiegeUsedHeroList"] = SiegeUsed(q.Player), ["villainSiegeMultiUsedHeroList"] = SiegeUsed(q.Player, true),
                    };
                return answer;
            });
            // With each finish, a cleared special mission is one of the day's plays and adds 100 points to its act's attainment. A
            // battle won uses the auto run's clear tickets, and earns influence war points.
            Func<Request, JsonNode> finishStages = routes["FinishStages"];
            Route("FinishStages", q =>
            {
                JsonNode answer = finishStages(q);
                if (answer is not JsonObject o)
                    return answer;
                if (q.Int("stageID") / 10000 == 3)
                {
                    if (q.Int("finished") == 1) q.Player.WeeklyTickets--;
                    o["weeklyDungeonTicketCount"] = q.Player.WeeklyTickets;
                }
                if (SpecialMissionActs.TryGetValue(q.Int("stageID"), out int act))
                {
                    if (q.Int("finished") == 1)
                    {
                        q.Player.SpecialMissionPlays++;
                        q.Player.SpecialMissionAp[act] = q.Player.SpecialMissionAp.GetValueOrDefault(act) + 100;
                    }
                    o["specialMissionsInfo"] = SpecialMissions(q.Player);
                }
                if (q.Int("finished") == 1)
                {
                    if (q.Player.AutoRun.Ticket != 0) UseAutoRunTicket(q.Player, q.Player.AutoRun.Ticket, o);
                    if (InfluenceWarWon(q.Player, q.Int("stageID")) is JsonObject war) o["facAllInfo"] = war;
                }
                return answer;
            });
            // An act whose attainment is full (its button shows then) starts its hot time (its missions play without the day's count) and spends it.
            Route("EnterSpecialMissionHotTime", q =>
            {
                Player p = q.Player;
                int act = q.Int("act");
                (p.SpecialMissionAp[act], p.SpecialMissionHotTime[act]) = (0, Now);
                return new JsonObject { ["specialMissionsInfo"] = SpecialMissions(p), ["updateItemList"] = new JsonArray() };
            });
            // A won event arena match adds 20 points to the player's; the answer brings the points before, won and now.
            Func<Request, JsonNode> finishEventArena = routes["FinishEventArena"];
            Route("FinishEventArena", q =>
            {
                JsonNode answer = finishEventArena(q);
                Player p = q.Player;
                int won = q.Int("gameRet") == 1 ? 20 : 0;
                answer["prevEventArenaPoint"] = p.EventArenaPoint;
                answer["addEventArenaPoint"] = won;
                answer["currentEventArenaPoint"] = p.EventArenaPoint += won;
                return answer;
            });
        }
    }
}
