// Plain stand-in for the game's room server (over the ProudNet stand-in): logs users in, keeps rooms and their
// members, shared objects and room/player/view data, answers the room requests with the game's S2C results and
// notifications, and ends and restarts games. Peer-to-peer RPCs and view frames between members are relayed by
// the ProudNet server itself. No matchmaking beyond "first open room", no rankings, no checks against abuse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Nettention.Proud;

public sealed class GameRoomService
{
    const int MatchWaitSeconds = 30;       // the PVP waiting countdown the client shows
    const long StartDelayMs = 3000;        // countdown between "everyone loaded" and play
    const long PvpPlayTimeMs = 300 * 1000; // MULTI_PVP_TIME
    const long RetryWaitMs = 10000;        // how long the members may ask to play again after a game over
    const float ReviveSeconds = 8f, ReviveStepSeconds = 2f, ReviveMaxSeconds = 30f; // MULTI_REVIIVE_TIME(_ADD, _MAX)

    sealed class Member
    {
        public HostID host;
        public PktRoomUserInfo info = new PktRoomUserInfo();
        public Room room;
        public bool retry;
    }

    sealed class Room
    {
        public PktRoomInfo info = new PktRoomInfo();
        public int eventId;
        public readonly List<Member> members = new List<Member>();
        public readonly List<PkSceneObjectInfo> objects = new List<PkSceneObjectInfo>();
        public readonly Dictionary<int, long> reviveAt = new Dictionary<int, long>();
        public bool started, levelComplete, over;

        public eRoomMode mode { get { return (eRoomMode)info.room_type; } }
        public bool isPvp { get { return mode == eRoomMode.ROOM_MODE_TIMELINE_BATTLE || mode == eRoomMode.ROOM_MODE_BATTLE_WORLD; } }
        public int capacity { get { return isPvp ? 2 : 3; } }
        public HostID[] Hosts(Member except = null) { return members.Where(m => m != except).Select(m => m.host).ToArray(); }
        public List<PktRoomUserInfo> Users() { return members.Select(m => m.info).ToList(); }
    }

    readonly NetServer net = new NetServer();
    readonly GameRoomServerS2C.Proxy proxy = new GameRoomServerS2C.Proxy();
    readonly Dictionary<HostID, Member> users = new Dictionary<HostID, Member>();
    readonly List<Room> rooms = new List<Room>();
    uint lastRoomNumber;
    int lastViewId;
    volatile bool running;

    static readonly RmiContext ctx = RmiContext.ReliableSend;
    const eErrorCode Ok = eErrorCode.ErrorCode_Ok;

    public int Port { get { return net.Port; } }

    public GameRoomService()
    {
        net.AttachStub(new C2SStub(this));
        net.AttachProxy(proxy);
        net.ClientJoinHandler = id => users[id] = new Member { host = id };
        net.ClientLeaveHandler = id => { Leave(id, true); users.Remove(id); };
        net.ExceptionHandler = (id, e) => Console.Error.WriteLine("game room server: " + id + ": " + e);
    }

    /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and serves on a background thread.</summary>
    public void Start(int port)
    {
        net.Start(port);
        running = true;
        new Thread(() => { while (running) { net.FrameMove(); Tick(); Thread.Sleep(2); } }) { IsBackground = true, Name = "GameRoomService" }.Start();
    }

    public void Stop()
    {
        running = false;
        net.Stop();
    }

    static long Now() { return PreciseCurrentTime.GetTimeMs(); }

    Member Who(HostID id) { Member m; return users.TryGetValue(id, out m) ? m : null; }

    // --- login and rooms

    public void Login(HostID from, ulong uid, string nick, int version)
    {
        Member m = Who(from);
        m.info.uid = uid;
        m.info.nick = nick;
        m.info.net_id = (int)from;
        m.info.has_signal = true;
        proxy.LoginResult(from, ctx, version == (int)ePacketVersion.CURRENT_VERSION ? Ok : eErrorCode.ErrorCode_Login_InvalidVersion);
    }

    static void SetHeroes(Member m, List<PkHeroInfo> heroes)
    {
        for (int i = 0; i < m.info.user_heroes.Length; i++)
            m.info.user_heroes[i] = i < heroes.Count ? heroes[i] : new PkHeroInfo();
    }

    static void SetProfile(Member m, List<PkHeroInfo> heroes, int elo, float x, float y, List<ByteArray> playerData)
    {
        SetHeroes(m, heroes);
        m.info.user_elo = elo;
        m.info.lat_x1000 = (int)(x * 1000);
        m.info.lon_x1000 = (int)(y * 1000);
        for (int i = 0; i < m.info.player_data.Length && i < playerData.Count; i++)
            m.info.player_data[i] = playerData[i];
    }

