/*
 * Keeps game-wide state in static fields: physics layer indices, the player list, island name
 * lists and progress dictionaries taken from the globals table. Init must run before Start,
 * because Start reads entries from Globals, which only Init assigns. Start queues the shared and
 * per-level bundles when the scene is Level, applies visual options and language, counts one more
 * play and saves user data. The two Copy methods move ShowMenu and NumPlays between the globals
 * table and the static fields, one in each direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData
{
	#region CONSTANTS
	
	public const float TREASURE_REVEAL_TIME = 1.0f;
	public const float TREASURE_CAMANIM_TIME = 1.0f;

	#endregion
	#region VARIABLES

	//global data
	public static bool showMenu = true;
	private static Dictionary<string, DicEntry> Globals;

	public static Dictionary<string, DicEntry> medalProgression;
	public static Dictionary<string, DicEntry> obtainedTreasures;
	
	public static int numPlays;

	public static int defaultLayer;
	public static int skyboxLayer;
	public static int interfaceLayer;
	public static int levelLayer;
	public static int mouseLayer;
	public static int playerLayer;
	public static int invisibleWallLayer;
	public static int islandRangeLayer;
	public static int enemiesLayer;

	public static List<PlayerData> playerList; 
	public static PlayerData player;

	public static bool playedGame = false;
	public static bool flurryDefeatedOcto = false;

	public static List<string> allIslands;
	public static List<string> newIslands;
	public static List<string> visitedIslands;
	public static List<string> completedIslands;

	public static string currentIslandName = string.Empty;

	public static string lastCollectedTreasure = string.Empty;

	#endregion
	#region INIT
	
	public static void Init()
	{				
		Globals = Data.GetGlobals();
		
		playerList = new List<PlayerData>();
		// The new object is not kept here, yet player is read from playerList[0] further down, so
		// this call must leave an entry in the freshly created list.
		new PlayerData("Player1");

		defaultLayer = LayerMask.NameToLayer("Default");
		skyboxLayer = LayerMask.NameToLayer("Skybox");
		interfaceLayer = LayerMask.NameToLayer("Interface");
		levelLayer = LayerMask.NameToLayer("Level");
		mouseLayer = LayerMask.NameToLayer("Mouse");
		playerLayer = LayerMask.NameToLayer("Player");
		invisibleWallLayer = LayerMask.NameToLayer("InvisibleWall");
		islandRangeLayer = LayerMask.NameToLayer("IslandRange");
		enemiesLayer = LayerMask.NameToLayer("Enemies");

		player = playerList[0];

		allIslands = new List<string>();
		newIslands = new List<string>();
		visitedIslands = new List<string>();
		completedIslands = new List<string>();
	}
	
	public static void Start()
	{
		if (Data.scene == "Level")
		{
			Data.requiredBundles.Add(new BundleEntry("Shared", "Shared"));
			// The level bundle name joins the prefix with Data.level, so a level of 3 gives
			// "Level3".
			Data.requiredBundles.Add(new BundleEntry("Levels", "Level"+Data.level));
		}
		
		// A key missing from Globals throws KeyNotFoundException here.
		medalProgression = Globals["MedalProgression"].d;
		obtainedTreasures = Globals["ObtainedTreasures"].d;

		Options.SetVisuals();
		
		Languages.Init();
		
		numPlays++;
		
		// The play count incremented just above is written out by this save.
		UserData.Save();
		
		RegisterDevice ();
	}
	
	public static void CopyFromGlobalsToGameData()
	{
		showMenu = Globals["ShowMenu"].b;
		numPlays = Globals["NumPlays"].i;
	}
	
	public static void CopyFromGameDataToGlobals()
	{
		Globals["ShowMenu"].b = showMenu;
		Globals["NumPlays"].i = numPlays;
	}
	
	#endregion
	#region STARTUP FLOW

	private static void RegisterDevice()
	{
	}

	#endregion
}
