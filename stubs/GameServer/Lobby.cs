// Stand-in for the game's HTTP server: what the lobby asks for — the daily renewal, mail, options and
// tutorial steps, the shop's rotation list (empty) — and the rewards (REWARD_TYPE) given to a player.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>A reward of a RANDOM_PICK.csv group (2 REWARD_TYPE, 3 value, 4 qty), drawn among its rows; null when it has none.</summary>
        static string[] Pick(int group)
        {
            string[][] picks = Tables.Where("RANDOM_PICK", 0, group).ToArray();
            return picks.Length == 0 ? null : picks[random.Next(picks.Length)];
        }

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
                case 100: return p.AddItem(value, qty, Tables.Row("ITEM", 0, value).Int(2));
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

        /// <summary>
        /// Hands over the mails' rewards. A choice mail (REWARD_TYPE 106: a ticket of ITEM.csv whose useValue is its group of
        /// RANDOM_PICK.csv) gives the pick chosen (selectId), and stays while none of its picks is chosen. A hero (101) comes as
        /// a new hero, or as its heroMapRefundCount of its hero maps (HERO_LIST.csv) where the player has its group.
        /// </summary>
        static JsonObject Receive(Player p, List<Mail> mails, int selectId = 0)
        {
            var items = new List<Item>();
            var heroes = new List<Hero>();
            var rewards = new List<JsonNode>();
            foreach (Mail m in mails)
            {
                (int type, int value, int qty) = (m.RewardType, m.RewardValue, m.RewardQty);
                if (type == 106)
                {
                    string[] pick = Tables.Where("RANDOM_PICK", 0, Tables.Row("ITEM", 0, value).Int(6)).FirstOrDefault(r => r.Int(3) == selectId);
                    if (pick == null) continue;
                    (type, value, qty) = (pick.Int(2), pick.Int(3), pick.Int(4));
                }
                string[] hero = type == 101 ? Tables.Row("HERO_LIST", 0, value) : null;
                if (hero != null && p.HeroByGroup(hero.Int(1)) == null && heroes.All(h => h.Gid != hero.Int(1)))
                    heroes.Add(NewHero(value));
                else
                {
                    if (hero != null) (type, value, qty) = (100, hero.Int(12), hero.Int(14));
                    if (qty > 0) items.Add(Grant(p, type, value, qty));
                }
                rewards.Add(Reward(type, value, qty));
                p.Mails.Remove(m);
            }
            p.Heroes.AddRange(heroes);
            return new JsonObject
            {
                ["mailNoList"] = Array(mails.Where(m => !p.Mails.Contains(m)).Select(m => new JsonObject { ["no"] = m.No })),
                ["attachList"] = Array(rewards), ["updateItemList"] = Player.ItemList(items),
                ["newHeroList"] = Array(heroes.Select(h => h.Json())), ["unreadMailCount"] = p.Mails.Count,
                ["friendshipPoint"] = p.FriendshipPoint, ["arenaTrophy"] = p.Trophy, ["chaoticStone"] = p.ChaoticStone, ["ugi"] = p.Ugi(),
            };
        }

        const int AccountNotFound = 50024;

        void AddLobbyRoutes()
        {
            Route("IamAlive", q => new JsonObject());
            // The arena's last season, where one ended, comes with its league, rank and players (the league reward popup shows it).
            Route("RenewData", q =>
            {
                var arena = new JsonObject { ["arenaLife"] = q.Player.ArenaLife, ["arenaMaxLife"] = 5, ["arenaPoint"] = q.Player.ArenaPoint };
                if (q.Player.LastSeason.League > 0)
                    (arena["prevLeagudID"], arena["prevRank"], arena["prevUserCnt"]) = (q.Player.LastSeason.League, q.Player.LastSeason.Rank, q.Player.LastSeason.Players);
                return new JsonObject
                {
                    ["desc"] = new JsonObject
                    {
                        ["dayOfWeek"] = q.Player.DayOfWeek, ["nextMidnight"] = NextMidnight, ["attendanceCount"] = q.Player.AttendanceCount,
                        ["clearTicketsLeft"] = 0, ["deleteBuddyCount"] = 0, ["leftHiddenEncounters"] = q.Player.RiftChances, ["arenaInfo"] = arena,
                    },
                };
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
            // The device's account changes from cID's player to newCID's, which must be one: requests without a session are then its.
            Route("ChangeAccount", q =>
            {
                Player next = players.Values.FirstOrDefault(x => x.Cid == q.Text("newCID"));
                if (next == null) return Err(AccountNotFound);
                lastPlayer = next;
                return new JsonObject();
            });
            foreach (string name in new[] { "CompleteQuest", "UpdateMPayInfoCN", "AbusingReport" })
                Route(name, q => new JsonObject());

            // ---- mail
            // The game reads the friendship points the player earned inside the list's entries.
            Route("MailList", q => new JsonObject
            {
                ["mailList"] = Array(q.Player.Mails.Select(m =>
                {
                    JsonObject mail = MailJson(m);
                    mail["earningBuddyPoint"] = q.Player.BuddyPointsEarned;
                    return mail;
                })),
            });
            Route("MailReceiveItem", q => Receive(q.Player, q.Player.Mails.Where(m => m.No == q.Long("no")).ToList(), q.Int("selectID")));
            Route("MailReceiveItemAll", q => Receive(q.Player, q.Player.Mails.Where(m => (m.RewardType == 4) == (q.Int("category") == 3)).ToList()));

            // ---- the shop's rotation list: empty
            Route("GetRotationGoodsList", q => new JsonObject { ["rotationGoodsList"] = new JsonArray() });
        }
    }
}
