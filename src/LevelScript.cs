/*
 * Sets up and runs the level scene. Awake builds it in order: world prefab with a LevelManager,
 * then the player controller, then the camera (which follows the ship), the skybox camera, light
 * and fog from the shared ambient style of the current level, and the input manager. Awake also
 * registers the instance in Scripts.levelScript, which LevelManager.Update uses every frame to
 * call TreasureHuntAvailable or TreasureHuntNotAvailable, and OnDestroy clears it. SetMiniGame
 * records which island a treasure hunt starts on, and LevelManager.HoleGivesTreasure later reads
 * that. Pausing saves and restores the time scale and volumes, and every scene change goes through
 * LoadApplicationLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelScript : MonoBehaviour
{
	public InterfaceScript interfaceScript; 
	public CameraScript cameraScript;

	GameObject pPlayerObject = null;
    PlayerController pPlayerController = null;
    
    GameObject pWorld = null;
    public LevelManager levelManager;

    // ambient environment sound of the level
    public AudioSource ambientSound;
    
    /// <summary>
    /// When false, Update stops forwarding input to the InputManager; the cheat keys and the
    /// fullscreen key still work.
    /// </summary>
    private bool acceptUserInput = true;

    /// <summary>
    /// Static, so other code can reach it without a LevelScript reference; each Awake replaces it
    /// with a new empty "Effects" object.
    /// </summary>
    static public GameObject effectGroup = null;

    /// <summary>
    /// Holds the time scale from before PauseGame so UnPauseGame can restore it; the default of 1
    /// means unpausing without a prior pause sets normal speed.
    /// </summary>
    private float pPauseTimeScale = 1.0f;

    // Actions

    void Awake()
    {
		// Destroy only takes effect at the end of the frame and removes just this component, so
		// the return is what keeps the rest of Awake from building a level in another scene.
		if (Data.scene != "Level") {
			Destroy (this);
			return;
		}

        Debug.Log ("-- INIT LEVEL SCRIPT --");

		Scripts.levelScript = this;
		
		interfaceScript = GameObject.Find("Interface").GetComponent<InterfaceScript>();

        effectGroup = new GameObject("Effects");

        // Create World Manager
        pWorld = Loader.LoadGameObject("World", "World_Prefab");
        pWorld.transform.position = Vector3.zero;
        pWorld.layer = LayerMask.NameToLayer("Level");

        // AddComponent runs LevelManager's Awake at once, which scans the world's children, places
        // octopi and target sets and hides treasures. The player controller does not exist yet at
        // that point.
        levelManager = pWorld.AddComponent<LevelManager>();

        // also set correct layer
        pWorld.transform.Find("InvisibleWall").gameObject.layer = GameData.invisibleWallLayer;
		
        // Create Player
		pPlayerObject = new GameObject("PlayerController");
        pPlayerController = pPlayerObject.AddComponent <PlayerController>();
        pPlayerController.SetPlayer();

        // pass player on to different scripts
        levelManager.SetPlayer();
		
        // Create Camera Manager
        GameObject cameraGO = GameObject.Find("MainCamera");
        cameraScript = cameraGO.AddComponent<CameraScript>();
        // Needs the player controller created above, since the camera target is its ship.
        cameraScript.target = pPlayerController.GetShip().transform;

        // Create Skybox
        GameObject skybox = Loader.LoadGameObject("Shared", "Skybox/Skybox_Prefab");
        skybox.layer = GameData.skyboxLayer;
        skybox.transform.position = Vector3.zero;
        GameObject skyboxCamera = new GameObject("Skybox Camera");
        skyboxCamera.transform.position = Vector3.zero;
        skyboxCamera.AddComponent<Camera>();
        SkyBoxScript skyboxScript = skyboxCamera.AddComponent<SkyBoxScript>();
        skyboxScript.LinkToCamera(cameraScript.camera);

        // Set Light And Fog
        Dictionary<string, DicEntry> ambientStyle = Data.Shared["AmbientStyle"].d["Level"+Data.level].d;
        // Settings come from the entry named "Level" plus the level number, so level 2 reads
        // "Level2"; a missing key throws here.
        RenderSettings.ambientLight = GenericFunctionsScript.ColorFromList(ambientStyle["AL"].l);
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogColor = GenericFunctionsScript.ColorFromList(ambientStyle["FC"].l);
        RenderSettings.fogStartDistance = ambientStyle["FSD"].f;
        RenderSettings.fogEndDistance = ambientStyle["FED"].f;
        if (SystemInfo.graphicsDeviceVersion.Contains("OpenGL")) {
            // On OpenGL the stored density is scaled down, so a value of 2 becomes 0.02.
            RenderSettings.fogDensity = ambientStyle["FD"].f * 0.01f;
        }
        else {
            RenderSettings.fogDensity = ambientStyle["FD"].f;
        }

		// Created last; Update checks it for null before forwarding input.
		Scripts.inputManager = new InputManager();

        // 3rd person cam has global sound
        Scripts.audioManager.gameObject.transform.parent = this.cameraScript.gameObject.transform;

		Options.EnableTouch();
		Options.SetVisuals();
    }

    void Update()
    {
        // fullscreen toggle
        if (Input.GetKeyDown(KeyCode.F)) {
            Options.ToggleFullScreen();
        }

        if (Data.cheats) {
            if (Input.GetKeyDown(KeyCode.R)) {
                ResetIslands();
            }
            
            // If T key is pressed
            if (Input.GetKeyDown(KeyCode.T)) {
                ResetTreasures();
            }
            
            // If Y key is pressed
            if (Input.GetKeyDown(KeyCode.Y)) {
                GiveAllTreasures();
            }
        }

        if (Scripts.inputManager != null && this.acceptUserInput) {
            Scripts.inputManager.UpdateInput();
        }
    }

    public void TreasureHuntAvailable()
    {
        GameData.player.playerScript.TreasureHuntAvailable();
    }

    public void TreasureHuntNotAvailable()
    {
        GameData.player.playerScript.TreasureHuntNotAvailable();
    }

    public void SetMiniGame(string aSetting)
    {
        // Any setting other than the treasure hunt switches the ship into mini-game mode. The
        // camera then starts the pirate party or the named mini-game, except for "Map", which
        // changes only the ship.
        if (aSetting != "TreasureHunt") {
            GameData.player.playerScript.GetShipScript().SetMiniGame();

            if (aSetting == "PirateParty") {
                cameraScript.TriggerPirateParty();
            }
            else if (aSetting != "Map") {
                cameraScript.TriggerMiniGame(aSetting);
            }
        }
        else if (aSetting == "TreasureHunt") {
            GameObject island = GameData.player.playerScript.GetShipScript().GetIslandForTreasureHunt();
            // With no island in reach, the treasure hunt request does nothing.
            if (island != null) {
                // Stored with "Ground" still in the name; HoleGivesTreasure strips it before
                // checking visitedIslands.
                GameData.currentIslandName = island.name;

                // move relevant island from new to visited
                string islandName = island.name.Replace("Ground", string.Empty);
                // Only the first visit moves the island and logs it. Substring(6) sends the name
                // from its seventh character on, and a name shorter than six characters throws.
                if (GameData.newIslands.Contains(islandName)) {
                    GameData.newIslands.Remove(islandName);
                    GameData.visitedIslands.Add(islandName);

                    // Log visiting the island to Flurry
                    FlurryScript.LogEvent("island progress", new string[] { islandName.Substring(6) });
                }

                GameData.player.playerScript.GetShipScript().SetMiniGame();
                cameraScript.TriggerIsland(island);
            }
        }
        else {
            GameData.player.playerScript.GetShipScript().SetMiniGame();
        }
    }

    public void FollowShip()
    {
        cameraScript.TriggerShip();
    }

    public Transform GetStartTransform() {
        return levelManager.GetStartTransform();
    }

    public void StartLevel() {
		Data.pausingAllowed = true;

        if (this.ambientSound == null) {
            // Created once and kept, so a later StartLevel reuses the same looping source and only
            // resets its volume.
            this.ambientSound = Scripts.audioManager.PlaySFX("Misc/EnvironmentAmbient", 1.0f, -1);
        }
        this.ambientSound.volume = 1.0f;

		Data.updateGame = true;
        // Update in LevelManager runs only once updateGame is set, so the ship is placed and put
        // into the gallery mode in the same frame that play begins.
        pPlayerController.GetShipScript().SetOnRandomStartTransform();
        pPlayerController.SetMiniGame("TreasureGallery");
        pPlayerController.GetShipScript().ToggleTreasureChest(true);
    }

    public void PauseGame() {
        // Saving the current scale, not assuming 1, lets UnPauseGame return to any slowed or
        // sped-up speed.
        this.pPauseTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

        // Music is found by the name "Level" plus the level number; if there is none, only the
        // volume change is skipped.
        AudioSource aSound = Scripts.audioManager.GetSound("Level"+Data.level);
        if(aSound) {
            aSound.volume = Data.Shared["Misc"].d["MusicPauseVolume"].f;
        }

        // no effects
        if(Data.sfx && !Data.muteAllSound) {
            Scripts.audioManager.MuteSFX(true);
        }
		
        this.interfaceScript.pauseGame();

        Data.pause = true;            
    }

    public void UnPauseGame() {
        Time.timeScale = pPauseTimeScale;

        this.interfaceScript.unPauseGame();

        AudioSource aSound = Scripts.audioManager.GetSound("Level"+Data.level);
        if(aSound) {
            aSound.volume = Data.Shared["Misc"].d["MusicVolume"].f;
        }

        // effects back on
        if(Data.sfx && !Data.muteAllSound) {
            Scripts.audioManager.MuteSFX(false);
        }

        Data.pause = false;
    }

    private void LevelComplete() {
        Data.pausingAllowed = false;

        interfaceScript.LevelComplete();
    }

    public void NextLevel() {
        // Unpausing first restores the time scale and the volumes before the scene changes.
        if (Data.pause) {
            UnPauseGame();
        }

        // The number is raised before the "Loading" scene starts, so that scene works with the new
        // level.
        Data.level++;

        Debug.Log("Attempt to go to next Level");
        GameData.player.NextLevel();

        LoadApplicationLevel("Loading"); // this loads the next level
    }

    public void RetryGame() {
        if (Data.pause) {
            UnPauseGame();
        }
        
        Debug.Log("Attempt to retry Level");
        GameData.player.RetryLevel();
        
        LoadApplicationLevel("Game"); // this loads the "main menu"... it tells the menu we want to retry!
    }

    public void QuitGame() {
        if (Data.pause) {
            UnPauseGame();
        }

        Debug.Log("Attempt to quit Level");
        GameData.player.QuitLevel();
        // Clearing the flag separates quitting from RetryGame, which goes to the same scene.
        Data.retried = false;

        LoadApplicationLevel("Game"); // this loads the "main menu"... 
    }

    /// <summary>
    /// Stops every sound before detaching, so nothing keeps playing through the load.
    /// </summary>
    private static void LoadApplicationLevel(string aScene) {
        Scripts.audioManager.StopAllSounds();

        // detach the audiomanager from this camera, so it is not destroyed on load
        Scripts.audioManager.transform.parent = null;

        Application.LoadLevel(aScene);
    }

    public void ResetGame() {
        GameData.player.playerScript.Reset();
        levelManager.Reset();
        cameraScript.Reset();

        // Only stops game updates; the time scale and the audio are left unchanged.
        Data.updateGame = false; // ensures the game is not running again
    }

    public void ResetIslands() {
        levelManager.ResetIslands();
    }

    public void ResetTreasures() {
        GameData.obtainedTreasures.Clear();
        // Clearing and re-adding leaves one entry, BottleMessage, with a count of 0, and it is
        // saved at once.
        GameData.obtainedTreasures.Add("BottleMessage", new DicEntry(0));

        UserData.Save();
    }

    public void GiveAllTreasures() {
        List<string> goodTreasures = Data.Shared["Treasures"].d["GoodTreasures"].l.ConvertAll<string>(x => x.s);

        foreach (string item in goodTreasures) {
            if (GameData.obtainedTreasures.ContainsKey(item)) {
                // Each good treasure count goes up by one. GoldCoins is set to 10 rather than
                // increased, so 3 coins become 10. Unlike ResetTreasures, nothing is saved here.
                GameData.obtainedTreasures[item].i = GameData.obtainedTreasures[item].i + 1;
            }
            else {
                GameData.obtainedTreasures.Add(item, new DicEntry(1));
            }
        }

        if (GameData.obtainedTreasures.ContainsKey("GoldCoins")) {
            GameData.obtainedTreasures["GoldCoins"].i = 10;
        }
        else {
            GameData.obtainedTreasures.Add("GoldCoins", new DicEntry(10));
        }
    }

	// when destroying this class when switching scenes (or just at this scene's end),
	// we want to refer to no external singleton classes still having access to this instance.
	void OnDestroy() {
        Time.timeScale = 1.0f; // just extra safety against this scene being left in a paused state...
        // The listener volume is restored only when music is enabled.
        if (Data.music) {
            AudioListener.volume = 1;
        }

		Scripts.levelScript = null;
    }
}
