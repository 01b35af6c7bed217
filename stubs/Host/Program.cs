// The console host: does the engine's part (the first scene, the frame loop, the player's input) and prints
// what a player would see or hear. Commands come from standard input or from a file named as the argument.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string script = null, save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dating-story");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
				else script = args[i];
			}
			Directory.CreateDirectory(save);
			var game = new HostGame(Console.Out);
			Console.WriteLine("saved game: " + Path.Combine(save, "playerprefs.txt"));
			game.Boot(save);
			using (var input = script == null ? Console.In : new StreamReader(script))
			{
				string line;
				while (!game.Quit && (line = input.ReadLine()) != null)
				{
					if (script != null && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line.Trim());
					game.Command(line);
				}
			}
			game.Command("quit");
			return 0;
		}
	}
}
