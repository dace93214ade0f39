// Stand-in for the game's HTTP server: odd jobs of the lobby's screens — the stage ready screen's hero map charge,
// the guide quests' rewards, the chat's reports of a line; what the lobby and the config ask by themselves: the weekly
// reward of the daily missions, the term service's daily hero maps, the fail care hero, the hero draw event notices, the
// main hero, the guide quests' start and arrival at their scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class WebServer
    {
        // The guide's end: no quest comes after the last one (GuideQuest.isDone).
        const int GuideDone = 9999999;
        const int MainHeroChangesUsed = 40023;
        // A notice claimed already, and one no longer held (ended): the codes the game's claim fail takes.
        const int NoticeClaimed = 50036, NoticeEnded = 50038;

        /// <summary>The chat lines reported: who reported whom (uID and nick) for what line.</summary>
        public readonly List<(long From, long Target, string Nick, string Msg)> ChatReports = new List<(long, long, string, string)>();
        /// <summary>The hero draw event notices every player is shown: no, the hero each gives once to a player.</summary>
        public readonly List<(long No, int HeroId)> DrawHeroNotices = new List<(long, int)>();

        void AddMiscRoutes()
        {
            // Login also carries the weekly attainments, the main hero changes left, whether the fail care hero was taken,
            // the term services and the guide quest under way.
            Func<Request, JsonNode> login = routes["Login"];
            Route("Login", q =>
            {
                JsonNode answer = login(q);
                if (answer is JsonObject o && !o.ContainsKey("err") && lastPlayer is Player p)
                {
                    // ahead of the stage records, whose reader goes on to the answer's end
                    o.Remove("rhdcc");
                    o.Insert(0, "wdag", p.DailyAttainment);
                    o.Insert(0, "rhdcc", p.RepHeroChanges);
                    o.Insert(0, "firstFailRewardYN", p.FirstFailRewarded);
                    o.Insert(0, "termServiceList", Array(p.TermServices.Select(t => new JsonObject
                    {
                        ["abilityID"] = t.Ability, ["param"] = t.Param, ["expireTime"] = Now + 30 * 86400, ["rewardTime"] = t.RewardTime,
                    })));
                    if (p.GuideQuest.Id != 0) o["gq"] = GuideQuestJson(p);
                    if (p.GuideQuest.Id != 0 && p.GuideQuest.Id != GuideDone && o["achievementList"]?["progressList"] is JsonArray progress)
                        progress.Add(GuideQuestProgress(p));
                }
                return answer;
            });
            // The weekly reward takes the daily mission attainments GAME_CONFIG.csv's STAGE_WEEKLY_REQUIRE_REWARD_COUNT asks, and pays
            // the daily missions' STAGE_SPECIAL_REWARD.csv rows (stage type 3): each one's reward and one of its RANDOM_PICK.csv group.
            Route("GetWeeklyStageReward", q =>
            {
                Player p = q.Player;
                int attainments = Tables.Config("STAGE_WEEKLY_REQUIRE_REWARD_COUNT");
                if (p.DailyAttainment < attainments) return Err(GoodsNotFound);
                p.DailyAttainment -= attainments;
                var rewards = new List<string[]>();
                foreach (string[] row in Tables.Where("STAGE_SPECIAL_REWARD", 1, 3))
                {
                    if (row.Int(2) != 0) rewards.Add(row);   // its type, value and qty at 2-4, as a pick's
                    if (Pick(row.Int(5)) is string[] pick) rewards.Add(pick);
                }
                List<Item> items = rewards.Select(r => Grant(p, r.Int(2), r.Int(3), r.Int(4))).ToList();
                return new JsonObject
                {
                    ["attachedItemList"] = Array(rewards.Select(r => Reward(r.Int(2), r.Int(3), r.Int(4)))), ["wdag"] = p.DailyAttainment,
                    ["updateItemList"] = Player.ItemList(items), ["unreadMailCount"] = p.Mails.Count, ["ugi"] = p.Ugi(),
                };
            });
            // "heroID": the hero map item (ITEM_TYPE 106) picked from the term service's pick (its param: RANDOM_PICK.csv's pickId, with
            // reward type, value and qty at 2-4), given as many as the pick's row of it says, once a day.
            Route("GetTermServiceReward", q =>
            {
                Player p = q.Player;
                int due = p.TermServices.FindIndex(t => t.RewardTime <= Now);
                string[] pick = due < 0 ? null : Tables.Where("RANDOM_PICK", 0, p.TermServices[due].Param).FirstOrDefault(r => r.Int(3) == q.Int("heroID"));
                if (pick == null) return Err(GoodsNotFound);
                p.TermServices[due] = (p.TermServices[due].Ability, p.TermServices[due].Param, NextMidnight);
                Item maps = p.AddItem(pick.Int(3), pick.Int(4), 106);
                return new JsonObject
                {
                    ["attachedItemList"] = new JsonArray(Reward(pick.Int(2), maps.Id, pick.Int(4))), ["updateItemList"] = Player.ItemList(new[] { maps }),
                };
            });
            Route("GetFirstFailReward", q =>
            {
                Player p = q.Player;
                Hero hero = NewHero(q.Int("heroID"));
                if (p.FirstFailRewarded || p.HeroByGroup(hero.Gid) != null) return Err(GoodsNotFound);
                p.FirstFailRewarded = true;
                p.Heroes.Add(hero);
                return new JsonObject { ["newHero"] = hero.Json() };
            });
            Route("GetNotice", q => new JsonObject
            {
                ["desc"] = new JsonObject { ["notice"] = Array(DrawHeroNotices.Select(n => new JsonObject
                {
                    ["no"] = n.No, ["notiType"] = 3, ["platform"] = 1, ["st"] = 0, ["et"] = Now + 86400,
                    ["title"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("Hero event")), ["msg"] = "",
                    ["type"] = "101", ["id"] = n.HeroId.ToString(), ["qty"] = "1",
                })) },
            });
            // A hero draw event notice's hero, once (the claimed notices are the ones GetReadNotice lists); where the player has its
            // group, its heroMapRefundCount of its hero maps (HERO_LIST.csv), as a mail's hero: a reward whose "htm" (the hero's
            // grade) marks the duplicate and whose qty is the maps.
            Route("ClaimNoticeReward", q =>
            {
                Player p = q.Player;
                long no = q.Long("no") ?? 0;
                var (_, heroId) = DrawHeroNotices.FirstOrDefault(n => n.No == no);
                if (heroId == 0) return Err(NoticeEnded);
                if (p.ReadNotices.Contains(no)) return Err(NoticeClaimed);
                p.ReadNotices.Add(no);
                Hero hero = NewHero(heroId);
                if (p.HeroByGroup(hero.Gid) == null)
                {
                    p.Heroes.Add(hero);
                    return new JsonObject { ["rewards"] = new JsonArray(Reward(101, heroId, 1)), ["newHero"] = hero.Json() };
                }
                string[] row = Tables.Row("HERO_LIST", 0, heroId);
                JsonObject maps = Reward(100, row.Int(12), row.Int(14));
                maps["htm"] = row.Int(3);
                Item item = row.Int(14) > 0 ? Grant(p, 100, row.Int(12), row.Int(14)) : null;
                return new JsonObject { ["rewards"] = new JsonArray(maps), ["updateItemList"] = Player.ItemList(new[] { item }) };
            });
            Route("SetRepHero", q =>
            {
                Player p = q.Player;
                if (p.RepHeroChanges <= 0) return Err(MainHeroChangesUsed);
                if (p.HeroById(q.Int("hi")) != null) (p.RepHero, p.RepHeroChanges) = (q.Int("hi"), p.RepHeroChanges - 1);
                return new JsonObject { ["repHeroId"] = p.RepHero, ["rhdcc"] = p.RepHeroChanges };
            });
            // "gqri": the guide quest whose scene the player reached (its achieve type MOVE_SCENE).
            Route("ConfirmMovingScene", q =>
            {
                Player p = q.Player;
                if (p.GuideQuest.Id != q.Int("gqri")) return Err(GoodsNotFound);
                p.GuideQuest.Complete = true;
                return new JsonObject { ["gq"] = GuideQuestJson(p), ["achievement"] = new JsonArray(GuideQuestProgress(p)) };
            });
            Route("ReportChat", q =>
            {
                lock (ChatReports) ChatReports.Add((q.Player.Uid, q.Long("targetUID") ?? 0, q.Base64("nick"), q.Base64("msg")));
                return new JsonObject();
            });
            // A hero map charge costs GAME_CONFIG.csv's VIP_MISSION_PRICE in cash and gives the stage one more hero map drop today: it
            // has its daily limit (STAGE.csv's dailyRewardHeroMapLimit) and one for each charge today (the stand-in's stages drop no
            // hero maps, so none is used up). The charges left today come first (HeroMapChargeCountLeft).
            Route("HeroMapChargeCount", q =>
            {
                Player p = q.Player;
                int cash = Tables.Config("VIP_MISSION_PRICE"), stage = q.Int("stageID");
                if (p.Cash < cash) return Err(NotEnoughCash);
                p.Cash -= cash;
                p.HeroMapCharges.Add((stage, Now));
                return new JsonObject
                {
                    ["todayRemainHeroMapCount"] = Tables.Row("STAGE", 0, stage).Int(16) + Today(p.HeroMapCharges, stage), ["ugi"] = p.Ugi(),
                };
            });
            // The guide starts with the first quest of its kind in GUIDE_QUEST.csv (no request id at 3; its type at 12: 0 hero, 1 grow):
            // "ty" 0 (hero) with the hero picked ("hi") from the guide's pick (RANDOM_PICK.csv), which joins the player; "ty" 1 (grow).
            // The answer is the new hero's record at top level with the quest ("gq").
            Route("StartGuideQuest", q =>
            {
                Player p = q.Player;
                int hero = q.Int("ty") == 0 ? q.Int("hi") : 0;
                string[] quest = Tables.Rows("GUIDE_QUEST").FirstOrDefault(r => r.Int(3) == 0 && (r.Int(12) == 0) == (q.Int("ty") == 0));
                bool offered = Tables.Where("RANDOM_PICK", 0, Config("HERO_GUIDE_PICK")).Any(r => r.Int(3) == hero);
                if (p.GuideQuest.Id != 0 || quest == null || hero != 0 && (!offered || p.HeroByGroup(hero / 100 % 10000) != null)) return Err(GoodsNotFound);
                (p.GuideQuest, p.GuideHero) = ((quest.Int(0), false), hero);
                Hero added = hero != 0 ? NewHero(hero) : null;
                if (added != null) p.Heroes.Add(added);
                JsonObject answer = added?.Json() ?? new JsonObject();
                answer["gq"] = GuideQuestJson(p);
                return answer;
            });
            // "gqri": the achieved guide quest under way, completed for the reward of its row (type, value and count at 9-11); the
            // quest that requests it comes next, or the guide's end.
            Route("ClaimGuideQuestRewards", q =>
            {
                Player p = q.Player;
                int id = q.Int("gqri");
                string[] quest = Tables.Row("GUIDE_QUEST", 0, id);
                if (quest == null || p.GuideQuest != (id, true)) return Err(GoodsNotFound);
                Item item = Grant(p, quest.Int(9), quest.Int(10), quest.Int(11));
                p.Missions[id] = (1, 2);
                p.GuideQuest = (Tables.Row("GUIDE_QUEST", 3, id)?.Int(0) ?? GuideDone, false);
                return new JsonObject
                {
                    ["attachedItemList"] = new JsonArray(Reward(quest.Int(9), quest.Int(10), quest.Int(11))), ["updateItemList"] = Player.ItemList(new[] { item }),
                    ["achievement"] = new JsonArray(MissionJson(id, p.Missions[id])), ["gq"] = GuideQuestJson(p),
                    ["unreadMailCount"] = p.Mails.Count, ["friendshipPoint"] = p.FriendshipPoint, ["ugi"] = p.Ugi(),
                };
            });
        }

        static JsonObject GuideQuestJson(Player p) => new JsonObject
        {
            ["gqsi"] = p.GuideQuest.Id, ["gqhi"] = p.GuideHero, ["gqdata"] = p.GuideQuest.Complete ? 1 : 0, ["cngq"] = p.GuideQuest.Complete,
            ["gqri"] = false,
        };

        /// <summary>The guide quest under way as the mission lists read it (achieved once complete).</summary>
        static JsonObject GuideQuestProgress(Player p) => MissionJson(p.GuideQuest.Id, p.GuideQuest.Complete ? (1, 1) : (0, 0));

        /// <summary>A new hero of level 1 and the first level of its group's skills (HERO_SKILL.csv: level at 2, heroGroupId at 20);
        /// hero id 1000000 + group * 100 + grade, as the game computes it.</summary>
        static Hero NewHero(int id)
        {
            var hero = new Hero { Id = id, Gid = id / 100 % 10000 };
            hero.Skills.AddRange(Tables.Where("HERO_SKILL", 20, hero.Gid).Where(r => r.Int(2) == 1).Select(r => r.Int(0)));
            return hero;
        }
    }
}