    Room NewRoom(Member host, string password, int stageId, ByteArray roomData, int roomType)
    {
        var room = new Room();
        room.info.room_number = ++lastRoomNumber;
        room.info.password = password ?? string.Empty;
        room.info.owner_uid = host.info.uid;
        room.info.stage_id = stageId;
        room.info.room_data = roomData ?? new ByteArray();
        room.info.room_type = roomType;
        rooms.Add(room);
        return room;
    }

    /// <summary>Puts the member in the room at the first free slot and tells the members already there.</summary>
    void Enter(Member m, Room room)
    {
        Leave(m.host, false);
        int idx = 0;
        while (room.members.Any(o => o.info.member_idx == idx)) idx++;
        m.info.member_idx = idx;
        m.info.is_host = room.members.Count == 0;
        m.info.is_ready = false;
        m.info.has_signal = true;
        m.retry = false;
        if (m.info.is_host) room.info.owner_uid = m.info.uid;
        m.room = room;
        HostID[] others = room.Hosts();
        room.members.Add(m);
        if (others.Length > 0) proxy.JoinNewPlayerNotify(others, ctx, m.info);
    }

    /// <summary>A late joiner gets the room's shared objects as they are now.</summary>
    void SendObjects(Member m)
    {
        foreach (PkSceneObjectInfo obj in m.room.objects) proxy.CreateObjectNotify(m.host, ctx, obj);
    }

    public void CreateRoom(HostID from, string password, int stageId, List<PkHeroInfo> heroes, int elo, float x, float y, ByteArray roomData, List<ByteArray> playerData, int roomType)
    {
        Member m = Who(from);
        SetProfile(m, heroes, elo, x, y, playerData);
        Enter(m, NewRoom(m, password, stageId, roomData, roomType));
        proxy.CreateRoomResult(from, ctx, Ok, m.room.info, m.room.Users());
    }

    /// <summary>
    /// The first open room of the mode (and event) is joined, else a new one is made. A PVP room waits for its
    /// second member, then both are told of the match; the co-op modes answer at once.
    /// </summary>
    public void QuickJoin(HostID from, int stageId, List<PkHeroInfo> heroes, int elo, float x, float y, ByteArray roomData, List<ByteArray> playerData,
        int roomType, int arenaPoint, int arenaRank, int eventId, bool autoMatch)
    {
        Member m = Who(from);
        SetProfile(m, heroes, elo, x, y, playerData);
        m.info.arena_point = arenaPoint;
        m.info.arena_rank = arenaRank;
        Room room = rooms.FirstOrDefault(r => r.info.room_type == roomType && r.eventId == eventId && !r.started
            && string.IsNullOrEmpty(r.info.password) && r.members.Count > 0 && r.members.Count < r.capacity);
        bool created = room == null;
        if (created)
        {
            room = NewRoom(m, string.Empty, stageId, roomData, roomType);
            room.eventId = eventId;
        }
        Enter(m, room);
        SendObjects(m);

        if (room.isPvp)
        {
            if (room.members.Count < room.capacity)
                proxy.NotifyWaitMatching(from, ctx, MatchWaitSeconds, Ok);
            else
                foreach (Member member in room.members) proxy.NotifySuccessMatching(member.host, ctx, Ok, room.info, room.Users());
        }
        else if (autoMatch)
            proxy.NotifyAutoMatchSuccess(from, ctx, Ok, room.info, room.Users());
        else
            proxy.JoinRoomResult(from, ctx, Ok, room.info, room.Users());
    }

    public void JoinRoom(HostID from, uint roomNumber, string password, List<PkHeroInfo> heroes, int elo, float x, float y, List<ByteArray> playerData)
    {
        Member m = Who(from);
        Room room = rooms.FirstOrDefault(r => r.info.room_number == roomNumber);
        eErrorCode error = room == null ? eErrorCode.ErrorCode_GameRoom_NotExistRoom
            : !string.IsNullOrEmpty(room.info.password) && room.info.password != password ? eErrorCode.ErrorCode_GameRoom_WrongPassword
            : room.members.Count >= room.capacity ? eErrorCode.ErrorCode_GameRoom_IsFull
            : room.started ? eErrorCode.ErrorCode_GameRoom_InvalidStatus : Ok;
        if (error != Ok)
        {
            proxy.SendFail(from, ctx, (int)GameRoomServerC2S.Common.JoinRoom, error);
            return;
        }
        SetProfile(m, heroes, elo, x, y, playerData);
        Enter(m, room);
        proxy.JoinRoomResult(from, ctx, Ok, room.info, room.Users());
        SendObjects(m);
    }

