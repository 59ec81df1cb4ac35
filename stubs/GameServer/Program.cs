// Stand-in for the game's server: a console program serving the locale tables and the packet endpoint on loopback.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
            }
            var server = new Server(port);
            server.Start();
            Console.WriteLine("Listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
