// Stand-in for the game's HTTP server: one player's state, kept only while the process runs, and its
// JSON forms as the game reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class Hero
    {
        public int Id, Gid, Lv = 1, Exp, Awaken, LvMax = 60;
        public List<int> Skills = new List<int>();
        public Item Special;   // the special equipment worn (out of the inventory while worn)
        List<Item> equipment;
        // ISO-8: the current deck, each deck's set and its eight slots (isn, 0 empty).
        public int IsoDeck = 1;
        public int IsoDeckAdded;   // the decks bought beyond the first (the game shows that many more open)
        public readonly int[] IsoSet = new int[3];
        public readonly long[][] Iso = { new long[8], new long[8], new long[8] };

        /// <summary>
        /// Adds exp as the game's exp popup previews it: a level is gained while the exp held reaches that level's exp (the
        /// HERO_STATUS.csv row of the status id and grade of the hero's HERO_LIST.csv row; 1000 without one, as
        /// HeroData.GetExpMax), up to the level cap, where the rest is dropped.
        /// </summary>
        public void AddExp(int exp)
        {
            for (Exp += exp; Lv < LvMax && Exp >= ExpMax(); Lv++)
                Exp -= ExpMax();
            if (Lv >= LvMax) Exp = 0;
        }

        /// <summary>The exp of the hero's level: HERO_STATUS.csv's row of its HERO_LIST.csv status id and grade, 1000 without one.</summary>
        public int ExpMax()
        {
            string[] hero = Tables.Row("HERO_LIST", 0, Id);
            return Tables.Where("HERO_STATUS", 0, hero.Int(5)).FirstOrDefault(r => r.Int(1) == hero.Int(3) && r.Int(2) == Lv)?.Int(18) ?? 1000;
        }

        public JsonObject Json()
        {
            JsonObject o = Fields();
            IEnumerable<Item> worn = Special != null ? Equipment.Append(Special) : Equipment;
            if (worn.Any())
                o["equipments"] = new JsonArray(worn.Select(e => EquipJson(e)).ToArray());
            return o;
        }

        /// <summary>The equipment worn (Id: its item of the rank reached, Type: its ITEM_TYPE, Opt: its random option): a hero
        /// comes with the first rank of each of its pieces in HERO_EQUIPMENT.csv (columns as EquipmentData.LoadCSV reads them).</summary>
        public List<Item> Equipment => equipment ??= Tables.Where("HERO_EQUIPMENT", 1, Gid).Where(r => r.Int(3) == 0)
            .Select(r => new Item { Id = r.Int(6), Type = r.Int(2), Qty = 1 }).ToList();

        public JsonObject EquipJson(Item e) => new JsonObject { ["gid"] = Gid, ["type"] = e.Type, ["id"] = e.Id, ["opt"] = e.Opt, ["ep"] = e.EnPt };

        JsonObject Fields() => new JsonObject
        {
            ["id"] = Id, ["gid"] = Gid, ["lv"] = Lv, ["exp"] = Exp, ["aLv"] = Awaken, ["mLv"] = LvMax,
            ["skill"] = new JsonArray(Skills.Select(s => (JsonNode)s).ToArray()), ["curIsoDeckNo"] = IsoDeck,
            ["addIsoDeckCount"] = IsoDeckAdded,
            ["isoDeckList"] = new JsonArray(Enumerable.Range(0, 3).Select(d => new JsonObject
            {
                ["no"] = d + 1, ["setID"] = IsoSet[d], ["slots"] = string.Join(",", Iso[d]),
            }).ToArray()),
        };
    }

    public sealed class Item
    {
        public long Isn;
        public int Id, Qty, Type, EnLv;
        public int EnPt;   // special equipment: its enhance points
        public string Opt = "";   // its random option ("group-ability-value,...")
        public bool Wear;

        /// <summary>qty 0 tells the game the item is gone.</summary>
        public JsonObject Json() => new JsonObject { ["isn"] = Isn, ["id"] = Id, ["qty"] = Qty, ["type"] = Type, ["enLv"] = EnLv, ["enPt"] = EnPt, ["opt"] = Opt, ["wear"] = Wear };
    }

    public sealed class Mail
    {
        public long No;
        public int RewardType, RewardValue, RewardQty;
        public string Title;
    }

    public sealed class Player
    {
        // The heroes a new player owns: the rows of Assets/Resources/text/data/HERO_LIST.csv (skills in HERO_SKILL.csv).
        // A hero id is 1000000 + group * 100 + grade, as the game computes it.
        static readonly (int id, int gid)[] StartHeroes = { (1000101, 1), (1000201, 2), (1000301, 3) };

        // The items a new player owns: rows of Assets/Resources/text/data/ITEM.csv (id, count, ITEM_TYPE), one of each ISO-8 piece
        // (ITEM_TYPE 200-207) of grade 1 among them.
        static readonly (int id, int qty, int type)[] StartItems = new[] { (3010001, 5, 301), (3130001, 2, 313) }
            .Concat(Tables.Rows("ITEM").Where(r => r.Int(2) >= 200 && r.Int(2) <= 207 && r.Int(3) == 1).Select(r => (r.Int(0), 1, r.Int(2))))
            .Concat(new[] { (3020001, 5, 302), (1060001, 2, 106), (1070001, 1, 107), (1060004, 1, 106) }).ToArray();

        public readonly long Uid;
        public readonly string Cid;
        public string Session, Nick, OptData = "", Country = "";   // Country: as the sign-in (PreLogin) gave it
        public int Gold = 10000, Cash = 300, Energy = 60, EnergyMax = 60, ShieldLevel = 1, ShieldExp;
        public int FriendshipPoint, ChaoticStone, Trophy, ArenaPoint, ArenaLife = 5, RepHero, CurDeck = 1;
        public int ArenaLeague = 1;   // the arena league played in this week (the game's PVPLeague: 1 bronze)
        public (int League, int Rank, int Players) LastSeason;   // the league, rank and players of the arena season that ended (none: 0)
        public bool LastSeasonRewarded;   // its rank reward taken
        public int Vip, VipPoint, DayOfWeek = (int)DateTime.UtcNow.DayOfWeek + 1;
        public int Antimatter, MaxItems = 300, DecksPurchased, AttendanceCount, WeekAttendanceCount;   // the month's and the weekly event's days attended
        public long NextAttendance;   // when the next day's attendance opens (0: now)
        public int EventArenaPoint, WeeklyTickets = 2;   // the running event arena's points; the week's daily mission entries
        public int EventArenaPlays;   // the running event arena's matches started, with the hero groups of the last one's team
        public readonly List<int> EventArenaTeam = new List<int>();
        public int EventArenaRematches;   // the rematches since the running event arena's last free match
        public int SpecialMissionPlays;   // the special missions played today
        public readonly Dictionary<int, int> SpecialMissionAp = new Dictionary<int, int>();   // special mission act -> attainment points
        public readonly Dictionary<int, long> SpecialMissionHotTime = new Dictionary<int, long>();   // special mission act -> its hot time's start
        public int AntimatterMade;   // shield lab: made by the generator, not collected yet
        public int Converts;   // shield lab: the converter's converts today
        public readonly List<int> ShopGoods = new List<int> { 1 }, ShopBought = new List<int>();   // shield lab: the dimension shop's goods, those bought
        public long ShopEnd;   // shield lab: when the dimension shop's list ends
        public readonly Dictionary<int, int> Costumes = new Dictionary<int, int>();   // costume id owned -> hero group
        // Every tutorial step is done: the start goes straight into the lobby.
        public long Tutorial = long.MaxValue;
        public long AllianceId, AllianceToJoin;
        public bool IsNew = true;
        public readonly List<Hero> Heroes = new List<Hero>();
        public readonly List<Item> Items = new List<Item>();
        public readonly List<Mail> Mails = new List<Mail>();
        public readonly List<long> ReadNotices = new List<long>();
        public readonly HashSet<int> ClearedStages = new HashSet<int>();
        public readonly HashSet<long> Friends = new HashSet<long>(), FriendRequests = new HashSet<long>();
        public int BuddyPointsEarned;   // the friendship points that gives earned (the mail list's "earningBuddyPoint")
        public readonly Dictionary<int, int> Machines = new Dictionary<int, int>();   // shield lab machine -> level
        // shield lab dispatches: mission -> hero groups ("1.2"), start, end, state (0 running, 1 rewarded)
        public readonly Dictionary<int, (string Heroes, long Start, long End, int State)> Dispatches = new Dictionary<int, (string, long, long, int)>();
        // Missions (ACHIEVEMENTS.csv, ALLIANCE_ACHIEVEMENTS.csv) -> progress and MISSION_STATUS (0 progress, 1 achieved, 2 complete):
        // the login missions (achieve type 0) of the mission list's categories (day, week, sequence, event) are achieved, the
        // alliance's missions count the missions its members complete.
        public readonly Dictionary<int, (int Acc, int State)> Missions = Tables.Rows("ACHIEVEMENTS").Where(r => r.Int(3) >= 1 && r.Int(3) <= 4 && r.Int(7) == 0)
            .Select(r => (r.Int(0), (1, 1))).Concat(Tables.Rows("ALLIANCE_ACHIEVEMENTS").Select(r => (r.Int(0), (0, 0)))).ToDictionary(m => m.Item1, m => m.Item2);
        public readonly long[] CardSlots = new long[6];   // the cards equipped (isn, 0 empty), in slot order
        public int[] Decks = new int[3 * 5];
        public int GameKey, StageId, RaidPlays;
        public readonly List<(int Stage, int[] Heroes, int[] Assists)> RaidTeams = new List<(int, int[], int[])>();   // the boss raids started: the hero groups sent
        public (long Ticket, int Count) AutoRun;   // the auto run under way (StartStages): the clear ticket it uses, its run count
        public readonly List<int> VillainSiegeUsed = new List<int>(), VillainSiegeMultiUsed = new List<int>();   // the hero groups that fought today's villain siege, alone and co-op
        public int[] SiegeTeam = new int[0];   // the hero groups of the villain siege under way
        // the villain siege's finishes: the chapter, won, the boss HP left (as the game sent it: the value and percent), and when
        public readonly List<(int Chapter, bool Won, int BossHp, int BossHpPercent, long Time)> SiegeFinishes = new List<(int, bool, int, int, long)>();
        public int RiftChances = 1, RiftGroup, RiftSearches;   // dimension rift: the day's chances, the group found
        public int RiftClears, RiftAttainment, RiftAttainments;   // the open rift's clears and attainment; the rifts attained so far
        public long RiftEnd;
        public int DailyAttainment, RepHeroChanges = 3;   // the week's daily mission attainments ("wdag"); the main hero changes left today
        public bool FirstFailRewarded = true;   // the fail care hero taken, or never offered
        public readonly List<(int Ability, int Param, long RewardTime)> TermServices = new List<(int, int, long)>();   // term services: ABILITY, its pick, next daily reward
        public (int Id, bool Complete) GuideQuest;   // the guide quest under way (GUIDE_QUEST.csv; 0: none) and whether it is achieved
        // The push kinds the player allows, as the publisher's push server names them.
        public readonly Dictionary<string, bool> Push = new Dictionary<string, bool> { ["allowNoticePush"] = true, ["allowGamePush"] = true, ["allowNightNoticePush"] = true };
        public int GuideHero;   // the hero picked for the hero guide quests
        // The stages played (each finish) and the hero map charges bought, each with its stage and time; the co-op siege's fever
        // gauge; the continues of the boss raid battle under way.
        public readonly List<(int Stage, long Time)> StagePlays = new List<(int, long)>(), HeroMapCharges = new List<(int, long)>();
        public int SiegeFever, RaidContinues;
        public int SiegeMultiLimit;   // the co-op siege's entries a day (mulvil_limitcount; 0: no limit, as no table holds one)
        public readonly List<long> SiegeMultiPlays = new List<long>();   // the co-op siege's plays (each finish), when
        long nextIsn = 1000;

        public Player(long uid, string cid)
        {
            Uid = uid;
            Cid = cid;
            Nick = "Player" + uid;
            foreach (var (id, gid) in StartHeroes)
                Heroes.Add(new Hero { Id = id, Gid = gid, Skills = { (10000 + gid) * 1000 + 101, (10000 + gid) * 1000 + 201 } });
            for (int i = 0; i < 3; i++) Decks[i] = Heroes[i].Id;
            RepHero = Heroes[0].Id;
            Mails.Add(new Mail { No = 1, RewardType = 3, RewardQty = 5000, Title = "Welcome" });
            foreach (var (id, qty, type) in StartItems) AddItem(id, qty, type);
            // Three cards of grade 1 (ITEM.csv 4000001, ITEM_TYPE 400), one item each: cards don't stack.
            for (int i = 0; i < 3; i++) Items.Add(new Item { Isn = NewIsn(), Id = 4000001, Qty = 1, Type = 400 });
        }

        public Hero HeroById(int id) => Heroes.FirstOrDefault(h => h.Id == id);
        public Hero HeroByGroup(int gid) => Heroes.FirstOrDefault(h => h.Gid == gid);
        public Item ItemByIsn(long isn) => Items.FirstOrDefault(i => i.Isn == isn);

        /// <summary>Adds qty of an item (stacking on one of the same id, unless ITEM.csv's maxStack is 1) and returns the changed entry.</summary>
        public Item AddItem(int id, int qty, int type = 0)
        {
            Item item = Tables.Row("ITEM", 0, id).Int(4) == 1 ? null : Items.FirstOrDefault(i => i.Id == id && !i.Wear);
            if (item == null) Items.Add(item = new Item { Isn = nextIsn++, Id = id, Type = type });
            item.Qty += qty;
            return item;
        }

        /// <summary>Takes qty from the item; the entry stays in the returned list with qty 0 when it is used up.</summary>
        public Item UseItem(long isn, int qty)
        {
            Item item = ItemByIsn(isn);
            if (item == null) return null;
            item.Qty = Math.Max(0, item.Qty - qty);
            if (item.Qty == 0) Items.Remove(item);
            return item;
        }

        public long NewIsn() => nextIsn++;

        public string NickBase64 => Convert.ToBase64String(Encoding.UTF8.GetBytes(Nick));

        public JsonArray HeroList() => new JsonArray(Heroes.Select(h => h.Json()).ToArray());
        public JsonArray ItemList() => new JsonArray(Items.Select(i => i.Json()).ToArray());
        public static JsonArray ItemList(IEnumerable<Item> items) => new JsonArray(items.Where(i => i != null).Select(i => i.Json()).ToArray());
        public JsonArray DeckList() => new JsonArray(Decks.Select(d => (JsonNode)d).ToArray());

        /// <summary>The currencies as the game's common "ugi" object carries them.</summary>
        public JsonObject Ugi() => new JsonObject
        {
            ["gcoin"] = Gold, ["gcash"] = Cash, ["ge"] = Energy, ["gmaxE"] = EnergyMax, ["geCTime"] = 0,
        };
    }
}
