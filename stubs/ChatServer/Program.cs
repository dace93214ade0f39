// Plain stand-in for the game's chat server: `dotnet run -- [port]` listens on 127.0.0.1 (default port 20100).
using System;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        var service = new ChatService();
        service.Start(args.Length > 0 ? int.Parse(args[0]) : 20100);
        Console.WriteLine("chat server stand-in listening on 127.0.0.1:" + service.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
