using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using Nettention.Proud;
using UnityEngine;
using Xunit;

/// <summary>
/// The chat server stand-in on a free 127.0.0.1 port, as the game server stand-in's server data file names it. The game
/// connects to it as it does: the lobby's chat client from the start (the nickname step done), the alliance's once the
/// player has an alliance; each logs in with the game server's GetChatLoginHash answer and joins its channel. The player
/// opens the chat popup by the lobby's chat button, picks its tab, writes a line in its input and submits it: the server
/// hands the line to everyone in the channel, the sender among them, with the nick the game server gave the hash; another
/// player's client in the channel hears it too.
/// </summary>
public class ChatTests
{
    /// <summary>Another player's chat client, through the generated RMI classes the chat server stand-in links: logged in and
    /// joined to the lobby's channel 1, or to its alliance's channel; it keeps the lines it hears.</summary>
    sealed class OtherPlayer
    {
        readonly NetClient net = new NetClient();
        readonly ChatServerC2S.Proxy proxy = new ChatServerC2S.Proxy();
        readonly ChatServerS2C.Stub stub = new ChatServerS2C.Stub();
        public readonly List<string> Heard = new List<string>();
        public bool Joined;

        public OtherPlayer(int port, long uid, string nick, long alliance)
        {
            net.AttachProxy(proxy);
            net.AttachStub(stub);
            stub.JoinChannelResult = (remote, ctx, result, channel) => Joined = true;
            stub.JoinGuildChannelResult = (remote, ctx, result) => Joined = true;
            stub.Chat = (remote, ctx, line, time) => { Heard.Add(line); return true; };
            net.JoinServerCompleteHandler = (info, reply) =>
            {
                if (alliance == 0)
                {
                    proxy.Login(HostID.HostID_Server, RmiContext.ReliableSend, "", 0, uid.ToString(), nick, "");
                    proxy.JoinChannel(HostID.HostID_Server, RmiContext.ReliableSend, 1);
                }
                else
                {
                    proxy.GuildLogin(HostID.HostID_Server, RmiContext.ReliableSend, "", alliance.ToString(), uid.ToString(), nick, "");
                    proxy.JoinGuildChannel(HostID.HostID_Server, RmiContext.ReliableSend);
                }
            };
            net.Connect(new NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)port });
        }

        public void FrameMove() => net.FrameMove();
    }

    /// <summary>Runs frames until done (the chat's replies come on the server's thread, in real time).</summary>
    static void Until(Game game, Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            game.Step();
            Thread.Sleep(2);
        }
        Assert.True(done());
    }

    /// <summary>A chat list's cell prefabs, as the popup's prefab holds them: a player's line (the colliders of its nick, alliance
    /// and picture), a system line (its text's width and parts).</summary>
    static UIMultiPrefabReuseScrollView.PrefabInfo[] Cells(ChatList list)
    {
        ChatItemDefault line = Game.Part<ChatItemDefault>(list);
        foreach (Component tap in new Component[] { line.allianceName, line.nick, line.sender })
            tap.gameObject.AddComponent<BoxCollider2D>();
        ChatItemSystem system = Game.Part<ChatItemSystem>(list);
        system.textWidth = 600;
        system.labelPrefab.GetComponent<UILabel>();
        system.idPrefab.GetComponent<ChatId>();
        return new[] { line.gameObject, system.gameObject }.Select(cell =>
        {
            UnityEngine.StandIn.Player.Laid(cell);
            cell.SetActive(false);
            return new UIMultiPrefabReuseScrollView.PrefabInfo { obj = cell, size = new Vector2(600, 60) };
        }).ToArray();
    }

    /// <summary>Runs the body in the lobby, on a chat server stand-in that the lobby's chat client has joined channel 1 of.</summary>
    static void InTheLobbysChannel(Action<Game, ChatService> body)
    {
        var server = new ChatService();
        server.Start(0);
        try
        {
            using (Game game = Game.ToLobby(null, null, server))
            {
                Until(game, () => Global.chatClient.GetConnectionStatus() == ChatClient.STATE.JoinChannel && Global.chatClient.CurChannelIndex == 1);
                body(game, server);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    static void APlayerSaysALineInTheChatPopup(bool alliance)
    {
        InTheLobbysChannel((game, server) =>
        {
            Func<List<ChatData>> lines = () => Global.chatClient.ChatDataList;
            if (alliance)
            {
                SocialTests.CreateAlliance(game, "Knights");
                Until(game, () => Global.chatClientAlliance.GetConnectionStatus() == ChatClientAlliance.STATE.JoinChannel);
                lines = () => Global.chatClientAlliance.ChatDataList;
            }

            // Another player (of the game server stand-in) in the same channel.
            GameServer.Player player = game.Server.PlayerOf(200002);
            var other = new OtherPlayer(server.Port, player.Uid, player.Nick, alliance ? Global.me.myAlliance.myAllianceId : 0);
            Until(game, () => { other.FrameMove(); return other.Joined; });

            // The popup's tabs (lobby, alliance, multi) and the channel each of its lists shows, as its prefab holds them.
            ChatPopup popup = ChatPopup.instance;
            Game.Fill(popup, "toggles", 3);
            (popup.chatList.chatType, popup.allianceChatList.chatType, popup.multiChatList.chatType) =
                (CHAT_SERVER_TYPE.LOBBY, CHAT_SERVER_TYPE.ALLIANCE, CHAT_SERVER_TYPE.MULTI);
            foreach (ChatList list in new[] { popup.chatList, popup.allianceChatList, popup.multiChatList })
                list.scrollview.prefabs = Cells(list);
            Global.sceneMgr.topMenu.OnClickChat();
            game.Step();
            if (alliance) popup.OnClickAlliance();
            popup.chatInput.GetComponent<UIInput>().value = "hello all";
            popup.chatInput.OnSubmit();

            Until(game, () => { other.FrameMove(); return lines().Any(d => d.type == CHAT_TYPE.COMMON) && other.Heard.Count > 0; });
            ChatData line = lines().Single(d => d.type == CHAT_TYPE.COMMON);
            Assert.Equal(("hello all", Global.me.userId, game.Server.PlayerOf(Global.me.userId).Nick), (line.msg, line.userId, line.nick));
            Assert.Equal("", popup.chatInput.GetComponent<UIInput>().value);
            if (alliance) Assert.Equal(("Knights", Global.me.myAlliance.myAllianceId), (line.allianceName, line.allianceId));
            // The other player hears the same line, from the sender.
            JsonElement heard = JsonDocument.Parse(other.Heard.Single()).RootElement;
            Assert.Equal(("hello all", Global.me.userId, line.nick),
                (Encoding.UTF8.GetString(Convert.FromBase64String(heard.GetProperty("msg").GetString())), heard.GetProperty("uID").GetInt64(), heard.GetProperty("nick").GetString()));
            // The popup's list of the tab shows it.
            ChatList shown = alliance ? popup.allianceChatList : popup.chatList;
            game.StepUntil(() => shown.GetComponentsInChildren<ChatItemDefault>().Length == 1);
            ChatItemDefault row = shown.GetComponentsInChildren<ChatItemDefault>()[0];
            Assert.Equal(("hello all", string.Format(Localization.Get("CHAT_ME"), line.nick)), (row.content.text, row.nick.text));
        });
    }

    [Fact]
    public void APlayerSaysALineInItsLobbyChannel() { APlayerSaysALineInTheChatPopup(false); }

    [Fact]
    public void AnAllianceMemberSaysALineInTheAllianceChannel() { APlayerSaysALineInTheChatPopup(true); }

    [Fact]
    public void APlayerMovesToTheChannelItTypesInTheChatPopup()
    {
        InTheLobbysChannel((game, server) =>
        {
            ChatPopup popup = ChatPopup.instance;
            Global.sceneMgr.topMenu.OnClickChat();
            game.Step();

            // The channel button (with one chat language at most, the input itself takes the number); a word is no channel and changes nothing.
            popup.OnClickChannel();
            popup.chatInput.channelInput.value = "two";
            popup.chatInput.OnSubmitChannel();
            Assert.Equal("two", popup.chatInput.channelInput.value);
            popup.chatInput.channelInput.value = "2";
            popup.chatInput.OnSubmitChannel();
            Until(game, () => Global.chatClient.CurChannelIndex == 2);
            Assert.Equal("", popup.chatInput.channelInput.value);
        });
    }
}
