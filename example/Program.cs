using System;
using System.Collections.Generic;
using System.IO;

namespace Example
{
	/// <summary>
	/// Starts the game: Example [--prefs FILE] [--set name=value ...] [word ...]. Without words it
	/// reads them from standard input, one or more a line. It prints the screen after each word.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var settings = new Dictionary<string, string>();
			string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "grid-dungeon", "playerprefs.txt");
			var words = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
				else if (args[i] == "--set" && i + 1 < args.Length)
				{
					string[] pair = args[++i].Split('=', 2);
					if (typeof(simulation).GetField(pair[0]) == null)
					{
						Console.Error.WriteLine("simulation has no field " + pair[0]);
						return 2;
					}
					settings[pair[0]] = pair.Length > 1 ? pair[1] : "true";
				}
				else words.Add(args[i]);
			}
			var host = new Host(prefs, settings);
			Console.WriteLine(host.Screen());
			if (words.Count > 0)
			{
				foreach (string word in words) Play(host, word);
				return 0;
			}
			string line;
			while ((line = Console.ReadLine()) != null)
				foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Play(host, word);
			return 0;
		}

		static void Play(Host host, string word)
		{
			Console.WriteLine("> " + word);
			Console.WriteLine(host.Do(word));
		}
	}
}
