/*
 * Sails the ship and works its items and animals through taps and drags, then checks positions,
 * velocities, animations, sounds and the log. Sea taps go through Screen, which turns a world
 * point into a MainCamera screen point. PutShip places the ship directly when a test needs a set
 * spot. Most tests start from OnShip, and each lets physics and animations run with Simulation.Run
 * before asserting. The caller owns the TestGame that OnShip returns and disposes it with using.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Tap to sail, the ship's items and the animals.
/// </summary>
public class SailingTests
{
	/// <summary>Plays and leaves the gallery that the start opens, back on the ship.</summary>
	static TestGame OnShip()
	{
		TestGame g = new TestGame();
		g.Play();
		// An empty miniGameSetting after ShipButton means the start gallery is closed and no mini
		// game is running.
		Assert.True(GamePlayer.Click("ShipButton"));
		Assert.Equal(string.Empty, g.Player.miniGameSetting);
		return g;
	}

	static Vector3 Screen(Vector3 aWorld)
	{
		// Inside this class this name hides UnityEngine.Screen. It returns pixel x and y with
		// camera depth in z, ready for GamePlayer.Tap.
		return TestGame.Find("MainCamera").camera.WorldToScreenPoint(aWorld);
	}

	[Fact]
	public void TappingTheSeaSailsTheShipThereWithASplash()
	{
		using (TestGame g = OnShip())
		{
			// The target is 30 units sideways and 60 units along world z from the ship, far enough
			// away to start sailing.
			Vector3 tTarget = g.Ship.transform.position + new Vector3(30, 0, 60);
			GamePlayer.Tap(Screen(tTarget));
			Assert.True(TestGame.Active("WaterSplash_PS(Clone)"));
			Simulation.Run(25);
			Vector3 tLeft = g.Ship.transform.position - tTarget;
			// After 25 seconds the ship must be within 6 units of the target and almost still.
			Assert.True(tLeft.magnitude < 6, "ship stopped " + tLeft.magnitude + " away");
			Assert.True(g.Ship.rigidbody.velocity.magnitude < 0.5f);
		}
	}

	[Fact]
	public void ATapWithinThreeUnitsOnlyWobblesAndAnIslandOutOfRangeGivesALandSplash()
	{
		using (TestGame g = OnShip())
		{
			Vector3 tStart = g.Ship.transform.position;
			// A tap 2.5 units from the ship, inside the three-unit range, gives no splash and
			// leaves the ship in place (under 0.01 units of drift).
			GamePlayer.Tap(Screen(tStart + new Vector3(-2.5f, 0, 0)));
			Assert.False(TestGame.Active("WaterSplash_PS(Clone)"));
			Simulation.Run(2);
			Assert.True((g.Ship.transform.position - tStart).magnitude < 0.01f);

			// VisibleIsland picks the first island ground on screen. Tapping land gives a land
			// splash, and a second later the ship is moving.
			Assert.True(GamePlayer.Tap(VisibleIsland()));
			Assert.True(TestGame.Active("LandSplash_PS(Clone)"));
			Assert.NotEqual(string.Empty, g.Log);
			Simulation.Run(1);
			Assert.True(g.Ship.rigidbody.velocity.magnitude > 1);
		}
	}

	[Fact]
	public void TheAnchorDropsAndStopsTheShipThenRises()
	{
		using (TestGame g = OnShip())
		{
			// The ship is set sailing first, so that dropping the anchor has motion to stop.
			GamePlayer.Tap(Screen(g.Ship.transform.position + new Vector3(0, 0, 80)));
			Simulation.Run(3);
			Assert.True(GamePlayer.Tap("Anchor"));
			Simulation.Run(6);
			// Dropped, the anchor sits at local y -0.8. Tapped again and given 1.5 seconds, it is
			// back at 1.8.
			Assert.Equal(-0.8f, TestGame.Find("Anchor").transform.localPosition.y, 3);
			Assert.True(g.Ship.rigidbody.velocity.magnitude < 0.1f);
			Assert.Contains("Flurry event: ship item clicked [anchor]", g.Log);

			Assert.True(GamePlayer.Tap("Anchor"));
			Simulation.Run(1.5f);
			Assert.Equal(1.8f, TestGame.Find("Anchor").transform.localPosition.y, 3);
		}
	}

	[Fact]
	public void TheBellPlaysTheNextNoteAndTheCrewGreets()
	{
		using (TestGame g = OnShip())
		{
			// Each bell tap plays the next note, first BellC and then BellE, and the first tap
			// also starts the crew's greet animations.
			Assert.True(GamePlayer.Tap("Bell"));
			Assert.NotNull(Scripts.audioManager.GetSound("BellC"));
			Assert.True(TestGame.Find("Captain_Prefab").animation.IsPlaying("CaptainGreet"));
			Assert.True(TestGame.Find("Boy_Prefab").animation.IsPlaying("BoyGreet"));
			Assert.True(GamePlayer.Tap("Bell"));
			Assert.NotNull(Scripts.audioManager.GetSound("BellE"));
		}
	}

	[Fact]
	public void TheParrotSquawksAndIgnoresTapsWhileItActs()
	{
		using (TestGame g = OnShip())
		{
			Assert.True(GamePlayer.Tap("ParrotStick"));
			// The parrot acts in place as Parrot_Prefab, without any clone being spawned.
			Assert.True(TestGame.Find("Parrot_Prefab(Clone)") == null);
			Assert.True(TestGame.Find("Parrot_Prefab").animation.IsPlaying("ParrotAction"));
			Assert.NotNull(Scripts.audioManager.GetSound("ParrotSquawk"));
			// A tap while the parrot is acting adds no parrot event. Only after it has had 2
			// seconds to finish does a tap log the second one.
			Assert.True(GamePlayer.Tap("ParrotStick"));
			Assert.Equal(1, Count(g.Log, "[parrot]"));
			Simulation.Run(2);
			Assert.True(GamePlayer.Tap("ParrotStick"));
			Assert.Equal(2, Count(g.Log, "[parrot]"));
		}
	}

	static string VisibleIsland()
	{
		Vector3 tPoint;
		for (int i = 1; i <= 10; i++)
		{
			// Island1Ground to Island10Ground are tried in order. If none is on screen the result
			// is "none", for which Tap returns false and the test fails.
			if (GamePlayer.ScreenPoint("Island" + i + "Ground", out tPoint)) return "Island" + i + "Ground";
		}
		return "none";
	}

	static int Count(string aText, string aPart)
	{
		// Counts occurrences that do not overlap. For example, "a[parrot]b[parrot]" splits into
		// three pieces, which gives 2.
		return aText.Split(aPart).Length - 1;
	}

	[Fact]
	public void DraggingRoundTheSteeringWheelTurnsTheShipWhichCruisesAndTheShipButtonEndsIt()
	{
		using (TestGame g = OnShip())
		{
			Assert.True(GamePlayer.Tap("SteeringWheel"));
			Assert.Equal("ShipControl", g.Player.miniGameSetting);
			// One frame after entering ShipControl, the wheel's screen point is read.
			Simulation.Frame();
			Vector3 tWheel;
			Assert.True(GamePlayer.ScreenPoint("SteeringWheel", out tWheel));
			Vector3 tHeading = g.Ship.transform.forward;
			// The two drags go from above the wheel to its right and then to below it, half a
			// circle clockwise on the screen, since screen y grows upward.
			GamePlayer.Drag(tWheel + new Vector3(0, 100, 0), tWheel + new Vector3(100, 0, 0));
			GamePlayer.Drag(tWheel + new Vector3(100, 0, 0), tWheel + new Vector3(0, -100, 0));
			Simulation.Run(3);
			Assert.True(Vector3.Angle(tHeading, g.Ship.transform.forward) > 10);
			Assert.True(g.Ship.rigidbody.velocity.magnitude > 2);

			Assert.True(GamePlayer.Click("ShipButton"));
			Assert.Equal(string.Empty, g.Player.miniGameSetting);
			Simulation.Frame();
			// After ShipControl ends, the camera has to sit 25 units up and 40 units back in the
			// ship's own frame.
			Vector3 tBehind = g.Ship.transform.position + g.Ship.transform.rotation * new Vector3(0, 25, -40);
			Assert.True((TestGame.Find("MainCamera").transform.position - tBehind).magnitude < 0.01f);
		}
	}

	[Fact]
	public void TheInvisibleWallStopsTheShipUnderWheelControl()
	{
		using (TestGame g = OnShip())
		{
			// At z 95 near the wall, ten seconds under wheel control must leave the ship below z
			// 110.
			g.PutShip(new Vector3(-500, 0, 95));
			Simulation.Frame();
			Assert.True(GamePlayer.Tap("SteeringWheel"));
			Simulation.Run(10);
			Assert.True(g.Ship.transform.position.z < 110, "ship at " + g.Ship.transform.position);
		}
	}

	/// <summary>Puts the ship at a spot, facing north, and taps the sea that far north of it.</summary>
	static void SailNorth(TestGame g, Vector3 aFrom, float aDistance)
	{
		g.PutShip(aFrom);
		Simulation.Frame();
		GamePlayer.Tap(Screen(aFrom + new Vector3(0, 0, aDistance)));
		Simulation.Run(20);
	}

	[Fact]
	public void TheShipStopsAtTheInvisibleWallAndAtALiveOctopussSphere()
	{
		using (TestGame g = OnShip())
		{
			// Starting at z 50 and tapping 110 further north would reach z 160, but the wall stops
			// the ship below 112.1.
			SailNorth(g, new Vector3(-300, 0, 50), 110);
			Assert.True(g.Ship.transform.position.z < 112.1f, "ship at " + g.Ship.transform.position);

			Vector3 tOctopus = TestGame.Find("Octopus_Prefab").transform.position;
			// The start is 70 south of the octopus and the target 25 north of it. The ship has to
			// stop more than 25 units short of the octopus's z.
			SailNorth(g, tOctopus + new Vector3(0, 0, -70), 95);
			Assert.True(tOctopus.z - g.Ship.transform.position.z > 25, "ship at " + g.Ship.transform.position);
		}
	}

	[Fact]
	public void DraggingInTheCrowsNestSpinsTheShipAndATapStopsIt()
	{
		using (TestGame g = OnShip())
		{
			Assert.True(GamePlayer.Tap("CrowsNest"));
			Assert.Equal("CrowsNest", g.Player.miniGameSetting);
			Vector3 tHeading = g.Ship.transform.forward;
			// A 600-pixel horizontal drag sets the ship spinning. Any tap, here in a screen
			// corner, stops the spin.
			GamePlayer.Drag(new Vector3(200, 300, 0), new Vector3(800, 300, 0));
			Simulation.Run(1);
			Assert.True(Mathf.Abs(g.Ship.rigidbody.angularVelocity.y) > 0.02f);
			Assert.True(Vector3.Angle(tHeading, g.Ship.transform.forward) > 2);
			GamePlayer.Tap(new Vector3(20, 20, 0));
			Assert.True(g.Ship.rigidbody.angularVelocity.magnitude < 0.05f);
		}
	}

	[Fact]
	public void TheTreasureChestShowsTheObtainedTreasuresWithTheGoldToMatchAndATapClosesIt()
	{
		using (TestGame g = OnShip())
		{
			// Crown, Pearl (two of them) and Compass are set straight into GameData before the
			// chest is opened.
			GameData.obtainedTreasures["Crown"] = new DicEntry(1);
			GameData.obtainedTreasures["Pearl"] = new DicEntry(2);
			GameData.obtainedTreasures["Compass"] = new DicEntry(1);
			Assert.True(GamePlayer.Tap("TreasureChest"));
			Assert.Equal("TreasureGallery", g.Player.miniGameSetting);
			Simulation.Frame();
			// The first tap enters TreasureGallery. The second, a frame later, shows the treasures
			// that were set, and a third tap closes them again, gold included.
			Assert.True(GamePlayer.Tap("TreasureChest"));
			Simulation.Run(1);
			Assert.True(TestGame.Active("Crown_Prefab(Clone)"));
			Assert.False(TestGame.Active("Ring_Prefab(Clone)"));
			Assert.False(TestGame.Active("TreasureChestCobweb"));
			// For these treasures the chest gold has to sit at ChestLevel3. Ring, which was not
			// obtained, is not shown.
			Assert.Equal(TestGame.Find("ChestLevel3").transform.position, TestGame.Find("ChestGold").transform.position);

			Assert.True(GamePlayer.Tap("TreasureChest"));
			Simulation.Run(1);
			Assert.False(TestGame.Active("Crown_Prefab(Clone)"));
			Assert.False(TestGame.Active("ChestGold"));
		}
	}

	[Fact]
	public void TappedAnimalsAnswer()
	{
		using (TestGame g = OnShip())
		{
			Assert.True(GamePlayer.Tap("Dolphin"));
			Assert.True(TestGame.Find("Dolphin").animation.IsPlaying("DolphinInteract"));
			Assert.NotNull(Scripts.audioManager.GetSound("Dolphin"));

			Vector3 tPoint, tFrom = TestGame.Find("Seagull").transform.position;
			Simulation.Run(1);
			Assert.NotEqual(tFrom, TestGame.Find("Seagull").transform.position);
			// The seagull moves, so the test waits, with a limit of 20, until its screen point is
			// on screen before tapping it.
			Assert.True(TestGame.RunUntil(() => GamePlayer.ScreenPoint("Seagull", out tPoint), 20));
			Assert.True(GamePlayer.Tap("Seagull"));
			Assert.True(TestGame.Find("Seagull").animation.IsPlaying("SeagullInteract"));
		}
	}
}
