/*
 * Builds the game's starting scene in code. Awake loads the settings and game data, creates the
 * singletons and the camera, and builds the whole interface tree while its root is inactive. It
 * then activates the interface and only after that adds the level. The private helpers create
 * every node: Child gives it the interface layer and its active state, Panel adds a UIPanel, and
 * Button wires a UIButtonMessage that sends OnButton to a chosen target. Anchor wraps a button in
 * an Anchor node, and Shown makes a hidden node that scales in. StartGame takes the same OnButton
 * path as a click on the start button.
 */
using UnityEngine;

/// <summary>
/// The start: the first object of the Level scene. It loads the data and builds the scene's objects
/// in their plainest form, with the names that the scripts look up and every button wired with
/// UIButtonMessage, as the scene would hold them.
/// </summary>
public class MenuScript : MonoBehaviour
{
	void Awake()
	{
		// Registered first, so that anything created below that reads Scripts.menuScript finds it.
		Scripts.menuScript = this;
		
		Data.Load();
		GameData.Init();
		GameData.CopyFromGlobalsToGameData();
		
		new GameObject("Localization").AddComponent<Localization>();
		// AddComponent on a new, active object runs Awake at once. AudioManager registers as
		// Scripts.audioManager and copies Data.music and Data.sfx into its mute flags here, so
		// those flags must already hold their values.
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("MainCamera").AddComponent<Camera>();
		GameObject tMenuStart = new GameObject("MenuStartPosition");
		tMenuStart.transform.position = new Vector3(-500.0f, 0.0f, -520.0f);
		tMenuStart.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		
		// The interface is activated before the level, which looks it up; its interface panel stays
		// inactive until the game starts, when the ship it looks up exists.
		GameObject tInterface = BuildInterface();
		// The root was made inactive in BuildInterface so that no interface script ran Awake
		// before its fields were filled; activating it now runs them on a complete tree.
		tInterface.SetActive(true);
		
		new GameObject("Level").AddComponent<LevelScript>();
		
		GameData.Start();
	}
	
	public void StartGame()
	{
		// StartGameButton is the name the menu's start button sends, so a call here and a click
		// reach InterfaceScript the same way.
		Scripts.interfaceScript.OnButton("StartGameButton");
	}
	
	#region Scene
	
