/*
 * Covers launch, the menu, starting a game, pausing, quitting, the options and panel scaling,
 * driving each through GamePlayer and timed Simulation runs. Launch plays the timed menu sequence,
 * so many tests run six seconds before clicking. Results come from active objects, the Data and
 * GameData statics, Time, sound volumes, the log and the saved user file. Screen is shared static
 * state: the scaling test restores 1024 by 768 after changing it.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Launch, menu, start, pause, quit and options.
/// </summary>
public class StartTests
{
	static bool SameRotation(Quaternion a, Quaternion b)
	{
		// Comparing both the forward and the up vectors fixes the whole orientation, and q and -q
		// count as equal, which a plain component comparison would not allow.
		return (a * Vector3.forward - b * Vector3.forward).magnitude < 0.01f && (a * Vector3.up - b * Vector3.up).magnitude < 0.01f;
	}

	[Fact]
	public void LaunchRunsTheMenuSequenceCountsThePlayAndAsksForAnAdFromTheSecondLaunch()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			// Just after Launch the menu buttons are hidden. The logo is up at 4.5 seconds, and
			// the start button and options at 6.5.
			Assert.False(TestGame.Active("MenuButtons"));
			Simulation.Run(4.5f);
			Assert.True(TestGame.Active("LogoBackground"));
			Assert.True(TestGame.Active("LogoPirates"));
			Assert.True(TestGame.Find("Swipe").animation.IsPlaying("Swipe"));
			Simulation.Run(2);
			Assert.True(TestGame.Active("StartGameButton"));
			Assert.True(TestGame.Active("OptionsPanel"));
			Assert.NotNull(Scripts.audioManager.GetSound("Menu"));
			Assert.True(TestGame.Find("LogoBackground").transform.Find("StarParticle(Clone)") != null);
			Assert.Equal(1, GameData.numPlays);
			// The play count is written to the user file as JSON text, which the Contains check
			// looks for.
			Assert.Contains("\"NumPlays\": 1", File.ReadAllText(UserData.FilePath));
			// No ad is requested on the first launch. The second launch logs the request.
			Assert.DoesNotContain("Chartboost", g.Log);

			g.Launch();
			Simulation.Run(6);
			Assert.Equal(2, GameData.numPlays);
			Assert.Contains("Chartboost interstitial requested at StartFromDesk", g.Log);
		}
	}

	[Fact]
	public void HowToPlayShowsTheControlsWithTheMusicLoweredAndBackToMenuRestoresIt()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			Simulation.Run(6);
			Assert.True(GamePlayer.Click("HowToPlayButton"));
			Assert.True(TestGame.Active("ControlsPanel"));
			Assert.False(TestGame.Active("MenuPanel"));
			// The controls panel lowers the menu music to 0.3, and going back restores 0.8.
			Assert.Equal(0.3f, Scripts.audioManager.GetSound("Menu").volume, 3);
			Assert.True(TestGame.Active("BackToMenuButton"));
			Assert.Contains("Flurry event: help clicked", g.Log);

			Assert.True(GamePlayer.Click("BackToMenuButton"));
			Assert.True(TestGame.Active("MenuPanel"));
			Assert.False(TestGame.Active("ControlsPanel"));
			Assert.Equal(0.8f, Scripts.audioManager.GetSound("Menu").volume, 3);
		}
	}

	[Fact]
	public void StartGameSetsTheShipOnAStartWithTheChestOpenAndShowsTheButtonsAfterTheIntro()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			Simulation.Run(6);
			Assert.True(GamePlayer.Click("StartGameButton"));
			Assert.True(TestGame.Active("InterfacePanel"));
			Assert.False(TestGame.Active("OptionsPanel"));
			Assert.False(TestGame.Active("MiniGameButtons"));
			Assert.True(Data.updateGame);
			// Starting a game puts the ship exactly on a child of the world named
			// StartPosition-something and opens the treasure gallery.
			Assert.StartsWith("StartPosition", NearestStart(g.Ship.transform.position));
			Assert.Equal("TreasureGallery", g.Player.miniGameSetting);

			Simulation.Run(4);
			// After 4 seconds of intro the chest lid is open at (334, 180, 0) and the buttons
			// show. The menu music is gone by 6 seconds.
			Assert.True(SameRotation(Quaternion.Euler(334, 180, 0), TestGame.Find("TreasureChestTop").transform.localRotation));
			Assert.True(TestGame.Active("MiniGameButtons"));
			Assert.True(TestGame.Active("OptionsPanel"));
			Assert.True(TestGame.Active("PauseButton"));
			Simulation.Run(2);
			Assert.Null(Scripts.audioManager.GetSound("Menu"));
		}
	}

	static string NearestStart(Vector3 aPosition)
	{
		// Only the world's direct children are tried. The first within 0.1 units is returned, or
		// null if there is none.
		foreach (Transform t in TestGame.Find("World_Prefab(Clone)").transform)
		{
			if ((t.position - aPosition).magnitude < 0.1f) return t.name;
		}
		return null;
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestartsItByButtonOrEscape()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			Assert.True(GamePlayer.Click("PauseButton"));
			// A time scale of 0 freezes Time.time, so a simulated second leaves it unchanged.
			Assert.Equal(0, Time.timeScale);
			Assert.True(Data.pause);
			Assert.True(TestGame.Active("PausePanel"));
			Assert.True(TestGame.Active("ResumeButton"));
			Assert.True(TestGame.Active("QuitToMenuButton"));
			Assert.False(TestGame.Active("PauseButton"));
			float tTime = Time.time;
			Simulation.Run(1);
			Assert.Equal(tTime, Time.time);

			Assert.True(GamePlayer.Click("ResumeButton"));
			Assert.Equal(1, Time.timeScale);
			Assert.False(Data.pause);
			Assert.False(TestGame.Active("PausePanel"));
			Assert.True(TestGame.Active("PauseButton"));

			// Escape toggles pause on and off, just like the buttons.
			GamePlayer.Key(KeyCode.Escape);
			Assert.True(Data.pause);
			Assert.True(TestGame.Active("PausePanel"));
			GamePlayer.Key(KeyCode.Escape);
			Assert.False(Data.pause);
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void EscapeDoesNothingWhileThePauseButtonIsNotShowing()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			Simulation.Run(6);
			GamePlayer.Click("StartGameButton");
			Simulation.Run(1);
			// One second into the intro the pause button is still hidden, so Escape is ignored.
			// Five seconds later the ship controls are available.
			GamePlayer.Key(KeyCode.Escape);
			Assert.False(Data.pause);
			Simulation.Run(5);
			Assert.True(GamePlayer.Click("ShipButton"));
			Assert.True(TestGame.Active("MapButton"));
		}
	}

	[Fact]
	public void QuitToMenuFadesIntoQuitGameWhichResetsTheGameAndRunsTheMenuAgain()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			GamePlayer.Click("PauseButton");
			Assert.True(GamePlayer.Click("QuitToMenuButton"));
			Assert.False(TestGame.Active("InterfacePanel"));
			// 1.2 seconds covers the fade into QuitGame. QuitGame restores the time scale, stops
			// game updates, and puts the ship back at MenuStartPosition with no mini game.
			Simulation.Run(1.2f);
			Assert.Contains("QuitGame received!", g.Log);
			Assert.Equal(1, Time.timeScale);
			Assert.False(Data.updateGame);
			Assert.True(TestGame.Active("MenuPanel"));
			Assert.Equal(string.Empty, g.Player.miniGameSetting);
			Assert.Equal(TestGame.Find("MenuStartPosition").transform.position, g.Ship.transform.position);
			Simulation.Run(6);
			Assert.True(TestGame.Active("StartGameButton"));
		}
	}

	[Fact]
	public void OptionsToggleSoundQualityAndFullScreenAndSaveThem()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			Simulation.Run(6);
			Assert.True(TestGame.Active("HowToPlayButton"));
			Assert.False(TestGame.Active("PauseButton"));

			// The SFX toggle turns both sfx and music off, mutes the menu music and switches the
			// button sprite.
			GamePlayer.Click("SFXToggleButton");
			Assert.False(Data.sfx);
			Assert.False(Data.music);
			Assert.True(Scripts.audioManager.GetSound("Menu").mute);
			Assert.Equal("BtnSfxMuted", TestGame.Find("SFXToggleButton").transform.Find("Background").GetComponent<UISprite>().spriteName);

			GamePlayer.Click("QualityToggleButton");
			Assert.False(Data.highDetails);
			// Lowering the quality also turns fog off.
			Assert.False(RenderSettings.fog);

			GamePlayer.Click("FullScreenButton");
			Assert.True(Screen.fullScreen);
			// Each option is saved at once, and the F key toggles full screen and saves it too.
			string tSaved = File.ReadAllText(UserData.FilePath);
			Assert.Contains("\"SFX\": false", tSaved);
			Assert.Contains("\"HighDetails\": false", tSaved);
			Assert.Contains("\"FullScreen\": true", tSaved);

			GamePlayer.Key(KeyCode.F);
			Assert.False(Screen.fullScreen);
			Assert.Contains("\"FullScreen\": false", File.ReadAllText(UserData.FilePath));
		}
	}

	[Fact]
	public void ClearFlagsAndEmptyTheChestAskForConfirmationFirst()
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			Simulation.Run(6);
			GamePlayer.Click("HowToPlayButton");
			// Island3 is marked visited and a Crown added, so the answers can be seen. No keeps
			// everything, and Yes on flags clears only the islands.
			GameData.newIslands.Remove("Island3");
			GameData.visitedIslands.Add("Island3");
			GameData.obtainedTreasures["Crown"] = new DicEntry(1);

			GamePlayer.Click("ClearFlagsButton");
			Assert.True(TestGame.Active("ConfirmationPanel"));
			Assert.Equal("Clear all the flags?", TestGame.Find("ConfirmationHeaderLabel").GetComponent<UILabel>().text);
			GamePlayer.Click("NoButton");
			Assert.False(TestGame.Active("ConfirmationPanel"));
			Assert.True(TestGame.Active("ControlsPanel"));
			Assert.Contains("Island3", GameData.visitedIslands);

			GamePlayer.Click("ClearFlagsButton");
			GamePlayer.Click("YesButton");
			Assert.Empty(GameData.visitedIslands);
			Assert.Equal(10, GameData.newIslands.Count);
			Assert.True(GameData.obtainedTreasures.ContainsKey("Crown"));

			GamePlayer.Click("EmptyTreasureChestButton");
			Assert.Equal("Empty the treasure chest?", TestGame.Find("ConfirmationHeaderLabel").GetComponent<UILabel>().text);
			GamePlayer.Click("YesButton");
			// Emptying the chest leaves a single BottleMessage entry with a count of 0 and drops
			// Crown from the saved file.
			Assert.Single(GameData.obtainedTreasures);
			Assert.Equal(0, GameData.obtainedTreasures["BottleMessage"].i);
			Assert.DoesNotContain("Crown", File.ReadAllText(UserData.FilePath));
		}
	}

	[Theory]
	[InlineData(600, 400, 0.5f)]
	[InlineData(1280, 720, 1.1f)]
	[InlineData(1280, 800, 1.3f)]
	public void PanelsScaleWithTheScreen(int aWidth, int aHeight, float aScale)
	{
		using (TestGame g = new TestGame())
		{
			g.Launch();
			// The menu panel's scale follows the resolution, one expected value per case.
			// Resolution is restored afterwards because Screen is static and other tests share it.
			Screen.SetResolution(aWidth, aHeight, false);
			Simulation.Frame();
			Assert.Equal(aScale, TestGame.Find("MenuPanel").transform.localScale.x, 3);
			Screen.SetResolution(1024, 768, false);
		}
	}
}
