// Stand-in for the Unity player: a console program that starts the game and runs its frames at a
// fixed simulated step, taking one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] anArgs)
	{
		for (int i = 0; i < anArgs.Length; i++)
		{
			if (anArgs[i] == "--cheats") Data.cheats = true;
			if (anArgs[i] == "--branding" && i + 1 < anArgs.Length) Data.branding = anArgs[++i];
			if (anArgs[i] == "--screen" && i + 2 < anArgs.Length)
			{
				Screen.SetResolution(int.Parse(anArgs[i + 1]), int.Parse(anArgs[i + 2]), Screen.fullScreen);
				i += 2;
			}
		}
		GamePlayer.Start();
		string tLine;
		while ((tLine = Console.ReadLine()) != null)
		{
			if (!GamePlayer.Execute(tLine)) break;
		}
		return 0;
	}
}
