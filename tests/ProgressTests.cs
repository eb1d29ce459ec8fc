/*
 * Drives the game through GamePlayer's clicks, taps and key presses and checks the map, the
 * treasure party, progress kept across launches, the cheat keys and branding. Each test opens a
 * TestGame in a using block so it is disposed after its checks, and starts the game with Play or
 * Launch before any input. Simulation.Frame or Simulation.Run advances time between an input and
 * the assertion that depends on it. Results are read from scene objects, the GameData and Data
 * statics, and the game's text log.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The map and its warp, the pirate party, progress kept across launches, cheats and branding.
/// </summary>
public class ProgressTests
{
	/// <summary>
	/// Each island's state on the map shows as the sprite name of the Background under IslandN in
	/// IslandButtons, so the tests compare sprite names.
	/// </summary>
	static string MapIcon(int anIsland)
	{
		return TestGame.Find("IslandButtons").transform.Find("Island" + anIsland + "/Background").GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void TheMapShowsTheShipAndTheFlagsAndAnIslandButtonWarpsTheShipThereAfterTheFade()
	{
		using (TestGame g = new TestGame())
		{
			// Play leaves the ship in the start gallery, so the ShipButton click comes before the
			// map can be opened.
			g.Play();
			GamePlayer.Click("ShipButton");
			// Island3 is marked completed before the map opens, so the map can show a completed
			// icon for it and an unlocked one for Island4.
			GameData.completedIslands.Add("Island3");
			Assert.True(GamePlayer.Click("MapButton"));
			Assert.Equal("Map", g.Player.miniGameSetting);
			Assert.Contains("Flurry event: map opened", g.Log);
			// The checks on MapAnchor and the ship icon come one frame after the click that opened
			// the map.
			Simulation.Frame();
			Assert.True(TestGame.Active("MapAnchor"));
			Assert.True(TestGame.Active("ShipButton"));
			Vector3 tShip = g.Ship.transform.localPosition;
			Vector3 tIcon = TestGame.Find("ShipIcon").transform.localPosition;
			// The icon position is the ship position shifted and scaled. For example, a ship at x
			// = -487.5 gives (487.5 + 200) / 1375 * 432 = 216, compared to three decimal places.
			Assert.Equal((-tShip.x + 200) / 1375 * 432, tIcon.x, 3);
			Assert.Equal((-tShip.z + 125) / 1325 * 418, tIcon.y, 3);
			Assert.Equal("MapIslandCompletedIcon", MapIcon(3));
			Assert.Equal("MapIslandUnlockedIcon", MapIcon(4));

			Assert.True(GamePlayer.Click("Island4"));
			Assert.False(TestGame.Active("MapAnchor"));
			Assert.Contains("Flurry event: map closed [island warp]", g.Log);
			// Right after the island click the ship is still where it was; it only moves once the
			// fade is over.
			Assert.Equal(tShip, g.Ship.transform.localPosition);
			// 1.1 simulated seconds is enough for the fade to finish and the warp to happen, which
			// puts the ship exactly on Island4Dummy.
			Simulation.Run(1.1f);
			Assert.Equal(TestGame.Find("Island4Dummy").transform.position, g.Ship.transform.position);
			Assert.True(TestGame.Active("TreasureHuntButton"));
		}
	}

	[Fact]
	public void WithAllTenTreasuresThePartyStartsAndRetryResetsTheGameToTheMenu()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			// Once all the treasures are given, the party button shows only after the next frame.
			Scripts.levelScript.GiveAllTreasures();
			Simulation.Frame();
			Assert.True(TestGame.Active("PiratePartyButton"));
			Assert.False(TestGame.Active("ShipButton"));
			Assert.False(TestGame.Active("OptionsPanel"));

			Assert.True(GamePlayer.Click("PiratePartyButton"));
			Assert.Equal("PirateParty", g.Player.miniGameSetting);
			// Starting the party moves the captain, crab, chest and fireworks under party parents,
			// which the parent names below confirm.
			Assert.Equal("PiratePartyPirate", TestGame.Find("Captain_Prefab").transform.parent.name);
			Assert.Equal("PiratePartyCrab", TestGame.Find("Crab").transform.parent.name);
			Assert.Equal("PiratePartyTreasureChest", TestGame.Find("TreasureChest_Prefab(Clone)").transform.parent.name);
			Assert.Equal("Island10Ground", TestGame.Find("PiratePartyFireWorks_PS(Clone)").transform.parent.name);
			Assert.NotNull(Scripts.audioManager.GetSound("Fireworks"));
			Assert.True(TestGame.Active("RetryButton"));
			// A tap by name lands on the screen point of the Turtle collider's centre.
			Assert.True(GamePlayer.Tap("Turtle"));
			Assert.True(TestGame.Find("Turtle").animation.IsPlaying("TurtleInteract"));

			// Retry stops the fireworks sound and resets progress at once: one treasure entry and
			// all ten islands new again. The return to the menu follows the fade.
			Assert.True(GamePlayer.Click("RetryButton"));
			Assert.Null(Scripts.audioManager.GetSound("Fireworks"));
			Assert.Single(GameData.obtainedTreasures);
			Assert.Equal(10, GameData.newIslands.Count);
			Simulation.Run(1.2f);
			Assert.True(TestGame.Active("MenuPanel"));
			Assert.False(TestGame.Active("PiratePartyFireWorks_PS(Clone)"));
			Assert.False(TestGame.Active("TreasureChest_Prefab(Clone)"));
		}
	}

	[Fact]
	public void TreasuresPlaysAndOptionsAreReadBackOnTheNextLaunch()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			// The progress event is missing after the first two treasures and only appears after
			// the third.
			g.Player.GiveTreasure("Crown", HoleScript.TreasureType.GOOD);
			g.Player.GiveTreasure("GoldCoins", HoleScript.TreasureType.DEFAULT);
			Assert.DoesNotContain("treasure chest progress", g.Log);
			g.Player.GiveTreasure("Pearl", HoleScript.TreasureType.GOOD);
			Assert.Contains("Flurry event: treasure chest progress [20%]", g.Log);
			GamePlayer.Click("PauseButton");
			GamePlayer.Click("SFXToggleButton");
			// Music, sfx and highDetails are set in memory only, without a save. The next launch
			// therefore reads the values saved by the SFX toggle, and the asserts below show sfx
			// and music off.
			Data.music = true;
			Data.sfx = true;
			Data.highDetails = true;

			g.Launch();
			Assert.Equal(1, GameData.obtainedTreasures["Crown"].i);
			// Play and Launch each count one play, so after both the count is 2.
			Assert.Equal(2, GameData.numPlays);
			Assert.False(Data.sfx);
			Assert.False(Data.music);
			Assert.True(Data.highDetails);
			// After six seconds the menu music exists and is muted, following the saved sfx
			// setting.
			Simulation.Run(6);
			Assert.True(Scripts.audioManager.GetSound("Menu").mute);
		}
	}

	[Fact]
	public void CheatKeysGiveAndTakeTreasuresAndResetIslandsOnlyWithCheatsOn()
	{
		using (TestGame g = new TestGame())
		{
			g.Play();
			// Without Data.cheats the Y key changes nothing, and the single starting treasure
			// entry stays.
			GamePlayer.Key(KeyCode.Y);
			Assert.Single(GameData.obtainedTreasures);

			Data.cheats = true;
			// With cheats on, Y gives twelve entries, with GoldCoins at a count of 10. T then
			// takes them all back to one entry.
			GamePlayer.Key(KeyCode.Y);
			Assert.Equal(12, GameData.obtainedTreasures.Count);
			Assert.Equal(10, GameData.obtainedTreasures["GoldCoins"].i);
			GamePlayer.Key(KeyCode.T);
			Assert.Single(GameData.obtainedTreasures);

			// Island2 is moved from new to visited so that R has something to reset: afterwards
			// visited is empty and all ten islands are new again.
			GameData.newIslands.Remove("Island2");
			GameData.visitedIslands.Add("Island2");
			GamePlayer.Key(KeyCode.R);
			Assert.Empty(GameData.visitedIslands);
			Assert.Equal(10, GameData.newIslands.Count);
		}
	}

	[Theory]
	[InlineData("QuavaBex", "Portuguese (BR) QuavaBex", "Limpar todas as bandeiras?")]
	[InlineData("EVTENIX", "English (US) EVTENIX", "Clear all the flags?")]
	public void ABrandingChoosesItsLanguageAndShowsItsPanelAndSmallPrint(string aBranding, string aLanguage, string aHeader)
	{
		using (TestGame g = new TestGame())
		{
			// The branding has to be set before Launch, because the language is checked right
			// after the launch.
			Data.branding = aBranding;
			g.Launch();
			Assert.Equal(aLanguage, Languages.localization.currentLanguage);
			Simulation.Run(6);
			Assert.True(TestGame.Active("BrandingButton"));
			Assert.True(TestGame.Active("SmallPrint"));
			// The confirmation header opened from the controls panel shows a text in the
			// branding's language, one string per case.
			GamePlayer.Click("HowToPlayButton");
			GamePlayer.Click("ClearFlagsButton");
			Assert.Equal(aHeader, TestGame.Find("ConfirmationHeaderLabel").GetComponent<UILabel>().text);
		}
	}
}
