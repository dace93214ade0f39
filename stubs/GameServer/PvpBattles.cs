// Stand-in for the game's HTTP server: the PvP battles' opponents, the alliance war's stage, the tournament match's finish.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        readonly Dictionary<long, int> tournamentPoints = new Dictionary<long, int>();   // alliance id -> points of its matches

        void AddPvpBattlesRoutes()
        {
            // The arena matches an opponent of the player's rank: its deck's heroes as they start, at level 1.
            Route("RenewalMatchingArena", q => Rookie(Arena(q.Player, false)));
            Route("RenewalStartArena", q => Rookie(Arena(q.Player, true)));

            // The alliance war is fought on its stage (an alliance stage of STAGE.csv).
            const int allianceWarStage = 140101;
            Func<Request, JsonNode> warLobby = routes["EnterGuildPveLobby"], warStart = routes["StartGuildPve"];
            Route("EnterGuildPveLobby", q =>
            {
                JsonNode answer = warLobby(q);
                answer["allianceBattle"]["STAGE_ID"] = allianceWarStage;
                return answer;
            });
            Route("StartGuildPve", q =>
            {
                JsonNode answer = warStart(q);
                answer["stageID"] = allianceWarStage;
                return answer;
            });

            // A tournament match won (finish type 1) earns its player and alliance a point.
            Route("FinishGuildTournament", q =>
            {
                int finish = q.Int("finishType"), point = finish == 1 ? 1 : 0;
                TournamentFinished(q.Player, finish);   // the match's result (SocialJobs.cs)
                tournamentPoints[q.Player.AllianceId] = tournamentPoints.GetValueOrDefault(q.Player.AllianceId) + point;
                JsonObject answer = TournamentOperate(q.Player);
                answer["finishType"] = finish;
                answer["userPoint"] = point;
                answer["totalPoint"] = tournamentPoints[q.Player.AllianceId];
                return answer;
            });
        }

        static JsonObject Rookie(JsonObject arena)
        {
            if (arena["opponent"] is JsonObject opponent)
                for (int i = 1; i <= 3; i++)
                    if (opponent["hero" + i] is JsonObject hero)
                        hero["lv"] = 1;
            return arena;
        }
    }
}
