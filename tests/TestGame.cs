using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, in a save folder of the test's own, and reads its log.
/// </summary>
public class TestGame : IDisposable
{
	readonly StringWriter pLog = new StringWriter();
	readonly TextWriter pOut = Console.Out;
	public readonly string saveFolder = Path.Combine(Path.GetTempPath(), "pirate-tests-" + Guid.NewGuid().ToString("N"));

	public TestGame()
	{
		Console.SetOut(pLog);
		Application.persistentDataPath = saveFolder;
		Data.cheats = false;
		Data.branding = "None";
	}

	/// <summary>A new launch: the game's static state as a fresh process has it.</summary>
	public void Launch()
	{
		GameData.playedGame = false;
		GameData.showMenu = true;
		GameData.flurryDefeatedOcto = false;
		GameData.lastCollectedTreasure = string.Empty;
		GameData.currentIslandName = string.Empty;
		GamePlayer.Start();
	}

	/// <summary>Launches and starts a game, through the menu, and waits for the intro to end.</summary>
	public void Play()
	{
		Launch();
		Simulation.Run(6);
		Assert.True(GamePlayer.Click("StartGameButton"));
		Simulation.Run(4);
	}

	public string Log { get { return pLog.ToString(); } }
	public ShipScript Ship { get { return GameData.player.playerScript.GetShipScript(); } }
	public PlayerController Player { get { return GameData.player.playerScript; } }

	/// <summary>Puts the ship at a point, facing north, as the map warp puts it on a dummy.</summary>
	public void PutShip(Vector3 aPosition)
	{
		GameObject tSpot = new GameObject("TestSpot");
		tSpot.transform.position = aPosition;
		tSpot.transform.rotation = Quaternion.Euler(90, 0, 0);
		Ship.SetToTransform(tSpot.transform);
	}

	public static GameObject Find(string aName) { return GameObject.Find(aName); }
	public static bool Active(string aName) { return GameObject.Find(aName) != null; }

	/// <summary>Runs frames until the condition holds, for at most that many seconds.</summary>
	public static bool RunUntil(Func<bool> aCondition, float aSeconds)
	{
		for (float t = 0; t < aSeconds; t += Simulation.FrameStep)
		{
			if (aCondition()) return true;
			Simulation.Frame();
		}
		return aCondition();
	}

	/// <summary>An exception that a script threw is logged, as Unity does; no test may leave one.</summary>
	public void Dispose()
	{
		Console.SetOut(pOut);
		if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
		Assert.DoesNotContain("Exception:", Log);
	}
}
