// Stand-in for the game's HTTP server: the player's own requests — heroes, equipment and decks, stages,
// arena, villain siege and the boss raid, a guide quest's start — answered from and applied to the player's state.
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
        const int NotEnoughEnergy = 80002, NotEnoughCash = 40024;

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
            // ---- heroes and equipment
            Route("EnchantEquipment", q => Equipment(q, q.Flag("useCash")));
            Route("AutoEnchantEquipment", q => Equipment(q, false));
            Route("ChangeEquipmentOption", q => new JsonObject { ["opt"] = "", ["tryCnt"] = 1, ["col"] = "" });
            Route("StatisticsHeroUsage", q =>
            {
                // The usage ranking: the player's own deck stands for everyone's.
                string groups = string.Join(":", q.Player.Decks.Take(3).Select(id => q.Player.HeroById(id)?.Gid ?? 0));
                JsonObject Board() => new JsonObject { ["tsco"] = 1, ["tbl"] = new JsonArray(new JsonObject { ["rank"] = 0, ["hgi"] = groups, ["sco"] = 1 }) };
                return new JsonObject { ["desc"] = new JsonObject { ["stg"] = Board(), ["pvp"] = Board() } };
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
                int deck = Math.Clamp(q.Int("deckNo", 1), 1, p.Decks.Length / 3);
                List<long> ids = q.Longs("heroList");
                for (int slot = 0; slot < 3; slot++) p.Decks[(deck - 1) * 3 + slot] = slot < ids.Count ? (int)ids[slot] : 0;
                p.CurDeck = deck;
                return new JsonObject();
            });
            Route("UnlockDeck", q =>
            {
                Player p = q.Player;
                if (p.Cash < 100) return Err(NotEnoughCash);
                p.Cash -= 100;
                p.DecksPurchased++;
                return new JsonObject { ["numDecksPurchased"] = p.DecksPurchased, ["ugi"] = p.Ugi() };
            });


            // ---- guide quests
            Route("StartGuideQuest", q =>
            {
                // A real-battle quest lends the chosen hero; the grow quest lends none.
                Hero hero = q.Player.HeroById(q.Int("hi"));
                return hero != null ? hero.Json() : new JsonObject();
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
                long[] n = entry.Split('-').Select(x => long.TryParse(x, out long v) ? v : 0).ToArray();
                if (n.Length < 2) continue;
                Hero hero = p.HeroByGroup(potions ? (int)n[0] : q.Int("heroGroupID"));
                int count = (int)n[n.Length - 1];
                Item item = p.UseItem(n[n.Length - 2], count);
                items.Add(item);
                if (hero == null || item == null) continue;
                // A potion gives its ITEM.csv useValue, a hero map the hero's HERO_LIST.csv heroTierExp.
                hero.AddExp(count * (potions ? Tables.Row("ITEM", 0, item.Id).Int(6) : Tables.Row("HERO_LIST", 0, hero.Id).Int(44)));
                if (!heroes.Contains(hero)) heroes.Add(hero);
            }
            return new JsonObject
            {
                ["updateItemList"] = Player.ItemList(items), ["repHeroId"] = p.RepHero,
                ["hero"] = Array(heroes.Select(h => { JsonObject o = h.Json(); o["isBestCond"] = false; return (JsonNode)o; })),
            };
        }

        JsonObject Equipment(Request q, bool useCash)
        {
            Player p = q.Player;
            if (useCash && p.Cash < 10) return Err(NotEnoughCash);
            if (useCash) p.Cash -= 10;
            List<Item> used = useCash ? new List<Item>() : q.Longs("isn").Select(isn => p.UseItem(isn, 1)).ToList();
            Hero hero = p.HeroByGroup(q.Int("heroGroupID"));
            return new JsonObject
            {
                ["Hero"] = hero == null ? new JsonArray() : new JsonArray(hero.Json()),
                ["updateItemList"] = Player.ItemList(used), ["ugi"] = p.Ugi(),
            };
        }

        void AddStageRoutes()
        {
            Route("StartStages", q =>
            {
                Player p = q.Player;
                if (p.Energy < 6) return Err(NotEnoughEnergy);
                p.Energy -= 6;
                p.StageId = q.Int("stageID");
                p.GameKey++;
                // The drops: gold on a few mobs.
                return new JsonObject
                {
                    ["stageID"] = p.StageId, ["gameKey"] = p.GameKey, ["nextMidnight"] = NextMidnight,
                    ["coin"] = Array(Enumerable.Range(1, 3).Select(i => (JsonNode)new JsonObject { ["idx"] = i, ["count"] = 50 })),
                    ["item"] = new JsonArray(), ["ugi"] = p.Ugi(),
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
                    ["users"] = Array(new[] { p.Uid, q.Long("opponentUID") ?? 0 }.Select(uid => (JsonNode)new JsonObject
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
            Route("ArenaOpponentInfo", q => Opponent(q.Player, q.Long("opponentUID") ?? 900001));
            Route("GetArenaReward", q => new JsonObject { ["recvRewardID"] = 0, ["unreadMailCount"] = q.Player.Mails.Count });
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
            Route("HeroMapChargeCountLeft", q => new JsonObject { ["leftResetForStage"] = 3 });
            Route("Revival", q =>
            {
                if (q.Player.Cash < 10) return Err(NotEnoughCash);
                q.Player.Cash -= 10;
                return new JsonObject { ["ugi"] = q.Player.Ugi() };
            });

            // ---- villain siege alone, and the boss raid (its schedule and start in Modes.cs)
            Route("StartVillainSiege", q =>
            {
                q.Player.GameKey++;
                return new JsonObject { ["stageID"] = q.Int("stageID"), ["gameKey"] = q.Player.GameKey };
            });
            Route("FinishVillainSiege", q =>
            {
                Player p = q.Player;
                if (q.Int("finishType") == 1) p.Gold += 500;
                return new JsonObject
                {
                    ["dayOfWeek"] = p.DayOfWeek, ["unreadMailCount"] = p.Mails.Count, ["shieldExp"] = p.ShieldExp, ["shieldLevel"] = p.ShieldLevel,
                    ["chaoticStone"] = p.ChaoticStone, ["updateItemList"] = new JsonArray(), ["villainSiegeUsedHeroList"] = new JsonArray(),
                    ["attachedItemList"] = q.Int("finishType") == 1 ? new JsonArray(Reward(3, 0, 500)) : new JsonArray(),
                };
            });
            Route("UseVillainSiegeHeroReset", q => new JsonObject
            {
                ["villainSiegeUsedHeroList"] = new JsonArray(), ["updateItemList"] = Player.ItemList(new[] { q.Player.UseItem(q.Long("isn") ?? 0, 1) }),
            });
            JsonObject Revive() => new JsonObject { ["enable"] = true, ["maxCnt"] = 3, ["cash"] = 10, ["useCnt"] = 0, ["vipDiscount"] = 0, ["raidCash"] = 10 };
            Route("StartGameRaid", q =>
            {
                q.Player.GameKey++;
                return new JsonObject { ["stageID"] = q.Int("stageID"), ["gameKey"] = q.Player.GameKey, ["item"] = new JsonArray(), ["revive"] = Revive() };
            });
            Route("ContinueBossRaid", q =>
            {
                if (q.Player.Cash < 10) return Err(NotEnoughCash);
                q.Player.Cash -= 10;
                return new JsonObject { ["revive"] = Revive(), ["ugi"] = q.Player.Ugi() };
            });
            Route("FinishRaid", q => new JsonObject
            {
                ["Hero"] = new JsonArray(), ["updateItemList"] = new JsonArray(), ["rewardList"] = new JsonArray(),
                ["sLv"] = q.Player.ShieldLevel, ["sExp"] = q.Player.ShieldExp, ["unreadMailCount"] = q.Player.Mails.Count,
            });

            // ---- co-op against a villain: the room stand-in plays it, this server keeps the score (its start in Modes.cs)
            Route("FinishVillainSiegeMulti", q =>
            {
                Player p = q.Player;
                if (q.Int("finishType") == 1) p.Gold += 500;
                return new JsonObject
                {
                    ["dayOfWeek"] = p.DayOfWeek, ["unreadMailCount"] = p.Mails.Count, ["shieldExp"] = p.ShieldExp,
                    ["shieldLevel"] = p.ShieldLevel, ["updateItemList"] = new JsonArray(), ["rank"] = q.Int("rank"),
                };
            });
        }

        JsonObject FinishStage(Request q, bool cleared)
        {
            Player p = q.Player;
            int coin = 0;
            foreach (string idx in q.Text("idx").Split('-', StringSplitOptions.RemoveEmptyEntries))
                if (int.TryParse(idx, out int i) && i >= 1 && i <= 3) coin += 50;
            int clearReward = cleared ? 200 : 0;
            p.Gold += coin + clearReward;
            if (cleared) p.ClearedStages.Add(q.Int("stageID"));
            // The experience the battle reports for each deck hero ("data": Base64 JSON exp1..exp3).
            JsonObject data = null;
            try { data = JsonNode.Parse(q.Base64("data")) as JsonObject; } catch (Exception) { }
            var heroes = new JsonArray();
            for (int slot = 0; slot < 3; slot++)
            {
                Hero hero = p.HeroById(p.Decks[slot]);
                if (hero == null) continue;
                hero.Exp += (int?)data?["exp" + (slot + 1)] ?? 0;
                while (hero.Exp >= hero.Lv * 100 && hero.Lv < hero.LvMax) { hero.Exp -= hero.Lv * 100; hero.Lv++; }
                heroes.Add(hero.Json());
            }
            p.ShieldExp += cleared ? 10 : 0;
            while (p.ShieldExp >= p.ShieldLevel * 50) { p.ShieldExp -= p.ShieldLevel * 50; p.ShieldLevel++; }
            return new JsonObject
            {
                ["clearReward"] = clearReward, ["killMob"] = coin, ["Hero"] = heroes, ["sLv"] = p.ShieldLevel, ["sExp"] = p.ShieldExp,
                ["addShieldExp"] = cleared ? 10 : 0, ["updateItemList"] = new JsonArray(), ["unreadMailCount"] = p.Mails.Count,
                ["dayOfWeek"] = p.DayOfWeek, ["todayStagePlayCount"] = 1,
            };
        }
    }
}