    /// <summary>
    /// Takes the member out of its room. Before the game the others learn of the exit and the member's own
    /// objects are deleted; a member lost during the game is reported as having lost its signal and its objects
    /// stay. The first remaining member becomes owner when the owner leaves.
    /// </summary>
    public void Leave(HostID from, bool lostConnection)
    {
        Member m = Who(from);
        Room room = m == null ? null : m.room;
        if (room == null) return;

        room.members.Remove(m);
        m.room = null;
        m.info.is_host = false;
        if (room.members.Count == 0)
        {
            rooms.Remove(room);
            return;
        }

        if (room.info.owner_uid == m.info.uid)
        {
            Member host = room.members[0];
            host.info.is_host = true;
            room.info.owner_uid = host.info.uid;
            foreach (PkSceneObjectInfo obj in room.objects)
                if (obj.owner_uid == m.info.uid) obj.owner_uid = host.info.uid;
        }

        if (lostConnection && room.started)
        {
            m.info.has_signal = false;
            proxy.LoseSignalOnGameNotify(room.Hosts(), ctx, m.info, room.info.owner_uid);
            return;
        }

        List<int> deleted = room.objects.Where(o => o.creater_uid == m.info.uid && o.group != eObjectGroup.OG_SceneObject).Select(o => o.view_id).ToList();
        room.objects.RemoveAll(o => deleted.Contains(o.view_id));
        proxy.ExitRoomNotify(room.Hosts(), ctx, m.info.uid, room.info.owner_uid, deleted);
    }

    Member Host(HostID from)
    {
        Member m = Who(from);
        return m != null && m.room != null && m.info.is_host ? m : null;
    }

    public void ChangeOwner(HostID from, ulong uid)
    {
        Member host = Host(from);
        Member to = host == null ? null : host.room.members.FirstOrDefault(o => o.info.uid == uid);
        if (to == null || to == host) return;
        host.info.is_host = false;
        to.info.is_host = true;
        host.room.info.owner_uid = uid;
        foreach (PkSceneObjectInfo obj in host.room.objects)
            if (obj.group == eObjectGroup.OG_SceneObject) obj.owner_uid = uid;
        proxy.ChangeRoomOwnerNotify(host.room.Hosts(), ctx, uid);
    }

    public void Kick(HostID from, ulong uid)
    {
        Member host = Host(from);
        Member kicked = host == null ? null : host.room.members.FirstOrDefault(o => o.info.uid == uid);
        if (kicked == null || kicked == host) return;
        Room room = host.room;
        List<int> deleted = room.objects.Where(o => o.creater_uid == uid && o.group != eObjectGroup.OG_SceneObject).Select(o => o.view_id).ToList();
        room.objects.RemoveAll(o => deleted.Contains(o.view_id));
        proxy.KickRoomMemberNofity(room.Hosts(), ctx, uid, deleted);
        room.members.Remove(kicked);
        kicked.room = null;
    }

    // --- requests inside a room: each is answered to the sender and told to the other members

    Room RoomOf(HostID from) { Member m = Who(from); return m == null ? null : m.room; }

    public void PartyChat(HostID from, string msg, int type)
    {
        Member m = Who(from);
        if (m.room != null) proxy.PartyChatNotify(m.room.Hosts(m), ctx, m.info.uid, msg, type);
    }

    public void SetStage(HostID from, int stageId)
    {
        Room room = RoomOf(from);
        if (room == null) return;
        room.info.stage_id = stageId;
        proxy.SetStageNotify(room.Hosts(), ctx, stageId);
    }

    public void SetHero(HostID from, List<PkHeroInfo> heroes)
    {
        Member m = Who(from);
        if (m.room == null) return;
        SetHeroes(m, heroes);
        proxy.SetHeroNotify(m.room.Hosts(), ctx, m.info.uid, heroes);
    }

    public void SetReady(HostID from, bool ready)
    {
        Member m = Who(from);
        if (m.room == null) return;
        m.info.is_ready = ready;
        proxy.SetReadyNotify(m.room.Hosts(), ctx, m.info.uid, ready);
    }

    public void SwitchToPublic(HostID from)
    {
        Member host = Host(from);
        if (host == null) return;
        host.room.info.password = string.Empty;
        proxy.SwitchToPublicModeNotify(host.room.Hosts(), ctx);
    }

