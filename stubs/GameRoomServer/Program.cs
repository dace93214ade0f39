// Plain stand-in for the game's room server: `dotnet run -- [port]` listens on 127.0.0.1 (default port 9010).
using System;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        var service = new GameRoomService();
        service.Start(args.Length > 0 ? int.Parse(args[0]) : 9010);
        Console.WriteLine("game room server stand-in listening on 127.0.0.1:" + service.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
