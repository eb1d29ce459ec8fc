/*
 * Each frame, drives the in-game HUD from the player's current mini game setting, showing or
 * hiding the map, ship, sea battle, treasure hunt, continue and game finished buttons and the
 * crow's nest scope overlay. OnInterfacePanel hides several buttons and starts a fade coroutine
 * that later marks the interface active and reveals the mini game buttons and options panel. While
 * the map is open, Update moves the ship icon from the pirate ship's position and refreshes the
 * island flag sprites. OnButton closes the map, logs the choice and starts the teleport fade.
 * BlinkShipIcon flashes the ship button through a repeating invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// InterfacePanel script.
/// -show mini game buttons
/// -show map and warp to islands
/// -blink ship button
/// </summary>
public class InterfacePanel : MonoBehaviour {
		
	public GameObject interfacePanel;		
	public InterfaceScript interfaceScript;		

	public bool interfaceActive;

	public GameObject miniGameButtons;
		
	public GameObject crowsNestAnchor;
	
	public GameObject mapAnchor;
	public GameObject mapButtonAnchor;
	public GameObject mapShipIcon;
	
	public GameObject seaBattleButtonAnchor;
	/// <summary>
	/// Background sprite of the ship button, found in Awake under shipButtonAnchor and recoloured
	/// by the blink methods.
	/// </summary>
	UISprite pShipButtonBG;
	/// <summary>
	/// Number of colour toggles so far in the current blink; even counts paint yellow, odd counts
	/// paint red.
	/// </summary>
	int pShipToggleColorCount;
	
	public GameObject treasureHuntButtonAnchor;
	
	public GameObject shipButtonAnchor;
	
	public GameObject gameFinishedButtonAnchor;
	public GameObject continueButtonAnchor;
	
	public Localization localization;
	
	public GameObject mapIslandButtons;
	
	public Transform pirateShipTransform;
	
	/// <summary>
	/// Set by OnButton to the object named after the pressed island button plus "Dummy"; it keeps
	/// its last value when the map is closed without a warp.
	/// </summary>
	public Transform teleportTransform;
		
	/// <summary>
	/// Looks objects up by exact name; if one is missing or renamed, Find returns null and the
	/// member access on the same line throws.
	/// </summary>
	void Awake () {
		
		localization = GameObject.Find("Localization").GetComponent<Localization>();
		
		pirateShipTransform = GameObject.Find ("PirateShip_Prefab(Clone)").transform;
			
		pIslandNone = mapAnchor.transform.Find ("IslandNone").gameObject;
		pShipButtonBG = shipButtonAnchor.transform.Find ("ShipButton/Background").GetComponent<UISprite>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Map child named IslandNone, hidden each time OnInterfacePanel runs.
	/// </summary>
	GameObject pIslandNone;
	
	/// <summary>
	/// Puts the HUD into a hidden state before the entry sequence; the coroutine re-enables the
	/// mini game buttons and options panel afterwards.
	/// </summary>
	public void OnInterfacePanel () {
		pIslandNone.SetActive (false);
		Debug.Log ("OnInterfacePanel called");
		
		shipButtonAnchor.SetActive (false);
		continueButtonAnchor.SetActive (false);
		gameFinishedButtonAnchor.SetActive (false);
		
		StartCoroutine (InterfacePanelSequence ());
	}
	
	// Update is called once per frame
	void Update () {
		// While a mini game runs, the map button is hidden and the ship button follows
		// AllowBackToShip; the activeSelf checks skip SetActive calls that would change nothing.
		if (GameData.player.playerScript.isMiniGameActive ()) {
			mapButtonAnchor.SetActive (false);
			
			
			if (GameData.player.playerScript.AllowBackToShip ()) {
				if (shipButtonAnchor.activeSelf == false)
					shipButtonAnchor.SetActive (true);
			}
			else {
				if (shipButtonAnchor.activeSelf == true)
					shipButtonAnchor.SetActive (false);
			}
			
			if (GameData.player.playerScript.miniGameSetting == "TreasureGallery") {
				// Counts obtained treasures other than GoldCoins with a positive count. With 9 the
				// continue button stays hidden; with exactly 10 only continue is shown, and the
				// early return keeps the checks below from re-enabling the sea battle or treasure
				// hunt buttons in that frame.
				int n = 0;
				foreach (KeyValuePair<string, DicEntry> kvp in GameData.obtainedTreasures) {
					if (kvp.Key != "GoldCoins" && kvp.Value.i > 0)
						n++;
				}
				
				if (n == 10) {
					continueButtonAnchor.SetActive (true);
					shipButtonAnchor.SetActive (false);
					seaBattleButtonAnchor.SetActive (false);
					treasureHuntButtonAnchor.SetActive (false);
					mapButtonAnchor.SetActive (false);
					gameFinishedButtonAnchor.SetActive (false);
					
					Scripts.interfaceScript.optionsPanel.SetActive (false);
					return;
				}
				else {
					continueButtonAnchor.SetActive (false);
				}
			}
		}
		else {
			// Outside mini games, the map button returns only once the options panel is showing,
			// which happens at the end of the entry sequence.
			if (mapButtonAnchor.activeSelf == false && interfaceScript.optionsPanel.activeSelf == true) {
				mapButtonAnchor.SetActive (true);
			}
			
			shipButtonAnchor.SetActive (false);
			
		}
		
		// The sea battle and treasure hunt buttons appear only when available and when neither of
		// those two mini games is running; the Map and PirateParty blocks below can still hide
		// them in the same frame.
		if (GameData.player.playerScript.isSeaBattleAvailiable () == true && 
			GameData.player.playerScript.miniGameSetting != "SeaBattle" && GameData.player.playerScript.miniGameSetting != "TreasureHunt") {
			
			if (seaBattleButtonAnchor.activeSelf == false)
				seaBattleButtonAnchor.SetActive (true);
		}
		else {
			seaBattleButtonAnchor.SetActive (false);
		}
		
		if (GameData.player.playerScript.isTreasureHuntAvailiable () == true && 
			GameData.player.playerScript.miniGameSetting != "SeaBattle" && GameData.player.playerScript.miniGameSetting != "TreasureHunt") {
			
			if (treasureHuntButtonAnchor.activeSelf == false)
				treasureHuntButtonAnchor.SetActive (true);
		}
		else {
			treasureHuntButtonAnchor.SetActive (false);
		}
		
		if (GameData.player.playerScript.miniGameSetting == "CrowsNest")
			interfaceScript.overlayScope.SetActive (true);
		else {
			interfaceScript.overlayScope.SetActive (false);
		}
		
		if (GameData.player.playerScript.miniGameSetting == "Map") {
			mapAnchor.SetActive (true);
		}
		else {
			mapAnchor.SetActive (false);
		}
		
		// In map mode the other mini game buttons are hidden, and the ship icon and island flags
		// are refreshed on every frame.
		if (GameData.player.playerScript.miniGameSetting == "Map") {
			seaBattleButtonAnchor.SetActive (false);
			
			treasureHuntButtonAnchor.SetActive (false);
			
			UpdateMapShipLocation ();
			
			UpdateMapFlags ();
		}
		
		
		// PirateParty leaves only the game finished button visible.
		if (GameData.player.playerScript.miniGameSetting == "PirateParty") {
			
			seaBattleButtonAnchor.SetActive (false);
			
			treasureHuntButtonAnchor.SetActive (false);
			
			shipButtonAnchor.SetActive (false);
			
			continueButtonAnchor.SetActive (false);
			mapButtonAnchor.SetActive (false);
			gameFinishedButtonAnchor.SetActive (true);
		}
	}
	
	/// <summary>
	/// Fades in from white, then after 3.5 seconds marks the interface active and shows the mini
	/// game buttons and options panel.
	/// </summary>
	IEnumerator InterfacePanelSequence () {
		
		GenericFunctionsScript.Fade ("FromWhiteToZeroInterface");
		
		Debug.Log ("InterfacePanelSequence started!");
		
		yield return new WaitForSeconds (3.5f);
		InterfaceActive (true);
		
		miniGameButtons.SetActive (true);
		interfaceScript.optionsPanel.SetActive (true);
						
		Debug.Log ("InterfacePanelSequence ended!");
	}
	
	public void InterfaceActive (bool i) {
		interfaceActive = i;
	}
	
	/// <summary>
	/// Buttons whose names contain "None" just close the map. Any other name warps to the object
	/// named name plus "Dummy", which must exist, or Find returns null and .transform throws. Both
	/// paths reset the mini game, hide the map, options and ship button, play a select sound and
	/// start the teleport fade.
	/// </summary>
	public void OnButton (GameObject aButtonObject) {
		string buttonName = aButtonObject.name;
		
		Debug.Log ("Map button received: " + buttonName);
		
		if (buttonName.Contains ("None")) {
			FlurryScript.LogEvent ("map closed", new string[] {"exit"});
		}
		else {
			teleportTransform = GameObject.Find (buttonName + "Dummy").transform;
			
			FlurryScript.LogEvent ("map closed", new string[] {"island warp"});
		}
		
		GameData.player.playerScript.ResetMiniGame ();
		
		mapAnchor.SetActive (false);
		interfaceScript.optionsPanel.SetActive (false);
		
		shipButtonAnchor.SetActive (false);
				
		Scripts.audioManager.PlaySFX ("Interface/Select");
		
		GenericFunctionsScript.Fade ("FadeToBlackTeleport");		
	}
	
	/// <summary>
	/// Negates the ship's local position, offsets it by (200, 125), divides x by 1375 and z by
	/// 1325, then scales to 432 by 418. For example, a ship at x = -200 gives 200 + 200 = 400, and
	/// 400 / 1375 * 432 ≈ 125.7. The map's z becomes the icon's y.
	/// </summary>
	void UpdateMapShipLocation () {
		Vector3 newPosition = -pirateShipTransform.localPosition;
		newPosition += new Vector3 (200, 0, 125);
		
		newPosition.x /= 1375;
		newPosition.z /= 1325;
		
		newPosition.x *= 432;
		newPosition.z *= 418;
		
		mapShipIcon.transform.localPosition = new Vector3 (newPosition.x, newPosition.z, 0);
	}
	
	/// <summary>
	/// Looks up children named Island1 through IslandN, where N is the child count of
	/// mapIslandButtons. Each gets the completed icon if its name is in GameData.completedIslands
	/// and the unlocked icon otherwise.
	/// </summary>
	void UpdateMapFlags () {
		int n = mapIslandButtons.transform.GetChildCount ();
		for (int i = 1; i <= n; i++) {
			string buttonName = "Island" + i;
			string state;
			
			if (GameData.completedIslands.Contains (buttonName))
				state = "MapIslandCompletedIcon";
			else state = "MapIslandUnlockedIcon";
				
			mapIslandButtons.transform.Find ("Island" + i).Find ("Background").GetComponent<UISprite> ().spriteName = state;
		}
	}
	
	/// <summary>
	/// Forwards to the two-argument overload with a score of 0.
	/// </summary>
	public void PickUp (string pickUp) {
		PickUp (pickUp, 0);
	}
	
	public void PickUp (string pickUpName, int score) {
		
	}
	
	public void AwardTrophy (int medalNumber) {
		
	}
	
	/// <summary>
	/// Toggles every 0.33 seconds, starting after 0.33 seconds. Counts 0 to 6 give yellow, red,
	/// yellow, red, yellow, red, yellow; once the count reaches 7, ResetBlinkShipIcon stops the
	/// repeat and sets red.
	/// </summary>
	public void BlinkShipIcon () {
		pShipToggleColorCount = 0;
		InvokeRepeating ("ToggleShipIcon", 0.33f, 0.33f);
	}
	
	private void ToggleShipIcon () {
		if (pShipToggleColorCount % 2 == 0) {
			pShipButtonBG.color = Color.yellow;
		}
		else {
			pShipButtonBG.color = Color.red;
		}
		pShipToggleColorCount++;
		if (pShipToggleColorCount >= 7) {
			ResetBlinkShipIcon ();
		}
	}
	
	/// <summary>
	/// CancelInvoke does nothing if no toggle is scheduled, so the button just ends up red.
	/// </summary>
	public void ResetBlinkShipIcon () {
		CancelInvoke ("ToggleShipIcon");
		pShipButtonBG.color = Color.red;
	}
}
