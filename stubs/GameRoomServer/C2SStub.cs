// Plain stand-in for the game's room server: the receiving side of the client-to-server RMIs (ids 3001-3030),
// reading each request's fields in the order the game's generated GameRoomServerC2S.Proxy writes them.
using System.Collections.Generic;
using Nettention.Proud;

sealed class C2SStub : RmiStub
{
    readonly GameRoomService service;

    public C2SStub(GameRoomService service) { this.service = service; }

    public override RmiID[] GetRmiIDList { get { return GameRoomServerC2S.Common.RmiIDList; } }

    public override bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag)
    {
        Message m = pa.ReadOnlyMessage;
        HostID from = pa.RemoteHostID;
        RmiID id;
        if (!m.Read(out id)) return false;

        string password;
        int stageId, elo, roomType, minElo, maxElo, viewId;
        ulong uid;
        float x, y;
        ByteArray roomData, data;
        List<PkHeroInfo> heroes;
        List<ByteArray> playerData;
        List<int> ids;
        switch ((int)id)
        {
            case 3001: case 3006: service.Leave(from, false); break;          // CloseMe, ExitRoom
            case 3002:                                                           // LoginByHash
                Marshaler.Read(m, out string hash); Marshaler.Read(m, out int gid); Marshaler.Read(m, out uid);
                Marshaler.Read(m, out string nick); Marshaler.Read(m, out string stamp); Marshaler.Read(m, out int version);
                service.Login(from, uid, nick, version);
                break;
            case 3003:                                                           // CreateRoom
                Marshaler.Read(m, out password); Marshaler.Read(m, out stageId); grmar.Read(m, out heroes); Marshaler.Read(m, out elo);
                Marshaler.Read(m, out x); Marshaler.Read(m, out y); Marshaler.Read(m, out roomData); grmar.Read(m, out playerData);
                Marshaler.Read(m, out roomType);
                service.CreateRoom(from, password, stageId, heroes, elo, x, y, roomData, playerData, roomType);
                break;
            case 3004:                                                           // QuickJoinRoom
                Marshaler.Read(m, out stageId); grmar.Read(m, out heroes); Marshaler.Read(m, out elo); Marshaler.Read(m, out x);
                Marshaler.Read(m, out y); Marshaler.Read(m, out roomData); grmar.Read(m, out playerData); Marshaler.Read(m, out minElo);
                Marshaler.Read(m, out maxElo); Marshaler.Read(m, out int step); Marshaler.Read(m, out roomType); Marshaler.Read(m, out int arenaPoint);
                Marshaler.Read(m, out int arenaRank); Marshaler.Read(m, out int arenaTopPoint); Marshaler.Read(m, out int eventId); Marshaler.Read(m, out int autoMatch);
                service.QuickJoin(from, stageId, heroes, elo, x, y, roomData, playerData, roomType, arenaPoint, arenaRank, eventId, autoMatch != 0);
                break;
            case 3005:                                                           // JoinRoom
                Marshaler.Read(m, out uint roomNumber); Marshaler.Read(m, out password); grmar.Read(m, out heroes); Marshaler.Read(m, out elo);
                Marshaler.Read(m, out x); Marshaler.Read(m, out y); grmar.Read(m, out playerData);
                service.JoinRoom(from, roomNumber, password, heroes, elo, x, y, playerData);
                break;
            case 3007: Marshaler.Read(m, out uid); service.ChangeOwner(from, uid); break;
            case 3008: Marshaler.Read(m, out uid); service.Kick(from, uid); break;
            case 3009: Marshaler.Read(m, out string msg); Marshaler.Read(m, out int type); service.PartyChat(from, msg, type); break;
            case 3011: Marshaler.Read(m, out stageId); service.SetStage(from, stageId); break;
            case 3012: grmar.Read(m, out heroes); service.SetHero(from, heroes); break;
            case 3013: Marshaler.Read(m, out bool ready); service.SetReady(from, ready); break;
            case 3014: service.StartGame(from); break;
            case 3015:                                                           // QuickMatchGame
                Marshaler.Read(m, out stageId); grmar.Read(m, out heroes); Marshaler.Read(m, out elo); Marshaler.Read(m, out roomData);
                grmar.Read(m, out playerData); Marshaler.Read(m, out minElo); Marshaler.Read(m, out maxElo); Marshaler.Read(m, out x); Marshaler.Read(m, out y);
                service.QuickJoin(from, stageId, heroes, elo, x, y, roomData, playerData, (int)eRoomMode.ROOM_MODE_VILLAIN_SIEGE, 0, 0, 0, true);
                break;
            case 3018:                                                           // LoadScene
                Marshaler.Read(m, out stageId); Marshaler.Read(m, out short stageLevel); grmar.Read(m, out eLoadSceneOption option);
                service.LoadScene(from, stageId, stageLevel);
                break;
            case 3019: Marshaler.Read(m, out roomData); service.UpdateRoomData(from, roomData); break;
            case 3020: grmar.Read(m, out ePlayerDataIndex idx); Marshaler.Read(m, out data); service.UpdatePlayerData(from, idx, data); break;
            case 3021: grmar.Read(m, out Dictionary<int, ByteArray> map); service.UpdateViewData(from, map); break;
            case 3022:                                                           // CreateObject
                grmar.Read(m, out eObjectGroup group); Marshaler.Read(m, out string prefab); Marshaler.Read(m, out ByteArray objectData); Marshaler.Read(m, out ByteArray viewData);
                Marshaler.Read(m, out bool keyMob); Marshaler.Read(m, out int uniqueKey);
                service.CreateObject(from, group, prefab, objectData, viewData, keyMob, uniqueKey);
                break;
            case 3023: grmar.Read(m, out ids); service.DeleteObjects(from, ids); break;
            case 3024: Marshaler.Read(m, out viewId); grmar.Read(m, out eLoadingState state); service.SetLoadingState(from, viewId, state); break;
            case 3025: Marshaler.Read(m, out viewId); Marshaler.Read(m, out bool dead); service.SetDead(from, viewId, dead); break;
            case 3026: service.GameAlive(from); break;
            case 3028: service.SwitchToPublic(from); break;
            case 3029: Marshaler.Read(m, out bool retry); grmar.Read(m, out heroes); service.Retry(from, retry, heroes); break;
            case 3030:                                                           // GiveDamage
                Marshaler.Read(m, out int origViewId); Marshaler.Read(m, out int targetViewId); Marshaler.Read(m, out int damage); Marshaler.Read(m, out data);
                service.GiveDamage(from, data);
                break;
            default: return false;                                               // GetRoomList, FindMatchGame, RejoinGame, EchoMap
        }
        return true;
    }
}
