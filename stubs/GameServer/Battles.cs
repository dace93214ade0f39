// Stand-in for the game's HTTP server: the finish of the play modes' battles beyond what their start routes answer.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>The kills of the raid on now: each cleared raid battle is one.</summary>
        public int RaidKills;

        void AddBattlesRoutes()
        {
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
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                JsonNode answer = login(q);
                if (answer?["stagePlayInfo"] is JsonObject stages && q.Player != null)
                    stages["weeklyDungeonTicketCount"] = q.Player.WeeklyTickets;
                return answer;
            });
            Func<Request, JsonNode> finishStages = routes["FinishStages"];
            Route("FinishStages", q =>
            {
                JsonNode answer = finishStages(q);
                if (q.Int("stageID") / 10000 == 3 && answer is JsonObject o)
                {
                    if (q.Int("finished") == 1) q.Player.WeeklyTickets--;
                    o["weeklyDungeonTicketCount"] = q.Player.WeeklyTickets;
                }
                return answer;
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
