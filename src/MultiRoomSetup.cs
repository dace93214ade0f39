/*
 * Unity component that runs a chain of asynchronous steps to choose a server and build connection
 * details for a multiplayer room. SetupForConnect stores the mode, hero and result callback, then
 * starts a GPS lookup. The helpers are handed this gameObject, and the web request is also given
 * the names OnLoginHash and OnFailLoginHash. Each success handler starts the next step: GPS, then
 * the login hash, then the server list, then SetupConnectInfo, which fills a ConnectInfo and
 * reports through delegate_OnSetupResult. A failed step shows a popup and reports a failure Result
 * with a null ConnectInfo. For invite data to be used, SetupForInvite must be called before the
 * server list arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Nettention.Proud;
using Monster;

public class MultiRoomSetup : MonoBehaviour {

    /// <summary>
    /// Ok is 0 and SUCCESS is an alias with the same value. The failure codes follow it as 1
    /// through 5.
    /// </summary>
    public enum Result
    {
        Ok = 0
        , Fail_NotFindClosestPveServerInfo
        , Fail_MultiServerList
        , Fail_Gps
        , Fail_LoginHash
        , Fail_MyHeroInfoIsNull
        , SUCCESS = Ok
    }

    public class ConnectInfo
    {
        public string ip;
        public ushort port;
        public string password;
        public uint roomnumber;

        /// <summary>
        /// Returns true when the network's current address or port differs from this target, or
        /// when the network's stored GPS coordinate is not within 0.001 of the plugin's current
        /// one.
        /// </summary>
        public bool IsConnectInfoChanged()
        {
            // ip/port/gps 중 하나가 변경되었으면 재접속 해야 한다.
            if (MonsterNetwork.serverAddr != ip 
                || MonsterNetwork.serverPort != port
                || !MonsterNetwork.gpsCoord.AlmostEquals(Plugins.common.gpsCoord, 0.001f)
                )
                return true;
            return false;
        }
    }

    public delegate void OnSetupResult(Result result, ConnectInfo ci);
    public OnSetupResult delegate_OnSetupResult = null;

    private Monster.ConnectMode connectMode;
    private MultiServerInfo serverInfo;
    private VillainSiegeInviteUrlRequest inviteRequest;
    private MyHeroInfo myHeroInfo = null;
    private List<PkHeroInfo> pkheroInfo_ = null;

    public Monster.ConnectMode ConnectMode_ { get { return connectMode; } }
    public MultiServerInfo ServerInfo_ { get { return serverInfo; } }
    public VillainSiegeInviteUrlRequest InviteRequest_ { get { return inviteRequest; } }
    public MyHeroInfo MyHeroInfo_ { get { return myHeroInfo; } }
    /// <summary>
    /// The list is built from MyHeroInfo_ on the first read and then cached. It stays null while no
    /// hero is set. Once it has been built, nothing in this class clears it, so later heroes passed
    /// to SetupForConnect do not rebuild it.
    /// </summary>
    public List<PkHeroInfo> PkheroInfo_ 
    {
        get
        {
            if (pkheroInfo_ == null && MyHeroInfo_ != null)
                pkheroInfo_ = MyHeroInfo_.CreatePkHeroInfo().ToList<PkHeroInfo>();

            return pkheroInfo_;
        }
    }


    void PrintError(string msg)
    {
        Debug.LogError("[Error] multiRoom : " + msg, LogFilter.SYSTEM);
    }


    public void SetupForInvite(VillainSiegeInviteUrlRequest _inviteRequest)
    {
        inviteRequest = _inviteRequest;
    }

    /// <summary>
    /// If the hero is null, the method logs an error and returns before storing anything or
    /// starting the chain. In that case the callback is never invoked.
    /// </summary>
    public void SetupForConnect(ConnectMode _connectMode, MyHeroInfo _myHeroInfo, OnSetupResult _delegate_OnSetup)
    {
        if (_myHeroInfo == null)
        {
            PrintError("MyHeroInfo is null");
            return;
        }

        connectMode = _connectMode;
        myHeroInfo = _myHeroInfo;
        delegate_OnSetupResult = _delegate_OnSetup;
        // The fields are stored before the chain starts because the later steps read connectMode
        // and the callback from them.
        TryGetGpsLocation();
    }

    void TryGetGpsLocation()
    {
		// The progress indicator shown here is hidden again in OnGetGpsLocationOk.
		Global.progress.Show ();
        Plugins.common.TryGetGpsLocation(gameObject);
    }

    void OnGetGpsLocationOk()
    {
		Global.progress.Hide ();
        TryGetLoginHash();
    }

    void TryGetLoginHash()
    {
        // A still-valid cached hash skips the web request and goes straight to the server list.
        // Otherwise the cached hash is invalidated and a new one is requested.
        if (ServerInfo.IsLoginHashValid())
        {
            TryGetServerList();
        }
        else
        {
            ServerInfo.InvalidateLoginHash();
            Global.www.Get("GetChatLoginHash", gameObject, "OnLoginHash", "OnFailLoginHash");
        }
    }

    void TryGetServerList()
    {
        Global.packetTransfer.GetVillainSiegeMultiServerList(gameObject);
    }

    public void OnLoginHash(string text)
    {
        ServerInfo.OnLoginHash(text);

        TryGetServerList();
    }    

    public void OnFailLoginHash(string text)
    {
        // 실패시에도 네트워크는 독립적으로 돌기 때문에 넘어간다.
        MonsterNetwork.LogError("Failed to get login hash");
        // The popup tells the user, and the callback below receives Fail_LoginHash with no
        // connection info.
        Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"), null, string.Empty, NGUIText.Alignment.Automatic);

        if (delegate_OnSetupResult != null)
        {
            delegate_OnSetupResult(Result.Fail_LoginHash, null);
        }
    }

    /// <summary>
    /// ConnectInfo is built only when a callback is registered. A failed SetupConnectInfo still
    /// passes this object to the callback, left mostly unfilled.
    /// </summary>
    public void OnGetVillainSiegeMultiServerListOk()
    {
        if (delegate_OnSetupResult != null)
        {
            ConnectInfo ci = new ConnectInfo();
            Result r = SetupConnectInfo(ref ci);
            delegate_OnSetupResult(r, ci);
        }
    }

    public void OnGetVillainSiegeMultiServerListFail(string errorCode)
    {
        MonsterNetwork.LogError("Failed to get server list : " + errorCode);

        // MAX_ITEM2 offers the user a move to the inventory. Every other code shows the generic
        // error with the raw code appended.
        PErrorCode Err = PacketErrorcode.Parse(errorCode);
        switch (Err)
        {
        case PErrorCode.MAX_ITEM2:
            Global.popup.ShowOkCancel(Localization.Get("LB_INVENTORY_ADD_POP_3"), Localization.Get("BTN_INVENTORY"), Localization.Get("BTN_CANCEL"), null, "MoveToInventory", string.Empty);
            break;
        default:
            Global.popup.ShowOk(Localization.Get("MULTI_ERR_201")+"\nError="+errorCode, null, string.Empty, NGUIText.Alignment.Automatic);
            break;
        }


        if (delegate_OnSetupResult != null)
        {
            delegate_OnSetupResult(Result.Fail_MultiServerList, null);
        }
    }


    /// <summary>
    /// The defaults come from the closest PVE server, with room 0 and an empty password.
    /// ConnectAndJoinRoom with an invite replaces all four fields with the invite's values.
    /// ConnectAndCreateRoom keeps the server address and adds a new password. Other modes keep the
    /// defaults.
    /// </summary>
    Result SetupConnectInfo(ref ConnectInfo ci)
    {
        // pve 서버로 접속
        serverInfo = ServerInfo.FindClosestMultiServerInfo(MULTI_SERVER_INFO_TYPE.PVE, Plugins.common.gpsCoord);
        if (serverInfo == null)
        {
            Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"), null, string.Empty, NGUIText.Alignment.Automatic);
            return Result.Fail_NotFindClosestPveServerInfo;
        }


        ci.ip = ServerInfo_.server_ip;
        ci.port = (ushort)ServerInfo_.server_port;
        ci.roomnumber = 0;
        ci.password = string.Empty;

        switch (ConnectMode_)
        {
            case ConnectMode.ConnectAndJoinRoom:
                if (InviteRequest_ != null) // 배틀 초대에 의해서 접속할 경우
                {
                    ci.ip = InviteRequest_.serverAddr;
                    ci.port = (ushort)InviteRequest_.serverPort;
                    ci.password = InviteRequest_.password;
                    ci.roomnumber = (uint)InviteRequest_.roomNumber;
                }
                break;

            case ConnectMode.ConnectAndCreateRoom:
                ci.password = GenerateRoomPassword();
                break;
        }

        return Result.Ok;
    }

    /// <summary>
    /// Draws 16 random bytes and writes each as two lowercase hex digits, giving a 32-character
    /// string. For example, bytes 0x0A and 0xFF become "0aff".
    /// </summary>
    string GenerateRoomPassword()
    {
        byte[] bytes = new byte[16];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            rng.GetBytes(bytes);

        StringBuilder sb = new StringBuilder(32);
        foreach (byte b in bytes)
            sb.Append(b.ToString("x2"));
        return sb.ToString();
    }
}
