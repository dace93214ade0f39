using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The chat server stand-in on a free 127.0.0.1 port and two game clients: each is the game's ChatClient (lobby) or
/// ChatClientAlliance on a GameObject of its own with a PluginsNetwork of its own. The game keeps one chat client per
/// process (Plugins.chat, Plugins.allianceChat, Global.me, the login hash), so the frames take turns: before a
/// client's frame its network, player and hash are put in those places and only its GameObject is active. The rest
/// is the game's flow: Start connects to the server the server data file names, the join answer sends Login with
/// the GetChatLoginHash answer, the login answer joins a channel, Update pumps FrameMove, and lines land in the
/// client's ChatDataList.
/// </summary>
public class ChatTests
{
    static readonly FieldInfo LobbyNet = typeof(Plugins).GetField("chat_", BindingFlags.NonPublic | BindingFlags.Static);
    static readonly FieldInfo AllianceNet = typeof(Plugins).GetField("allianceChat_", BindingFlags.NonPublic | BindingFlags.Static);

    sealed class Client
    {
        readonly long uid;
        readonly string nick;
        readonly PluginsNetwork net = new PluginsNetwork();
        readonly MyAlliance alliance = new MyAlliance();
        public readonly GameObject go;
        public readonly ChatClient lobby;
        public readonly ChatClientAlliance guild;

        public Client(string nick, long uid, long allianceId, params Client[] others)
        {
            this.nick = nick;
            this.uid = uid;
            alliance.myAllianceId = allianceId;
            if (allianceId != 0) alliance.myInfo = new AllianceInfo { id = allianceId, name = "Knights" };
            go = new GameObject(nick);
            Turn(others);
            if (allianceId == 0) lobby = go.AddComponent<ChatClient>();
            else guild = go.AddComponent<ChatClientAlliance>();
        }

        public List<ChatData> Lines { get { return lobby != null ? lobby.ChatDataList : guild.ChatDataList; } }
        public bool Joined
        {
            get { return lobby != null ? lobby.GetConnectionStatus() == ChatClient.STATE.JoinChannel : guild.GetConnectionStatus() == ChatClientAlliance.STATE.JoinChannel; }
        }

        /// <summary>Makes this the game's one chat client: its network, player and login hash; the others' objects sleep.</summary>
        public void Turn(IEnumerable<Client> others)
        {
            foreach (Client c in others) c.go.SetActive(false);
            go.SetActive(true);
            LobbyNet.SetValue(null, net);
            AllianceNet.SetValue(null, net);
            Global.me.userId = uid;
            Global.me.nick = nick;
            Global.me.TutorialMainStep = (long)TUTORIAL_MAINSTEP.MAKE_NICK_NAME;
            Global.me.myAlliance = alliance;
            // What GetChatLoginHash answers.
            ServerInfo.OnLoginHash("{\"chatLoginKey\":\"key\",\"chatLoginTimestamp\":\"1700000000\",\"nick\":\"" + nick + "\"}");
        }

        public void Say(string text, IEnumerable<Client> others)
        {
            Turn(others);
            if (lobby != null) lobby.SendChat(CHAT_TYPE.COMMON, text);
            else guild.SendChat(CHAT_TYPE.COMMON, text);
        }

        public void Leave() { net.Disconnect(); }
    }

    /// <summary>Runs frames, each client in turn, until done.</summary>
    static void Frames(Func<bool> done, params Client[] clients)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            foreach (Client c in clients)
            {
                c.Turn(clients.Where(o => o != c));
                Player.Step();
            }
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    /// <summary>The first chat line from the given nick in the client's list.</summary>
    static ChatData Heard(Client c, string from) { return c.Lines.FirstOrDefault(d => d.type == CHAT_TYPE.COMMON && d.nick == from); }

    static void TwoClientsSeeEachOthersLine(long allianceId)
    {
        var server = new ChatService();
        server.Start(0);
        Player.Reset();
        Client alice = null, bob = null;
        try
        {
            // The server data file as the game server stand-in serves it: the chat servers' addresses.
            string servers = "[{\"min_channel\":1,\"max_channel\":100,\"server_ip\":\"127.0.0.1\",\"server_port\":" + server.Port + "}]";
            Assert.True(ServerInfo.ParseVersionFile("{\"select_server\":{\"type\":\"t\"},\"server_list\":[{\"type\":\"t\",\"detail\":{"
                + "\"chat_server_list\":" + servers + ",\"alliance_server_list\":" + servers + "}}]}"));
            Assert.True(ServerInfo.ChatServerActive);

            alice = new Client("alice", 101, allianceId);
            bob = new Client("bob", 102, allianceId, alice);
            Frames(() => alice.Joined && bob.Joined, alice, bob);
            if (allianceId == 0) Assert.Equal(1, bob.lobby.CurChannelIndex);

            alice.Say("hello bob", new[] { bob });
            Frames(() => Heard(bob, "alice") != null, alice, bob);
            bob.Say("hi alice", new[] { alice });
            Frames(() => Heard(alice, "bob") != null, alice, bob);

            ChatData line = Heard(bob, "alice");
            Assert.Equal(("hello bob", 101L), (line.msg, line.userId));
            line = Heard(alice, "bob");
            Assert.Equal(("hi alice", 102L), (line.msg, line.userId));
            if (allianceId != 0) Assert.Equal(("Knights", allianceId), (line.allianceName, line.allianceId));
        }
        finally
        {
            foreach (Client c in new[] { alice, bob }) if (c != null) c.Leave();
            Plugins.Destroy();
            ServerInfo.InvalidateLoginHash();
            Player.Reset();
            server.Stop();
        }
    }

    [Fact]
    public void TwoLobbyClientsSeeEachOthersLineInTheirChannel() { TwoClientsSeeEachOthersLine(0); }

    [Fact]
    public void TwoAllianceMembersSeeEachOthersLineInTheAllianceChannel() { TwoClientsSeeEachOthersLine(7); }
}