    public void StartGame(HostID from)
    {
        Member host = Host(from);
        if (host == null)
        {
            proxy.SendFail(from, ctx, (int)GameRoomServerC2S.Common.StartGame, eErrorCode.ErrorCode_GameRoom_AccessDenied);
            return;
        }
        host.room.started = true;
        host.room.over = false;
        proxy.StartGameNotify(host.room.Hosts(), ctx, Ok, 0);
    }

    public void LoadScene(HostID from, int stageId, short stageLevel)
    {
        Member m = Who(from);
        Room room = m.room;
        if (room == null) return;
        room.info.stage_id = stageId;
        room.info.stage_lv = stageLevel;
        room.levelComplete = false;
        proxy.LoadSceneResult(from, ctx, Ok, stageId, stageLevel);
        HostID[] others = room.Hosts(m);
        if (others.Length > 0) proxy.LoadSceneNotify(others, ctx, stageId, stageLevel);
    }

    public void UpdateRoomData(HostID from, ByteArray data)
    {
        Member m = Who(from);
        if (m.room == null) return;
        m.room.info.room_data = data;
        proxy.UpdateRoomDataResult(from, ctx, Ok);
        HostID[] others = m.room.Hosts(m);
        if (others.Length > 0) proxy.UpdateRoomDataNotify(others, ctx, data);
    }

    public void UpdatePlayerData(HostID from, ePlayerDataIndex idx, ByteArray data)
    {
        Member m = Who(from);
        if (m.room == null || idx < 0 || idx >= ePlayerDataIndex.PDI_Max) return;
        m.info.player_data[(int)idx] = data;
        proxy.UpdatePlayerDataResult(from, ctx, Ok);
        HostID[] others = m.room.Hosts(m);
        if (others.Length > 0) proxy.UpdatePlayerDataNotify(others, ctx, m.info.uid, idx, data);
    }

    public void UpdateViewData(HostID from, Dictionary<int, ByteArray> map)
    {
        Member m = Who(from);
        if (m.room == null) return;
        foreach (PkSceneObjectInfo obj in m.room.objects)
            if (map.ContainsKey(obj.view_id)) obj.view_data = map[obj.view_id];
        proxy.UpdateViewDataResult(from, ctx, Ok, map.Keys.ToList());
        HostID[] others = m.room.Hosts(m);
        if (others.Length > 0) proxy.UpdateViewDataNotify(others, ctx, map);
    }

    public void CreateObject(HostID from, eObjectGroup group, string prefab, ByteArray objectData, ByteArray viewData, bool keyMob, int uniqueKey)
    {
        Member m = Who(from);
        if (m.room == null) return;
        var obj = new PkSceneObjectInfo
        {
            creater_uid = m.info.uid, owner_uid = m.info.uid, view_id = ++lastViewId, group = group, prefab_name = prefab,
            object_data = objectData, view_data = viewData, is_keymob = keyMob, unique_key = uniqueKey,
        };
        m.room.objects.Add(obj);
        proxy.CreateObjectResult(from, ctx, Ok, obj);
        HostID[] others = m.room.Hosts(m);
        if (others.Length > 0) proxy.CreateObjectNotify(others, ctx, obj);
    }

    public void DeleteObjects(HostID from, List<int> viewIds)
    {
        Member m = Who(from);
        if (m.room == null) return;
        m.room.objects.RemoveAll(o => viewIds.Contains(o.view_id));
        proxy.DeleteObjectsResult(from, ctx, Ok, viewIds);
        HostID[] others = m.room.Hosts(m);
        if (others.Length > 0) proxy.DeleteObjectsNotify(others, ctx, viewIds);
    }

    public void SetLoadingState(HostID from, int viewId, eLoadingState state)
    {
        Room room = RoomOf(from);
        PkSceneObjectInfo obj = room == null ? null : room.objects.FirstOrDefault(o => o.view_id == viewId);
        if (obj == null) return;
        obj.loading_state = state;
        proxy.SetObjectLoadingStateNotify(room.Hosts(), ctx, viewId, state);
        CheckLevelLoaded(room);
    }

    /// <summary>When each member's heroes have all finished loading, play starts for everyone after a countdown.</summary>
    void CheckLevelLoaded(Room room)
    {
        if (room.levelComplete) return;
        foreach (Member m in room.members)
        {
            var heroes = room.objects.Where(o => o.creater_uid == m.info.uid && o.group == eObjectGroup.OG_MyPlayer).ToList();
            if (heroes.Count == 0 || heroes.Any(o => o.loading_state != eLoadingState.LS_Complete)) return;
        }
        room.levelComplete = true;
        room.info.start_ms = (ulong)(Now() + StartDelayMs);
        proxy.LoadLevelCompleteNotify(room.Hosts(), ctx, Ok, room.info.start_ms);
    }

