using System;
using UnityEngine;

/// <summary>
/// Starts the game on a platform (--platform Android, WindowsPlayer or WindowsEditor; the web
/// player is WindowsWebPlayer) and reads one command a line from standard input.
/// </summary>
static class Program
{
	/// <summary>The play data and settings, kept from one run to the next as a device keeps them.</summary>
	const string PREFS_FILE = "PlayerPrefs.txt";

	static int Main(string[] args)
	{
		RuntimePlatform platform = RuntimePlatform.Android;
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--platform")
				platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);

		Host host = new Host(platform, true);
		EngineHost.LoadPrefs(PREFS_FILE);
		Console.WriteLine("platform " + platform + "; commands: click NAME, down NAME, move DX DY, up, key KEY, hold KEY, release KEY, touch NAME, lift, gui LABEL, type TEXT, wait SECONDS, page METHOD VALUE, show, quit");
		Console.Write(host.Start());
		string szLine;
		while ((szLine = Console.ReadLine()) != null)
		{
			if (szLine.Trim() == "quit")
				break;
			Console.WriteLine("> " + szLine.Trim());
			Console.Write(host.Do(szLine));
			if (EngineHost.m_bQuit)
				break;
		}
		EngineHost.ApplicationQuit();
		EngineHost.SavePrefs(PREFS_FILE);
		return 0;
	}
}
