/*
 * Tests play the treasure hunt through TestGame, as a player would. Each test either launches the
 * game or plays it through the menu, warps the ship by the map into Island1's range, and goes
 * ashore with the treasure hunt button. The helpers find a hole's HoleScript under the island's
 * Hole1 to Hole5 children and tap it at its point on screen through the main camera. Every test
 * wraps its TestGame in using, so the save folder is deleted and the log is checked for
 * exceptions.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Boarding an island, digging its holes and keeping the treasures.
/// </summary>
public class TreasureHuntTests
{
	/// <summary>Plays, and warps the ship by the map into the range of Island1.</summary>
	static TestGame AtIsland1()
	{
		// The returned TestGame is not disposed here, so the caller must wrap it in using;
		// otherwise Console output stays redirected.
		TestGame g = new TestGame();
		g.Play();
		GamePlayer.Click("ShipButton");
		GamePlayer.Click("MapButton");
		GamePlayer.Click("Island1");
		// Runs 1.5 seconds of frames after the map choice, so the ship is already in Island1's
		// range when the caller looks at the treasure hunt button.
		Simulation.Run(1.5f);
		return g;
	}

	static TestGame Ashore()
	{
		TestGame g = AtIsland1();
		// The assert fails the test at once if the button was not there to click; the frame after
		// it lets the click take effect.
		Assert.True(GamePlayer.Click("TreasureHuntButton"));
		Simulation.Frame();
		return g;
	}

	static HoleScript Hole(string anIsland, int aNumber)
	{
		// The path is island object, then the HoleN child, then that child's first child, which
		// holds the HoleScript. A missing island or hole makes Find return null, so the next call
		// throws.
		return TestGame.Find(anIsland).transform.Find("Hole" + aNumber).GetChild(0).GetComponent<HoleScript>();
	}

	static HoleScript HoleWith(HoleScript.TreasureType aType)
	{
		// Only Island1Ground's five holes are searched, and null comes back if none has that type;
		// Tap would then throw on it.
		for (int i = 1; i <= 5; i++)
		{
			if (Hole("Island1Ground", i).treasureType == aType) return Hole("Island1Ground", i);
		}
		return null;
	}

	static void Tap(HoleScript aHole)
	{
		// WorldToScreenPoint turns the hole's world position into the screen point the player
		// would touch.
		Camera tCamera = TestGame.Find("MainCamera").camera;
		GamePlayer.Tap(tCamera.WorldToScreenPoint(aHole.transform.position));
	}

	/// <summary>Five taps, each after the dig before it, and the wait for what comes up.</summary>
	static void Dig(HoleScript aHole)
	{
		for (int i = 0; i < 5; i++)
		{
			Tap(aHole);
			// Each of the five taps gets 1.6 seconds to finish its dig; the 6 seconds after the
			// fifth cover the reveal of what comes up.
			Simulation.Run(1.6f);
		}
		Simulation.Run(6);
	}

	[Fact]
	public void EachIslandHidesOneGoodTreasureOfItsOwnAndBadOnesInTheOtherHoles()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			// The per-island check counts exactly 4 bad holes out of 5. Ten distinct good names
			// across ten islands then prove that each island's fifth hole is good and that its
			// treasure appears on no other island.
			System.Collections.Generic.HashSet<string> tGood = new System.Collections.Generic.HashSet<string>();
			for (int tIsland = 1; tIsland <= 10; tIsland++)
			{
				int tBad = 0;
				for (int i = 1; i <= 5; i++)
				{
					HoleScript tHole = Hole("Island" + tIsland + "Ground", i);
					if (tHole.treasureType == HoleScript.TreasureType.GOOD) tGood.Add(tHole.treasure);
					else if (tHole.treasureType == HoleScript.TreasureType.BAD) tBad++;
				}
				Assert.Equal(4, tBad);
			}
			Assert.Equal(10, tGood.Count);
		}
	}

	[Fact]
	public void TheTreasureHuntButtonShowsInAnIslandsRangeAndHidesOutOfIt()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			GamePlayer.Click("ShipButton");
			Simulation.Frame();
			Assert.False(TestGame.Active("TreasureHuntButton"));
			GamePlayer.Click("MapButton");
			GamePlayer.Click("Island1");
			Simulation.Run(1.5f);
			Assert.True(TestGame.Active("TreasureHuntButton"));

			Assert.True(TestGame.RunUntil(() =>
			{
				// RunUntil checks this lambda before each frame. It taps screen point (512, 20) on
				// every frame whose count is a multiple of 200, until the button is gone or 90
				// seconds pass.
				if (Time.frameCount % 200 == 0) GamePlayer.Tap(new Vector3(512, 20, 0));
				return !TestGame.Active("TreasureHuntButton");
			}, 90));
			Assert.False(g.Ship.CanBoardIsland());
		}
	}

	[Fact]
	public void ATapOnTheIslandInRangeTakesTheCrewAshoreAndTheIslandIsVisited()
	{
		using (TestGame g = AtIsland1())
		{
			Camera tCamera = TestGame.Find("MainCamera").camera;
			// There is no frame between this tap and the asserts, so going ashore must happen
			// within the tap itself.
			GamePlayer.Tap(tCamera.WorldToScreenPoint(new Vector3(-285, 3, -190)));
			Assert.Equal("TreasureHunt", g.Player.miniGameSetting);
			Assert.Equal("Island1Ground", GameData.currentIslandName);
			Assert.Contains("Island1", GameData.visitedIslands);
			Assert.DoesNotContain("Island1", GameData.newIslands);
			Assert.Contains("Flurry event: island enter [via direct island clicked]", g.Log);
			Assert.False(g.Ship.gameObject.activeSelf);
			Assert.Equal("Captain", TestGame.Find("Captain_Prefab").transform.parent.name);
			Assert.Equal("Island1Ground", TestGame.Find("Boy_Prefab").transform.parent.parent.name);

			Simulation.Frame();
			// One frame after landing, either a Crab or a Turtle is active, and the test takes
			// whichever one is there.
			string tAnimal = TestGame.Active("Crab") ? "Crab" : "Turtle";
			Assert.True(GamePlayer.Tap(tAnimal));
			Assert.True(TestGame.Find(tAnimal).animation.IsPlaying(tAnimal + "Interact"));
		}
	}

	[Fact]
	public void AfterSailingInTheCrewBoardsAndDigs()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			GamePlayer.Click("ShipButton");
			Assert.True(GamePlayer.Tap("Island1Ground"));
			// Tapping the island from ship view sets the ship sailing; 42 seconds are allowed for
			// it to arrive in range.
			Simulation.Run(42);
			Assert.True(GamePlayer.Click("TreasureHuntButton"));
			HoleScript tHole = HoleWith(HoleScript.TreasureType.GOOD);
			Dig(tHole);
			Assert.Equal(1, GameData.obtainedTreasures[tHole.treasure].i);
		}
	}

	[Fact]
	public void FiveDigsBringUpAGoodTreasureWhichIsKeptAndTapsDuringTheSequenceAreIgnored()
	{
		using (TestGame g = Ashore())
		{
			HoleScript tHole = HoleWith(HoleScript.TreasureType.GOOD);
			// tOther is hole 1, or hole 2 when the good hole is hole 1, so it is always a
			// different hole.
			HoleScript tOther = Hole("Island1Ground", tHole == Hole("Island1Ground", 1) ? 2 : 1);
			Tap(tHole);
			Simulation.Run(0.5f);
			Tap(tOther);
			Assert.True(tOther.transform.Find("TreasureHoleCover").gameObject.activeSelf);
			Simulation.Run(1.1f);
			// These are taps two to four; the fifth tap below is the one that turns the hole
			// inactive.
			for (int i = 1; i < 4; i++)
			{
				Tap(tHole);
				Simulation.Run(1.6f);
			}
			Assert.True(tHole.Active);
			Tap(tHole);
			Assert.False(tHole.Active);
			Assert.Equal(new Vector3(1, 1, 150), tHole.transform.Find("TreasureHole").localScale);
			Tap(tOther);
			Assert.True(tOther.transform.Find("TreasureHoleCover").gameObject.activeSelf);
			Simulation.Run(2.6f);
			Assert.True((TestGame.Find("MainCamera").transform.position - tHole.treasureCamPos).magnitude < 0.01f);
			Simulation.Run(6);
			Assert.Equal(1, GameData.obtainedTreasures[tHole.treasure].i);
			Assert.Contains("\"" + tHole.treasure + "\": 1", File.ReadAllText(UserData.FilePath));
			Assert.Equal(tHole.treasure, GameData.lastCollectedTreasure);
		}
	}

	[Fact]
	public void ABadTreasureIsKickedAwayHoweverFastTheNextHoleIsTapped()
	{
		using (TestGame g = Ashore())
		{
			HoleScript tHole = HoleWith(HoleScript.TreasureType.BAD);
			HoleScript tNext = Hole("Island1Ground", tHole == Hole("Island1Ground", 1) ? 2 : 1);
			for (int i = 0; i < 5; i++)
			{
				Tap(tHole);
				Simulation.Run(1.6f);
			}
			Assert.Equal(tHole.treasure + "_Prefab(Clone)", tHole.treasureGO.name);
			Vector3 tWhere = tHole.treasureGO.transform.position;
			// While the bad treasure is still out, the next hole is tapped on every frame until
			// its cover goes off, for at most 3 seconds.
			Assert.True(TestGame.RunUntil(() =>
			{
				Tap(tNext);
				return !tNext.transform.Find("TreasureHoleCover").gameObject.activeSelf;
			}, 3));
			Simulation.Run(1);
			Assert.NotNull(tHole.treasureGO.rigidbody);
			Assert.True((tHole.treasureGO.transform.position - tWhere).magnitude > 3);
			Simulation.Run(2);
			// The == null check holds once Unity has destroyed the object, even though the
			// reference is still held.
			Assert.True(tHole.treasureGO == null);
			Assert.Equal(string.Empty, GameData.lastCollectedTreasure);
		}
	}

	[Fact]
	public void DiggingEveryHoleCompletesTheIslandAndTheShipButtonTakesTheCrewBackToTheGlowingChest()
	{
		using (TestGame g = Ashore())
		{
			for (int i = 1; i <= 5; i++)
			{
				Dig(Hole("Island1Ground", i));
			}
			Assert.Contains("Island1", GameData.completedIslands);
			Assert.Equal("IslandClearedFlag_Prefab(Clone)", TestGame.Find("Island1Ground").transform.Find("TreasureFlag").GetChild(0).name);
			Assert.False(TestGame.Find("Island1GroundRangeTrigger").collider.enabled);
			Assert.False(g.Ship.CanBoardIsland());
			Assert.True(TestGame.Active("ShipButton"));

			Assert.True(GamePlayer.Click("ShipButton"));
			Assert.Contains("Flurry event: island exit [all treasure complete]", g.Log);
			Assert.Equal("TreasureGallery", g.Player.miniGameSetting);
			Assert.True(g.Ship.gameObject.activeSelf);
			Assert.True(TestGame.Active("TreasureNewSparks_PS(Clone)"));
			Simulation.Run(1);
			Assert.True(TestGame.Active(HoleWith(HoleScript.TreasureType.GOOD).treasure + "_Prefab(Clone)"));
			Assert.False(TestGame.Active("TreasureHuntButton"));

			// A reset makes the island boardable again, also where its flag is its first child.
			Transform tIsland = TestGame.Find("Island1Ground").transform;
			for (int i = 1; i <= 5; i++) tIsland.Find("Hole" + i).parent = tIsland;
			// Cheats are turned on just before the R key, because TestGame's constructor turned
			// them off.
			Data.cheats = true;
			GamePlayer.Key(KeyCode.R);
			Simulation.Frame();
			Assert.True(TestGame.Find("Island1GroundRangeTrigger").collider.enabled);
			Assert.True(g.Ship.CanBoardIsland("Island1Ground"));
		}
	}

	[Fact]
	public void TheLastDigMakesTheShipButtonBlink()
	{
		using (TestGame g = Ashore())
		{
			for (int i = 1; i <= 5; i++)
			{
				// Holes 1 to 4 are fully dug here. Hole 5 is tapped below without Dig's 6-second
				// wait, so RunUntil can see the yellow blink start within 10 seconds, and the
				// color is red again 3 seconds later.
				if (i < 5) Dig(Hole("Island1Ground", i));
			}
			UISprite tBackground = TestGame.Find("ShipButton").transform.Find("Background").GetComponent<UISprite>();
			HoleScript tLast = Hole("Island1Ground", 5);
			for (int i = 0; i < 5; i++)
			{
				Tap(tLast);
				Simulation.Run(1.6f);
			}
			Assert.True(TestGame.RunUntil(() => tBackground.color == Color.yellow, 10));
			Simulation.Run(3);
			Assert.Equal(Color.red, tBackground.color);
		}
	}
}