    /// <summary>
    /// A dead co-op hero revives after the revive time; the co-op game is won when every key monster is dead,
    /// and a PVP game is lost by the member whose heroes are all dead.
    /// </summary>
    public void SetDead(HostID from, int viewId, bool dead)
    {
        Room room = RoomOf(from);
        PkSceneObjectInfo obj = room == null ? null : room.objects.FirstOrDefault(o => o.view_id == viewId);
        if (obj == null || room.over) return;
        if (dead && !obj.is_dead)
        {
            obj.dead_count++;
            obj.internal_dead_ts = (ulong)Now();
            if (!room.isPvp && obj.group == eObjectGroup.OG_MyPlayer)
                room.reviveAt[viewId] = Now() + (long)(1000 * Math.Min(ReviveSeconds + ReviveStepSeconds * (obj.dead_count - 1), ReviveMaxSeconds));
        }
        obj.is_dead = dead;
        proxy.SetObjectDeadNotify(room.Hosts(), ctx, viewId, dead);
        if (!dead) return;

        if (!room.isPvp)
        {
            var keyMobs = room.objects.Where(o => o.is_keymob).ToList();
            if (keyMobs.Count > 0 && keyMobs.All(o => o.is_dead))
                EndGame(room, true, 0, false);
        }
        else
        {
            Member loser = room.members.FirstOrDefault(m =>
            {
                var heroes = room.objects.Where(o => o.creater_uid == m.info.uid && o.group == eObjectGroup.OG_MyPlayer).ToList();
                return heroes.Count > 0 && heroes.All(o => o.is_dead);
            });
            if (loser != null) EndGame(room, false, loser.info.uid, false);
        }
    }

    void EndGame(Room room, bool success, ulong loserUid, bool timeOut)
    {
        room.over = true;
        room.reviveAt.Clear();
        if (room.mode == eRoomMode.ROOM_MODE_TIMELINE_BATTLE)
            proxy.GameOverNotifyPVP(room.Hosts(), ctx, Ok, loserUid, room.Users(), timeOut);
        else if (room.mode == eRoomMode.ROOM_MODE_BATTLE_WORLD)
            proxy.GameOverNotifyBattleWorld(room.Hosts(), ctx, Ok, loserUid, room.Users(), timeOut);
        else
            proxy.GameOverNotify(room.Hosts(), ctx, Ok, success, (ulong)(Now() + RetryWaitMs), room.Users());   // the wait's end, on the server's clock
    }

    /// <summary>Revives the heroes whose time has come and ends PVP games that ran out of time.</summary>
    void Tick()
    {
        long now = Now();
        foreach (Room room in rooms.ToArray())
        {
            foreach (int viewId in room.reviveAt.Where(p => p.Value <= now).Select(p => p.Key).ToList())
            {
                room.reviveAt.Remove(viewId);
                PkSceneObjectInfo obj = room.objects.FirstOrDefault(o => o.view_id == viewId);
                if (obj == null) continue;
                obj.is_dead = false;
                proxy.RevivePlayerObjectNotify(room.Hosts(), ctx, viewId);
            }
            if (room.isPvp && room.levelComplete && !room.over && now >= (long)room.info.start_ms + PvpPlayTimeMs)
                EndGame(room, false, 0, true);
        }
    }

    public void GameAlive(HostID from)
    {
        Member m = Who(from);
        m.info.internal_game_alive_ts = (ulong)Now();
    }

    /// <summary>Each answer is told to all; when every member wants to play again the room is set back to its lobby state.</summary>
    public void Retry(HostID from, bool retry, List<PkHeroInfo> heroes)
    {
        Member m = Who(from);
        Room room = m.room;
        if (room == null) return;
        m.retry = retry;
        SetHeroes(m, heroes);
        proxy.RetryGameNotify(room.Hosts(), ctx, Ok, m.info.uid, retry);
        if (!room.members.All(o => o.retry)) return;

        room.started = room.levelComplete = room.over = false;
        room.objects.Clear();
        room.reviveAt.Clear();
        foreach (Member o in room.members) { o.retry = false; o.info.is_ready = false; }
        proxy.RetryGamePrepareNotify(room.Hosts(), ctx, room.info, room.Users());
    }

    /// <summary>Damage calls go to every member as an RPC from the sender.</summary>
    public void GiveDamage(HostID from, ByteArray data)
    {
        Room room = RoomOf(from);
        if (room != null) proxy.GiveDamageNotify(room.Hosts(), ctx, from, Ok, data);
    }
}
