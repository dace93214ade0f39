// Stand-in for the game's HTTP server: what the lobby asks for — the daily renewal, attendance,
// mail, options and tutorial steps, the shop lists (empty: nothing is for sale), the shield lab.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>Gives a reward (REWARD_TYPE: 1 energy, 2 cash, 3 gold, 4 friendship, 5 trophy, 6 chaotic stone, 8 antimatter, 100 item); returns the item stack it changed.</summary>
        static Item Grant(Player p, int type, int value, int qty)
        {
            switch (type)
            {
                case 1: p.Energy += qty; break;
                case 2: p.Cash += qty; break;
                case 3: p.Gold += qty; break;
                case 4: p.FriendshipPoint += qty; break;
                case 5: p.Trophy += qty; break;
                case 6: p.ChaoticStone += qty; break;
                case 8: p.Antimatter += qty; break;
                case 100: return p.AddItem(value, qty);
            }
            return null;
        }

        static JsonObject MailJson(Mail m) => new JsonObject
        {
            ["no"] = m.No, ["sType"] = 1, ["aType"] = m.RewardType, ["aID"] = m.RewardValue, ["aQty"] = m.RewardQty,
            ["kt"] = Now + 30 * 86400, ["nm"] = B64(m.Title), ["sNo"] = 0,
        };

        static JsonObject Receive(Player p, List<Mail> mails)
        {
            var items = new List<Item>();
            foreach (Mail m in mails)
            {
                items.Add(Grant(p, m.RewardType, m.RewardValue, m.RewardQty));
                p.Mails.Remove(m);
            }
            return new JsonObject
            {
                ["mailNoList"] = Array(mails.Select(m => (JsonNode)new JsonObject { ["no"] = m.No })),
                ["attachList"] = Array(mails.Select(m => (JsonNode)Reward(m.RewardType, m.RewardValue, m.RewardQty))),
                ["updateItemList"] = Player.ItemList(items), ["unreadMailCount"] = p.Mails.Count,
                ["friendshipPoint"] = p.FriendshipPoint, ["arenaTrophy"] = p.Trophy, ["chaoticStone"] = p.ChaoticStone, ["ugi"] = p.Ugi(),
            };
        }

        static JsonObject ShieldLab(Player p) => new JsonObject
        {
            ["shieldLab"] = new JsonObject
            {
                ["pa"] = 0, ["napt"] = Now + 3600, ["cc"] = 0,
                ["mi"] = Array(p.Machines.Select(m => (JsonNode)new JsonObject { ["id"] = m.Key, ["lv"] = m.Value })),
                ["dispatch"] = new JsonArray(), ["storeVersion"] = 1, ["storeItemList"] = new JsonArray(), ["purchaseList"] = new JsonArray(),
            },
            ["antimatter"] = p.Antimatter,
        };

        void AddLobbyRoutes()
        {
            Route("IamAlive", q => new JsonObject());
            Route("RenewData", q => new JsonObject
            {
                ["desc"] = new JsonObject
                {
                    ["dayOfWeek"] = q.Player.DayOfWeek, ["nextMidnight"] = NextMidnight, ["attendanceCount"] = q.Player.AttendanceCount,
                    ["clearTicketsLeft"] = 0, ["deleteBuddyCount"] = 0, ["leftHiddenEncounters"] = q.Player.RiftChances,
                    ["arenaInfo"] = new JsonObject { ["arenaLife"] = q.Player.ArenaLife, ["arenaMaxLife"] = 5, ["arenaPoint"] = q.Player.ArenaPoint },
                },
            });
            Route("SaveOptions", q => { q.Player.OptData = q.Text("optData"); return new JsonObject(); });
            Route("FinishTutorial", q =>
            {
                if (q.Long("tutorialInfo") is long step && step != 0) q.Player.Tutorial = step;
                return new JsonObject { ["tutorialInfo"] = q.Player.Tutorial };
            });
            Route("AttendanceInfo", q =>
            {
                // One attendance a day: the first visit of the day counts and brings gold.
                Player p = q.Player;
                var items = new List<Item>();
                if (p.AttendanceCount == 0) { p.AttendanceCount = 1; p.Gold += 1000; }
                return new JsonObject
                {
                    ["attendanceCount"] = p.AttendanceCount, ["attendanceRewardGroupID"] = 1, ["unreadMailCount"] = p.Mails.Count,
                    ["updateItemList"] = Player.ItemList(items),
                };
            });
            Route("GetTermServiceReward", q => new JsonObject { ["attachedItemList"] = new JsonArray(), ["updateItemList"] = new JsonArray() });
            Route("GetAccountInfo", q =>
            {
                Player other = players.Values.FirstOrDefault(x => x.Cid == q.Text("cID")) ?? q.Player;
                return new JsonObject { ["sLv"] = other.ShieldLevel, ["nick"] = other.NickBase64 };
            });
            foreach (string name in new[] { "ChangeAccount", "CompleteQuest", "UpdateMPayInfoCN", "AbusingReport", "ReportChat", "StatStageClear" })
                Route(name, q => new JsonObject());

            // ---- mail
            Route("MailList", q => new JsonObject
            {
                ["mailList"] = Array(q.Player.Mails.Select(m => (JsonNode)MailJson(m))), ["earningBuddyPoint"] = 0,
            });
            Route("MailReceiveItem", q => Receive(q.Player, q.Player.Mails.Where(m => m.No == q.Long("no")).ToList()));
            Route("MailReceiveItemAll", q => Receive(q.Player, q.Player.Mails.Where(m => (m.RewardType == 4) == (q.Int("category") == 3)).ToList()));

            // ---- the shop: its lists are empty
            Route("GetGoodsList", q => new JsonObject { ["goodsVersion"] = "1", ["goodsList"] = new JsonArray() });
            Route("GetRotationGoodsList", q => new JsonObject { ["rotationGoodsList"] = new JsonArray() });

            // ---- the shield lab
            Route("EnterShieldLab", q => ShieldLab(q.Player));
            Route("ChangeShieldGoodsList", q => { var a = ShieldLab(q.Player); a["ugi"] = q.Player.Ugi(); return a; });
            Route("UpgradeShieldMachine", q =>
            {
                Player p = q.Player;
                int type = q.Int("type");
                List<Item> used = q.Longs("isn").Select(isn => p.UseItem(isn, 1)).ToList();
                p.Machines[type] = p.Machines.GetValueOrDefault(type, 1) + 1;
                return new JsonObject { ["machineLv"] = p.Machines[type], ["updateItemList"] = Player.ItemList(used), ["ugi"] = p.Ugi() };
            });
            Route("CollectAntimatter", q => new JsonObject { ["antimatter"] = q.Player.Antimatter, ["pa"] = 0, ["napt"] = Now + 3600 });
            Route("ConvertMachine", q => new JsonObject { ["updateItemList"] = new JsonArray(), ["cc"] = 0, ["antimatter"] = q.Player.Antimatter });
            Route("DispatchHero", q => new JsonObject
            {
                ["dispatchInfo"] = new JsonObject { ["missionId"] = q.Int("missionID") }, ["antimatter"] = q.Player.Antimatter,
            });
            Route("GetDispatchReward", q => new JsonObject
            {
                ["dispatchRstList"] = new JsonArray(), ["attachedItemList"] = new JsonArray(), ["updateItemList"] = new JsonArray(),
                ["sLv"] = q.Player.ShieldLevel, ["sExp"] = q.Player.ShieldExp,
            });
        }
    }
}
