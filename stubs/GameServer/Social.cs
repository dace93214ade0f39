// Stand-in for the game's HTTP server: requests between players — alliances and their co-op mode,
// friends, the event arena's matches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class Alliance
    {
        public long Id, Owner;
        public string Name, Country = "en", Notice = "";
        public bool AutoJoin = true;
        public int Level = 1, Exp;
        public readonly Dictionary<long, int> Members = new Dictionary<long, int>();   // uID -> grade as the game codes it (0 master, 10 first grade, 20 member)
        public readonly List<long> Requests = new List<long>();
    }

    public sealed partial class WebServer
    {
        readonly Dictionary<long, Alliance> alliances = new Dictionary<long, Alliance>();
        readonly Dictionary<(long, long), long> nextGive = new Dictionary<(long, long), long>();   // (giver, friend) -> when points can be given again
        readonly Dictionary<long, int> deletes = new Dictionary<long, int>();   // uID -> friends deleted (this server runs for a day at most)
        const int Master = 0, FirstGrade = 10, Ordinary = 20, AllianceNotFound = 190001, AllianceAlready = 190028;
        const int FriendNotExist = 50004, FriendAcceptNotExist = 50011;

        static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));

        /// <summary>Another player as lists show them (friends, alliance members).</summary>
        JsonObject User(long uid)
        {
            Player p = PlayerOf(uid);
            Hero rep = p.HeroById(p.RepHero);
            return new JsonObject
            {
                ["uID"] = uid, ["nick"] = p.NickBase64, ["llTime"] = Now, ["sLv"] = p.ShieldLevel, ["hID"] = rep?.Id ?? 0,
                ["lv"] = rep?.Lv ?? 1, ["aLv"] = rep?.Awaken ?? 0, ["ngTime"] = 0, ["ntTime"] = 0,
            };
        }

        JsonObject Member(long uid, int grade) { JsonObject m = User(uid); (m["mGrade"], m["gwPt"]) = (grade, warScores.GetValueOrDefault(uid)); return m; }

        JsonObject AllianceJson(Alliance a) => a == null ? new JsonObject() : new JsonObject
        {
            ["guID"] = a.Id, ["gname"] = B64(a.Name), ["glv"] = a.Level, ["gExp"] = a.Exp, ["gpt"] = 0, ["country"] = a.Country,
            ["autoJoinYN"] = a.AutoJoin, ["owner"] = a.Owner, ["ownNick"] = PlayerOf(a.Owner).NickBase64, ["notice"] = B64(a.Notice),
            ["cMemCnt"] = a.Members.Count, ["mems"] = Array(a.Members.Select(m => Member(m.Key, m.Value))), ["gwPt"] = WarScore(a),
        };

        Alliance AllianceOf(Request q, string key = "guID") => alliances.TryGetValue(q.Long(key) ?? 0, out Alliance a) ? a : null;

        void Join(Alliance a, Player p, int grade)
        {
            a.Members[p.Uid] = grade;
            a.Requests.Remove(p.Uid);
            p.AllianceId = a.Id;
            p.AllianceToJoin = 0;
        }

        JsonObject MyAlliance(Player p) => new JsonObject
        {
            ["pgld"] = AllianceJson(alliances.GetValueOrDefault(p.AllianceId)), ["guID"] = p.AllianceId,
            ["lastReqJoinGuID"] = p.AllianceToJoin, ["guPenalty"] = 0,
        };

        static JsonObject NoTournament() => new JsonObject { ["atOperate"] = new JsonObject { ["isActive"] = false } };

        void AddSocialRoutes()
        {
            // ---- alliances
            Route("CreateGuild", q =>
            {
                Player p = q.Player;
                if (p.AllianceId != 0) return Err(AllianceAlready);
                var a = new Alliance { Id = 5001 + alliances.Count, Owner = p.Uid, Name = q.Base64("guildName"), Country = q.Text("country") };
                alliances[a.Id] = a;
                Join(a, p, Master);
                return MyAlliance(p);
            });
            Route("ViewGuildInfo", q => new JsonObject { ["pgld"] = AllianceJson(AllianceOf(q)) });
            Route("SearchGuild", q =>
            {
                Alliance a = alliances.Values.FirstOrDefault(x => x.Name == q.Base64("guildName"));
                return a == null ? new JsonObject() : new JsonObject { ["pgld"] = AllianceJson(a) };
            });
            Route("GetSuggestionGuildList", q =>
            {
                string lang = q.Text("lang");
                JsonArray List() => Array(alliances.Values.Where(a => lang.Length == 0 || a.Country == lang).Select(a => AllianceJson(a)));
                return new JsonObject { ["sgl"] = List(), ["sgs"] = List() };
            });
            Route("JoinGuild", q =>
            {
                Player p = q.Player;
                Alliance a = AllianceOf(q);
                if (a == null) return Err(AllianceNotFound);
                if (p.AllianceId != 0) return Err(AllianceAlready);
                if (a.AutoJoin) Join(a, p, Ordinary);
                else { a.Requests.Add(p.Uid); p.AllianceToJoin = a.Id; }
                var answer = MyAlliance(p);
                answer["pgld"] = AllianceJson(a);
                return answer;
            });
            Route("CancelGuildJoin", q =>
            {
                AllianceOf(q)?.Requests.Remove(q.Player.Uid);
                q.Player.AllianceToJoin = 0;
                return new JsonObject { ["guPenalty"] = 0, ["lastReqJoinGuID"] = 0 };
            });
            Route("GetMyGuildInfo", q =>
            {
                Player p = q.Player;
                var answer = MyAlliance(p);
                answer["pgAccept"] = p.AllianceId != 0 && q.Long("lastReqID") == p.AllianceId;
                answer["pgExile"] = false;
                return answer;
            });
            Route("GetGuildJoinReqList", q => new JsonObject
            {
                ["reqUserList"] = Array((AllianceOf(q)?.Requests ?? new List<long>()).Select(uid => Member(uid, Ordinary))),
            });
            Route("DecideGuildJoinReq", q =>
            {
                Alliance a = AllianceOf(q);
                if (a == null) return Err(AllianceNotFound);
                long target = q.Long("targetID") ?? 0;
                Player t = PlayerOf(target);
                if (q.Flag("decide"))
                {
                    if (t.AllianceId != 0 && t.AllianceId != a.Id) return Err(AllianceAlready);
                    Join(a, t, Ordinary);
                }
                else { a.Requests.Remove(target); t.AllianceToJoin = 0; }
                return new JsonObject { ["pgld"] = AllianceJson(a) };
            });
            Route("ChangeGuildMemberClass", q =>
            {
                Alliance a = AllianceOf(q);
                if (a == null) return Err(AllianceNotFound);
                long target = q.Long("targetID") ?? 0;
                int grade = q.Int("grade");
                if (grade == -10) { a.Members.Remove(target); PlayerOf(target).AllianceId = 0; }
                else if (a.Members.ContainsKey(target))
                {
                    if (grade == Master) { a.Members[a.Owner] = Ordinary; a.Owner = target; }
                    a.Members[target] = grade == -20 ? FirstGrade : grade;   // -20: first grade without a term
                }
                return new JsonObject { ["pgld"] = AllianceJson(a) };
            });
            Route("ChangeGuildSetting", q =>
            {
                Alliance a = AllianceOf(q);
                if (a == null) return Err(AllianceNotFound);
                a.AutoJoin = q.Flag("autoJoinYN");
                a.Notice = q.Base64("notice");
                a.Country = q.Text("country");
                return new JsonObject { ["pgld"] = AllianceJson(a) };
            });
            Route("WithdrawGuild", q =>
            {
                Alliance a = AllianceOf(q);
                a?.Members.Remove(q.Player.Uid);
                q.Player.AllianceId = 0;
                if (a != null && a.Members.Count == 0) alliances.Remove(a.Id);
                return new JsonObject { ["guPenalty"] = 0, ["lastReqJoinGuID"] = 0 };
            });
            Route("DisbandGuild", q =>
            {
                Alliance a = AllianceOf(q);
                if (a == null) return Err(AllianceNotFound);
                foreach (long uid in a.Members.Keys) PlayerOf(uid).AllianceId = 0;
                alliances.Remove(a.Id);
                return new JsonObject();
            });

            // ---- friends: players of this process
            JsonNode Buddy(Player p, long uid)
            {
                JsonObject friend = User(uid);
                friend["ngTime"] = nextGive.GetValueOrDefault((p.Uid, uid));
                return friend;
            }
            Route("ListBuddy", q => new JsonObject { ["buddies"] = Array(q.Player.Friends.Select(uid => Buddy(q.Player, uid))) });
            // The players whose channel ids (cID) the game asks: its SNS friends who play, with their cID.
            Route("ListSNSBuddy", q =>
            {
                string[] asked = q.Base64("cIDList").Split(',');
                return new JsonObject
                {
                    ["buddies"] = Array(players.Values.Where(o => asked.Contains(o.Cid)).Select(o =>
                    {
                        JsonNode friend = Buddy(q.Player, o.Uid);
                        friend["cID"] = o.Cid;
                        return friend;
                    })),
                };
            });
            Route("ListReqBuddy", q => new JsonObject
            {
                ["reqBuddy"] = Array(q.Player.FriendRequests.Select(uid => User(uid))),
                // The other players, neither friends nor asked by this one (as many as GAME_CONFIG.csv's FRIEND_RECOMMAND_LIST_MAX).
                ["suggestion"] = Array(players.Keys.Where(uid => uid != q.Player.Uid && !q.Player.Friends.Contains(uid)
                    && !players[uid].FriendRequests.Contains(q.Player.Uid)).Take(Tables.Config("FRIEND_RECOMMAND_LIST_MAX")).Select(uid => User(uid))),
            });
            Route("ViewBuddyInfo", q =>
            {
                Player o = PlayerOf(q.Long("buddyUID") ?? 0);
                Alliance a = alliances.GetValueOrDefault(o.AllianceId);
                // The inventory the profile reads is what the heroes wear (ISO-8 pieces, cards).
                return new JsonObject
                {
                    ["sLv"] = o.ShieldLevel, ["sExp"] = o.ShieldExp, ["heroID"] = o.DeckList(), ["curDeckNo"] = o.CurDeck, ["heroList"] = o.HeroList(),
                    ["inventory"] = Player.ItemList(o.Items.Where(i => i.Wear)), ["allv"] = a?.Level ?? 0, ["an"] = a == null ? "" : B64(a.Name),
                    ["countryCode"] = o.Country, ["repHeroId"] = o.RepHero,
                };
            });
            Route("SearchUID", q =>
            {
                Player o = players.Values.FirstOrDefault(x => x.Nick == q.Base64("nick"));
                return o == null ? Err(FriendNotExist) : User(o.Uid);
            });
            Route("ReqBuddy", q =>
            {
                long uid = q.Long("buddyUID") ?? 0;
                if (!players.ContainsKey(uid)) return Err(FriendNotExist);
                PlayerOf(uid).FriendRequests.Add(q.Player.Uid);
                return new JsonObject { ["buddy"] = uid };
            });
            Route("AcceptBuddy", q =>
            {
                long uid = q.Long("buddyUID") ?? 0;
                if (!q.Player.FriendRequests.Remove(uid)) return Err(FriendAcceptNotExist);
                if (q.Flag("deny")) return new JsonObject { ["deny"] = uid };
                q.Player.Friends.Add(uid);
                PlayerOf(uid).Friends.Add(q.Player.Uid);
                return new JsonObject { ["add"] = uid, ["openHiddenGroup"] = 0 };
            });
            Route("DeleteBuddy", q =>
            {
                long uid = q.Long("buddyUID") ?? 0;
                q.Player.Friends.Remove(uid);
                PlayerOf(uid).Friends.Remove(q.Player.Uid);
                deletes[q.Player.Uid] = deletes.GetValueOrDefault(q.Player.Uid) + 1;
                return new JsonObject { ["buddy"] = uid, ["deleteBuddyCount"] = deletes[q.Player.Uid] };
            });
            // A friend given points (buddyUID -1: every friend due; an SNS friend: one of the players buddyUIDList names) gets
            // them and can be given again a day later; the giver earns as many back ("ePt").
            JsonObject Give(Player p, IEnumerable<long> friends)
            {
                int earned = 0;
                foreach (long friend in friends.Where(f => nextGive.GetValueOrDefault((p.Uid, f)) <= Now).ToList())
                {
                    PlayerOf(friend).FriendshipPoint += Tables.Config("FRIEND_POINT_SEND");
                    nextGive[(p.Uid, friend)] = Now + 86400;
                    earned += Tables.Config("FRIEND_POINT_SEND");
                }
                p.FriendshipPoint += earned;
                p.BuddyPointsEarned += earned;
                return new JsonObject { ["ePt"] = earned };
            }
            Route("GiveBuddyPoint", q =>
            {
                long uid = q.Long("buddyUID") ?? 0;
                return Give(q.Player, q.Player.Friends.Where(f => uid == -1 || f == uid));
            });
            Route("GiveSNSBuddyPoint", q => Give(q.Player, q.Longs("buddyUIDList").Where(players.ContainsKey)));

            // ---- the alliance co-op mode
            Route("EnterGuildPveLobby", q => new JsonObject { ["pgld"] = AllianceJson(alliances.GetValueOrDefault(q.Player.AllianceId)) });
            Route("StartGuildPve", q =>
            {
                q.Player.GameKey++;
                return new JsonObject
                {
                    ["pgld"] = AllianceJson(alliances.GetValueOrDefault(q.Player.AllianceId)), ["stageID"] = q.Player.StageId,
                    ["gameKey"] = q.Player.GameKey, ["item"] = new JsonArray(),
                };
            });
            Route("FinishGuildPve", q => new JsonObject
            {
                ["Hero"] = new JsonArray(), ["updateItemList"] = new JsonArray(), ["sLv"] = q.Player.ShieldLevel,
                ["sExp"] = q.Player.ShieldExp, ["pgld"] = AllianceJson(alliances.GetValueOrDefault(q.Player.AllianceId)),
            });

            // ---- the event arena (SocialJobs.cs reports one as running)
            // The player's standing and team, and the event's ranking: the players who played it, by their points.
            Route("GetEventArenaInfo", q =>
            {
                Player p = q.Player;
                List<Player> ranked = players.Values.Where(o => o == p || o.EventArenaPlays > 0)
                    .OrderByDescending(o => o.EventArenaPoint).ThenBy(o => o.Uid).ToList();
                int rank = ranked.IndexOf(p) + 1;
                return new JsonObject
                {
                    ["eventArenaInfo"] = new JsonObject
                    {
                        ["eventArenaPoint"] = p.EventArenaPoint, ["totalPCnt"] = p.EventArenaPlays,
                        ["heroList"] = Array(p.EventArenaTeam.Select(g => (JsonNode)g)),
                    },
                    ["myRank"] = new JsonObject { ["rank"] = rank, ["eventArenaPoint"] = p.EventArenaPoint },
                    ["rankList"] = new JsonArray(new JsonObject
                    {
                        ["eventID"] = q.Int("eventID"), ["rank"] = rank, ["userCnt"] = ranked.Count, ["eventArenaPoint"] = p.EventArenaPoint,
                    }),
                    ["rankerList"] = Array(ranked.Select((o, i) =>
                    {
                        Hero leader = o.HeroById(o.Decks[0]);
                        return new JsonObject
                        {
                            ["nick"] = o.Nick, ["eventArenaPoint"] = o.EventArenaPoint, ["rank"] = i + 1,
                            ["leaderHeroID"] = leader?.Id ?? 0, ["leaderHeroLv"] = leader?.Lv ?? 0, ["aLv"] = leader?.Awaken ?? 0,
                        };
                    })),
                };
            });
            // The ready screen's search is free and starts the count of rematches (the match screen's, isFree 0) again; a rematch
            // takes the rematch fee the event lists (100 gold, see EventArenas).
            Route("MatchingEventArena", q =>
            {
                if (q.Flag("isFree")) q.Player.EventArenaRematches = 0;
                else (q.Player.EventArenaRematches, q.Player.Gold) = (q.Player.EventArenaRematches + 1, q.Player.Gold - 100);
                return new JsonObject
                {
                    ["oppositeData"] = Opponent(q.Player, 900002), ["rematchCnt"] = q.Player.EventArenaRematches, ["rematchMaxCnt"] = 3, ["ugi"] = q.Player.Ugi(),
                };
            });
            // The start takes the entrance fee the event lists (100 gold, see EventArenas).
            Route("RenewalStartEventArena", q =>
            {
                q.Player.Gold -= 100;
                q.Player.EventArenaPlays++;
                q.Player.EventArenaTeam.Clear();
                q.Player.EventArenaTeam.AddRange(q.Longs("heroList").Select(id => q.Player.HeroById((int)id)?.Gid ?? 0));
                return new JsonObject { ["gameKey"] = ++q.Player.GameKey, ["ugi"] = q.Player.Ugi() };
            });
            // The match's master client asks for both players: each gets a game key of its own and the points at stake.
            Route("RealtimeEventArenaStart", q =>
            {
                JsonObject Info(Player p) => new JsonObject
                {
                    ["uID"] = p.Uid, ["gameKey"] = ++p.GameKey, ["eventID"] = q.Int("eventID"), ["winPoint"] = 20, ["losePoint"] = 10,
                };
                return new JsonObject { ["myGameInfo"] = Info(q.Player), ["opponentGameInfo"] = Info(PlayerOf(q.Long("opponentUID") ?? 0)) };
            });
            Route("RealtimeEventArenaAbnormalStart", q =>
            {
                q.Player.GameKey++;
                return new JsonObject { ["gameKey"] = q.Player.GameKey, ["oppositeData"] = Opponent(q.Player, 900002), ["winPoint"] = 20, ["losePoint"] = 10 };
            });
            Route("FinishEventArena", q => new JsonObject { ["gameRet"] = q.Int("gameRet"), ["dayOfWeek"] = q.Player.DayOfWeek });
            Route("RealtimeEventArenaAbusingReport", q => new JsonObject());

            // ---- the rest
            Route("ViewCandidate", q => new JsonObject());
            Route("friendlist", q => new JsonObject { ["friendList"] = new JsonArray() });
            Route("XiaomiUpdateRID", q => new JsonObject());
            Route("survivallevelend", q => new JsonObject());
        }
    }
}
