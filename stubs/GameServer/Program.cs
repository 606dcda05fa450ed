// Stand-in for the game's web server: the program. Listens on 127.0.0.1 at the port from GAME_SERVER_PORT or the
// first argument, and runs until stopped (Ctrl+C or SIGTERM).
using System;
using System.Threading;

namespace GameWebServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port;
			if (!int.TryParse(text, out port))
			{
				Console.Error.WriteLine("usage: GameServer <port>   (or set GAME_SERVER_PORT)");
				return 2;
			}
			GameServer server = new GameServer();
			server.Start(port);
			Console.WriteLine("GameServer listening on " + server.Url);
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
