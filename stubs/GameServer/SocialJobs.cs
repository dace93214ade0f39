// Stand-in for the game's HTTP server: the social jobs beyond Social.cs — the nick change, the arena's opponent list, an event arena and an
// influence war a test reports as running, the price of an alliance, the alliance war's plays, rules and weekly ranking, and a running
// alliance tournament (schedule, round of 16, votes, teams, matches and their results, the hall of fame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>The number of the event arena this server reports as running (0: none); a test sets it.</summary>
        public int EventArenaNo;

        /// <summary>Whether the event arena this server reports is realtime (through the room server) or against a computer opponent.</summary>
        public bool EventArenaRealtime = true;

        /// <summary>The running event arena: realtime or not, open since an hour for a day more, 100 gold to enter, no ticket limit.</summary>
        JsonArray EventArenas() => EventArenaNo == 0 ? new JsonArray() : new JsonArray(new JsonObject
        {
            ["eventNo"] = EventArenaNo, ["title"] = B64("Event arena"), ["msg"] = B64(""), ["sTime"] = Now - 3600, ["eTime"] = Now + 86400,
            ["tType"] = 3, ["tValue"] = 0, ["tQTY"] = 100, ["rType"] = 3, ["rValue"] = 0, ["rQTY"] = 100, ["rgi"] = 1, ["isRealtime"] = EventArenaRealtime ? 1 : 0,
        });

        /// <summary>
        /// The period (the game's TOURNAMENT_PERIOD: 0 before, 1 vote, 2 round of 16, ...) the alliance tournament this server
        /// runs is in; -1: none runs. Its round of 16 is the server's alliances; a test sets it. Set to END, the tournament
        /// enters the hall of fame.
        /// </summary>
        public int TournamentPeriod
        {
            get => tournamentPeriod;
            set { if (value == End && tournamentPeriod != End) hallOfFame.Add(Standings()); tournamentPeriod = value; }
        }
        int tournamentPeriod = -1;
        const int End = 12;
        readonly JsonArray hallOfFame = new JsonArray();   // the tournaments that ended, the first first
        readonly List<(long Attacker, long Defender, long Time, int State)> tournamentResults = new List<(long, long, long, int)>();   // State: 1 won, 2 lost
        readonly Dictionary<long, long> tournamentOpponents = new Dictionary<long, long>();   // uID -> opponent of the match it started
        readonly Dictionary<long, long> cheers = new Dictionary<long, long>();              // uID -> alliance cheered for
        readonly Dictionary<long, List<int>> tournamentTeams = new Dictionary<long, List<int>>();   // uID -> hero groups

        /// <summary>The number of the influence war this server reports as running (0: none; its rules are row 1 of FACTION_EVENT.csv).</summary>
        public int InfluenceWarNo;
        const int InfluenceWarRules = 1;
        readonly Dictionary<long, int> factions = new Dictionary<long, int>();   // uID -> camp chosen (1 or 2)
        readonly Dictionary<long, (int Point, int Plays)> factionPoints = new Dictionary<long, (int, int)>();   // uID -> points won, battles that won them

        /// <summary>A camp's players, the most points first.</summary>
        List<long> CampRanking(int camp) =>
            factions.Where(f => f.Value == camp).Select(f => f.Key).OrderByDescending(uid => factionPoints.GetValueOrDefault(uid).Point).ToList();

        /// <summary>"facAllInfo": the war (open since an hour for a day more), the player's camp and standing, each camp's points, players and ranking.</summary>
        JsonObject InfluenceWar(Player p)
        {
            int camp = factions.GetValueOrDefault(p.Uid);
            JsonObject Camps(Func<int, JsonNode> each) => new JsonObject { ["1"] = each(1), ["2"] = each(2) };
            return new JsonObject
            {
                ["facEventList"] = InfluenceWarNo == 0 ? new JsonArray() : new JsonArray(new JsonObject
                {
                    ["eventNo"] = InfluenceWarNo, ["eventType"] = 13, ["eventValue"] = InfluenceWarRules, ["sTime"] = Now - 3600, ["eTime"] = Now + 86400,
                    ["title"] = B64("Influence war"), ["msg"] = B64(""),
                }),
                ["facUserInfo"] = new JsonObject { ["faction"] = camp },
                ["facUserRankInfo"] = new JsonObject
                {
                    ["rank"] = CampRanking(camp).IndexOf(p.Uid) + 1, ["point"] = factionPoints.GetValueOrDefault(p.Uid).Point,
                    ["playCnt"] = factionPoints.GetValueOrDefault(p.Uid).Plays,
                },
                ["facInfo"] = Camps(c => new JsonObject
                {
                    ["factionPoint"] = CampRanking(c).Sum(uid => factionPoints.GetValueOrDefault(uid).Point), ["userCnt"] = CampRanking(c).Count,
                }),
                ["facRankList"] = Camps(c => Array(CampRanking(c).Select((uid, i) => new JsonObject
                {
                    ["rank"] = i + 1, ["score"] = factionPoints.GetValueOrDefault(uid).Point, ["nick"] = PlayerOf(uid).NickBase64,
                    ["alliance"] = B64(alliances.GetValueOrDefault(PlayerOf(uid).AllianceId)?.Name), ["hID"] = PlayerOf(uid).RepHero,
                }))),
            };
        }

        /// <summary>
        /// A battle won in a stage while the war runs earns a player of a camp the points its stage type is worth (FACTION_EVENT_STAGE.csv:
        /// war, stage type, points): the answer's "facAllInfo" with the points won; null when none are.
        /// </summary>
        JsonObject InfluenceWarWon(Player p, int stage)
        {
            int point = Tables.Where("FACTION_EVENT_STAGE", 0, InfluenceWarRules).FirstOrDefault(r => r.Int(1) == Tables.Row("STAGE", 0, stage).Int(1)).Int(2);
            if (InfluenceWarNo == 0 || !factions.ContainsKey(p.Uid) || point == 0) return null;
            var (won, plays) = factionPoints.GetValueOrDefault(p.Uid);
            factionPoints[p.Uid] = (won + point, plays + 1);
            JsonObject war = InfluenceWar(p);
            war["facAddPt"] = point;
            return war;
        }

        readonly Dictionary<long, int> allianceWarPlays = new Dictionary<long, int>();   // uID -> alliance war plays today

        static int WarRankPage => Tables.Config("ALLIANCE_BATTLE_NUMBER_PER_PAGE");   // the game's AllianceWarRankNumberPerPage

        /// <summary>The alliances by their war scores, the best first (in founding order among equals).</summary>
        List<Alliance> WarRanked() => alliances.Values.OrderByDescending(WarScore).ToList();

        /// <summary>A page (from 1) of the alliance war's weekly ranking: every alliance, by its war score.</summary>
        JsonArray WarRanking(int page) => Array(WarRanked().Select((a, i) => (a, i)).Skip((page - 1) * WarRankPage).Take(WarRankPage).Select(r =>
        {
            JsonObject alliance = AllianceJson(r.a);
            alliance["gwRank"] = r.i + 1;
            return alliance;
        }));

        bool InTournament(Player p) => p.AllianceId != 0 && alliances.ContainsKey(p.AllianceId);

        /// <summary>"atOperate": each period starts an hour after the one before, the current one half an hour ago.</summary>
        JsonObject TournamentOperate(Player p)
        {
            if (TournamentPeriod < 0) return NoTournament();
            List<Alliance> list = alliances.Values.Take(16).ToList();
            JsonObject Guild(Alliance a, int seed) => new JsonObject
            {
                ["guildID"] = a.Id, ["guildName"] = B64(a.Name), ["country"] = a.Country, ["seedNo"] = seed, ["round"] = 16,
                ["totalCheerCount"] = cheers.Values.Count(g => g == a.Id),
            };
            return new JsonObject
            {
                ["atOperate"] = new JsonObject
                {
                    ["isActive"] = true, ["seasonID"] = 1, ["weekOrder"] = 1, ["buffGroupID"] = 1, ["rewardGroupID"] = 1,
                    ["gID"] = p.AllianceId, ["isTournamentMember"] = InTournament(p), ["cheerGID"] = cheers.GetValueOrDefault(p.Uid),
                    ["periodTime"] = Array(Enumerable.Range(0, 13).Select(i => (JsonNode)(Now + (i - TournamentPeriod) * 3600L - 1800))),
                    ["roundList"] = new JsonArray(new JsonObject
                    {
                        ["round"] = 16, ["guildList"] = Array(list.Select((a, i) => Guild(a, i))),
                    }),
                },
            };
        }

        /// <summary>Called as a match finishes (finish type 1: won): its result, against the opponent it started with.</summary>
        void TournamentFinished(Player p, int finish)
        {
            if (tournamentOpponents.Remove(p.Uid, out long opponent))
                tournamentResults.Add((p.Uid, opponent, Now, finish == 1 ? 1 : 2));
        }

        /// <summary>A player's points: one for each match it won.</summary>
        int TournamentPoints(long uid) => tournamentResults.Count(r => r.Attacker == uid && r.State == 1);

        /// <summary>An alliance's team: its members with their points, and the matches they played.</summary>
        JsonObject TournamentDetail(Alliance a) => new JsonObject
        {
            ["guildID"] = a.Id,
            ["resultList"] = Array(tournamentResults.Where(r => a.Members.ContainsKey(r.Attacker)).Select(r => new JsonObject
            {
                ["attackUID"] = r.Attacker, ["defenseUID"] = r.Defender, ["time"] = r.Time, ["battleResult"] = r.State,
            })),
            ["memberList"] = Array(a.Members.Select(m => new JsonObject
            {
                ["uID"] = m.Key, ["nick"] = PlayerOf(m.Key).NickBase64, ["mGrade"] = m.Value, ["accumPoint"] = TournamentPoints(m.Key),
            })),
        };

        /// <summary>The hall of fame's entry of the tournament ending: its alliances ranked by their points, its best player.</summary>
        JsonObject Standings()
        {
            List<Alliance> ranked = alliances.Values.Take(16).OrderByDescending(a => a.Members.Keys.Sum(TournamentPoints)).ToList();
            long mvp = ranked.SelectMany(a => a.Members.Keys).Where(u => TournamentPoints(u) > 0).OrderByDescending(TournamentPoints).FirstOrDefault();
            Alliance mvpAlliance = ranked.FirstOrDefault(a => a.Members.ContainsKey(mvp));
            return new JsonObject
            {
                ["orderNo"] = hallOfFame.Count + 1, ["mvpUID"] = mvp, ["mvpPoint"] = TournamentPoints(mvp),
                ["mvpUser"] = mvp == 0 ? "" : PlayerOf(mvp).NickBase64, ["mvpGuildName"] = B64(mvpAlliance?.Name), ["mvpGuildCountry"] = mvpAlliance?.Country ?? "",
                ["rankList"] = Array(ranked.Select((a, i) => new JsonObject
                {
                    ["guildName"] = B64(a.Name), ["country"] = a.Country, ["guildID"] = a.Id, ["tournamentRank"] = i + 1,
                    ["totalUserPoint"] = a.Members.Keys.Sum(TournamentPoints),
                })),
            };
        }

        JsonObject TournamentInfo(Player p)
        {
            JsonObject answer = TournamentOperate(p);
            if (TournamentPeriod < 0 || !InTournament(p)) return answer;
            answer["atGuildDetail"] = TournamentDetail(alliances[p.AllianceId]);
            answer["atSetHeroGroupIDList"] = Array(tournamentTeams.GetValueOrDefault(p.Uid, new List<int>()).Select(g => (JsonNode)g));
            answer["isTournamentMeber"] = true;
            return answer;
        }

        /// <summary>A player as a match shows it, with its nick and the team it set (its deck's until it sets one).</summary>
        JsonObject TournamentPlayer(long uid)
        {
            Player o = PlayerOf(uid);
            JsonObject player = Opponent(o, uid);
            player["nick"] = o.NickBase64;
            if (tournamentTeams.TryGetValue(uid, out List<int> team))
                for (int i = 0; i < 3; i++)
                {
                    player.Remove("hero" + (i + 1));
                    if (i < team.Count && o.HeroByGroup(team[i]) is Hero hero) player["hero" + (i + 1)] = hero.Json();
                }
            return player;
        }

        void AddSocialJobsRoutes()
        {
            Route("SetNick", q =>
            {
                // A nick change item (isn) is used up; the game takes it off its inventory itself.
                q.Player.Nick = q.Base64("nick");
                if (q.Long("isn") is long isn) q.Player.UseItem(isn, 1);
                return new JsonObject();
            });

            // The arena's opponents (the ready screen) and league players (the enemy list): the computer rival of the player's
            // rank and points, then the other players of its league, ranked in it by their points.
            Route("ArenaOpponentList", q =>
            {
                Player p = q.Player;
                List<Player> league = players.Values.Where(o => o.ArenaLeague == p.ArenaLeague)
                    .OrderByDescending(o => o.ArenaPoint).ThenBy(o => o.Uid).ToList();
                JsonNode Entry(long uid, string nick, Player o)
                {
                    Hero leader = o.HeroById(o.Decks[0]);
                    return new JsonObject
                    {
                        ["uID"] = uid, ["nick"] = nick, ["point"] = o.ArenaPoint, ["arenaPoint"] = o.ArenaPoint, ["leagueID"] = o.ArenaLeague,
                        ["rank"] = league.IndexOf(o) + 1, ["leaderHeroID"] = leader?.Id ?? 0, ["leaderHeroLv"] = leader?.Lv ?? 0, ["shieldLevel"] = o.ShieldLevel,
                    };
                }
                return new JsonObject
                {
                    ["opponentList"] = Array(league.Where(o => o != p).Select(o => Entry(o.Uid, o.NickBase64, o)).Prepend(Entry(900001, B64("Rival1"), p))),
                };
            });

            // The daily renewal also brings the event arenas.
            Func<Request, JsonNode> renew = routes["RenewData"];
            Route("RenewData", q =>
            {
                JsonNode answer = renew(q);
                answer["desc"]["eventArenaList"] = EventArenas();
                answer["desc"]["facAllInfo"] = InfluenceWar(q.Player);
                return answer;
            });

            // The influence war: a player picks its camp once.
            Route("FactionChoice", q =>
            {
                int camp = q.Int("faction");
                if (InfluenceWarNo != 0 && q.Int("eventID") == InfluenceWarNo && (camp == 1 || camp == 2))
                    factions.TryAdd(q.Player.Uid, camp);
                return new JsonObject { ["facAllInfo"] = InfluenceWar(q.Player) };
            });
            Route("GetFactionUserInfo", q => new JsonObject { ["facAllInfo"] = InfluenceWar(q.Player) });

            // An alliance costs the gold the game asks (GAME_CONFIG.csv's ALLIANCE_PRICE, its AllianceCreationCost); the game checks the
            // gold before it asks.
            Func<Request, JsonNode> create = routes["CreateGuild"];
            Route("CreateGuild", q =>
            {
                JsonNode answer = create(q);
                if (answer["err"] == null)
                {
                    q.Player.Gold -= Tables.Config("ALLIANCE_PRICE");
                    answer["ugi"] = q.Player.Ugi();
                }
                return answer;
            });

            // The alliance war (the co-op mode): three plays a day, counted at each start.
            Func<Request, JsonNode> lobby = routes["EnterGuildPveLobby"], start = routes["StartGuildPve"];
            Route("EnterGuildPveLobby", q =>
            {
                JsonNode answer = lobby(q);
                answer["cnfBatKey"] = Tables.Config("ALLIANCE_BATTLE_KEY");
                answer["pvePlayCnt"] = allianceWarPlays.GetValueOrDefault(q.Player.Uid);
                answer["nextResetTime"] = NextMidnight;
                // The weekly ranking: its first page, how many alliances it ranks, the player's alliance's rank.
                answer["gwRank"] = WarRanking(1);
                answer["gwJoinCnt"] = alliances.Count;
                if (answer["pgld"] is JsonObject mine && mine.Count > 0)
                    mine["gwRank"] = WarRanked().FindIndex(a => a.Id == q.Player.AllianceId) + 1;
                // Today's rules: any hero (-1: no class asked; 0: no grade, character or gender asked).
                answer["allianceBattle"] = new JsonObject
                {
                    ["CHAPTER"] = q.Player.DayOfWeek, ["STAGE_ID"] = q.Player.StageId, ["HERO_GRADE_MIN"] = 0, ["HERO_GRADE_MAX"] = 0,
                    ["HERO_TYPE"] = -1, ["CHARACTER"] = 0, ["GENDER"] = 0,
                };
                return answer;
            });
            Route("GetGuildPveRankByPage", q => new JsonObject { ["gwRank"] = WarRanking(Math.Max(1, q.Int("page"))) });
            Route("StartGuildPve", q =>
            {
                allianceWarPlays[q.Player.Uid] = allianceWarPlays.GetValueOrDefault(q.Player.Uid) + 1;
                return start(q);
            });

            // ---- the alliance tournament: players outside it cheer for one alliance, its members set their team of three
            Route("GetGuildTournamentInfo", q => TournamentInfo(q.Player));
            Route("CheerGuildTournament", q =>
            {
                if (TournamentPeriod == 1 && !InTournament(q.Player) && !cheers.ContainsKey(q.Player.Uid) && alliances.ContainsKey(q.Long("gID") ?? 0))
                    cheers[q.Player.Uid] = q.Long("gID").Value;
                return TournamentOperate(q.Player);
            });
            // A match of the round of 16 (seeds 2n and 2n+1): the two teams, a member of the other as opponent, the start.
            Route("GetGuildTournamentMatchInfo", q =>
            {
                JsonObject answer = TournamentOperate(q.Player);
                int seed = q.Int("seedNo");
                answer["atGuildDetail"] = Array(alliances.Values.Take(16).Where((a, i) => i == seed || i == seed + 1).Select(a => TournamentDetail(a)));
                return answer;
            });
            Route("GetGuildTournamentOpponentInfo", q => new JsonObject
            {
                ["atOpponentInfo"] = TournamentPlayer(q.Long("opponentUID") ?? 0), ["atMyInfo"] = TournamentPlayer(q.Player.Uid),
            });
            Route("GetGuildTournamentHallOfFame", q => new JsonObject { ["hallOfFameList"] = hallOfFame.DeepClone() });
            Route("StartGuildTournament", q =>
            {
                tournamentOpponents[q.Player.Uid] = q.Long("opponentUID") ?? 0;
                JsonObject answer = TournamentOperate(q.Player);
                answer["gameKey"] = ++q.Player.GameKey;
                return answer;
            });
            Route("SetGuildTournamentTeam", q =>
            {
                if (TournamentPeriod >= 0 && TournamentPeriod < 2 && InTournament(q.Player))
                    tournamentTeams[q.Player.Uid] = q.Longs("heroIDList").Select(id => q.Player.HeroById((int)id)?.Gid ?? 0).ToList();
                JsonObject answer = TournamentInfo(q.Player);
                answer.Remove("atGuildDetail");
                return answer;
            });
        }
    }
}
