// Stand-in for the game's HTTP server: the play modes beyond the stage — co-op villain siege, the boss raid,
// dimension rifts, events and event missions.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>
        /// The boss raid on now (a row of WORLD_BOSS_RAID_SET/_DIFFICULTY: raid id, boss mob, raid stage), open from an
        /// hour ago for a day; raid id 0: none is scheduled. A test schedules one.
        /// </summary>
        public (int id, int mob, int stage) Raid;

        /// <summary>
        /// Whether the timed events run (from an hour ago for a day): an event stage (event type 10: stage 100101, no
        /// ticket), an event quest (type 11: the missions of group 1) and a weekly attendance (type 9: the first group of
        /// WEEKLY_ATTEND_REWARD.csv). None runs unless a test sets it.
        /// </summary>
        public bool EventsRunning;
        const int WeeklyAttendanceNo = 3;
        static int WeeklyAttendGroup => Tables.Rows("WEEKLY_ATTEND_REWARD").Select(r => r.Int(0)).FirstOrDefault();

        JsonArray Events()
        {
            JsonObject Event(int no, int type, int value, string title, string stage) => new JsonObject
            {
                ["eventNo"] = no, ["eventType"] = type, ["eventValue"] = value, ["sTime"] = Now - 3600, ["eTime"] = Now + 86400,
                ["title"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(title)), ["msg"] = "", ["extVal"] = "", ["stage"] = stage,
            };
            return EventsRunning ? new JsonArray(Event(1, 10, 0, "Event stages", "0:10:1:100101:100101"), Event(2, 11, 1, "Event quest", ""),
                Event(WeeklyAttendanceNo, 9, WeeklyAttendGroup, "Weekly attendance", "")) : new JsonArray();
        }

        /// <summary>The player's own dimension rift, opened until the day's end, as the game reads it (state 1: opened).</summary>
        static JsonObject Rift(Player p) => new JsonObject
        {
            ["uID"] = p.Uid, ["nick"] = p.NickBase64, ["hsg"] = p.RiftGroup, ["TTL"] = p.RiftEnd, ["cur"] = p.RiftClears, ["max"] = 5,
            ["joined"] = p.RiftClears, ["st"] = 1, ["lv"] = p.Vip, ["drAtt"] = p.RiftAttainment,
        };

        /// <summary>The raid on now as the game reads it: the kills so far (RaidKills) and its goal, the killCount of its first
        /// WORLD_BOSS_RAID_DIFFICULTY.csv row that the kills haven't passed (else its last), as DBTable.GetRaidDiffcultData picks it.</summary>
        JsonObject RaidInfo() => new JsonObject
        {
            ["isEnableRaid"] = Raid.id > 0 ? 1 : 0,
            ["raidList"] = Raid.id > 0 ? new JsonArray(new JsonObject
            {
                ["id"] = Raid.id, ["mob"] = Raid.mob, ["stage"] = Raid.stage, ["start"] = Now - 3600, ["end"] = Now + 86400,
                ["clearCnt"] = RaidGoal(), ["killCnt"] = RaidKills, ["isOpen"] = 1,
            }) : new JsonArray(),
        };

        int RaidGoal()
        {
            string[][] rows = Tables.Where("WORLD_BOSS_RAID_DIFFICULTY", 0, Raid.id).ToArray();
            return (rows.FirstOrDefault(r => r.Int(3) >= RaidKills) ?? rows.LastOrDefault()).Int(3);
        }

        void AddModesRoutes()
        {
            // The running events come with the login and each renewal, the day's rift search chances with the login. A rift search finds group 1 of
            // HIDDEN_STAGE_GROUP.csv; opening it uses a chance and opens a new rift (no clears, no attainment) to the day's end.
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                JsonNode answer = login(q);
                // Ahead of the stage records, whose reader goes on to the answer's end.
                if (answer is JsonObject o && !o.ContainsKey("err") && q.Player != null)
                {
                    o.Insert(0, "leftHiddenEncounters", q.Player.RiftChances);
                    o.Insert(0, "events", Events());
                }
                return answer;
            });
            Func<Request, JsonNode> renew = routes["RenewData"];
            Route("RenewData", q =>
            {
                JsonNode answer = renew(q);
                if (answer?["desc"] is JsonObject desc) desc.Insert(0, "events", Events());
                return answer;
            });
            Route("ListHiddenStage", q => new JsonObject
            {
                ["hiddenStages"] = q.Player.RiftEnd > Now ? new JsonArray(Rift(q.Player)) : new JsonArray(), ["cntDrAtt"] = q.Player.RiftAttainments,
            });
            // The first search is free, each search again costs the gold of GAME_CONFIG.csv's research cost and more each time.
            Route("SearchDimensionalRift", q =>
            {
                Player p = q.Player;
                int gold = p.RiftSearches == 0 ? 0 : Config("HIDDEN_STAGE_RESEARCH_COST") + (p.RiftSearches - 1) * Config("HIDDEN_STAGE_RESEARCH_ADD_COST");
                if (p.Gold < gold) return Err(NotEnoughGold);
                p.Gold -= gold;
                (p.RiftGroup, p.RiftSearches) = (1, p.RiftSearches + 1);
                return new JsonObject
                {
                    ["leftHiddenEncounters"] = p.RiftChances, ["openHiddenGroup"] = p.RiftGroup, ["crhsg"] = p.RiftSearches, ["ugi"] = p.Ugi(),
                };
            });
            Route("OpenDimensionRift", q =>
            {
                Player p = q.Player;
                (p.RiftChances, p.RiftSearches, p.RiftEnd, p.RiftClears, p.RiftAttainment) = (p.RiftChances - 1, 0, NextMidnight, 0, 0);
                JsonObject rift = Rift(p);
                rift["leftHiddenEncounters"] = p.RiftChances;
                return new JsonObject { ["desc"] = rift };
            });
            // A clear of the player's open rift counts a clear of it and adds its stage's attainment score (STAGE_CLEAR_REWARD.csv, by
            // the rank won) to its attainment. A rift whose attainment reaches GAME_CONFIG.csv's HIDDEN_STAGE_ATTAINMENT is one more
            // rift attained, and pays that count's row of HIDDEN_STAGE_REWARD.csv.
            Func<Request, JsonNode> finishStages = routes["FinishStages"];
            Route("FinishStages", q =>
            {
                JsonNode answer = finishStages(q);
                Player p = q.Player;
                if (answer is not JsonObject o || q.Int("finished") != 1 || q.Long("ownerUID") != p.Uid || q.Int("hsg") != p.RiftGroup || p.RiftEnd <= Now)
                    return answer;
                int max = Config("HIDDEN_STAGE_ATTAINMENT"), before = p.RiftAttainment;
                p.RiftClears++;
                p.RiftAttainment += ClearRewardRow(q).Int(5);
                if (before < max && p.RiftAttainment >= max)
                {
                    p.RiftAttainments++;
                    if (Tables.Row("HIDDEN_STAGE_REWARD", 0, p.RiftAttainments) is string[] reward && Grant(p, reward.Int(1), reward.Int(2), reward.Int(3)) is Item item)
                        ((JsonArray)o["updateItemList"]).Add(item.Json());
                }
                (o["drAtt"], o["cntDrAtt"], o["ugi"]) = (p.RiftAttainment, p.RiftAttainments, p.Ugi());
                return answer;
            });

            // Co-op villain siege: the chapter's stage (type 19, step 1) and a game key for the room. Each member's hero ("uID:hero
            // group") is used for the day's co-op siege, as the siege alone uses its team (and answered with each finish).
            Route("StartVillainSiegeMulti", q =>
            {
                Player p = q.Player;
                foreach (string member in q.Base64("uIDnHeroGroupIDList").Split(',', StringSplitOptions.RemoveEmptyEntries))
                    if (member.Split(':') is [string uid, string group] && players.TryGetValue(long.Parse(uid), out Player m)
                        && !m.VillainSiegeMultiUsed.Contains(int.Parse(group)))
                        m.VillainSiegeMultiUsed.Add(int.Parse(group));
                p.StageId = 190001 + q.Int("chapter", 1) * 100;
                p.GameKey++;
                return new JsonObject { ["stageID"] = p.StageId, ["gameKey"] = p.GameKey };
            });

            // The raid boss: the scheduled raid and the player's daily count. Read as it comes, up to the first
            // object's end: the raid object goes last.
            Route("GetBossRaidInfo", q => new JsonObject
            {
                ["playRaidCnt"] = q.Player.RaidPlays, ["maxPlayRaidCnt"] = 3, ["usedRaidHeroes"] = new JsonArray(),
                ["raidInfo"] = RaidInfo(),
            });
        }
    }
}
