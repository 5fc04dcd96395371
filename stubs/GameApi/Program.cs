// Starts the game's web API stand-in: dotnet run --project stubs/GameApi -- [--port N] [--user NAME:PASSWORD ...]
// It serves until its standard input closes or the process is stopped.
using System;
using System.Threading;

namespace GameApi
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            GameApiServer server = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            server = new GameApiServer(port);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--user")
                {
                    string[] user = args[i + 1].Split(':', 2);
                    server.AddUser(user[0], user.Length > 1 ? user[1] : string.Empty);
                }
            }
            server.Start();
            Console.WriteLine("game API listening on " + server.Url);
            if (Console.IsInputRedirected) { while (Console.ReadLine() != null) { } }
            else Thread.Sleep(Timeout.Infinite);
            server.Dispose();
            return 0;
        }
    }
}
