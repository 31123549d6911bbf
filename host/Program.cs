using System;
using UnityEngine;

/// <summary>The start ([--screen WxH] [--prefs FILE] [--seed N]): loads the MainMenu scene, then runs the typed commands until the input ends.</summary>
public static class Program {
	public static int Main(string[] args) {
		string prefs = null;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--screen") {
				string[] size = args[i + 1].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			} else if (args[i] == "--prefs") {
				prefs = args[i + 1];
			} else if (args[i] == "--seed") {
				UnityEngine.Random.Seed(int.Parse(args[i + 1]));
			}
		}
		Host.Start(prefs);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			Host.Execute(line);
		}
		if (!Engine.QuitRequested) Engine.Quit();
		return 0;
	}
}
