// Plain stand-in for the game's chat server (over the ProudNet stand-in): logs users in, puts them in lobby
// channels or alliance (guild) channels and relays each chat line to every member. No persistence, no moderation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Nettention.Proud;

public sealed class ChatService
{
    const int Ok = 0;            // CHAT_RESULT_STATUS.OK: login, lobby channel join, nick change, kick done
    const int GuildJoined = 1;   // what ChatClientAlliance.ProcessJoinChannel takes as joined
    const int Kicked = 2;        // what ChatClientAlliance.ProcessKickUser takes as "you were removed"
    const int HistoryLines = 50;

    sealed class User
    {
        public string uid = string.Empty, nick = string.Empty, guild;
        public int channel;
        public bool inGuildChannel;
    }

    readonly NetServer net = new NetServer();
    readonly ChatServerC2S.Stub stub = new ChatServerC2S.Stub();
    readonly ChatServerS2C.Proxy proxy = new ChatServerS2C.Proxy();
    readonly Dictionary<HostID, User> users = new Dictionary<HostID, User>();
    readonly Dictionary<string, List<string>> guildHistory = new Dictionary<string, List<string>>();
    volatile bool running;

    public int Port { get { return net.Port; } }

    public ChatService()
    {
        net.AttachStub(stub);
        net.AttachProxy(proxy);
        net.ClientJoinHandler = id => users[id] = new User();
        net.ClientLeaveHandler = id => users.Remove(id);

        net.ExceptionHandler = (id, e) => Console.Error.WriteLine("chat server: " + id + ": " + e);

        // No hash check: any login is accepted. The lobby is recommended channel 1.
        stub.Login = (remote, ctx, hash, guildId, uid, nick, timeStamp) =>
        {
            SignIn(remote, uid, nick, null);
            return proxy.LoginResult(remote, RmiContext.ReliableSend, Ok, 1, string.Empty);
        };
        stub.GuildLogin = (remote, ctx, hash, guildId, uid, nick, timeStamp) =>
        {
            SignIn(remote, uid, nick, guildId);
            return proxy.LoginResult(remote, RmiContext.ReliableSend, Ok, 0, string.Empty);
        };
        stub.JoinChannel = (remote, ctx, channel) =>
        {
            users[remote].channel = channel;
            return proxy.JoinChannelResult(remote, RmiContext.ReliableSend, Ok, channel);
        };
        stub.JoinGuildChannel = (remote, ctx) =>
        {
            User u = users[remote];
            u.inGuildChannel = u.guild != null;
            if (!u.inGuildChannel) return proxy.JoinGuildChannelResult(remote, RmiContext.ReliableSend, 0);
            proxy.JoinGuildChannelResult(remote, RmiContext.ReliableSend, GuildJoined);
            return proxy.GuildChatHistory(remote, RmiContext.ReliableSend, History(u.guild), Now());
        };
        stub.SendChat = (remote, ctx, msgType, heroId, guildName, chatMsg) =>
        {
            User u = users[remote];
            HostID[] to = Members(v => u.channel > 0 && v.channel == u.channel);
            return to.Length == 0 || proxy.Chat(to, RmiContext.ReliableSend, Line(u, msgType, heroId, guildName, chatMsg), Now());
        };
        stub.SendGuildChat = (remote, ctx, msgType, heroId, addInfo, chatMsg) =>
        {
            User u = users[remote];
            if (!u.inGuildChannel) return true;
            string line = Line(u, msgType, heroId, addInfo, chatMsg);
            List<string> history = History(u.guild);
            history.Add(line);
            if (history.Count > HistoryLines) history.RemoveAt(0);
            return proxy.Chat(Members(v => v.inGuildChannel && v.guild == u.guild), RmiContext.ReliableSend, line, Now());
        };
        stub.ChangeNickName = (remote, ctx, uid, nick) =>
        {
            users[remote].nick = nick;
            return proxy.ChangeNickNameResult(remote, RmiContext.ReliableSend, Ok, nick);
        };
        stub.KickGuildUser = (remote, ctx, guildId, targetUid, msgType, msg) =>
        {
            HostID[] targets = Members(v => v.guild == guildId && v.uid == targetUid);
            foreach (HostID id in targets) { users[id].guild = null; users[id].inGuildChannel = false; }
            if (targets.Length > 0) proxy.KickGuildUserResult(targets, RmiContext.ReliableSend, Kicked, msgType, msg);
            return proxy.KickGuildUserResult(remote, RmiContext.ReliableSend, Ok, msgType, msg);
        };
    }

    void SignIn(HostID remote, string uid, string nick, string guild)
    {
        User u = users[remote];
        u.uid = uid;
        u.nick = nick;
        u.guild = guild;
    }

    HostID[] Members(Func<User, bool> match) { return users.Where(p => match(p.Value)).Select(p => p.Key).ToArray(); }

    List<string> History(string guild)
    {
        List<string> lines;
        if (!guildHistory.TryGetValue(guild, out lines)) guildHistory[guild] = lines = new List<string>();
        return lines;
    }

    static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    /// <summary>One chat line as the client's ChatData reads it; msg and guild_name stay Base64 as the client sent them.</summary>
    static string Line(User u, string msgType, int heroId, string guildName, string chatMsg)
    {
        long uid;
        long.TryParse(u.uid, out uid);
        return JsonSerializer.Serialize(new Dictionary<string, object>
        {
            { "msg", chatMsg }, { "msg_type", msgType }, { "nick", u.nick }, { "uID", uid },
            { "chat_time", Now() }, { "hero_id", heroId }, { "guild_name", guildName },
        });
    }

    /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and serves on a background thread.</summary>
    public void Start(int port)
    {
        net.Start(port);
        running = true;
        new Thread(() => { while (running) { net.FrameMove(); Thread.Sleep(2); } }) { IsBackground = true, Name = "ChatService" }.Start();
    }

    public void Stop()
    {
        running = false;
        net.Stop();
    }
}
