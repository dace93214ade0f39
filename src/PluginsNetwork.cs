/*
 * Wraps a ProudNet NetClient for chat, where one instance serves either a lobby ChatClient or an
 * alliance ChatClientAlliance, chosen by which Connect overload is used. Outgoing requests go
 * through the generated C2S proxy. Server replies arrive at the S2C stub, whose delegates point at
 * the Process methods, and are forwarded to whichever listener is set. Connection events reach the
 * active listener as Unity SendMessage calls. Callbacks are dispatched from FrameMove, so the
 * owner has to keep calling it.
 */
using UnityEngine;

using Nettention.Proud;
using System;
using System.Collections.Generic;

public class PluginsNetwork
{
    private NetClient client;
    public ChatClient networkListener;
    public ChatClientAlliance allianceListener;
    /// <summary>
    /// Prefers the lobby listener and otherwise uses the alliance one. The ternary compiles only
    /// because both listener types convert to MonoBehaviour, and the property is null when neither
    /// listener is set.
    /// </summary>
    MonoBehaviour Listener { get { return networkListener != null ? (MonoBehaviour)networkListener : allianceListener; } }

    ChatServerC2S.Proxy proxy = new ChatServerC2S.Proxy();
    ChatServerS2C.Stub stub = new ChatServerS2C.Stub();

    /// <summary>
    /// Passed as the protocol version in every connection parameter set that Connect builds.
    /// </summary>
    Guid protocolVersion = new Guid("{0x608d0d18,0x8623,0x48eb,{0xa4,0x8,0xef,0xc4,0xe7,0x7e,0x96,0xd5}}");

    public PluginsNetwork()
    {
        client = new NetClient();
		client.UseNetworkerThread = true;

        client.JoinServerCompleteHandler = new NetClient.JoinServerCompleteDelegate(OnJoinServer);
        client.LeaveServerHandler = new NetClient.LeaveServerDelegate(OnLeaveServer);
        client.ErrorHandler = new NetClient.ErrorInfoDelegate(OnError);
        client.ExceptionHandler = new NetClient.ExceptionDelegate(OnException);
        client.NoRmiProcessedHandler = new NetClient.NoRmiProcessedDelegate(OnNoRMI);
        client.P2PMemberJoinHandler = new NetClient.P2PMemberJoinDelegate(OnP2PMemberJoin);
        client.P2PMemberLeaveHandler = new NetClient.P2PMemberLeaveDelegate(OnP2PMemberLeave);
        client.WarningHandler = new NetClient.ErrorInfoDelegate(OnWarning);

        // proxy 및 stub 정보를 client에게 넘겨준다.
        client.AttachProxy(proxy);
        client.AttachStub(stub);

        // Each stub delegate receives one server-to-client RMI. The replies below go to
        // networkListener, allianceListener or both, depending on the message.
        stub.LoginResult = ProcessLoginResult;
        stub.JoinChannelResult = ProcessJoinChannel;
        stub.Chat = ProcessChatMessage;
        stub.JoinGuildChannelResult = ProcessJoinGuildChannel;
        stub.KickGuildUserResult = ProcessKickGuildUser;
        stub.GuildChatHistory = ProcessGuildChatHistory;

    }
    public virtual void Connect(ChatClient listener, string ip, ushort port)
    {
        try
        {
            networkListener = listener;

            NetConnectionParam param = new NetConnectionParam();
            param.serverIP = ip;
            param.serverPort = port;
            param.protocolVersion = protocolVersion;
            // Any exception from building the parameters or from Connect is swallowed, so the
            // caller sees no error here. The outcome comes back through OnJoinServer or
            // IsConnectState.
            client.Connect(param);
        }
        catch(Exception)
        {
        }

    }

    public virtual void Connect(ChatClientAlliance listener, string ip, ushort port)
    {
        allianceListener = listener;
        // The null cast selects the ChatClient overload and clears networkListener, so Listener
        // falls through to the alliance listener. The lobby overload does not clear
        // allianceListener in turn, and SendChat routes on that field alone.
        Connect((ChatClient)null, ip, port);
    }

    public virtual bool IsConnectState()
    {
        // The fresh ServerConnectionState only receives details that are then discarded; only the
        // returned state is compared.
        return client.GetServerConnectionState(new ServerConnectionState()) == ConnectionState.Connected;
    }

    public virtual void Disconnect()
    {
        try
        {
            if (client != null)
            {
                client.Disconnect();
            }
        }
        catch(Exception)
        {
        }

    }

    public virtual void FrameMove()
    {
        try
        {
            if (client != null)
            {
                // Pumps the client, and the stub delegates and the handlers set in the constructor
                // run from here.
                client.FrameMove(null);
            }
        }
        catch(Exception)
        {
        }       
    }

    public virtual void Login(string hash, int guildid, string uid, string nick, string timestamp)
    {
        try
        {
            proxy.Login(HostID.HostID_Server, RmiContext.SecureReliableSend, hash, guildid, uid, nick, timestamp);
        }
        catch(Exception)
        {
        }
    }

    public virtual void Login(string hash, string uid, string nick, string timestamp)
    {
        // The literal 0 is an int, so this binds to the int overload and sends plain Login rather
        // than GuildLogin.
        Login(hash, 0, uid, nick, timestamp);
    }

