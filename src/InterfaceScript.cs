/*
 * Drives the game's UI: button presses arrive by name and pass through one switch that sets panel
 * visibility, plays sounds, logs analytics events and calls into the level and player scripts.
 * Awake registers the instance in Scripts.interfaceScript and looks up Localization. Start either
 * shows the menu or, when the menu is skipped, starts the game by itself after 0.1 seconds. The
 * confirmation buttons store confirmationType and confirmationOriginPanel, which YesButton and
 * NoButton read later. Pausing lowers the music to the shared MusicPauseVolume and unpausing
 * restores MusicVolume.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
            
public class InterfaceScript : MonoBehaviour
{
	public Localization localization;
	
	public static bool skipMenu = false;
	
	#region Panels
	
	public GameObject anchor;
	public GameObject brandingPanel;
	public GameObject confirmationPanel;
	public GameObject controlsPanel;
	public GameObject interfacePanel;
	public InterfacePanel interfacePanelScript;
	public GameObject menuPanel;
	public GameObject optionsPanel;
	public GameObject overlayPanel;
	public GameObject overlayScope;
	public GameObject pausePanel;
	public PausePanel pauseScript;
	public GameObject controlsButtons;

	#endregion
	
	private GameObject controlsOriginPanel;
	public GameObject confirmationOriginPanel;
	public string confirmationType;

	void Awake()
	{
		// GameObject.Find matches by name, so the scene needs an object named Localization; Update
		// repeats this lookup whenever the reference reads as null.
		localization = GameObject.Find("Localization").GetComponent<Localization>();
		
		Scripts.interfaceScript = this;
		
		controlsButtons = controlsPanel.transform.FindChild("ControlsButtons").gameObject;
	}

	void Start()
	{	
		Debug.Log("Scene is: "+Data.scene);
		// The Menu scene always shows the menu; elsewhere GameData.showMenu decides, and when it
		// is false DelayedStart presses StartGameButton after 0.1 seconds.
		if (Data.scene == "Menu") 
		{
			menuPanel.SetActive(true);
			GenericFunctionsScript.Fade("FromBlackToMenu");
		}
		else if (GameData.showMenu)
		{
			GenericFunctionsScript.Fade("FromBlackToMenu");
			menuPanel.SetActive(true);
		}
		else
		{
			// Invoke finds the method by its name string, so renaming DelayedStart breaks the
			// automatic start.
			Invoke("DelayedStart", 0.1f); 
		}
		
		if (Data.branding == "None") 
		{
			brandingPanel.transform.Find("BrandingButton").gameObject.SetActive(false);
		}
		
		controlsOriginPanel = menuPanel;		
	}
	
	void DelayedStart()
	{
		OnButton("StartGameButton");
	}
	
	void Update()
	{
		// Unity's null test is also true for a destroyed object, so a lost Localization is found
		// again on the next frame.
		if (localization == null)
		{
			localization = GameObject.Find("Localization").GetComponent<Localization>();
		}
	}

	public void OnRollover()
	{
		Scripts.audioManager.PlaySFX("Interface/Rollover");
	}

	/// <summary>
	/// Only the object's name is used, so button objects must be named exactly as the case labels
	/// below.
	/// </summary>
	public void OnButton(GameObject go)
	{
		OnButton(go.name);
	}
	
	public void OnButton(string aButtonName)
	{
		Debug.Log("Interface OnButton received: "+aButtonName);

		switch (aButtonName) 
		{
		case "StartGameButton":
			// Starting hides options and branding, shows the game interface, calls OutMenuPanel on
			// the menu, fades the music out over about five seconds and starts the level.
			controlsOriginPanel = interfacePanel;
			
			optionsPanel.SetActive(false);
			brandingPanel.SetActive(false);
			
			interfacePanel.SetActive(true);
			
			menuPanel.GetComponent<MenuPanel>().OutMenuPanel();
			
			interfacePanelScript.OnInterfacePanel();

			Scripts.audioManager.PlaySFX("Interface/StartGame");
			MusicFadeOut();
			
			Scripts.levelScript.StartLevel();

			GameData.playedGame = true;
			
			break;
		case "HowToPlayButton":			
			menuPanel.SetActive(false);
			brandingPanel.SetActive(false);
			controlsPanel.SetActive(true);
			controlsOriginPanel = menuPanel;
			Scripts.audioManager.PlaySFX("Interface/Toggle");
			// Music drops to MusicPauseVolume while the controls are shown, and BackToMenuButton
			// restores MusicVolume.
			Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicPauseVolume"].f);
			
			FlurryScript.LogEvent ("help clicked");

			break;
		case "BackToMenuButton":
			controlsPanel.SetActive(false);
			brandingPanel.SetActive(true);
			menuPanel.SetActive(true);
			controlsOriginPanel = menuPanel;
			Scripts.audioManager.PlaySFX("Interface/Home");
			Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicVolume"].f);

			break;
		case "ClearFlagsButton":
			confirmationOriginPanel = controlsPanel;
			confirmationType = "ClearFlags";
			// The header text comes from a localization key built from the type, such as
			// ClearFlagsButtonText, and NoButton later reopens controlsPanel through
			// confirmationOriginPanel.
			confirmationPanel.transform.Find("ConfirmationHeaderLabel").gameObject.GetComponent<UILabel>().text = localization.Get(confirmationType + "ButtonText");
			confirmationPanel.SetActive(true);
			optionsPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/Select");

			break;
		case "EmptyTreasureChestButton":
			confirmationOriginPanel = controlsPanel;
			confirmationType = "EmptyTreasureChest";
			confirmationPanel.transform.Find("ConfirmationHeaderLabel").gameObject.GetComponent<UILabel>().text = localization.Get(confirmationType + "ButtonText");
			confirmationPanel.SetActive(true);
			optionsPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/Select");

			break;
		case "MapButton":
			Scripts.audioManager.PlaySFX("Interface/Select");
			GameData.player.playerScript.SetMiniGame("Map");

			FlurryScript.LogEvent ("map opened");

			break;
		case "SeaBattleButton":
			Scripts.audioManager.StopAllMusic();
			Scripts.audioManager.PlayMusic("SeaBattle", Data.Shared["Misc"].d["MusicVolume"].f, -1);
			GameData.player.playerScript.SetMiniGame("SeaBattle");
			GameData.flurryDefeatedOcto = false;
			GameData.player.playerScript.GoToSeaBattle();
			Scripts.audioManager.PlaySFX("Interface/Select");
			
			FlurryScript.LogEvent ("seabattle enter", new string[]{"via seabattle button click"});
			
			break;
		case "TreasureHuntButton":
			Scripts.audioManager.StopAllMusic();
			Scripts.audioManager.PlayMusic("TreasureHunt", Data.Shared["Misc"].d["MusicVolume"].f, -1);
			Scripts.audioManager.PlaySFX("Interface/Select");
			GameData.player.playerScript.SetMiniGame("TreasureHunt");
		
			FlurryScript.LogEvent ("island enter", new string[]{"island button click"});

			break;
		case "ShipButton":
			// Nothing happens unless the player script allows the return to the ship.
			if (GameData.player.playerScript.AllowedBackOnShip())
			{
				// The mini-game is tested before ResetMiniGame runs below, and this saved result
				// decides the treasure gallery step.
				bool tTreasureHunt = (GameData.player.playerScript.miniGameSetting == "TreasureHunt");
				
				if (tTreasureHunt)
				{
					// The "Ground" part is stripped before the lookup, so a current island named
					// "CoveGround" is checked as "Cove".
					if (GameData.completedIslands.Contains(GameData.currentIslandName.Replace("Ground", string.Empty)))
					{
						FlurryScript.LogEvent ("island exit", new string[]{"all treasure complete"});
					}
					else
					{
						FlurryScript.LogEvent ("island exit", new string[]{"treasure missed"});
					}
				}
				
				interfacePanelScript.mapAnchor.SetActive(false);
				interfacePanelScript.crowsNestAnchor.SetActive(false);
				interfacePanelScript.ResetBlinkShipIcon();
				GameData.player.playerScript.ResetMiniGame();
				Scripts.audioManager.PlaySFX("Interface/Select");
				Scripts.audioManager.StopAllMusic();
				
				// After a hunt that collected a treasure, the ship opens the treasure gallery and
				// highlights that treasure; clearing the name keeps it from being shown again on
				// the next return.
				if (tTreasureHunt && GameData.lastCollectedTreasure != string.Empty)
				{
					GameData.player.playerScript.SetMiniGame("TreasureGallery");
					GameData.player.playerScript.GetShipScript().ToggleTreasureChest(false);
					GameData.player.playerScript.GetShipScript().GlowTreasure(GameData.lastCollectedTreasure);
					GameData.lastCollectedTreasure = string.Empty;
				}
			}
			break;
		case"PiratePartyButton":
			Debug.Log ("PiratePartyButton pressed!");
			optionsPanel.SetActive(false);
			Scripts.audioManager.StopAllMusic ();
			Scripts.audioManager.PlayMusic ("ShipControl", Data.Shared ["Misc"].d ["MusicVolume"].f, -1);
			
			Scripts.audioManager.PlaySFX ("Interface/Select");
			GameData.player.playerScript.SetMiniGame ("PirateParty");
			GenericFunctionsScript.Fade ("FromBlackToZeroSlow");
			
			break;
		case "RetryButton":
			// Unlike QuitToMenuButton, retrying also stops the fireworks sound and resets
			// treasures and islands, and it leaves the branding panel as it was.
			Scripts.audioManager.StopSound("Fireworks");
			GameData.player.playerScript.GoToMenu();
			optionsPanel.SetActive(false);
			pausePanel.SetActive(false);
			interfacePanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/Home");
			GenericFunctionsScript.Fade("FromZeroToBlackQuit");
			
			Scripts.levelScript.ResetTreasures();
			Scripts.levelScript.ResetIslands();
			
			break;
		case "PauseButton":
			pauseGame();
			// Branding is shown only while paused, and ResumeButton hides it again.
			brandingPanel.SetActive(true);
			Scripts.levelScript.PauseGame();	
			
			FlurryScript.LogEvent ("pause clicked");
			
			break;
		case "QuitToMenuButton":
			GameData.player.playerScript.GoToMenu();
			optionsPanel.SetActive(false);
			pausePanel.SetActive(false);
			brandingPanel.SetActive(false);
			interfacePanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/Home");
			GenericFunctionsScript.Fade("FromZeroToBlackQuit");
			
			FlurryScript.LogEvent ("home clicked");
			
			break;
		case "ResumeButton":
			unPauseGame();
			brandingPanel.SetActive(false);
			Scripts.levelScript.UnPauseGame();
			break;
		case "YesButton":
			confirmationPanel.SetActive(false);
			optionsPanel.SetActive(true);
			// EmptyTreasureChest resets treasures and islands, ClearFlags resets only islands, and
			// any other type just closes the dialog; unlike NoButton, this case does not reopen
			// confirmationOriginPanel.
			switch (confirmationType) 
			{
			case "EmptyTreasureChest":
				Scripts.levelScript.ResetTreasures();
				Scripts.levelScript.ResetIslands();
				break;
			case "ClearFlags":
				Scripts.levelScript.ResetIslands();
				break;
			}
			Scripts.audioManager.PlaySFX("Interface/Select");
			break;
		case "NoButton":
			confirmationPanel.SetActive(false);
			optionsPanel.SetActive(true);
			// Branding returns only when the dialog came from the pause panel.
			if (confirmationOriginPanel == pausePanel) 
			{
				brandingPanel.SetActive(true);
			}
			confirmationOriginPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/Home");

			break;
		case "MusicToggleButton":
			if (!Data.music) {
					
				Data.muteAllSound = false;
			}
			Data.music = !Data.music;
			Scripts.audioManager.MuteMusic(!Data.music);
			UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/Toggle");
			
			break;
		case "SFXToggleButton":
			// This toggles sfx, and music follows it, so the button mutes or unmutes all sound.
			if (!Data.sfx) {
					
				Data.muteAllSound = false;
			}
			// Worked cases: sfx on and music off gives both off, sfx off and music on gives both
			// on, and muteAllSound is cleared if either was off before the press.
			Data.sfx = !Data.sfx;
			Scripts.audioManager.MuteSFX(!Data.sfx);
			if (!Data.music) {
					
				Data.muteAllSound = false;
			}
			Data.music = Data.sfx;
			Scripts.audioManager.MuteMusic(!Data.music);
			UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/Toggle");
			FlurryScript.LogEvent ("sound clicked");
			
			break;
		case "QualityToggleButton":
			// The detail level is applied at once through Options.SetVisuals and then saved.
			Data.highDetails = !Data.highDetails;
			Options.SetVisuals();
			UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/Toggle");
			break;
		case "FullScreenButton":
			Options.ToggleFullScreen();
			Scripts.audioManager.PlaySFX("Interface/Toggle");
			break;
		// These two buttons are listed only so they do not reach the warning below.
		case "MoreGamesButton":
			break;
		case "BrandingButton":
			break;
		default:
			Debug.LogWarning("Button named "+aButtonName+" is not handled in InterfaceScript");
			break;
		}
	}

	public void UnpauseFade()
	{
		// Unpauses the level, removes the current fade object found by its clone name and starts a
		// white fade in its place.
		Scripts.levelScript.UnPauseGame();
		Destroy(GameObject.Find("Fade(Clone)"));
		GenericFunctionsScript.Fade ("FromWhiteToZeroUnpause");
	}
	
	public void StartGame()
	{
		Scripts.menuScript.StartGame();
	}
	
	public void ResumeGame()
	{
		Scripts.levelScript.UnPauseGame();
	}
	
	public void Teleport()
	{
		GameData.player.playerScript.GetShipScript().SetToTransform(interfacePanelScript.teleportTransform);
		Scripts.levelScript.cameraScript.ForceShipView();
		interfacePanel.SetActive(true);
		interfacePanelScript.OnInterfacePanel();
	}
	
	public void QuitGame()
	{
		Debug.Log("QuitGame received!");
		
		// Quitting removes the existing fade under anchor, reopens the menu with a fresh fade,
		// unpauses the level, then hides the game panels, stops music and resets the game.
		Destroy(anchor.transform.FindChild("Fade(Clone)").gameObject);
		pausePanel.SetActive(false);
		menuPanel.SetActive(true);
		menuPanel.GetComponent<MenuPanel>().OnMenuPanel();
		GenericFunctionsScript.Fade("FromBlackToMenu");
		
		Scripts.levelScript.UnPauseGame();
		
		interfacePanel.SetActive(false);
		optionsPanel.SetActive(false);
		Scripts.audioManager.StopAllMusic();
		Scripts.levelScript.ResetGame();
	}
	
	public void pauseGame()
	{
		// Pause and unpause both leave optionsPanel active, and only the pause and interface
		// panels swap.
		interfacePanel.SetActive(false);
		pausePanel.SetActive(true);
		optionsPanel.SetActive(true);
		Scripts.audioManager.PlaySFX("Interface/Pause");
		Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicPauseVolume"].f);
	}
	public void unPauseGame()
	{
		pausePanel.SetActive(false);
		interfacePanel.SetActive(true);
		optionsPanel.SetActive(true);
		Scripts.audioManager.PlaySFX("Interface/Unpause");
		Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicVolume"].f);
	}
	
	public void PickUp(string aPickUpName)
	{
		interfacePanelScript.PickUp(aPickUpName);
	}
	
	public void MusicFadeOut ()
	{
		StartCoroutine(MusicFadeOutSequence());
	}
	
	IEnumerator MusicFadeOutSequence()
	{
		float tMusicVolume = Data.Shared["Misc"].d["MusicVolume"].f;
		for (int i = 99; i > 0 ; i--)
		{
			// Each step multiplies the running volume by i/100, so the drop compounds: 0.99, then
			// 0.99 × 0.98 ≈ 0.970, and after ten steps (half a second) about 56% remains; the 99
			// steps take about 4.95 seconds.
			tMusicVolume *= i * 0.01f;
			Scripts.audioManager.SetMusicVolume(tMusicVolume);
			yield return new WaitForSeconds(0.05f);
		}
		// After the fade the music is silenced and stopped, then the configured volume is set back
		// so the next track plays at normal level.
		Scripts.audioManager.SetMusicVolume(0);
		Scripts.audioManager.StopAllMusic();
		Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicVolume"].f);
	}
	
	public void BlinkShipIcon()
	{
		interfacePanelScript.BlinkShipIcon();
	}
	
	public void LevelComplete()
	{
	}
	
	public void updateScore()
	{
	}
}
