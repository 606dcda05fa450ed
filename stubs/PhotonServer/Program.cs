// Stand-in for the game's realtime (Photon) server: the program. Listens on 127.0.0.1, port from the setting
// PHOTON_SERVER_PORT or the first argument, until stopped.
using System;
using System.Threading;

namespace PhotonServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHOTON_SERVER_PORT");
			int port;
			if (!int.TryParse(setting, out port) || port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("PhotonServer: give the port as PHOTON_SERVER_PORT or as the first argument.");
				return 1;
			}
			Server server = new Server(port).Start();
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
