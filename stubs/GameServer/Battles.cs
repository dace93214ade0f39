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
        }
    }
}
