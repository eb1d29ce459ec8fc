/*
 * Fights the octopus and the target barrels. The ship is placed south of a spot with PutShip, the
 * battle is started by button or cannon tap, and shots are fired by tapping a world point through
 * MainCamera. The octopuses and barrel sets are read by reflection from the level manager's
 * private lists. Time runs between shots so that balls land and animations finish. Checks cover
 * the ship's aim, the octopus's depth, the barrel's destruction and the exit event in the log.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The octopus and the target barrels.
/// </summary>
public class SeaBattleTests
{
	static TestGame OnShip()
	{
		TestGame g = new TestGame();
		g.Play();
		GamePlayer.Click("ShipButton");
		return g;
	}

	/// <summary>Puts the ship, as the map warp does, that far south of the spot, facing north.</summary>
	static void SailNear(TestGame g, Transform aSpot, float aDistance)
	{
		// The ship goes to y 0, at the spot's x and aDistance south of its z. A tenth of a second
		// then lets the game react to the new position.
		g.PutShip(new Vector3(aSpot.position.x, 0, aSpot.position.z - aDistance));
		Simulation.Run(0.1f);
	}

	/// <summary>What the level manager placed.</summary>
	static List<T> Placed<T>(string aField)
	{
		// Reads a private instance field of LevelManager. A field name that does not exist gives
		// null from GetField and then a NullReferenceException, and a T that does not match the
		// list type gives an InvalidCastException.
		return (List<T>)typeof(LevelManager).GetField(aField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scripts.levelScript.levelManager);
	}

	static List<OctopusScript> Octopuses()
	{
		return Placed<OctopusScript>("pOctopusScripts");
	}

	static TargetPracticeSetScript BarrelSet(int aBarrels)
	{
		// Finds the set by the name of its spawned clone, or null if there is none.
		return Placed<TargetPracticeSetScript>("pTargetSetsScripts").Find(s => s.name == "TargetBarrelSet" + aBarrels + "(Clone)");
	}

	static void TapAt(Vector3 aWorld)
	{
		GamePlayer.Tap(TestGame.Find("MainCamera").camera.WorldToScreenPoint(aWorld));
	}

	[Fact]
	public void NearAnOctopusTheSeaBattleButtonShowsAndAwayItHides()
	{
		using (TestGame g = OnShip())
		{
			OctopusScript tOctopus = Octopuses()[0];
			Simulation.Frame();
			Assert.False(TestGame.Active("SeaBattleButton"));
			// 60 units south of the octopus the button shows, and moving the ship to
			// MenuStartPosition hides it again within 0.1 seconds.
			SailNear(g, tOctopus.transform, 60);
			Assert.True(TestGame.Active("SeaBattleButton"));
			g.Ship.SetToTransform(TestGame.Find("MenuStartPosition").transform);
			Simulation.Run(0.1f);
			Assert.False(TestGame.Active("SeaBattleButton"));
		}
	}

	[Fact]
	public void TheOctopusDunksOnAHitIsDefeatedOnTheThirdAndSurfacesAgainOnceTheShipIsAway()
	{
		using (TestGame g = OnShip())
		{
			OctopusScript tOctopus = Octopuses()[0];
			SailNear(g, tOctopus.transform, 60);
			// The ship is turned 90 degrees off beforehand, so the check below shows that starting
			// the battle turns it to face the octopus, with height ignored.
			g.Ship.transform.rotation = Quaternion.Euler(0, 90, 0);
			Assert.True(GamePlayer.Click("SeaBattleButton"));
			Assert.Equal("SeaBattle", g.Player.miniGameSetting);
			Assert.NotNull(Scripts.audioManager.GetSound("SeaBattle"));
			Vector3 tToOctopus = tOctopus.transform.position - g.Ship.transform.position;
			tToOctopus.y = 0;
			Assert.True(Vector3.Angle(g.Ship.transform.forward, tToOctopus) < 1);

			for (int tShot = 1; tShot <= 3; tShot++)
			{
				TapAt(tOctopus.collider.bounds.center);
				Assert.True(TestGame.Active("Cannonball_Prefab(Clone)"));
				// Each shot must bring the death animation within the limit of 4. Two seconds
				// later the octopus is at y -10, and 3 more seconds pass before the next shot.
				Assert.True(TestGame.RunUntil(() => tOctopus.animation.IsPlaying("OctopusDeath"), 4), "shot " + tShot);
				Simulation.Run(2);
				Assert.Equal(-10, tOctopus.transform.position.y);
				Simulation.Run(3);
			}
			Assert.False(tOctopus.AbleForSeaBattle());
			Assert.True(GameData.flurryDefeatedOcto);
			Assert.True(GamePlayer.Click("ShipButton"));
			Assert.Contains("Flurry event: seabattle exit [monster beaten]", g.Log);

			// With the ship on top of the beaten octopus, it stays down for 31 seconds. After the
			// ship moves 200 units away, 3 seconds bring it back up to y 0.
			SailNear(g, tOctopus.transform, 0);
			Simulation.Run(31);
			Assert.Equal(-10, tOctopus.transform.position.y);
			SailNear(g, tOctopus.transform, 200);
			Simulation.Run(3);
			Assert.Equal(0, tOctopus.transform.position.y);
		}
	}

	[Fact]
	public void ABallThatStartsInsideTheOctopusHitsItAndACannonTapBattleAfterAWinIsNotBeaten()
	{
		using (TestGame g = OnShip())
		{
			OctopusScript tOctopus = Octopuses()[0];
			// 26 units away the ball starts inside the octopus collider, and the hit shows in the
			// same tap, before any further time runs.
			SailNear(g, tOctopus.transform, 26);
			Assert.True(GamePlayer.Click("SeaBattleButton"));
			for (int tShot = 1; tShot <= 3; tShot++)
			{
				TapAt(tOctopus.collider.bounds.center);
				Assert.True(tOctopus.animation.IsPlaying("OctopusDeath"), "shot " + tShot);
				Simulation.Run(5);
			}
			Assert.True(GamePlayer.Click("ShipButton"));
			Assert.Contains("Flurry event: seabattle exit [monster beaten]", g.Log);
			Simulation.Run(1);
			Assert.True(GamePlayer.Tap("Cannon"));
			Simulation.Run(1);
			Assert.True(GamePlayer.Click("ShipButton"));
			// EndsWith checks the latest line, so this exit, entered by the cannon after a win,
			// counts as not beaten.
			Assert.EndsWith("Flurry event: seabattle exit [monster not beaten]", g.Log.TrimEnd());
		}
	}

	[Fact]
	public void DraggingAimsTheCannonWithinItsLimits()
	{
		using (TestGame g = OnShip())
		{
			SailNear(g, Octopuses()[0].transform, 60);
			Assert.True(GamePlayer.Tap("Cannon"));
			Assert.Equal("SeaBattle", g.Player.miniGameSetting);
			// A large drag up and to the right drives both angles to their limits. They are
			// compared as forward vectors, so equal directions pass whatever the quaternion sign.
			GamePlayer.Drag(new Vector3(500, 100, 0), new Vector3(900, 700, 0));
			Simulation.Frame();
			Transform tBarrel = TestGame.Find("CanonBarrel").transform;
			Transform tCannon = TestGame.Find("Cannon").transform;
			Assert.True((tBarrel.localRotation * Vector3.forward - Quaternion.Euler(-50, 0, -90) * Vector3.forward).magnitude < 0.001f);
			Assert.True((tCannon.localRotation * Vector3.forward - Quaternion.Euler(0, 35, 0) * Vector3.forward).magnitude < 0.001f);

			GamePlayer.Click("ShipButton");
			Assert.Contains("Flurry event: seabattle exit [monster not beaten]", g.Log);
		}
	}

	[Fact]
	public void ABarrelSetPutsTheShipOnItsSpotAndABallBreaksItsBarrel()
	{
		using (TestGame g = OnShip())
		{
			TargetPracticeSetScript tSet = BarrelSet(1);
			SailNear(g, tSet.transform, 50);
			Assert.True(GamePlayer.Click("SeaBattleButton"));
			Assert.Equal("SeaBattle", g.Player.miniGameSetting);
			// Starting a barrel battle snaps the ship onto the set's shipTransform.
			Assert.Equal(tSet.shipTransform.position, g.Ship.transform.position);
			Simulation.Frame();

			GameObject tBarrel = tSet.transform.Find("Barrel1").gameObject;
			// A 55-pixel upward drag sets the aim before firing.
			GamePlayer.Drag(new Vector3(500, 300, 0), new Vector3(500, 355, 0));
			// Up to six shots, stopping once the barrel is destroyed. The == null check is
			// UnityEngine's overloaded one, which is true for destroyed objects.
			for (int tShot = 0; tShot < 6 && tBarrel != null; tShot++)
			{
				TapAt(tBarrel.collider.bounds.center);
				Assert.True(TestGame.Active("Cannonball_Prefab(Clone)"));
				Simulation.Run(2);
			}
			Assert.True(tBarrel == null);
			Assert.False(tSet.AbleForSeaBattle());
		}
	}
}
