/*
 * Each frame, picks which option buttons are visible from whichever of the menu, controls,
 * interface and pause panels is active. It also refreshes the sprites of the SFX, quality and
 * full-screen toggles from global settings. The panel checks run in that order, so when several
 * panels are active the last matching one wins. The full-screen and quality buttons appear only on
 * the PC platform, and only over the menu and controls panels.
 */
using UnityEngine;

public class OptionsPanel : MonoBehaviour {
	
	public InterfaceScript interfaceScript;
	
	public GameObject backToMenuButton;
	public GameObject fullScreenButton;
	public GameObject howToPlayButton;
	public GameObject musicToggleButton;
	public GameObject pauseButton;
	public GameObject qualityToggleButton;
	public GameObject quitToMenuButton;
	public GameObject resumeButton;
	public GameObject sfxToggleButton;
	
	/// <summary>
	/// Sprites whose names are rewritten every frame by the matching Set methods.
	/// </summary>
	public UISprite fullScreen;
	public UISprite musicToggle;
	public UISprite qualityToggle;
	public UISprite sfxToggle;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		DisplayOptionsButtons ();
		SFXSet ();
		QualitySet ();
		FullScreenSet ();
	}
	
	/// <summary>
	/// If none of the four panels is active, every button keeps whatever visibility it had before.
	/// </summary>
	void DisplayOptionsButtons () 
	{
		
		if (interfaceScript.menuPanel.activeSelf == true) {
			backToMenuButton.SetActive (false);
			fullScreenButton.SetActive (Data.platform == "PC");
			howToPlayButton.SetActive (true);
			musicToggleButton.SetActive (false);
			pauseButton.SetActive (false);
			qualityToggleButton.SetActive (Data.platform == "PC");
			quitToMenuButton.SetActive (false);
			resumeButton.SetActive (false);
			sfxToggleButton.SetActive (true);
		}
		
		
		if (interfaceScript.controlsPanel.activeSelf == true) {
			backToMenuButton.SetActive (true);
			fullScreenButton.SetActive (Data.platform == "PC");
			howToPlayButton.SetActive (false);
			musicToggleButton.SetActive (false);
			pauseButton.SetActive (false);
			qualityToggleButton.SetActive (Data.platform == "PC");
			quitToMenuButton.SetActive (false);
			resumeButton.SetActive (false);
			sfxToggleButton.SetActive (true);
		}
		
		// During gameplay only the pause button remains.
		if (interfaceScript.interfacePanel.activeSelf == true) {
			backToMenuButton.SetActive (false);
			fullScreenButton.SetActive (false);
			howToPlayButton.SetActive (false);
			musicToggleButton.SetActive (false);
			pauseButton.SetActive (true);
			qualityToggleButton.SetActive (false);
			quitToMenuButton.SetActive (false);
			resumeButton.SetActive (false);
			sfxToggleButton.SetActive (false);
		}
		
		// The paused state offers quit, resume and SFX only.
		if (interfaceScript.pausePanel.activeSelf == true) {
			backToMenuButton.SetActive (false);
			fullScreenButton.SetActive (false);
			howToPlayButton.SetActive (false);
			musicToggleButton.SetActive (false);
			pauseButton.SetActive (false);
			qualityToggleButton.SetActive (false);
			quitToMenuButton.SetActive (true);
			resumeButton.SetActive (true);
			sfxToggleButton.SetActive (true);
		}
		
	}
	
	void MusicSet () {
		if (Data.music == false || Data.muteAllSound == true) {
			musicToggle.spriteName = "BtnMusicMuted";
		}
		else {
			musicToggle.spriteName = "BtnMusic";
		}
	}
	
	/// <summary>
	/// Shows the muted sprite when SFX is off or all sound is muted, so the global mute overrides
	/// an enabled SFX setting.
	/// </summary>
	void SFXSet () {
		if (Data.sfx == false || Data.muteAllSound == true) {
			sfxToggle.spriteName = "BtnSfxMuted";
		}
		else {
			sfxToggle.spriteName = "BtnSfx";
		}
	}
	
	/// <summary>
	/// Normal quality sprite whenever highDetails is false.
	/// </summary>
	void QualitySet () {
		if (Data.highDetails == false) {
			qualityToggle.spriteName = "BtnNormalQuality";
		}
		else {
			qualityToggle.spriteName = "BtnHighQuality";
		}
	}
	
	/// <summary>
	/// The sprite is the opposite of the current mode: BtnWindowed while full screen is on, and
	/// BtnFullScreen otherwise.
	/// </summary>
	void FullScreenSet () {
		if (Screen.fullScreen == true) {
			fullScreen.spriteName = "BtnWindowed";
		}
		else {
			fullScreen.spriteName = "BtnFullScreen";
		}
	}
	
	void PauseSet () {
		
	}
}
