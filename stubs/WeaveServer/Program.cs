// Part of the stand-in for the game's backend server (Weave): starts it on 127.0.0.1 at the port given
// (5080 by default, the port of src/Resources/WeaveConfigurationData.json) and serves until stopped; a
// second number ends its tournaments this many seconds after the start (then their players get their rewards).
using System;
using System.Threading;

namespace WeaveServer
{
    public static class Program
    {
        public const int DefaultPort = 5080;

        public static int Main(string[] args)
        {
            using (var server = new StandInServer(args.Length > 0 ? int.Parse(args[0]) : DefaultPort))
            {
                server.Log = Console.WriteLine;
                for (int i = 0; args.Length > 1 && i < server.Tournaments.Count; i++)
                {
                    var tournament = server.Tournaments[i];
                    tournament.end = DateTime.UtcNow.AddSeconds(int.Parse(args[1]));
                    server.Tournaments[i] = tournament;
                }
                Console.WriteLine("Weave stand-in server listening on " + server.URL + " (Ctrl+C stops it)");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
