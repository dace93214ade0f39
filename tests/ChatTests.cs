using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Nettention.Proud;
using Xunit;

/// <summary>The chat server stand-in on a free 127.0.0.1 port, two clients speaking the game's generated chat RMIs.</summary>
public class ChatTests
{
    sealed class Client
    {
        public readonly NetClient net = new NetClient();
        public readonly ChatServerC2S.Proxy proxy = new ChatServerC2S.Proxy();
        public readonly ChatServerS2C.Stub stub = new ChatServerS2C.Stub();
        public readonly List<string> lines = new List<string>();
        public int channel;

        public Client(int port, string uid, string nick)
        {
            net.AttachProxy(proxy);
            net.AttachStub(stub);
            net.JoinServerCompleteHandler = (info, reply) => proxy.Login(HostID.HostID_Server, RmiContext.SecureReliableSend, "hash", 0, uid, nick, "0");
            stub.LoginResult = (remote, ctx, result, recommended, message) => proxy.JoinChannel(HostID.HostID_Server, RmiContext.ReliableSend, recommended);
            stub.JoinChannelResult = (remote, ctx, result, joined) => { channel = joined; return true; };
            stub.Chat = (remote, ctx, line, serverTime) => { lines.Add(line); return true; };
            Assert.True(net.Connect(new NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)port }));
        }
    }

    static void PumpUntil(Func<bool> done, params Client[] clients)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            foreach (Client c in clients) c.net.FrameMove();
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    [Fact]
    public void TwoClientsInOneChannelSeeEachOthersLine()
    {
        var server = new ChatService();
        server.Start(0);
        try
        {
            var alice = new Client(server.Port, "101", "alice");
            var bob = new Client(server.Port, "102", "bob");
            PumpUntil(() => alice.channel == 1 && bob.channel == 1, alice, bob);

            string text = Convert.ToBase64String(Encoding.UTF8.GetBytes("hello bob"));
            alice.proxy.SendChat(HostID.HostID_Server, RmiContext.ReliableSend, "2", 7, string.Empty, text);
            PumpUntil(() => alice.lines.Count == 1 && bob.lines.Count == 1, alice, bob);

            Assert.Contains("\"msg\":\"" + text + "\"", bob.lines[0]);
            Assert.Contains("\"uID\":101", bob.lines[0]);
            Assert.Contains("\"nick\":\"alice\"", bob.lines[0]);
        }
        finally
        {
            server.Stop();
        }
    }
}
