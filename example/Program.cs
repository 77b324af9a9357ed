using System;

// Starts the game the way the Unity player does, then reads the player's commands, one a line, from standard input.
public static class Program
{
	public static int Main(string[] _args)
	{
		string prefsFile = "prefs.txt";
		for (int i = 0; i + 1 < _args.Length; ++i)
		{
			if (_args[i] == "--prefs")
			{
				prefsFile = _args[i + 1];
			}
		}

		Host host = new Host(Console.Out);
		host.start(prefsFile, Array.IndexOf(_args, "--notification") >= 0, Array.IndexOf(_args, "--debug") >= 0);
		string line;
		while (host.isRunning && (line = Console.ReadLine()) != null)
		{
			host.command(line);
		}
		host.quit();
		return 0;
	}
}