	private GameObject BuildInterface()
	{
		GameObject tInterface = new GameObject("Interface");
		tInterface.SetActive(false);
		InterfaceScript tScript = tInterface.AddComponent<InterfaceScript>();
		
		// GenericFunctionsScript.Fade parents its fades under this anchor and looks there for the
		// previous Fade(Clone).
		tScript.anchor = Child(tInterface, "InterfaceAnchor", true);
		tScript.brandingPanel = Panel(tInterface, "BrandingPanel", true);
		Button(tScript.brandingPanel, "BrandingButton", tInterface);
		
		tScript.confirmationPanel = Panel(tInterface, "ConfirmationPanel", false);
		Child(tScript.confirmationPanel, "ConfirmationHeaderLabel", true).AddComponent<UILabel>();
		Button(tScript.confirmationPanel, "YesButton", tInterface);
		Button(tScript.confirmationPanel, "NoButton", tInterface);
		
		tScript.controlsPanel = Panel(tInterface, "ControlsPanel", false);
		GameObject tControlsButtons = Child(tScript.controlsPanel, "ControlsButtons", true);
		Button(tControlsButtons, "ClearFlagsButton", tInterface);
		Button(tControlsButtons, "EmptyTreasureChestButton", tInterface);
		
		tScript.interfacePanel = Panel(tInterface, "InterfacePanel", false);
		tScript.interfacePanelScript = BuildInterfacePanel(tScript);
		
		tScript.menuPanel = Panel(tInterface, "MenuPanel", false);
		BuildMenuPanel(tScript);
		
		tScript.optionsPanel = Panel(tInterface, "OptionsPanel", false);
		OptionsPanel tOptions = tScript.optionsPanel.AddComponent<OptionsPanel>();
		tOptions.interfaceScript = tScript;
		GameObject tOptionsPanel = tScript.optionsPanel;
		// Every options button sends OnButton to the Interface object, where InterfaceScript's
		// OnButton handles it.
		tOptions.backToMenuButton = Button(tOptionsPanel, "BackToMenuButton", tInterface);
		tOptions.fullScreenButton = Button(tOptionsPanel, "FullScreenButton", tInterface);
		tOptions.howToPlayButton = Button(tOptionsPanel, "HowToPlayButton", tInterface);
		tOptions.musicToggleButton = Button(tOptionsPanel, "MusicToggleButton", tInterface);
		tOptions.pauseButton = Button(tOptionsPanel, "PauseButton", tInterface);
		tOptions.qualityToggleButton = Button(tOptionsPanel, "QualityToggleButton", tInterface);
		tOptions.quitToMenuButton = Button(tOptionsPanel, "QuitToMenuButton", tInterface);
		tOptions.resumeButton = Button(tOptionsPanel, "ResumeButton", tInterface);
		tOptions.sfxToggleButton = Button(tOptionsPanel, "SFXToggleButton", tInterface);
		// Sprite looks up the Background child that Button adds, so these lines must follow the
		// Button calls.
		tOptions.fullScreen = Sprite(tOptions.fullScreenButton);
		tOptions.musicToggle = Sprite(tOptions.musicToggleButton);
		tOptions.qualityToggle = Sprite(tOptions.qualityToggleButton);
		tOptions.sfxToggle = Sprite(tOptions.sfxToggleButton);
		
		tScript.overlayPanel = Panel(tInterface, "OverlayPanel", true);
		tScript.overlayScope = Child(tScript.overlayPanel, "OverlayScope", false);
		
		tScript.pausePanel = Panel(tInterface, "PausePanel", false);
		tScript.pauseScript = tScript.pausePanel.AddComponent<PausePanel>();
		
		tInterface.AddComponent<ResizePanels>().resizePanels = tInterface.GetComponentsInChildren<UIPanel>();
		return tInterface;
	}
	
	private InterfacePanel BuildInterfacePanel(InterfaceScript aScript)
	{
		GameObject tPanel = aScript.interfacePanel;
		InterfacePanel tScript = tPanel.AddComponent<InterfacePanel>();
		tScript.interfacePanel = tPanel;
		tScript.interfaceScript = aScript;
		
		tScript.miniGameButtons = Child(tPanel, "MiniGameButtons", false);
		// Anchor makes a node named after the button plus Anchor, such as SeaBattleButtonAnchor,
		// with the given active state and an active button inside, so the button is shown or
		// hidden through its anchor.
		tScript.seaBattleButtonAnchor = Anchor(tScript.miniGameButtons, "SeaBattleButton", aScript.gameObject, false);
		tScript.treasureHuntButtonAnchor = Anchor(tScript.miniGameButtons, "TreasureHuntButton", aScript.gameObject, false);
		tScript.mapButtonAnchor = Anchor(tScript.miniGameButtons, "MapButton", aScript.gameObject, true);
		tScript.shipButtonAnchor = Anchor(tPanel, "ShipButton", aScript.gameObject, false);
		tScript.continueButtonAnchor = Anchor(tPanel, "PiratePartyButton", aScript.gameObject, false);
		tScript.gameFinishedButtonAnchor = Anchor(tPanel, "RetryButton", aScript.gameObject, false);
		tScript.crowsNestAnchor = Child(tPanel, "CrowsNestAnchor", false);
		
		tScript.mapAnchor = Child(tPanel, "MapAnchor", false);
		// The map's buttons send OnButton to the interface panel's own object, not to the
		// Interface object like the buttons above.
		Button(tScript.mapAnchor, "IslandNone", tPanel);
		tScript.mapShipIcon = Child(tScript.mapAnchor, "ShipIcon", true);
		tScript.mapIslandButtons = Child(tScript.mapAnchor, "IslandButtons", true);
		// Ten island buttons, Island1 to Island10, beside IslandNone.
		for (int i = 1; i <= 10; i++)
		{
			Button(tScript.mapIslandButtons, "Island" + i, tPanel);
		}
		return tScript;
	}
	
