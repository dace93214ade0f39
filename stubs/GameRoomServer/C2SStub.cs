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

        string s1, s2;
        int i1, i2, i3, i4, i5, i6, i7, i8, i9;
        uint u1;
        ulong l1;
        short h1;
        bool b1;
        float x, y;
        ByteArray a1, a2;
        List<PkHeroInfo> heroes;
        List<ByteArray> playerData;
        List<int> ids;
        switch ((int)id)
        {
            case 3001: case 3006: service.Leave(from, false); break;          // CloseMe, ExitRoom
            case 3002:                                                           // LoginByHash
                Marshaler.Read(m, out s1); Marshaler.Read(m, out i1); Marshaler.Read(m, out l1);
                Marshaler.Read(m, out s2); Marshaler.Read(m, out string stamp); Marshaler.Read(m, out i2);
                service.Login(from, l1, s2, i2);
                break;
            case 3003:                                                           // CreateRoom
                Marshaler.Read(m, out s1); Marshaler.Read(m, out i1); grmar.Read(m, out heroes); Marshaler.Read(m, out i2);
                Marshaler.Read(m, out x); Marshaler.Read(m, out y); Marshaler.Read(m, out a1); grmar.Read(m, out playerData);
                Marshaler.Read(m, out i3);
                service.CreateRoom(from, s1, i1, heroes, i2, x, y, a1, playerData, i3);
                break;
            case 3004:                                                           // QuickJoinRoom
                Marshaler.Read(m, out i1); grmar.Read(m, out heroes); Marshaler.Read(m, out i2); Marshaler.Read(m, out x);
                Marshaler.Read(m, out y); Marshaler.Read(m, out a1); grmar.Read(m, out playerData); Marshaler.Read(m, out i3);
                Marshaler.Read(m, out i4); Marshaler.Read(m, out i5); Marshaler.Read(m, out i6); Marshaler.Read(m, out i7);
                Marshaler.Read(m, out i8); Marshaler.Read(m, out i9); Marshaler.Read(m, out int eventId); Marshaler.Read(m, out int autoMatch);
                service.QuickJoin(from, i1, heroes, i2, x, y, a1, playerData, i6, i7, i8, eventId, autoMatch != 0);
                break;
            case 3005:                                                           // JoinRoom
                Marshaler.Read(m, out u1); Marshaler.Read(m, out s1); grmar.Read(m, out heroes); Marshaler.Read(m, out i1);
                Marshaler.Read(m, out x); Marshaler.Read(m, out y); grmar.Read(m, out playerData);
                service.JoinRoom(from, u1, s1, heroes, i1, x, y, playerData);
                break;
            case 3007: Marshaler.Read(m, out l1); service.ChangeOwner(from, l1); break;
            case 3008: Marshaler.Read(m, out l1); service.Kick(from, l1); break;
            case 3009: Marshaler.Read(m, out s1); Marshaler.Read(m, out i1); service.PartyChat(from, s1, i1); break;
            case 3011: Marshaler.Read(m, out i1); service.SetStage(from, i1); break;
            case 3012: grmar.Read(m, out heroes); service.SetHero(from, heroes); break;
            case 3013: Marshaler.Read(m, out b1); service.SetReady(from, b1); break;
            case 3014: service.StartGame(from); break;
            case 3015:                                                           // QuickMatchGame
                Marshaler.Read(m, out i1); grmar.Read(m, out heroes); Marshaler.Read(m, out i2); Marshaler.Read(m, out a1);
                grmar.Read(m, out playerData); Marshaler.Read(m, out i3); Marshaler.Read(m, out i4); Marshaler.Read(m, out x); Marshaler.Read(m, out y);
                service.QuickJoin(from, i1, heroes, i2, x, y, a1, playerData, (int)eRoomMode.ROOM_MODE_VILLAIN_SIEGE, 0, 0, 0, true);
                break;
            case 3018:                                                           // LoadScene
                Marshaler.Read(m, out i1); Marshaler.Read(m, out h1); grmar.Read(m, out eLoadSceneOption option);
                service.LoadScene(from, i1, h1);
                break;
            case 3019: Marshaler.Read(m, out a1); service.UpdateRoomData(from, a1); break;
            case 3020: grmar.Read(m, out ePlayerDataIndex idx); Marshaler.Read(m, out a1); service.UpdatePlayerData(from, idx, a1); break;
            case 3021: grmar.Read(m, out Dictionary<int, ByteArray> map); service.UpdateViewData(from, map); break;
            case 3022:                                                           // CreateObject
                grmar.Read(m, out eObjectGroup group); Marshaler.Read(m, out s1); Marshaler.Read(m, out a1); Marshaler.Read(m, out a2);
                Marshaler.Read(m, out b1); Marshaler.Read(m, out i1);
                service.CreateObject(from, group, s1, a1, a2, b1, i1);
                break;
            case 3023: grmar.Read(m, out ids); service.DeleteObjects(from, ids); break;
            case 3024: Marshaler.Read(m, out i1); grmar.Read(m, out eLoadingState state); service.SetLoadingState(from, i1, state); break;
            case 3025: Marshaler.Read(m, out i1); Marshaler.Read(m, out b1); service.SetDead(from, i1, b1); break;
            case 3026: service.GameAlive(from); break;
            case 3028: service.SwitchToPublic(from); break;
            case 3029: Marshaler.Read(m, out b1); grmar.Read(m, out heroes); service.Retry(from, b1, heroes); break;
            case 3030:                                                           // GiveDamage
                Marshaler.Read(m, out i1); Marshaler.Read(m, out i2); Marshaler.Read(m, out i3); Marshaler.Read(m, out a1);
                service.GiveDamage(from, a1);
                break;
            default: return false;                                               // GetRoomList, FindMatchGame, RejoinGame, EchoMap
        }
        return true;
    }
}
