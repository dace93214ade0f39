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
            ["acts"] = Array(SpecialMissionActs.Values.Distinct().Select(act => (JsonNode)new JsonObject
            {
                ["act"] = act, ["ap"] = p.SpecialMissionAp.GetValueOrDefault(act), ["lastHotTime"] = p.SpecialMissionHotTime.GetValueOrDefault(act),
            })),
            ["hotTimeLength"] = 3600, ["dailyPlayCount"] = p.SpecialMissionPlays,
        };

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
            // The week's daily mission entries come with the login's stage records; a cleared daily mission (stage type 3) uses one.
            // The special missions' state comes at the sign-in too, ahead of the stage records, whose reader goes on to the
            // answer's end.
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                JsonNode answer = login(q);
                if (answer?["stagePlayInfo"] is JsonObject stages && q.Player != null)
                    stages["weeklyDungeonTicketCount"] = q.Player.WeeklyTickets;
                if (answer is JsonObject o && !o.ContainsKey("err") && q.Player != null)
                    o.Insert(0, "specialMissionsInfo", SpecialMissions(q.Player));
                return answer;
            });
            // With each finish, a cleared special mission is one of the day's plays and adds 100 points to its act's attainment.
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
