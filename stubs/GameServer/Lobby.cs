// Stand-in for the game's HTTP server: what the lobby asks for — the daily renewal, mail, options and
// tutorial steps, the shop's rotation list (empty) — and the rewards (REWARD_TYPE) given to a player.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>Gives a reward (REWARD_TYPE: 1 energy, 2 cash, 3 gold, 4 friendship, 5 trophy, 6 chaotic stone, 8 antimatter, 100 item,
        /// 101 hero, 105 costume); returns the item stack it changed.</summary>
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
                case 101: if (NewHero(value) is Hero hero && p.HeroByGroup(hero.Gid) == null) p.Heroes.Add(hero); break;   // once a group
                case 105: p.Costumes[value] = Tables.Row("HERO_LIST", 32, value).Int(1); break;   // the group of its HERO_LIST.csv rows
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
            Route("GetAccountInfo", q =>
            {
                Player other = players.Values.FirstOrDefault(x => x.Cid == q.Text("cID")) ?? q.Player;
                return new JsonObject { ["sLv"] = other.ShieldLevel, ["nick"] = other.NickBase64 };
            });
            foreach (string name in new[] { "ChangeAccount", "CompleteQuest", "UpdateMPayInfoCN", "AbusingReport" })
                Route(name, q => new JsonObject());

            // ---- mail
            Route("MailList", q => new JsonObject
            {
                ["mailList"] = Array(q.Player.Mails.Select(m => (JsonNode)MailJson(m))), ["earningBuddyPoint"] = 0,
            });
            Route("MailReceiveItem", q => Receive(q.Player, q.Player.Mails.Where(m => m.No == q.Long("no")).ToList()));
            Route("MailReceiveItemAll", q => Receive(q.Player, q.Player.Mails.Where(m => (m.RewardType == 4) == (q.Int("category") == 3)).ToList()));

            // ---- the shop's rotation list: empty
            Route("GetRotationGoodsList", q => new JsonObject { ["rotationGoodsList"] = new JsonArray() });
        }
    }
}
