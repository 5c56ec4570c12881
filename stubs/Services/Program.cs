// Stand-in for the game's sign-in web service and game server, not the real one.
// Usage: Services HTTPPORT [GAMEPORT]   (0 = pick a free port)

using System;
using System.Threading;

internal static class Program
{
	static void Main(string[] args)
	{
		int iHttpPort;
		int iGamePort = 0;

		if (args.Length < 1 || !int.TryParse(args[0], out iHttpPort) || (args.Length > 1 && !int.TryParse(args[1], out iGamePort)))
		{
			Console.Error.WriteLine("usage: Services HTTPPORT [GAMEPORT]");
			Environment.ExitCode = 1;
			return;
		}

		StandInServices cServices = new StandInServices(iHttpPort, iGamePort);
		cServices.Start();

		Console.WriteLine("sign-in service on 127.0.0.1:" + cServices.HttpPort + ", game server on 127.0.0.1:" + cServices.GamePort);
		Console.Out.Flush();

		ManualResetEvent cStopEvent = new ManualResetEvent(false);

		Console.CancelKeyPress += delegate(object cSender, ConsoleCancelEventArgs e)
		{
			e.Cancel = true;
			cStopEvent.Set();
		};

		cStopEvent.WaitOne();
		cServices.Stop();
	}
}
