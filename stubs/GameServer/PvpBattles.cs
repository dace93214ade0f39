// Stand-in for the game's HTTP server: the PvP battles' opponents, the alliance war's stage, scores and rewards, the tournament match's finish.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        readonly Dictionary<long, int> tournamentPoints = new Dictionary<long, int>();   // alliance id -> points of its matches
        readonly Dictionary<long, int> warScores = new Dictionary<long, int>();   // uID -> alliance war score this week
        // The alliance war battle's reward steps, which the server hands the game at the start: a battle's score reaching a
        // step's top gives its reward (REWARD_TYPE, value, qty).
        static readonly (int Min, int Max, int Type, int Value, int Qty)[] WarRewardSteps = { (0, 50, 3, 0, 100), (50, 200, 3, 0, 300) };

        /// <summary>An alliance's war score: its members'.</summary>
        int WarScore(Alliance a) => a.Members.Keys.Sum(uid => warScores.GetValueOrDefault(uid));

        /// <summary>
        /// A mob's alliance war score: the damage its kill takes (its hp: MOB_STATUS.csv's by MOB_LIST.csv's hp permille) per
        /// GAME_CONFIG.csv's ALLIANCE_BATTLE_SCORE, and the ALLIANCE_BATTLE_KILL_BONUS.
        /// </summary>
        static int WarMobScore(int mob) =>
            MobStatus(mob).Int(3) * Tables.Row("MOB_LIST", 0, mob).Int(9) / 1000 / Tables.Config("ALLIANCE_BATTLE_SCORE") + Tables.Config("ALLIANCE_BATTLE_KILL_BONUS");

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
            // Its start tells the score of each of the stage's mobs and the reward steps (WarRewardSteps); its finish adds the kills' score (idx: Base64 "mob-mob-...") to the player's and gives the
            // reward of each step it passed.
            Route("StartGuildPve", q =>
            {
                JsonNode answer = warStart(q);
                answer["stageID"] = allianceWarStage;
                answer["data"] = Array(Tables.StageMobs(allianceWarStage).Distinct().Select(mob => new JsonObject { ["idx"] = mob, ["score"] = WarMobScore(mob) }));
                answer["rewards"] = Array(WarRewardSteps.Select(r => new JsonObject
                {
                    ["scoreMin"] = r.Min, ["scoreMax"] = r.Max, ["type"] = r.Type, ["value"] = r.Value, ["qty"] = r.Qty,
                }));
                return answer;
            });
            Func<Request, JsonNode> warFinish = routes["FinishGuildPve"];
            Route("FinishGuildPve", q =>
            {
                Player p = q.Player;
                int score = q.Base64("idx").Split('-', StringSplitOptions.RemoveEmptyEntries).Sum(mob => int.TryParse(mob, out int id) ? WarMobScore(id) : 0);
                warScores[p.Uid] = warScores.GetValueOrDefault(p.Uid) + score;
                var won = WarRewardSteps.Where(r => r.Max <= score).ToList();
                List<Item> items = won.Select(r => Grant(p, r.Type, r.Value, r.Qty)).ToList();
                JsonNode answer = warFinish(q);
                answer["rewardList"] = Array(won.Select(r => Reward(r.Type, r.Value, r.Qty)));
                (answer["updateItemList"], answer["ugi"]) = (Player.ItemList(items), p.Ugi());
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
