using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Steps of the treasure-dig sequence; Update advances one step each time pFlowTimer runs out.
	/// </summary>
	enum FlowState
	{
		NONE,
		DIGGING,
		TREASUREREVEAL,
		TREASURECAMANIM_IN,
		TREASURECAMANIM_VIEW,
		TREASUREGOODANIM,
		TREASURE_POOF,
		TREASURECAMANIM_OUT,
		CAPTAINREACTGOOD,
		CAPTAINREACTBAD,
	}
	
	#region Properties
	PlayerData pPlayer;

	GameObject pShip;
	ShipScript pShipScript;
	
	/// <summary>
	/// Pirate's hunt data
	/// </summary>
	public Transform PlayerTransform;

	Vector3 pPrevLocation;
	
	/// <summary>
	/// Treasure hunt minigame available
	/// </summary>
	bool pTreasureHuntAvailable;
	
	/// <summary>
	/// Sea battle minigame available
	/// </summary>
	bool pSeaBattleAvailiable;
	
	float pMiniDisabled;
	Vector3 pMouseDownPos = Vector3.zero;
	Vector3 pMouseDragPos = Vector3.zero;
	
	/// <summary>
	/// Active minigame
	/// </summary>
	public string miniGameSetting = string.Empty;
	
	/// <summary>
	/// Whether a minigame is activate
	/// </summary>
	public bool minigameActive = false;
	
	/// <summary>
	/// The current state of the movement on the ship, in sync with the animations (namely, a secret custom-made flow-diagram).
	/// </summary>
	FlowState pFlowState = FlowState.NONE;
	/// <summary>
	/// The time until the next flow-state is begun.
	/// This is >0 after initial calling of a few functions, waiting for another function to run.
	/// </summary>
	float pFlowTimer = 0;
	
	/// <summary>
	/// The current hole being dug up.
	/// </summary>
	HoleScript pCurrentDiggingHole;
	
	Transform pMenuStart;
	#endregion

	#region Methods
	/// <summary>
	/// Awake this instance.
	/// Fetch the pPlayer in playerlist from the data singleton.
	/// </summary>
	void Awake()
	{
		pPlayer = GameData.player;
		pPlayer.playerScript = this;
	}
	
	/// <summary>
	/// Sets the player
	/// </summary>
	public void SetPlayer()
	{
		pMenuStart = GameObject.Find("MenuStartPosition").transform;
		// Shifts the shared start marker 5 units along z each call, so calling SetPlayer twice
		// moves it twice.
		pMenuStart.position += new Vector3(0, 0, 5);
		
		pShip = Loader.LoadGameObject("Shared", "PirateShip/PirateShip_Prefab");
		pShip.transform.rotation = Quaternion.identity;
		
		pShipScript = pShip.AddComponent<ShipScript>();
		
		SetShipOnMenuPosition();
	}
	
	void SetShipOnMenuPosition()
	{
		pShipScript.SetToTransform(pMenuStart);
	}
	
	/// <summary>
	/// Gets the ship.
	/// </summary>
	/// <returns>
	/// The ship.
	/// </returns>
	public GameObject GetShip()
	{
		return pShip;
	}
	
	#region Input
	/// <summary>
	/// Reset every frame and set by On_Tap, so at most one tap is handled per frame.
	/// </summary>
	[HideInInspector]
	bool pHACKPreventDoubleTap;
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		pHACKPreventDoubleTap = false;
		if (!Data.updateGame)
			return;
		
		HandleMouseInput();
				
		// Counts down after a ship item is tapped; nothing shown reads it.
		if (pMiniDisabled > 0)
			pMiniDisabled -= Time.deltaTime;
		
		//Follow the flow of movement-timer
		if (pFlowTimer > 0)
		{
			pFlowTimer -= Time.deltaTime;
			
			// Only the frame on which the timer crosses zero runs a state; a state that sets no
			// new timer leaves the flow idle in that state.
			if (pFlowTimer <= 0)
			{
				switch (pFlowState)
				{
				// NONE arrives here only when a timer was set without a state.
				case FlowState.NONE:
					break;
				case FlowState.DIGGING:
					//Check with manager to see if the digging in this hole resulted in treasure
					if (pCurrentDiggingHole.CompletedDigActionGiveTreasure())
					{                        
		                Scripts.levelScript.levelManager.HoleGivesTreasure(pCurrentDiggingHole);
                        
		                if (pCurrentDiggingHole.treasureType == HoleScript.TreasureType.BAD)
						{
							//Bad treasure!
							
							pFlowTimer = GameData.TREASURE_REVEAL_TIME;
							// Bad treasure skips the camera sequence and is revealed after one
							// second.
							pFlowState = FlowState.TREASUREREVEAL;
						}
						else
						{
							//Good treasure!
							
							//Go through cam animations
							Scripts.levelScript.cameraScript.GoToGoodTreasureCam(pCurrentDiggingHole.treasureCamPos, 
							                                          pCurrentDiggingHole.transform.position + Vector3.up);
							
							//Wait 1 second for camera anim to be almost in place
							pFlowTimer = GameData.TREASURE_CAMANIM_TIME;
							pFlowState = FlowState.TREASURECAMANIM_IN;
						}
					}
					else
					{
						//No treasure got dug up! Go back to trusty NONE state and let player continue...
						pFlowState = FlowState.NONE;
					}
					break;
				case FlowState.TREASUREREVEAL:
					
                    //Play reveal SFX
                    Scripts.audioManager.PlaySFX("Misc/BadTreasure");
					// GiveTreasure sets the captain-reaction state and its timer from the captain
					// animation.
					GiveTreasure(pCurrentDiggingHole.treasure, pCurrentDiggingHole.treasureType);
					break;
				case FlowState.TREASURECAMANIM_IN:
					//Make treasure chest rock like a bawss!!!
					Scripts.audioManager.PlaySFX("Misc/GoodTreasure");
					pCurrentDiggingHole.animation.Play();
					
					pFlowTimer = 1;	
					pFlowState = FlowState.TREASUREGOODANIM;
					break;
				case FlowState.TREASUREGOODANIM:
					GiveTreasure(pCurrentDiggingHole.treasure, pCurrentDiggingHole.treasureType);
					break;
				// Good path: react, then poof the chest, then leave the camera view, each half a
				// second apart.
				case FlowState.CAPTAINREACTGOOD:
					//Anim strafe end done, destroy chest in .5 seconds!
					pFlowTimer = 0.5f;
					pFlowState = FlowState.TREASURE_POOF;
					
					pShipScript.CrewBeNormal();
					break;
				case FlowState.TREASURE_POOF:
					//Poof the treasure!
					GameObject tempParticles = Loader.LoadGameObject("Shared", "Effects/TreasurePoof_PS");
					tempParticles.transform.position = pCurrentDiggingHole.treasureGO.transform.position;
					
					Scripts.audioManager.PlaySFX("Effects/TreasurePoof");
					
					Destroy(tempParticles, 1);
					// The particle is destroyed after one second; the chest object goes at once.
					Destroy(pCurrentDiggingHole.treasureGO);
					
					pFlowTimer = 0.5f;
					pFlowState = FlowState.TREASURECAMANIM_VIEW;
					break;
				case FlowState.TREASURECAMANIM_VIEW:
					Scripts.levelScript.cameraScript.GoOutOfGoodTreasureCam();
					
					//After camera animation, go from the Secret-Corner of mystery!
					pFlowTimer = GameData.TREASURE_CAMANIM_TIME;
					pFlowState = FlowState.TREASURECAMANIM_OUT;
					break;
				case FlowState.TREASURECAMANIM_OUT:
				case FlowState.CAPTAINREACTBAD:
					//All done, is the captain done?
					if (pFlowState == FlowState.CAPTAINREACTBAD)
					{
						// The kick fires 0.2 seconds on; the next dig or leaving the island would
						// cancel it, so the flow stays busy until then.
						pShipScript.CaptainActOnTreasure(pCurrentDiggingHole);
						pFlowTimer = 0.2f;
						pFlowState = FlowState.TREASURECAMANIM_OUT;
						break;
					}
					
					if (GameData.completedIslands.Contains(pCurrentDiggingHole.island.name.Replace("Ground", string.Empty)))
					{
						Scripts.interfaceScript.BlinkShipIcon();
					}
					
					pFlowState = FlowState.NONE;
					break;
				}
			}
		}
	}
	
	void HandleMouseInput()
	{
		if (Data.pause)
			return;
		
		if (Input.GetMouseButtonDown(0))
		{
			pMouseDownPos = Input.mousePosition;
		}
		
		if (Input.GetMouseButton(0))
		{
			// A drag position of zero means no previous frame, so the first held frame sends no
			// delta.
			if (pMouseDragPos.sqrMagnitude > 1)
			{
				Vector3 delta = Input.mousePosition - pMouseDragPos;
				
				Gesture g = new Gesture();
				g.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				
				g.deltaPosition = new Vector2(delta.x, delta.y);
				
				On_SwipeDelta(g);
			}
			
			pMouseDragPos = Input.mousePosition;
		}
		else
		{
			pMouseDragPos = Vector3.zero;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			bool wasDrag = false;
			if (pMouseDownPos.sqrMagnitude > 1)
			{
				Vector3 delta = Input.mousePosition - pMouseDownPos;
				// A release more than 20 pixels from the press counts as a swipe; anything shorter
				// is a tap.
				if (delta.sqrMagnitude > 20 * 20)
				{
					wasDrag = true;
					
					Gesture g = new Gesture();
					
					g.swipeVector = new Vector2(delta.x, delta.y);

					On_SwipeEnd(g);
				}
			}
			
			pMouseDownPos = Vector3.zero;
			
			if (!wasDrag)
			{
				Gesture g = new Gesture();
				g.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				
				On_Tap(g);
			}
		}
	}
	
	/// <summary>
	/// Input broadcast when swiping
	/// </summary>
	public void On_SwipeDelta(Gesture aGesture)
	{
		if (!Data.updateGame)
			return;
		
		// Per-frame drag steering is off in these modes, but a gallery swipe still ends in
		// On_SwipeEnd's own list.
		switch (miniGameSetting)
		{
		case "TreasureGallery":
		case "TreasureHunt":
		case "Map":
			return;
		}

		pShipScript.SwipeDelta(aGesture.position, aGesture.deltaPosition);
	}
	
	/// <summary>
	/// Input broadcast when swipe quits.
	/// </summary>
	public void On_SwipeEnd(Gesture aGesture)
	{
		if (!Data.updateGame)
			return;
        
		if (pFlowTimer > 0)
			return;
				
		//Not when on gallery, hunt, map
        switch (miniGameSetting)
        {
            case "TreasureGallery":
            case "TreasureHunt":
            case "CrowsNest":
            case "ShipControl":
            case "SeaBattle":
            case "Map":
                return;
        }
				
		//Calculate turn-strength
		float angle = Vector2.Angle(aGesture.swipeVector, Vector2.up);
		if (aGesture.swipeVector.x < 0)
			angle = -angle;
		
		//Calculate speed
		float speedFrac = Mathf.Abs(aGesture.swipeVector.x / Screen.width) + Mathf.Abs(aGesture.swipeVector.y / Screen.height);
		
		//Max at 1.0
		if (speedFrac > 1)
			speedFrac = 1;
		
		//Delegate swipe-action to the ship-script
		pShipScript.SwipeEnd(angle, speedFrac);
    }	
	
	/// <summary>
	/// Input broadcast when player taps
	/// </summary>
	public void On_Tap(Gesture aGesture)
	{	
		if (!Data.updateGame)
			return;
		
		if (pHACKPreventDoubleTap)
			return;
		pHACKPreventDoubleTap = true;

		//No interaction allowed when doing stuff :P
		if (pFlowTimer > 0)
			return;

		//No interaction on the map
		if (miniGameSetting == "Map")
			return;

		// The crow's-nest tap also falls through to the raycast below.
		if(miniGameSetting == "CrowsNest")
		{
			//++++++++++++++++++++++++++++++++++++++++++
			//Push the player up when surfing the sky!
			//++++++++++++++++++++++++++++++++++++++++++
			
			pShipScript.CrowsNestTap();
		}
		
		CheckTouchUp(aGesture.position);
    }
	#endregion
	
	#region Minigames
	/// <summary>
	/// Sets the mini game.
	/// </summary>
	/// <param name='aString'>
	/// A string.
	/// </param>
	public void SetMiniGame(string aString)
	{
		// Reset first so the previous mode's exit logic, such as the sea battle analytics event,
		// runs before the new setting is stored.
		ResetMiniGame();
		
		//Only now it's safe to look for ambientsound
		if (Scripts.levelScript.ambientSound != null)
		    Scripts.levelScript.ambientSound.volume = 0.3f;	
							
		
		miniGameSetting = aString;
		minigameActive = true;
		
		Scripts.levelScript.SetMiniGame(aString);
	}
	
	/// <summary>
	/// Resets the mini game.
	/// </summary>
	public void ResetMiniGame()
	{
		if (Scripts.levelScript.ambientSound != null)
		    Scripts.levelScript.ambientSound.volume = 1.0f;
		
		pMouseDownPos = Vector3.zero;
		pMouseDragPos = Vector3.zero;

		switch (miniGameSetting)
		{
		case "TreasureHunt":
			GameData.currentIslandName = string.Empty;
			break;
		case "TreasureGallery":
			pShipScript.ForceChestClosed();			
			break;
		case "SeaBattle":
			// flurryDefeatedOcto is set by OctopusScript.Hit on the third shot and cleared when a
			// battle starts.
			if (GameData.flurryDefeatedOcto)
				FlurryScript.LogEvent("seabattle exit", new string[]{ "monster beaten" });
			else
				FlurryScript.LogEvent("seabattle exit", new string[]{ "monster not beaten" });
			break;
		}
		
		pShipScript.ResetMiniGame();
		
		miniGameSetting = string.Empty;
		minigameActive = false;
	}
	
	public void SetShipControl()
	{
		ResetMiniGame();

		Scripts.levelScript.FollowShip();
	}
	
	/// <summary>
	/// Toggles the treasure hunt available.
	/// </summary>
	public void TreasureHuntAvailable()
	{
		pTreasureHuntAvailable = true;
	}
	
	public void TreasureHuntNotAvailable()
	{
		pTreasureHuntAvailable = false;
	}
	
	/// <summary>
	/// Toggles the sea battle on.
	/// </summary>
	public void SeaBattleOn()
	{
		pSeaBattleAvailiable = true;
	}
	
	public void SeaBattleOff()
	{
		pSeaBattleAvailiable = false;
	}
	#endregion
	
	/// <summary>
	/// Gets the ship script.
	/// </summary>
	/// <returns>
	/// The ship script.
	/// </returns>
	public ShipScript GetShipScript()
	{
		return pShipScript;
	}
	
	/// <summary>
	/// Gets the player transform.
	/// </summary>
	/// <returns>
	/// The player transform.
	/// </returns>
	public Transform GetPlayerTransform()
	{
		// The ship's transform stands in as the player position, so this needs SetPlayer to have
		// run.
		return pShip.transform;
	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		pShipScript.Reset();
		
		pSeaBattleAvailiable = false;
		pTreasureHuntAvailable = false;
		
		ResetMiniGame();
		
		GameData.lastCollectedTreasure = string.Empty;
		
		SetShipOnMenuPosition();
	}
	
	/// <summary>
	/// Resets the game.
	/// </summary>
	public void ResetGame()
	{		
	}
	
	/// <summary>
	/// Checks if the mouse was released over terrain or some other object.
	/// If terrain, move shiperino!
	/// </summary>
	void CheckTouchUp(Vector2 aPosition)
	{
		// Taps landing on an NGUI widget never reach the world.
		if (UICamera.hoveredObject)
			return;
		
		Ray ray = Scripts.levelScript.cameraScript.camera.ScreenPointToRay(new Vector3(aPosition.x, aPosition.y, 0));
		if (!minigameActive)
		{            
			RaycastHit hit;
			// Outside minigames the ray reaches 500 units and tests water, level ground and
			// clickable ship items.
			if (Physics.Raycast(ray, out hit, 500, 1 << GameData.mouseLayer | 1 << GameData.defaultLayer | 1 << GameData.levelLayer))
			{
				int layer = hit.collider.gameObject.layer;
				if (layer == GameData.defaultLayer)
				{
					pShipScript.SetMoveToPosition(hit.point);
				}
				else if (layer == GameData.levelLayer)
				{
					// Hunt or splash effects happen only if the ship accepts the move target.
					if(pShipScript.SetMoveToPosition(hit.point))
					{
						//New place to treasure hunt!
						if (hit.transform.name.Contains("Ground"))
						{
							// Boarding needs the hunt to be available and the ship able to board
							// that island; otherwise it only gives a land splash.
							if (pTreasureHuntAvailable && pShipScript.CanBoardIsland(hit.transform.name))
							{
								Scripts.audioManager.StopAllMusic();
								Scripts.audioManager.PlayMusic("TreasureHunt", Data.Shared["Misc"].d["MusicVolume"].f, -1);
								
								Scripts.audioManager.PlaySFX("Interface/Select");
								GameData.player.playerScript.SetMiniGame("TreasureHunt");
								
								FlurryScript.LogEvent("island enter", new string[]{ "via direct island clicked" });
							}
							else
							{
								// This object's transform is moved to the tap point as the anchor
								// for the splash particle.
								transform.position = hit.point;
								
								Loader.LoadParticle("LandSplash", transform);
								
								Scripts.audioManager.PlaySFX("Interface/Select");
							}
						}
						else
						{
							transform.position = hit.point;
							
							Loader.LoadParticle("WaterSplash", transform);
							
							//There are Splash1.wav up to Splash5.wav
							//Using the Random.Range, badabing badaboom
							//We can get that sound now! Even when next SFX file is added!
							Scripts.audioManager.PlaySFX("Effects/Splash" + Random.Range(1, 6));
						}
					}
				}
				else if (layer == GameData.mouseLayer)
				{
                    switch (hit.collider.name)
					{
					case "Anchor":
						pShipScript.AnchorHit();
                        
                        FlurryScript.LogEvent("ship item clicked", new string[] { "anchor" });
						break;
					case "Bell":
						pShipScript.ChimeBell();
                        
                        FlurryScript.LogEvent("ship item clicked", new string[] { "bell" });
						break;
		            case "Boy_Prefab":
					case "Cannon":
						SetMiniGame("SeaBattle");
						GameData.flurryDefeatedOcto = false;
                        
                        FlurryScript.LogEvent("seabattle enter", new string[] { "direct cannon click" });
						break;
										
					case "Girl_Prefab":
					case "CrowsNest":
						SetMiniGame("CrowsNest");
                        
                        FlurryScript.LogEvent("ship item clicked", new string[] { "crowsnest" });
						break;
					case "ParrotStick":
						pShipScript.ParrotHit();
						break;
					case "Captain_Prefab":
					case "SteeringWheel":
                        Scripts.audioManager.StopAllMusic();
                        Scripts.audioManager.PlayMusic("ShipControl", Data.Shared["Misc"].d["MusicVolume"].f, -1);
                        
						SetMiniGame("ShipControl");
                        
                        FlurryScript.LogEvent("ship item clicked", new string[] { "steeringwheel" });
						break;
					case "TreasureChest":
					case "TreasureChestTop":
						SetMiniGame("TreasureGallery");
                        
                        FlurryScript.LogEvent("ship item clicked", new string[] { "treasurechest" });
						break;
					case "Whale":
					case "Shark":
					case "Seagull":
					case "Dolphin":
						//If whale or shark
						//Interact!
						hit.transform.gameObject.SendMessage("Interact", SendMessageOptions.RequireReceiver);
						break;
					}
					
					pMiniDisabled = 1.0f;
				}
				else
				{
					Debug.LogError("Handle this layer: " + LayerMask.LayerToName(hit.collider.gameObject.layer));                
				}
			}
		}
		else
		{
			RaycastHit hit;
			float rayLength = 250;
			// The crow's nest looks from higher up, so its ray is three times longer.
			if (miniGameSetting == "CrowsNest")
			{
				rayLength = 750;
			}
			
			if (Physics.Raycast(ray, out hit, rayLength, 1 << GameData.mouseLayer))
			{
				switch (miniGameSetting)
				{
				case "TreasureHunt":
					
					HoleScript holeScript = null;
					
					//It's cap'n, an invisibe cap'n!
					if (hit.collider.name.Contains("Captain"))
					{
						holeScript = pShipScript.GetCaptainHoleScript();
					}
					else
					{	
						switch (hit.collider.name)
						{
						case "Whale":
						case "Shark":
						case "Seagull":
						case "Dolphin":
						case "Crab":
						case "Turtle":
							hit.transform.gameObject.SendMessage("Interact", SendMessageOptions.RequireReceiver);
							return;//Return, can't interact with this object ya'll
						}
					
						// Hole colliders sit on a child of the HoleScript object.
						GameObject holeGO = hit.transform.parent.gameObject;
						holeScript = holeGO.GetComponent<HoleScript>();
					}
					
					//Not current island? no interaction! XD
					if (holeScript == null || holeScript.island.name != GameData.currentIslandName)	return;
					
					if (holeScript != null && holeScript.Active)
					{
						pShipScript.SetCaptainOnHole(holeScript);
						holeScript.Hit();
						
						pCurrentDiggingHole = holeScript;
						// The dig animation length becomes the wait before the DIGGING result is
						// checked.
						pFlowTimer = pShipScript.CaptainDig(holeScript);
						pFlowState = FlowState.DIGGING;
					}
					else
					{
						//Can't interact with that hole :3 pih!
					}
					break;
				case "TreasureGallery":
					switch (hit.collider.name)
					{
					case "Whale":
					case "Shark":
					case "Seagull":
					case "Dolphin":
					case "Crab":
					case "Turtle":
						hit.transform.gameObject.SendMessage("Interact", SendMessageOptions.RequireReceiver);
						break;
					default:
						pShipScript.ToggleTreasureChest(false);
						break;
					}
					break;
				case "SeaBattle":
					switch (hit.collider.name)
					{
					case "Whale":
					case "Shark":
					case "Seagull":
					case "Dolphin":
					case "Crab":
					case "Turtle":
						hit.transform.gameObject.SendMessage("Interact", SendMessageOptions.RequireReceiver);
						break;
					default:
						pShipScript.FireCannon();
						break;
					}
					break;
				default:
					switch (hit.collider.name)
					{
					case "Whale":
					case "Shark":
					case "Seagull":
					case "Dolphin":
					case "Crab":
					case "Turtle":
						hit.transform.gameObject.SendMessage("Interact", SendMessageOptions.RequireReceiver);
						break;
					case "ParrotStick":
						pShipScript.ParrotHit();
						break;
					}
					break;
				}
			}
			
			//Sea battle? Try raycasting towards the monster!
			if (miniGameSetting == "SeaBattle" && Physics.Raycast(ray, out hit, 250, 1 << GameData.enemiesLayer))
			{
				if (hit.transform.name == "Octopus_Prefab")
				{
					pShipScript.FireCannonAtPosition(hit.transform.position);
				}
			}
		}
	}
	
	/// <summary>
	/// Gives the treasure.
	/// </summary>
	public void GiveTreasure(string aTreasure, HoleScript.TreasureType aTreasureType)
	{
		if (aTreasureType != HoleScript.TreasureType.BAD)
		{
			//Set last-collected
			//
			GameData.lastCollectedTreasure = aTreasure;
			
            // Keep track of progress in obtaining chests.
            
                
            //Add to dictionary, or raise pointer if there already is such thing
            //
            if (GameData.obtainedTreasures.ContainsKey(aTreasure))
			{
				// Repeat finds only raise the count; progress is logged only when a new kind is
				// found.
				GameData.obtainedTreasures[aTreasure].i++;
			}
			else
			{
				GameData.obtainedTreasures[aTreasure] = new DicEntry(1);
				
				if(aTreasure != "GoldCoins")
				{
					int totalObtained = 0;
					foreach (KeyValuePair<string, DicEntry> pair in GameData.obtainedTreasures)
			        {
						if(pair.Key != "GoldCoins")
						{
							if(pair.Value.i > 0)
							{
								++totalObtained;
							}
						}
					}
					// Logs every second distinct non-coin treasure as tens of percent, so 4 kinds
					// log "40%".
					if(totalObtained != 0 && totalObtained % 2 == 0)
					{
						FlurryScript.LogEvent("treasure chest progress", new string[]{ totalObtained.ToString() + "0%" });
					}
				}
			}
			
			// Saves after every good find.
			UserData.Save();
		}
		
		pFlowState = (aTreasureType == HoleScript.TreasureType.BAD ? FlowState.CAPTAINREACTBAD : FlowState.CAPTAINREACTGOOD);
        
        
        pFlowTimer = pShipScript.CaptainReactTreasure(aTreasure, aTreasureType);
		if (aTreasureType != HoleScript.TreasureType.BAD)
		    pShipScript.CrewBeHappy();
	}
	
	/// <summary>
	/// Returns true when player may leave the hunt
	/// </summary>
	/// <returns>
	/// The allowed back on ship.
	/// </returns>
	public bool AllowedBackOnShip()
	{
		// No sequence running means the captain is free to leave.
		if (pFlowTimer <= 0)
			return true;
		
		switch (pFlowState)
		{
		case FlowState.CAPTAINREACTBAD:
			return true;
		case FlowState.DIGGING:
			// A hole still active mid-dig has given nothing yet, so leaving is allowed once the
			// sand effect is cleared.
			if (pCurrentDiggingHole.Active)
			{
                pShipScript.ForceRemoveSandEffect();
				return true;
			}
			break;
		}

		return false;
	}
	
	/// <summary>
	/// Allows the back to ship.
	/// </summary>
	/// <returns>
	/// The back to ship.
	/// </returns>
	public bool AllowBackToShip()
	{
		return pFlowState == FlowState.NONE ||
			   pFlowState == FlowState.DIGGING ||
			   pFlowState == FlowState.CAPTAINREACTBAD ||
			   pFlowState == FlowState.TREASUREREVEAL;
	}
	
	/// <summary>
	/// Goes to menu.
	/// </summary>
	public void GoToMenu()
	{
		pFlowState = FlowState.NONE;
		// A negative timer keeps Update from running any pending flow step.
		pFlowTimer = -1;
	}
	
	/// <summary>
	/// Goes to sea battle.
	/// </summary>
	public void GoToSeaBattle()
	{
		// A nearby target practice takes priority over the octopus.
		TargetPracticeSetScript targPrac = Scripts.levelScript.levelManager.GetInRangeTargetPractice();
		if (targPrac != null)
		{
			GameData.player.playerScript.GetShipScript().SetToTransform(targPrac.shipTransform);
		}
		else 
		{
			OctopusScript octopus = Scripts.levelScript.levelManager.GetInRangeOctopus();
			if (octopus != null)
			{
				Vector3 toOctopus = octopus.transform.position - GameData.player.playerScript.GetPlayerTransform().position;
				toOctopus.y = 0;
						
				GameData.player.playerScript.GetShipScript().SetOrientation(toOctopus);
			}
		}
	}
	
	public bool isMiniGameActive()
	{
		return minigameActive;
	}
	
	public bool isTreasureHuntAvailiable()
	{
		return pTreasureHuntAvailable;
	}
	
	public bool isSeaBattleAvailiable()
	{
		return pSeaBattleAvailiable;
	}
	#endregion
}
