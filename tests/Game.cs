using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The program as the tests run it: the game server stand-in in-process on a free 127.0.0.1 port,
/// the shipped data files, and the engine's frames from scene "logo" on. Dispose resets the engine
/// and stops the server, so the next test starts alike.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly GameServer.WebServer Server;

    Game()
    {
        Server = new GameServer.WebServer(FreePort());
        Server.Start();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Top(), "Assets"));
        Player.Reset();
        // The game's patch server setting, set before the title reads the shipped one.
        PatchSystem.custom_base_url = Server.Url;
    }

    /// <summary>Starts the program from scene "logo", without running a frame.</summary>
    public static Game Start()
    {
        var game = new Game();
        Player.Load("logo");
        return game;
    }

    /// <summary>Starts the program and runs it into the lobby.</summary>
    public static Game ToLobby()
    {
        Game game = Start();
        game.StepUntil(() => Application.loadedLevelName == "lobby" && Global.me.userId != 0, 3000);
        return game;
    }

    /// <summary>Runs frames until done holds (at most frames of them), and asserts that it does.</summary>
    public void StepUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done() && !Player.IsQuit; i++)
            Player.Step();
        Assert.True(done());
    }

    public void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            Player.Step();
    }

    public void Dispose()
    {
        Player.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
        Server.Stop();
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static string Top([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));
}
