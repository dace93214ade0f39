// Stand-in for the game's HTTP server: odd jobs of the lobby's screens — the stage ready screen's hero map charge,
// the guide quests' rewards, the chat's reports of a line.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        // The cash a hero map charge costs (the game's VIP_MISSION_PRICE). A charge gives the stage one more hero map drop today.
        const int HeroMapChargeCash = 100;
        // The guide quests (ACHIEVEMENTS.csv, categories 300/301) and the gold (REWARD_TYPE 3) each gives.
        static readonly Dictionary<int, int> GuideQuestGold = new Dictionary<int, int> { [300001] = 1000 };

        /// <summary>The chat lines reported: who reported whom (uID and nick) for what line.</summary>
        public readonly List<(long From, long Target, string Nick, string Msg)> ChatReports = new List<(long, long, string, string)>();

        void AddMiscRoutes()
        {
            Route("ReportChat", q =>
            {
                lock (ChatReports) ChatReports.Add((q.Player.Uid, q.Long("targetUID") ?? 0, q.Base64("nick"), q.Base64("msg")));
                return new JsonObject();
            });
            Route("HeroMapChargeCount", q =>
            {
                if (q.Player.Cash < HeroMapChargeCash) return Err(NotEnoughCash);
                q.Player.Cash -= HeroMapChargeCash;
                return new JsonObject { ["todayRemainHeroMapCount"] = 1, ["ugi"] = q.Player.Ugi() };
            });
            // "gqri": the achieved guide quest, completed for its reward.
            Route("ClaimGuideQuestRewards", q =>
            {
                Player p = q.Player;
                int id = q.Int("gqri");
                if (!p.Missions.TryGetValue(id, out var quest) || quest.State != 1 || !GuideQuestGold.TryGetValue(id, out int gold)) return Err(GoodsNotFound);
                p.Missions[id] = (quest.Acc, 2);
                p.Gold += gold;
                return new JsonObject
                {
                    ["attachedItemList"] = new JsonArray(Reward(3, 0, gold)), ["achievement"] = new JsonArray(MissionJson(id, p.Missions[id])),
                    ["unreadMailCount"] = p.Mails.Count, ["friendshipPoint"] = p.FriendshipPoint, ["ugi"] = p.Ugi(),
                };
            });
        }
    }
}
