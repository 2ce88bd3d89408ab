// The start: plays Unity's part for the game's main scene. Builds the scene, runs the player loop
// at 60 frames a second of game time and turns typed commands on standard input into touches and
// key presses (see README). Not a Unity rebuild: a plain stand-in host.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Directory.GetCurrentDirectory();
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
			Directory.CreateDirectory(data);

			Engine.Reset(data);
			Scene.Load();
			Commands commands = new Commands(Console.Out);
			string line;
			while (!Engine.quit && (line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				Console.WriteLine("> " + line.Trim());
				commands.Run(line);
			}
			Engine.Quit();
			return 0;
		}
	}
}
