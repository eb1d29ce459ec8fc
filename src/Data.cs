using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Static holder of the game's settings (Shared, read from Data/Shared.json), the saved globals and
/// the flags that every script reads.
/// </summary>
public class Data
{
	// the saved globals on a first run
	private const string DEFAULT_GLOBALS = "{\"ShowMenu\":true,\"NumPlays\":0,\"MedalProgression\":{},\"ObtainedTreasures\":{\"BottleMessage\":0}," +
		"\"Music\":true,\"SFX\":true,\"HighDetails\":true,\"FullScreen\":false}";

	public static Dictionary<string, DicEntry> Shared;
	public static Dictionary<string, DicEntry> globals;

	public static string scene = "Level";
	public static int level = 1;
	public static string branding = "None";
	public static string platform = "PC";
	public static List<BundleEntry> requiredBundles = new List<BundleEntry>();

	public static bool music = true;
	public static bool sfx = true;
	public static bool muteAllSound = false;
	public static bool highDetails = true;
	public static bool updateGame = false;
	public static bool pausingAllowed = false;
	public static bool pause = false;
	public static bool cheats = false;
	public static bool retried = false;

	/// <summary>
	/// Reads the settings and puts the game's state flags to their values at a start.
	/// </summary>
	public static void Load()
	{
		Shared = DicEntry.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Shared.json"))).d;
		requiredBundles = new List<BundleEntry>();
		muteAllSound = false;
		updateGame = false;
		pausingAllowed = false;
		pause = false;
		retried = false;
	}

	/// <summary>
	/// The globals that UserData.Save kept, or the first-run defaults; the sound and quality options
	/// are read back from them too.
	/// </summary>
	public static Dictionary<string, DicEntry> GetGlobals()
	{
		globals = DicEntry.FromJson(File.Exists(UserData.FilePath) ? File.ReadAllText(UserData.FilePath) : DEFAULT_GLOBALS).d;
		music = globals["Music"].b;
		sfx = globals["SFX"].b;
		highDetails = globals["HighDetails"].b;
		Screen.fullScreen = globals["FullScreen"].b;
		return globals;
	}
}
