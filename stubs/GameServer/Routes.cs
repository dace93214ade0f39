// Stand-in for the game's HTTP server: the player's own requests — heroes and decks, stages,
// arena, villain siege and the boss raid — answered from and applied to the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        /// <summary>An error answer: the game reads "E" and the seven-digit code.</summary>
        static JsonObject Err(int code) => new JsonObject { ["err"] = "E" + code.ToString("D7") };
        const int NotEnoughEnergy = 80002, NotEnoughCash = 40024, NoClearTicket = 40037, NotEnoughClearTickets = 40038, RaidContinueNoCash = 230038, RaidContinueCountOver = 230036;

        /// <summary>A value of GAME_CONFIG.csv (key, value), which the game reads into its constants.</summary>
        static int Config(string key) => Tables.Row("GAME_CONFIG", 0, key).Int(1);

        static JsonArray Array(IEnumerable<JsonNode> nodes) => new JsonArray(nodes.ToArray());
        static JsonObject Reward(int type, int value, int qty) => new JsonObject { ["type"] = type, ["value"] = value, ["qty"] = qty };

        /// <summary>A computer opponent made from the player's own deck (arena and its kin).</summary>
        static JsonObject Opponent(Player p, long uid)
        {
            var o = new JsonObject
            {
                ["uID"] = uid, ["nick"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("Rival" + uid % 1000)),
                ["arenaPoint"] = p.ArenaPoint, ["sLv"] = p.ShieldLevel,
            };
            for (int i = 0; i < 3; i++)
                if (p.HeroById(p.Decks[i]) is Hero h) o["hero" + (i + 1)] = h.Json();
            return o;
        }

        JsonObject Arena(Player p, bool start)
        {
            if (start)
            {
                if (p.ArenaLife <= 0) return Err(NotEnoughEnergy);
                p.ArenaLife--;
                p.GameKey++;
            }
            return new JsonObject
            {
                ["gameKey"] = p.GameKey, ["arenaLife"] = p.ArenaLife, ["arenaMaxLife"] = 5, ["arenaPoint"] = p.ArenaPoint,
                ["arenaTrophy"] = p.Trophy, ["opponent"] = Opponent(p, 900001), ["opponentUID"] = 900001,
                ["opponentArenaPoint"] = p.ArenaPoint, ["winPoint"] = 20, ["losePoint"] = 10, ["matchCnt"] = 1,
                ["nextPriceType"] = 0, ["nextPriceValue"] = 0,
            };
        }

        void AddPlayerRoutes()
        {
            // ---- heroes (their equipment in Equipment.cs)
            // The usage ranking of all players, one entry per use counted ("sco") of the teams counted ("tsco"): the hero groups of each
            // one's current team (stages and the arena), and by boss raid stage the teams started ("a:b:c") and their assist heroes.
            Route("StatisticsHeroUsage", q =>
            {
                int[] Groups(Player p, IEnumerable<int> ids) => ids.Select(id => p.HeroById(id)?.Gid ?? 0).Where(g => g != 0).ToArray();
                List<int[]> teams = players.Values.Select(p => Groups(p, p.Decks.Skip((p.CurDeck - 1) * 3).Take(3))).ToList();
                var raids = players.Values.SelectMany(p => p.RaidTeams).GroupBy(r => r.Stage).ToList();
                JsonObject Board(IEnumerable<JsonNode> uses, int total) => new JsonObject
                {
                    ["tsco"] = total,
                    ["tbl"] = Array(uses.GroupBy(u => u.ToJsonString()).OrderByDescending(u => u.Count()).ThenBy(u => u.Key)
                        .Select((u, rank) => new JsonObject { ["rank"] = rank, ["hgi"] = u.First().DeepClone(), ["sco"] = u.Count() })),
                };
                JsonObject Raids(Func<(int Stage, int[] Heroes, int[] Assists), IEnumerable<JsonNode>> uses) => new JsonObject(raids.Select(r =>
                    KeyValuePair.Create(r.Key.ToString(), (JsonNode)Board(r.SelectMany(uses), r.Count()))));
                JsonObject single = Board(teams.SelectMany(t => t.Select(g => (JsonNode)g)), teams.Count);
                return new JsonObject
                {
                    ["desc"] = new JsonObject
                    {
                        ["stg"] = single, ["pvp"] = single.DeepClone(),
                        ["wbd"] = Raids(r => new[] { (JsonNode)string.Join(":", r.Heroes) }), ["wbh"] = Raids(r => r.Assists.Select(g => (JsonNode)g)),
                    },
                };
            });
            Route("Beyond", q =>
            {
                Player p = q.Player;
                Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
                var used = new List<Item> { p.UseItem(q.Long("heroMapISN") ?? 0, 1), p.UseItem(q.Long("artefactItemISN") ?? 0, 1) };
                if (hero != null) hero.LvMax += 5;
                return new JsonObject { ["Hero"] = Heroes(hero), ["updateItemList"] = Player.ItemList(used) };
            });
            Route("UseItemExpPotion", q => ExpItems(q, true));
            Route("T2UseHeroMap", q => ExpItems(q, false));
            Route("ChangeDeck", q =>
            {
                Player p = q.Player;
                // "heroList": the decks the game holds, deck after deck from deck 1; "deckNo": the current one.
                List<long> ids = q.Longs("heroList");
                for (int i = 0; i < Math.Min(ids.Count, p.Decks.Length); i++) p.Decks[i] = (int)ids[i];
                p.CurDeck = Math.Clamp(q.Int("deckNo", 1), 1, p.Decks.Length / 3);
                return new JsonObject();
            });
            // The next team for its price in GAME_CONFIG.csv: team 4's, then team 5's.
            Route("UnlockDeck", q =>
            {
                Player p = q.Player;
                int cash = Config(p.DecksPurchased == 0 ? "UNLOCK_TEAM_GROUP_4" : "UNLOCK_TEAM_GROUP_5");
                if (p.Cash < cash) return Err(NotEnoughCash);
                p.Cash -= cash;
                p.DecksPurchased++;
                return new JsonObject { ["numDecksPurchased"] = p.DecksPurchased, ["ugi"] = p.Ugi() };
            });
        }

        static JsonArray Heroes(Hero hero) => hero == null ? new JsonArray() : new JsonArray(hero.Json());

        /// <summary>Experience items on heroes: "heroGroupId-isn-count" (potions) or "isn-count" (hero maps, on heroGroupID).</summary>
        JsonObject ExpItems(Request q, bool potions)
        {
            Player p = q.Player;
            var items = new List<Item>();
            var heroes = new List<Hero>();
            foreach (string entry in q.Base64("items").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                long[] numbers = entry.Split('-').Select(x => long.TryParse(x, out long v) ? v : 0).ToArray();
                if (numbers.Length < 2) continue;
                Hero hero = p.HeroByGroup(potions ? (int)numbers[0] : q.Int("heroGroupID"));
                int count = (int)numbers[numbers.Length - 1];
                Item item = p.UseItem(numbers[numbers.Length - 2], count);
                items.Add(item);
                if (hero == null || item == null) continue;
                // A potion gives its ITEM.csv useValue, a hero map the hero's HERO_LIST.csv heroTierExp.
                hero.AddExp(count * (potions ? Tables.Row("ITEM", 0, item.Id).Int(6) : Tables.Row("HERO_LIST", 0, hero.Id).Int(44)));
                if (!heroes.Contains(hero)) heroes.Add(hero);
            }
            return new JsonObject
            {
                ["updateItemList"] = Player.ItemList(items), ["repHeroId"] = p.RepHero,
                ["hero"] = Array(heroes.Select(h => { JsonObject o = h.Json(); o["isBestCond"] = false; return o; })),
            };
        }

        void AddStageRoutes()
        {
            Route("StartStages", q =>
            {
                Player p = q.Player;
                int energy = Tables.Row("STAGE", 0, q.Int("stageID")).Int(8);
                if (p.Energy < energy) return Err(NotEnoughEnergy);
                // An auto run's battles, as they are won, use the clear tickets it names (GAME_CONFIG.csv's AUTO_RUN_CLEAR_TICKETS each).
                Item ticket = p.ItemByIsn(q.Long("autoRunClearTicketISN") ?? 0);
                if (q.Long("autoRunClearTicketISN") != null && (ticket?.Type != 301 || ticket.Qty < Tables.Config("AUTO_RUN_CLEAR_TICKETS")))
                    return Err(ticket == null ? NoClearTicket : NotEnoughClearTickets);
                p.AutoRun = (ticket?.Isn ?? 0, q.Int("autoRunCount"));
                p.Energy -= energy;
                p.StageId = q.Int("stageID");
                p.GameKey++;
                // The drops (StageDrops), which the game hands to its mobs. Each deck hero can gain the exp of the stage's mobs.
                var drops = StageDrops(p.StageId);
                return new JsonObject
                {
                    ["stageID"] = p.StageId, ["gameKey"] = p.GameKey, ["nextMidnight"] = NextMidnight,
                    ["coin"] = DropsJson(drops, true), ["item"] = DropsJson(drops, false), ["ugi"] = p.Ugi(),
                    ["expList"] = Array(Enumerable.Range(0, 3).Where(slot => DeckHero(p, slot) != null).Select(slot =>
                        new JsonObject { ["slot"] = slot + 1, ["exp"] = StageExp(p.StageId, DeckHero(p, slot)), ["bestCond"] = false })),
                };
            });
            Route("FinishStages", q => FinishStage(q, q.Int("finished") == 1));

            // ---- arena against a computer opponent
            Route("RealtimeArenaAbnormalStart", q => Arena(q.Player, true));
            Route("RealtimeArenaStart", q =>
            {
                Player p = q.Player;
                p.GameKey++;
                return new JsonObject
                {
                    ["gameKey"] = p.GameKey,
                    ["users"] = Array(new[] { p.Uid, q.Long("opponentUID") ?? 0 }.Select(uid => new JsonObject
                    {
                        ["uID"] = uid, ["opponentArenaPoint"] = p.ArenaPoint, ["winPoint"] = 20, ["losePoint"] = 10,
                    })),
                };
            });

            Route("ArenaInfo", q => new JsonObject
            {
                ["rank"] = 1, ["arenaPoint"] = q.Player.ArenaPoint, ["arenaLife"] = q.Player.ArenaLife, ["arenaMaxLife"] = 5,
                ["arenaChargeTime"] = 0, ["topPoint"] = q.Player.ArenaPoint, ["weeklyPlayCount"] = 0,
            });
            // Another player answers with its own team and nick; the computer rival with the asker's team.
            Route("ArenaOpponentInfo", q =>
            {
                long uid = q.Long("opponentUID") ?? 900001;
                return players.ContainsKey(uid) ? TournamentPlayer(uid) : Opponent(q.Player, uid);
            });
            // The rank reward of the season that ended, once, by mail: the ARENA_RANK_REWARD.csv row of its league (group) whose
            // rank range (rank type 1) holds its rank.
            Route("GetArenaReward", q =>
            {
                Player p = q.Player;
                string[] row = p.LastSeasonRewarded ? null : Tables.Where("ARENA_RANK_REWARD", 7, p.LastSeason.League)
                    .FirstOrDefault(r => r.Int(1) == 1 && r.Int(2) <= p.LastSeason.Rank && p.LastSeason.Rank <= r.Int(3));
                if (row != null)
                {
                    p.Mails.Add(new Mail { No = p.Mails.Select(m => m.No).DefaultIfEmpty().Max() + 1, RewardType = row.Int(4), RewardValue = row.Int(5), RewardQty = row.Int(6), Title = "Arena" });
                    p.LastSeasonRewarded = true;
                }
                return new JsonObject { ["recvRewardID"] = row.Int(0), ["unreadMailCount"] = p.Mails.Count };
            });
            Route("RenewalFinishArena", q =>
            {
                Player p = q.Player;
                int ret = q.Int("gameRet");
                int add = ret == 1 ? 20 : ret == 2 ? -Math.Min(10, p.ArenaPoint) : 0;
                p.ArenaPoint += add;
                return new JsonObject
                {
                    ["addArenaPoint"] = add, ["winStreakBonusPoint"] = 0, ["allKillBonus"] = 0, ["vipBonusTrophy"] = 0,
                    ["rewardArenaTrophy"] = 0, ["dailyRewardCnt"] = 0, ["maxDailyRewardCnt"] = 5, ["rewardArenaTrophyStatus"] = 0,
                    ["arenaPoint"] = p.ArenaPoint, ["arenaTrophy"] = p.Trophy, ["arenaLife"] = p.ArenaLife, ["unreadMailCount"] = p.Mails.Count,
                };
            });

            // ---- stage extras
            // The charges left today: GAME_CONFIG.csv's HERO_MAP_CHARGE_MAX less those bought today for the stage.
            Route("HeroMapChargeCountLeft", q => new JsonObject
            {
                ["leftResetForStage"] = Math.Max(0, Config("HERO_MAP_CHARGE_MAX") - Today(q.Player.HeroMapCharges, q.Int("stageID"))),
            });
            Route("Revival", q =>
            {
                int cost = Tables.Row("STAGE", 0, q.Int("stageID")).Int(13);   // the stage's reviveCost
                if (q.Player.Cash < cost) return Err(NotEnoughCash);
                q.Player.Cash -= cost;
                return new JsonObject { ["ugi"] = q.Player.Ugi() };
            });

            // ---- villain siege alone, and the boss raid (its schedule and start in Modes.cs)
            // A siege's team is used for the day (and answered with each finish) until a reset ticket frees its heroes.
            Route("StartVillainSiege", q =>
            {
                q.Player.SiegeTeam = q.Longs("heroGroupIDList").Select(g => (int)g).ToArray();
                q.Player.VillainSiegeUsed.AddRange(q.Player.SiegeTeam.Except(q.Player.VillainSiegeUsed).ToList());
                q.Player.GameKey++;
                return new JsonObject { ["stageID"] = q.Int("stageID"), ["gameKey"] = q.Player.GameKey };
            });
            // A won siege gives its chapter's rewards (BOSS_REWARD.csv: chapter, order, type, value, qty; the chapter as the result
            // panel reads it from the stage), and the chapter's BOSS_REWARD_REC.csv row of each recommended hero in the team (its nth
            // row for its nth hero, as the panel picks them) as "recReward". Each finish is kept for the day (its boss HP left, a clear).
            Route("FinishVillainSiege", q =>
            {
                Player p = q.Player;
                (int chapter, bool won) = (q.Int("stageID") / 100 % 100, q.Int("finishType") == 1);
                p.SiegeFinishes.Add((chapter, won, q.Int("bossHp"), q.Int("bossHpPercent"), Now));
                List<string[]> rewards = won ? Tables.Where("BOSS_REWARD", 0, chapter).ToList() : new List<string[]>();
                List<string[]> recRewards = won ? Tables.Where("BOSS_REWARD_REC", 0, chapter).Where((r, i) => p.SiegeTeam.Contains(SiegeRecommendedHero(chapter, i))).ToList()
                    : new List<string[]>();
                List<Item> items = rewards.Concat(recRewards).Select(r => Grant(p, r.Int(2), r.Int(3), r.Int(4))).ToList();
                return new JsonObject
                {
                    ["dayOfWeek"] = p.DayOfWeek, ["unreadMailCount"] = p.Mails.Count, ["shieldExp"] = p.ShieldExp, ["shieldLevel"] = p.ShieldLevel,
                    ["chaoticStone"] = p.ChaoticStone, ["updateItemList"] = Player.ItemList(items), ["villainSiegeUsedHeroList"] = SiegeUsed(p),
                    ["attachedItemList"] = Array(rewards.Select(r => Reward(r.Int(2), r.Int(3), r.Int(4)))), ["ugi"] = p.Ugi(),
                    ["recReward"] = new JsonObject { ["attachedItemList"] = Array(recRewards.Select(r => Reward(r.Int(2), r.Int(3), r.Int(4)))) },
                };
            });
            Route("UseVillainSiegeHeroReset", q =>
            {
                List<long> freed = q.Longs("heroGroupIDList");
                q.Player.VillainSiegeUsed.RemoveAll(g => freed.Contains(g));
                return new JsonObject
                {
                    ["villainSiegeUsedHeroList"] = SiegeUsed(q.Player), ["updateItemList"] = Player.ItemList(new[] { q.Player.UseItem(q.Long("isn") ?? 0, 1) }),
                };
            });
            // A raid continue costs the stage's reviveCost (STAGE.csv); a raid battle takes GAME_CONFIG.csv's RAID_CONTINUE_MAX of them.
            // raidCash is the player's cash, which the game shows beside the price and checks against it.
            JsonObject Revive(Player p, int stage)
            {
                int cost = Tables.Row("STAGE", 0, stage).Int(13);
                return new JsonObject
                {
                    ["enable"] = true, ["maxCnt"] = Config("RAID_CONTINUE_MAX"), ["cash"] = cost, ["useCnt"] = p.RaidContinues, ["vipDiscount"] = 0, ["raidCash"] = p.Cash,
                };
            }
            // The scheduled raid (the game sends no stage of it) is fought, and its continues priced, on the raid's own stage; its
            // start counts a play and the hero groups sent, for the usage ranking (hero id 1000000 + group * 100 + grade).
            Route("StartGameRaid", q =>
            {
                q.Player.GameKey++;
                q.Player.RaidContinues = 0;
                bool scheduled = Raid.id > 0 && q.Int("eventID") == 0;
                int stage = scheduled ? Raid.stage : q.Int("stageID");
                if (scheduled)
                {
                    q.Player.RaidPlays++;
                    int[] Groups(string list) => q.Longs(list).Where(id => id != 0).Select(id => (int)(id / 100 % 10000)).ToArray();
                    q.Player.RaidTeams.Add((Raid.stage, Groups("heroList"), Groups("assistList")));
                }
                return new JsonObject { ["stageID"] = stage, ["gameKey"] = q.Player.GameKey, ["item"] = new JsonArray(), ["revive"] = Revive(q.Player, stage) };
            });
            Route("ContinueBossRaid", q =>
            {
                JsonObject revive = Revive(q.Player, q.Int("stageID"));
                if (q.Player.RaidContinues >= (int)revive["maxCnt"]) return Err(RaidContinueCountOver);
                if (q.Player.Cash < (int)revive["cash"]) return Err(RaidContinueNoCash);
                q.Player.Cash -= (int)revive["cash"];
                revive["useCnt"] = ++q.Player.RaidContinues;
                revive["raidCash"] = q.Player.Cash;
                return new JsonObject { ["revive"] = revive, ["ugi"] = q.Player.Ugi() };
            });
            // A won raid gives one of each item its stage lists (STAGE_INFO.csv, info type 3).
            Route("FinishRaid", q =>
            {
                Player p = q.Player;
                List<int> rewards = q.Int("finished") == 1
                    ? Tables.Where("STAGE_INFO", 0, q.Int("stageID")).Where(r => r.Int(1) == 3).Select(r => r.Int(2)).ToList() : new List<int>();
                List<Item> items = rewards.Select(id => Grant(p, 100, id, 1)).ToList();
                return new JsonObject
                {
                    ["Hero"] = new JsonArray(), ["updateItemList"] = Player.ItemList(items), ["rewardList"] = Array(rewards.Select(id => Reward(100, id, 1))),
                    ["sLv"] = p.ShieldLevel, ["sExp"] = p.ShieldExp, ["unreadMailCount"] = p.Mails.Count,
                };
            });

            // ---- co-op against a villain: the room stand-in plays it, this server keeps the score (its start in Modes.cs)
            // A win fills the fever gauge by the feverPoint of the first BOSS_REWARD_MULTI.csv row of the chapter (of the stage started)
            // and the rank, up to GAME_CONFIG.csv's MULTI_BEST_REWARD_MAX (a full gauge starts again from empty), and pays the rows of
            // the chapter, rank and fever (1 with the gauge full): a reward of each row's RANDOM_PICK.csv group, drawn among its rows.
            Route("FinishVillainSiegeMulti", q =>
            {
                Player p = q.Player;
                int max = Config("MULTI_BEST_REWARD_MAX");
                List<string[]> rows = Tables.Where("BOSS_REWARD_MULTI", 0, p.StageId / 100 % 100).Where(r => r.Int(5) == q.Int("rank")).ToList();
                var won = new List<(int Order, string[] Pick)>();
                if (q.Int("finishType") == 1)
                {
                    p.SiegeFever = Math.Min(max, (p.SiegeFever >= max ? 0 : p.SiegeFever) + rows.FirstOrDefault().Int(6));
                    foreach (string[] row in rows.Where(r => r.Int(1) == (p.SiegeFever >= max ? 1 : 0)))
                    {
                        if (Pick(row.Int(3)) is string[] pick) won.Add((row.Int(2), pick));
                    }
                }
                List<Item> items = won.Select(w => Grant(p, w.Pick.Int(2), w.Pick.Int(3), w.Pick.Int(4))).ToList();
                p.SiegeMultiPlays.Add(Now);   // a play of the day's co-op siege, answered with the player's day's entries
                var answer = new JsonObject
                {
                    ["mulvil_dailyplaycount"] = p.SiegeMultiPlays.Count(IsToday), ["mulvil_limitcount"] = p.SiegeMultiLimit,
                    ["dayOfWeek"] = p.DayOfWeek, ["unreadMailCount"] = p.Mails.Count, ["shieldExp"] = p.ShieldExp, ["shieldLevel"] = p.ShieldLevel,
                    ["updateItemList"] = Player.ItemList(items), ["rank"] = q.Int("rank"), ["feverPoint"] = p.SiegeFever, ["ugi"] = p.Ugi(),
                    ["villainSiegeMultiUsedHeroList"] = SiegeUsed(p, true),
                    ["attachedItemList"] = Array(won.Select(w =>
                    {
                        JsonObject reward = Reward(w.Pick.Int(2), w.Pick.Int(3), w.Pick.Int(4));
                        reward["orderID"] = w.Order;
                        return reward;
                    })),
                };
                if (q.Int("finishType") == 1 && q.Long("autoRunClearTicketISN") is long ticket) UseAutoRunTicket(p, ticket, answer);
                return answer;
            });
        }

        /// <summary>The STAGE_CLEAR_REWARD.csv row of a finish: the stage and the rank won (a clear ticket's, sent without one,
        /// clears at the three stars the stand-in reports for a cleared stage).</summary>
        static string[] ClearRewardRow(Request q) => Tables.Where("STAGE_CLEAR_REWARD", 0, q.Int("stageID")).FirstOrDefault(r => r.Int(1) == q.Int("rank", 3));

        JsonObject FinishStage(Request q, bool cleared)
        {
            Player p = q.Player;
            // The drops picked up ("idx": their indexes joined by '-'), each once: their gold and their items.
            string[] idx = q.Text("idx").Split('-');
            var picked = StageDrops(q.Int("stageID")).Where(d => idx.Contains(d.Idx.ToString())).ToList();
            int coin = picked.Where(d => d.Item == 0).Sum(d => d.Count);
            List<Item> items = picked.Where(d => d.Item != 0).Select(d => p.AddItem(d.Item, d.Count)).ToList();
            // A clear pays the gold and shield exp of its clear reward row.
            string[] reward = cleared ? ClearRewardRow(q) : null;
            int clearReward = reward.Int(4), shieldExp = reward.Int(3);
            p.Gold += coin + clearReward;
            if (cleared) p.ClearedStages.Add(q.Int("stageID"));
            // The experience the battle reports for each deck hero ("data": Base64 JSON exp1..exp3), up to what its start offered.
            JsonObject data = null;
            try { data = JsonNode.Parse(q.Base64("data")) as JsonObject; } catch (Exception) { }
            var heroes = new JsonArray();
            for (int slot = 0; slot < 3; slot++)
            {
                Hero hero = DeckHero(p, slot);
                if (hero == null) continue;
                GainExp(hero, Math.Min((int?)data?["exp" + (slot + 1)] ?? 0, StageExp(q.Int("stageID"), hero)));
                heroes.Add(hero.Json());
            }
            // The shield levels up while its exp reaches its level's exp in SHIELD_LEVEL.csv (none past the table's last level).
            p.ShieldExp += shieldExp;
            for (int exp; (exp = Tables.Row("SHIELD_LEVEL", 0, p.ShieldLevel).Int(1)) > 0 && p.ShieldExp >= exp; p.ShieldLevel++) p.ShieldExp -= exp;
            p.StagePlays.Add((q.Int("stageID"), Now));   // a play of the stage today, answered as the day's count
            return new JsonObject
            {
                ["clearReward"] = clearReward, ["killMob"] = coin, ["Hero"] = heroes, ["sLv"] = p.ShieldLevel, ["sExp"] = p.ShieldExp,
                ["addShieldExp"] = shieldExp, ["updateItemList"] = Player.ItemList(items), ["unreadMailCount"] = p.Mails.Count,
                ["dayOfWeek"] = p.DayOfWeek, ["todayStagePlayCount"] = Today(p.StagePlays, q.Int("stageID")), ["ugi"] = p.Ugi(),
            };
        }
    }
}
