// Stand-in for the game's server (not rebuilt here): runs the stand-in game server alone until Ctrl+C.
// Usage: dotnet run --project stubs/GameServer [port]   (no port: a free loopback port)
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("Stand-in game server on " + server.BaseAddress + " (port " + server.Port + "); Ctrl+C stops it.");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