	private void BuildMenuPanel(InterfaceScript aScript)
	{
		GameObject tPanel = aScript.menuPanel;
		MenuPanel tScript = tPanel.AddComponent<MenuPanel>();
		tScript.menuPanel = tPanel;
		tScript.interfaceScript = aScript;
		
		tScript.languageSelectButton = Child(tPanel, "LanguageSelectButton", true);
		tScript.languages = Child(tPanel, "Languages", true);
		tScript.languageSelector = tScript.languages.AddComponent<LanguageSelector>();
		tScript.menuBackground1Panel = Child(tPanel, "MenuBackground1Panel", true);
		tScript.logoBackground = Shown(tPanel, "LogoBackground");
		tScript.logoPirates = Shown(tPanel, "LogoPirates");
		tScript.menuButtons = Shown(tPanel, "MenuButtons");
		Button(tScript.menuButtons, "StartGameButton", aScript.gameObject);
		tScript.smallPrint = Child(tPanel, "SmallPrint", false);
		
		tScript.swipe = Child(tPanel, "Swipe", true).AddComponent<Animation>();
		tScript.swipe.AddClip(new AnimationClip("Swipe", 1.0f), "Swipe");
		
		tScript.starParticlePrefab = Child(tPanel, "StarParticle", true);
		tScript.starParticlePrefab.AddComponent<UISprite>().spriteName = "Star";
		tScript.starParticlePrefab.AddComponent<TweenScale>();
		tScript.positions = new Vector3[] { new Vector3(-120, 60, 0), new Vector3(110, 80, 0), new Vector3(-60, -40, 0), new Vector3(90, -30, 0) };
		tScript.sizes = new float[] { 0.5f, 0.3f, 0.4f, 0.6f };
	}
	
	private GameObject Child(GameObject aParent, string aName, bool anActive)
	{
		GameObject tChild = new GameObject(aName);
		// Every node built here goes on the interface layer, whatever panel it is in.
		tChild.layer = GameData.interfaceLayer;
		tChild.transform.parent = aParent.transform;
		// A node made with false stays hidden when the Interface root is activated in Awake; only
		// its own SetActive shows it.
		tChild.SetActive(anActive);
		return tChild;
	}
	
	private GameObject Panel(GameObject aParent, string aName, bool anActive)
	{
		GameObject tPanel = Child(aParent, aName, anActive);
		tPanel.AddComponent<UIPanel>();
		return tPanel;
	}
	
	/// <summary>
	/// A button with its Background sprite, sending OnButton to the target when clicked.
	/// </summary>
	private GameObject Button(GameObject aParent, string aName, GameObject aTarget)
	{
		GameObject tButton = Child(aParent, aName, true);
		UIButtonMessage tMessage = tButton.AddComponent<UIButtonMessage>();
		tMessage.target = aTarget;
		tMessage.functionName = "OnButton";
		// This Background sprite is what Sprite looks up for the options toggles.
		Child(tButton, "Background", true).AddComponent<UISprite>();
		return tButton;
	}
	
	private GameObject Anchor(GameObject aParent, string aButtonName, GameObject aTarget, bool anActive)
	{
		GameObject tAnchor = Child(aParent, aButtonName + "Anchor", anActive);
		Button(tAnchor, aButtonName, aTarget);
		return tAnchor;
	}
	
	private UISprite Sprite(GameObject aButton)
	{
		return aButton.transform.Find("Background").GetComponent<UISprite>();
	}
	
	/// <summary>
	/// A hidden object that scales in each time it is shown.
	/// </summary>
	private GameObject Shown(GameObject aParent, string aName)
	{
		GameObject tObject = Child(aParent, aName, false);
		// The tween starts from half size. GenericFunctionsScript.ResetAnimations hides every node
		// holding a ResetAnimation, so the next activation plays the tween again.
		TweenScale tTween = tObject.AddComponent<TweenScale>();
		tTween.from = Vector3.one * 0.5f;
		tObject.AddComponent<ResetAnimation>().tweenScale = tTween;
		return tObject;
	}
	
	#endregion
}
