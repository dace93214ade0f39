// Stand-in for the game's HTTP server: `dotnet run -- [port]` answers on 127.0.0.1 (default port 18080).
using System;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        var server = new GameServer.WebServer(args.Length > 0 ? int.Parse(args[0]) : 18080) { Log = true };
        server.Start();
        Console.WriteLine("game server stand-in listening on " + server.Url);
        Thread.Sleep(Timeout.Infinite);
    }
}
