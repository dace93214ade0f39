using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The program's start against the game server stand-in (stubs/GameServer, in-process on a free
/// 127.0.0.1 port): logo, title (server data, patch, the device's sign-in and channel login,
/// PreLogin, Login), lobby.
/// </summary>
public class StartTests
{
    [Fact]
    public void TheStartGoesFromTheLogoThroughTheTitleIntoTheLobby()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new GameServer.WebServer(port);
        server.Start();

        // The shipped data files (Assets/Resources at the repository's top, beside tests/).
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Top(), "Assets"));
        try
        {
            Player.Reset();
            // The game's patch server setting, set before the title reads the shipped one.
            PatchSystem.custom_base_url = server.Url;
            Player.Load("logo");
            for (int i = 0; i < 3000 && Application.loadedLevelName != "lobby" && !Player.IsQuit; i++)
                Player.Step();

            Assert.Equal(server.Url, ServerInfo.URL);
            Assert.StartsWith("local-", Plugins.FenretoS.PlayerId);
            Assert.NotEqual(0, Global.me.userId);
            Assert.Equal("lobby", Application.loadedLevelName);
            Assert.Equal(3, Global.me.myHeroes.Count);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            Player.Reset();
            server.Stop();
        }
    }

    static string Top([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));
}