    public virtual void Login(string hash, long guildid, string uid, string nick, string timestamp)
    {
        // Chosen whenever the guild id is typed long: Login(h, 7L, ...) sends GuildLogin with "7",
        // while Login(h, 7, ...) sends Login. Unlike the int overload, this call catches no
        // exceptions, and neither do JoinChannel() and KickUser.
        proxy.GuildLogin(HostID.HostID_Server, RmiContext.SecureReliableSend, hash, guildid.ToString(), uid, nick, timestamp);
    }

    public virtual void JoinChannel()
    {
        proxy.JoinGuildChannel(HostID.HostID_Server, RmiContext.ReliableSend);
    }

    public virtual void KickUser(long guildid, string uid, string msgType, string msg)
    {
        proxy.KickGuildUser(HostID.HostID_Server, RmiContext.ReliableSend, guildid.ToString(), uid, msgType, msg);
    }

    public virtual void JoinChannel(int channelIndex)
    {
        try
        {
            proxy.JoinChannel(HostID.HostID_Server, RmiContext.ReliableSend, channelIndex);
        }
        catch(Exception)
        {
        }        
    }

    public virtual void ChangeNickName(string uid, string nick) // 닉네임 변경
    {
        try
        {
            proxy.ChangeNickName(HostID.HostID_Server, RmiContext.ReliableSend, uid, nick);
        }
        catch(Exception)
        {
        }
    }

    /// <summary>
    /// The lobby passes (guild name, message) and goes to SendChat; the alliance passes (message,
    /// guild info) and goes to SendGuildChat.
    /// </summary>
    public virtual void SendChat(string chatType, int heroId, string text1, string text2)
    {
        try
        {
            // The guild RMI receives text2 before text1, so for the alliance call, (message, guild
            // info), the guild info goes out ahead of the message.
            if (allianceListener != null)
                proxy.SendGuildChat(HostID.HostID_Server, RmiContext.ReliableSend, chatType.ToString(), heroId, text2, text1);
            else
                proxy.SendChat(HostID.HostID_Server, RmiContext.ReliableSend, chatType.ToString(), heroId, text1, text2);
        }
        catch(Exception)
        {
        }
    }

    #region network

    void OnJoinServer(ErrorInfo info, ByteArray replyFromServer)
    {
        if (Listener != null)
        {
            Listener.SendMessage("OnJoinServer", info.errorType, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnLeaveServer(ErrorInfo info)
    {
        if (Listener != null)
        {
            Listener.SendMessage("OnLeaveServer", info.errorType, SendMessageOptions.DontRequireReceiver);  
        }
    }

    void OnError(ErrorInfo info)
    {
        if (Listener != null)
        {
            // Unlike join and leave, no error type is passed, so the receiver gets only the
            // notification.
            Listener.SendMessage("OnError", SendMessageOptions.DontRequireReceiver);  
        }
    }

    void OnWarning(ErrorInfo info)
    {

    }

    void OnNoRMI(RmiID rmiid)
    {

    }

    void OnException(HostID hostId, System.Exception e)
    {
        if (Listener != null)
        {
            Listener.SendMessage("OnException", SendMessageOptions.DontRequireReceiver);  
        }
    }

    void OnP2PMemberJoin(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField)
    {
    }

    void OnP2PMemberLeave(HostID memberHostID, HostID groupHostID, int memberCount)
    {

    }

    #endregion 

    #region rmi

    bool ProcessLoginResult(HostID remote, RmiContext context, int result, int recommand_channel_idx, string message)
    {
        if (networkListener != null)
        {
            networkListener.ProcessLoginResult(result, recommand_channel_idx, message);
        }
        // Login results go to both listeners when both are set, whereas channel joins, kicks and
        // history go to one side only.
        if (allianceListener != null) allianceListener.ProcessLoginResult(result, recommand_channel_idx, message);

        return true;
    }

    bool ProcessJoinChannel(HostID remote, RmiContext context, int result, int channelIndex)
    {
        if (networkListener != null)
        {
            networkListener.ProcessJoinChannel(result, channelIndex);
        }

        return true;
    }

    bool ProcessChatMessage(HostID remote, RmiContext context, string message, int server_time)
    {
        if (networkListener != null)
        {
            networkListener.ProcessChatMessage(message, server_time);
        }
        if (allianceListener != null) allianceListener.ProcessChatMessage(message, server_time);
        return true;
    }

    bool ProcessJoinGuildChannel(HostID remote, RmiContext context, int result)
    {
        if (allianceListener != null) allianceListener.ProcessJoinChannel(result);
        return true;
    }

    bool ProcessKickGuildUser(HostID remote, RmiContext context, int result, string msgType, string msg)
    {
        if (allianceListener != null) allianceListener.ProcessKickUser(result, msgType, msg);
        return true;
    }

    bool ProcessGuildChatHistory(HostID remote, RmiContext context, List<string> history, int server_time)
    {
        // Each stored message is forwarded with the batch's single server time and the extra true
        // flag, and an empty list forwards nothing.
        foreach (string message in history)
            if (allianceListener != null) allianceListener.ProcessChatMessage(message, server_time, true);
        return true;
    }

    #endregion
}
