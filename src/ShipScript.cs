/*
 * Runs the player's pirate ship: Awake builds the crew, props, effects and sounds under the ship
 * and reads its tuning from shared data, then the ship sits off screen until SetToTransform places
 * it. FixedUpdate turns state into physics forces: auto-move toward a point, timed swipe pushes,
 * or wheel and crow's-nest torque, chosen by pPlayer.miniGameSetting. SwipeDelta writes the wheel,
 * cannon and crow's-nest speeds, Update decays or consumes them and animates the rudder, bell,
 * anchor and chest lid, and FixedUpdate applies the wheel and crow's-nest speeds as torque.
 * SetMiniGame moves crew and animals off the ship for island and party scenes, and ResetMiniGame
 * or Reset bring them back. Trigger events keep a set of nearby colliders that the boarding and
 * treasure-hunt queries read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShipScript : MonoBehaviour
{
	/// <summary>
	/// In SwitchState only MINIGAME does any work; the other values are just stored in pState.
	/// </summary>
	private enum STATE
	{
		IDLE,
		DRIVE,
		CANNON,
		EMBARK,
		ISLAND,
		MINIGAME
	}

	/// <summary>
	/// The two moving states are animated in Update by pAnchorAnim, which runs from 0 when fully up
	/// to 1 when fully down.
	/// </summary>
	private enum AnchorState
	{
		UP,
		GOINGDOWN,
		DOWN,
		GOINGUP
	}
	
 	/// <summary>
 	/// Lid pitch in degrees about its local X axis. The lid swings 64 degrees between the two and
 	/// moves at 90 degrees a second in Update, so a full swing takes about 0.71 seconds.
 	/// </summary>
 	private const float TREASURE_CHEST_TOP_CLOSED_ANGLE	= 270.0f;
 	private const float TREASURE_CHEST_TOP_OPEN_ANGLE		= 334.0f;

	/// <summary>
	/// Callers set pNextState and then call SwitchState, which does nothing when it equals pState.
	/// </summary>
	private STATE pState, pNextState;
	
	/// <summary>
	/// These defaults are replaced in Awake from the ship data; the reciprocal turns a speed into a
	/// fraction of max speed for the wave size and driving sound.
	/// </summary>
	private float pMaxVelocity = 10.0f, pMaxVelocityInv = 0.1f;
	private float pAcceleration = 5.0f;
	private float pMaxRotationVelocity = 2.0f;
	private float pRotationAcceleration = 2.0f;
	
	private Dictionary<string, DicEntry> pShipProps;
	
	private Vector3 pMoveToPosition = Vector3.zero;
	/// <summary>
	/// Auto-move ends within 3 units; the inverse and square are precomputed so FixedUpdate can
	/// compare squared distances and scale without dividing.
	/// </summary>
	private const float STOP_MOVING_DIST = 3.0f;
	private const float STOP_MOVING_DIST_INV = 1.0f / STOP_MOVING_DIST;
	private const float STOP_MOVING_DIST_SQR = STOP_MOVING_DIST * STOP_MOVING_DIST;
	
	/// <summary>
	/// While above zero FixedUpdate applies the swipe forces; Update counts it down, and Stop,
	/// Reset and ResetMiniGame set it to -1 to cancel them.
	/// </summary>
	private float pSwipeApplyTime = 0.0f;
	private float pSwipeAngularForce;
	private float pSwipeForwardForce;
	
	private PlayerController pPlayer;

	//Lists of triggers of islands nearby the ship
	private HashSet<Collider> pInIslandTriggers;
	
	/// <summary>
	/// When true FixedUpdate steers toward pMoveToPosition and ignores swipe forces; it clears
	/// itself on arrival.
	/// </summary>
	private bool pAutoMove = false;
	
	//Objects on the ship
	private GameObject pBoy;
	private GameObject pCannon, pCannonBarrel;
	private GameObject pCaptain, pCaptainShovel;
	private GameObject pCrowsnest;
	private GameObject pGirl;
	private Transform pRudder;
	private float pRudderAngle;
	private GameObject pParrot;
	private bool pParrotFlyAround;
	private GameObject pBell;
	private float pBellAnim;
	private List<string> pMelody;
	private int pMelodyIndex;
	private AnchorState pAnchorState;
	private GameObject pAnchor;
	private Transform pAnchorChain;
	private float pAnchorAnim;
	private AudioSource pAnchorSound;
	private GameObject pTreasureChest;
	private GameObject pChestGold;
	private GameObject pTreasureChestTop;
	/// <summary>
	/// Together with pTreasureChestOpen this both stores the lid pose and drives its animation; see
	/// Update and ToggleTreasureChest.
	/// </summary>
	private float pTreasureChestTopAngle = TREASURE_CHEST_TOP_CLOSED_ANGLE;
	/// <summary>
	/// Keyed by treasure name; only treasures whose dummy was found in Awake are present.
	/// </summary>
	private Dictionary<string, GameObject> pTreasureChestObject;
	/// <summary>
	/// False while the lid opens and true while it closes: Update flips it only when a swing ends.
	/// </summary>
	private bool pTreasureChestOpen;
	private GameObject pGlowTreasureSpark;
	private GameObject pPirateShipWave;
	private GameObject pDummyBoy, pDummyCaptain, pDummyGirl, pDummyParrot;
	private Transform pMainShipDummy;
	
	/// <summary>
	/// Seconds of hull rocking left; zero or below means no rocking. SetMoveToPosition starts it at
	/// 1.
	/// </summary>
	private float pShipWobble = -1.0f;
	
	private GameObject pWavePS;
	private ParticleSystem pWaterRingsPS;
	private ParticleSystem pSplatsPS;

	private GameObject pSteeringWheel;
	/// <summary>
	/// Stays zero until the first steering swipe, then holds the wheel's screen position; an x
	/// below 1 is read as not yet computed.
	/// </summary>
	private Vector2 pSteeringWheelInScreenPos = Vector2.zero;
	/// <summary>
	/// Clamped to ±38 in SwipeDelta, decayed and turned into wheel rotation in Update, and applied
	/// as yaw torque in FixedUpdate.
	/// </summary>
	private float pWheelRotationSpeed;
	private float pWheelCurrentAngle;

	private float pCrowsNestTurnSpeed;

	private Transform pCannonCamDummy;

	/// <summary>
	/// Cannon speeds are per-frame angle steps summed from swipes and zeroed by Update after each
	/// use; the angles are in degrees.
	/// </summary>
	private float pCannonPitchRotationSpeed;
	private float pCannonYawRotationSpeed;
	private float pCannonPitchAngle;
	private float pCannonYawAngle;

	/// <summary>
	/// Seconds until each crew member picks a new idle clip. Removing a name stops UpdateAnimList
	/// from touching that character, which keeps scripted poses on islands and at the party.
	/// </summary>
	private Dictionary<string, float> pAnimationChars;

	/// <summary>
	/// pKickHoleScript is the hole whose treasure CaptainKick launches; pCurCaptainHoleScript is
	/// the hole the captain stands at.
	/// </summary>
	private HoleScript pKickHoleScript, pCurCaptainHoleScript;
	
	private GameObject pSandEffect;
	
	private AudioSource pWheelLeftTurn, pWheelRightTurn;
	private AudioSource pTreasureJingle;
	private AudioSource pShipWaveSound;
	
	private GameObject pCrab, pTurtle;

	private Transform pPiratePartyBoy;
	private Transform pPiratePartyCrab;
	private Transform pPiratePartyGirl;
	private Transform pPiratePartyPirate;
	private Transform pPiratePartyTreasureChest;
	private Transform pPiratePartyTurtle;
	private Transform pPiratePartyFireWorks;

	private GameObject pPiratePartyTreasureChestGO;
	private GameObject pPiratePartyFireWorksGO;

	/// <summary>
	/// Frames left before the wake emitters are turned back on after a jump to a new place.
	/// </summary>
	private int pEnableParticles;

	/// <summary>
	/// Empties the set so both CanBoardIsland overloads return false until a new trigger enters.
	/// </summary>
	public void ResetIslandTriggers()
	{
		pInIslandTriggers.Clear();
	}

	/// <summary>
	/// Every child looked up by name here must exist in the ship prefab, and "World_Prefab(Clone)"
	/// must already be in the scene, because each result is used at once.
	/// </summary>
	void Awake()
	{
		// Parked below the scene until SetToTransform puts it at a start point.
		transform.position = new Vector3(0, -100, 0);		// move it off screen to start
		gameObject.layer = GameData.playerLayer;
		
		//Get the props of the ship
		pShipProps = Data.Shared["PirateShip"].d;
		
		//Now set the ship's values
		pMaxVelocity = pShipProps["MaxVelocity"].f;
		// A MaxVelocity of zero makes this float division yield infinity.
		pMaxVelocityInv = 1.0f / pMaxVelocity;
		pAcceleration = pShipProps["Acceleration"].f;
		pMaxRotationVelocity = pShipProps["MaxRotationVelocity"].f;
		pRotationAcceleration = pShipProps["RotationAcceleration"].f;
		
		pInIslandTriggers = new HashSet<Collider>();
		
		pPlayer = GameData.player.playerScript;
		
		pAnchor = GenericFunctionsScript.FindChild(gameObject, "Anchor");
		pAnchor.layer = GameData.mouseLayer;
		pAnchorChain = pAnchor.transform.parent.Find("AnchorChain");
		// Chain depth 0.1 matches pAnchorAnim of 0, the raised anchor; Update scales it as 0.1 +
		// pAnchorAnim.
		pAnchorChain.localScale = new Vector3(1.0f, 1.0f, 0.1f);
		// Created once and stopped right away, so Update can Play and Stop this same source while
		// the anchor moves.
		pAnchorSound = Scripts.audioManager.PlaySFX("Effects/Anchor", 1.0f, -1);
		pAnchorSound.Stop();
		pBell = GenericFunctionsScript.FindChild(gameObject, "Bell");
		pBell.layer = GameData.mouseLayer;
		pCrowsnest = GenericFunctionsScript.FindChild(gameObject, "CrowsNest");
		pCrowsnest.layer = GameData.mouseLayer;
		pSteeringWheel = GenericFunctionsScript.FindChild(gameObject, "SteeringWheel");
		pSteeringWheel.layer = GameData.mouseLayer;
		pRudder = GenericFunctionsScript.FindChild(gameObject, "Rudder").transform;
		pTreasureChest = GenericFunctionsScript.FindChild(gameObject, "TreasureChest");
		pTreasureChest.layer = GameData.mouseLayer;
		pChestGold = pTreasureChest.transform.Find("ChestGold").gameObject;
		GameObject lChestGoldSparks = Loader.LoadGameObject("Shared", "Effects/TreasureChestSparks_PS");
		lChestGoldSparks.transform.parent = pChestGold.transform;
		lChestGoldSparks.transform.localPosition = Vector3.zero;
		lChestGoldSparks.transform.localRotation = Quaternion.identity;
		pChestGold.SetActive(false);
		pTreasureChestTop = pTreasureChest.transform.Find("TreasureChestTop").gameObject;
		// The collider lets the lid be hit on the mouse layer.
		pTreasureChestTop.AddComponent<BoxCollider>();
		pTreasureChestTop.layer = GameData.mouseLayer;

		 //Get the good treasure list
		List<string> lGoodTreasureList = Data.Shared["Treasures"].d["GoodTreasures"].l.ConvertAll<string>(delegate (DicEntry x) { return x.s; });

		pTreasureChestObject = new Dictionary<string, GameObject>();

		// Each good treasure needs a "Name_Dummy" under ChestGold; missing ones are logged and
		// left out of pTreasureChestObject, which is why ShowTreasure checks ContainsKey.
		foreach (string Name in lGoodTreasureList)
		{
			Transform lDummy = pChestGold.transform.Find(Name + "_Dummy");

			if (lDummy == null)
			{
				Debug.LogError("Missing dummy in chest for treasure: " + Name);
			}
			else
			{
				GameObject lInstance = Loader.LoadGameObject("Shared", "Misc/GoodTreasures/" + Name + "_Prefab");
				lInstance.transform.parent = lDummy;
				lInstance.transform.localPosition = Vector3.zero;
				lInstance.transform.localRotation = Quaternion.Euler(-90.0f, 180.0f, 0.0f);
				lInstance.transform.localScale = Vector3.one * 1.2f;
				pTreasureChestObject[Name] = lInstance;
				// Kept hidden until ShowTreasure enables the ones the player owns.
				lInstance.SetActive(false);
			}
		}
		
		pCannon = GenericFunctionsScript.FindChild(gameObject, "Cannon");
		pCannon.layer = GameData.mouseLayer;
		pCannonBarrel = GenericFunctionsScript.FindChild(pCannon, "CanonBarrel");
		
		//Setup the cannon camera dummy
		pCannonCamDummy = new GameObject("CannonCamDummy").transform;
		// A sibling of the cannon with the same start pose, not a child, so Update can ease it
		// toward the cannon's rotation instead of having it copy every yaw change at once.
		pCannonCamDummy.parent = pCannon.transform.parent;
		pCannonCamDummy.localPosition = pCannon.transform.localPosition;
		pCannonCamDummy.localRotation = pCannon.transform.localRotation;
		
		pDummyCaptain = GenericFunctionsScript.FindChild(gameObject, "Captain");
		pDummyBoy = GenericFunctionsScript.FindChild(gameObject, "Boy");
		pDummyGirl = GenericFunctionsScript.FindChild(gameObject, "Girl");
		pDummyParrot = GenericFunctionsScript.FindChild(gameObject, "Parrot");
		
		// Hull dummy rocked by the wobble in Update.
		pMainShipDummy = transform.Find("Dummy001");

		// flag
		GameObject lFlag = Loader.LoadGameObject("Shared", "PirateShip/PirateShipFlag_Prefab");
		GameObject lFlagDummy = GenericFunctionsScript.FindChild(gameObject, "PirateShip");
		lFlag.transform.parent = lFlagDummy.transform;
		lFlag.transform.localPosition = Vector3.zero;
		lFlag.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

		pWavePS = Loader.LoadGameObject("Shared", "Effects/Wave_PS");
		pWavePS.transform.parent = transform;
		pWavePS.transform.localPosition = Vector3.zero;
		pWavePS.transform.localRotation = Quaternion.identity;
		
		//Setup the boy
		pBoy = Loader.LoadGameObject("Shared", "Characters/Boy_Prefab");
		pBoy.name = "Boy_Prefab";
		pBoy.transform.parent = pDummyBoy.transform;
		pBoy.transform.localPosition = Vector3.zero;
		pBoy.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pBoy.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		pBoy.animation.wrapMode = WrapMode.Loop;
		pBoy.layer = GameData.mouseLayer;

		GameObject lBoyShadow = Loader.LoadGameObject("Shared", "Misc/ShadowBlob_Prefab");
		lBoyShadow.transform.parent = pBoy.transform;
		lBoyShadow.transform.localPosition = Vector3.up * 0.04f;
		lBoyShadow.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		lBoyShadow.transform.localScale = Vector3.one * 0.7f;
		
		//Setup the girl
		pGirl = Loader.LoadGameObject("Shared", "Characters/Girl_Prefab");
		pGirl.name = "Girl_Prefab";
		pGirl.transform.parent = pDummyGirl.transform;
		pGirl.transform.localPosition = Vector3.zero;
		pGirl.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pGirl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		pGirl.animation.wrapMode = WrapMode.Loop;
		pGirl.layer = GameData.mouseLayer;

		GameObject lGirlShadow = Loader.LoadGameObject("Shared", "Misc/ShadowBlob_Prefab");
		lGirlShadow.transform.parent = pGirl.transform;
		lGirlShadow.transform.localPosition = Vector3.up * 0.04f;
		lGirlShadow.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		lGirlShadow.transform.localScale = Vector3.one * 0.7f;
		
		//Setup the captain
		pCaptain = Loader.LoadGameObject("Shared", "Characters/Captain_Prefab");
		pCaptain.name = "Captain_Prefab";
		pCaptain.transform.parent = pDummyCaptain.transform;
		pCaptain.transform.localPosition = Vector3.zero;
		pCaptain.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pCaptain.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		pCaptain.layer = GameData.mouseLayer;
		pCaptain.animation.wrapMode = WrapMode.Loop;

		GameObject lCaptainShadow = Loader.LoadGameObject("Shared", "Misc/ShadowBlob_Prefab");
		lCaptainShadow.transform.parent = pCaptain.transform;
		lCaptainShadow.transform.localPosition = Vector3.up * 0.04f;
		lCaptainShadow.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		lCaptainShadow.transform.localScale = Vector3.one * 0.7f;

		//Setup the shovel
		pCaptainShovel = Loader.LoadGameObject("Shared", "Misc/Shovel_Prefab");
		pCaptainShovel.SetActive(false);
		// The shovel rides the captain's right-hand bone and stays hidden until SetCaptainOnHole.
		GameObject lShovelPos = GenericFunctionsScript.FindChild(pCaptain, "Captain_BIP_ R Hand");
		pCaptainShovel.transform.parent = lShovelPos.transform;
		pCaptainShovel.transform.localPosition = Vector3.zero;
		pCaptainShovel.transform.localRotation = Quaternion.identity;

		//Setup the parrot
		pParrot = Loader.LoadGameObject("Shared", "Characters/Parrot_Prefab");
		pParrot.name = "Parrot_Prefab";
		pParrot.transform.parent = pDummyParrot.transform;
		pParrot.transform.localPosition = Vector3.zero;
		pParrot.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pParrot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		pParrot.animation.wrapMode = WrapMode.Loop;
		GenericFunctionsScript.FindChild(gameObject, "ParrotStick").layer = GameData.mouseLayer;
		
		GameObject lPirateShipWavePS = Loader.LoadGameObject("Shared", "Effects/PirateShipWave_PS");
		lPirateShipWavePS.transform.parent = transform;
		lPirateShipWavePS.transform.localPosition = Vector3.zero;
		
		// wave
		pPirateShipWave = GenericFunctionsScript.FindChild(lPirateShipWavePS, "PirateShipWave");
		pPirateShipWave.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		// Scroll speed for the wave texture; its size is reset every Update from ship speed.
		pPirateShipWave.AddComponent<TextureScrollScript>().ScrollVector = new Vector2(5, 0);
		
		// particles
		pWaterRingsPS = lPirateShipWavePS.transform.Find("WaterRings").particleSystem;
		pSplatsPS = lPirateShipWavePS.transform.Find("Splats").particleSystem;
		
		pBoy.animation.Play("BoyIdle1");
		pCaptain.animation.Play("CaptainIdle1");
		pGirl.animation.Play("GirlIdle1");
		pParrot.animation.Play("ParrotIdle1");
		
		pAnimationChars = new Dictionary<string, float>();
		// Countdown is clip length minus 0.2 seconds, so UpdateAnimList starts a new idle
		// crossfade just before the current clip ends.
		pAnimationChars.Add("Boy", pBoy.animation["BoyIdle1"].length - 0.2f);
		pAnimationChars.Add("Captain", pCaptain.animation["CaptainIdle1"].length - 0.2f);
		pAnimationChars.Add("Girl", pGirl.animation["GirlIdle1"].length - 0.2f);
		pAnimationChars.Add("Parrot", pParrot.animation["ParrotIdle1"].length - 0.2f);
		
		gameObject.AddComponent<TextureScrollScript>().ScrollVector = new Vector2(1, 0);

		// The ship moves on a flat plane and only yaws; FixedUpdate pushes only along local Z and
		// X and turns only about Y.
		rigidbody.useGravity = false;
		rigidbody.constraints = RigidbodyConstraints.FreezePositionY | 
		                        RigidbodyConstraints.FreezeRotationX |
		                        RigidbodyConstraints.FreezeRotationZ;
		
		pWheelLeftTurn = Scripts.audioManager.PlaySFX("Player/WheelLeft", 1.0f, -1);
		pWheelLeftTurn.Stop();
		pWheelRightTurn = Scripts.audioManager.PlaySFX("Player/WheelRight", 1.0f, -1);
		pWheelRightTurn.Stop();
		// Starts silent; Update sets the volume from speed each frame outside minigames.
		pShipWaveSound = Scripts.audioManager.PlaySFX("Player/DrivingLoop", 0.0f, -1);
		pShipWaveSound.Stop();
		
		// Crab and turtle are made here inactive and are only placed and shown by SetCrewOnIsland
		// or SetUpPartyIsland.
		pCrab = Loader.LoadGameObject("Shared", "Characters/Crab_Prefab");
		pCrab.name = "Crab";
		pCrab.SetActive(false);
		pCrab.AddComponent<CrabScript>();
		pTurtle = Loader.LoadGameObject("Shared", "Characters/Turtle_Prefab");
		pTurtle.name = "Turtle";
		pTurtle.SetActive(false);
		pTurtle.AddComponent<TurtleScript>();
		
		GameObject lTurtleShadow = Loader.LoadGameObject("Shared", "Misc/ShadowBlob_Prefab");
		lTurtleShadow.transform.parent = pTurtle.transform;
		lTurtleShadow.transform.localPosition = Vector3.up * 0.04f;
		lTurtleShadow.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		lTurtleShadow.transform.localScale = Vector3.one * 0.7f;
		
		//Setup the melody
		pMelody = new List<string>();
		// Each entry is a note suffix appended to "Player/Bell" by ChimeBell.
		foreach (DicEntry lEntry in Data.Shared["BellMelody"].d["Melody"].l)
		{
			pMelody.Add(lEntry.s);	
		}
		
		// GameObject.Find returns null if this object is absent, and reading .transform on it then
		// throws.
		Transform lWorld = GameObject.Find("World_Prefab(Clone)").transform;
		pPiratePartyBoy = lWorld.Find("PiratePartyBoy");
		pPiratePartyCrab = lWorld.Find("PiratePartyCrab");
		pPiratePartyGirl = lWorld.Find("PiratePartyGirl");
		pPiratePartyPirate = lWorld.Find("PiratePartyPirate");
		pPiratePartyTreasureChest = lWorld.Find("PiratePartyTreasureChest");
		pPiratePartyTurtle = lWorld.Find("PiratePartyTurtle");
		// The fireworks are placed under the world child named Island10Ground.
		pPiratePartyFireWorks = lWorld.Find("Island10Ground"); 
	}
	
	public void SetOnRandomStartTransform()
	{
		SetToTransform(Scripts.levelScript.GetStartTransform());
	}
	
	/// <summary>
	/// Puts the ship at aTransform with no motion and its wake emitters off for two Updates.
	/// </summary>
	public void SetToTransform(Transform aTransform)
	{
		pWaterRingsPS.enableEmission = false;
		pSplatsPS.enableEmission = false;
		
		transform.position = aTransform.position;
		// The marker's up axis becomes the ship's forward direction.
		SetOrientation(aTransform.up);
		Stop();
		
		pEnableParticles = 2;
	}
	
	public void SetOrientation(Vector3 aLookDirection)
	{
		transform.rotation = Quaternion.LookRotation(aLookDirection);
	}
	
	void Update()
	{
		// Runs before the pause check, so the countdown also advances while paused: set to 2,
		// emission returns on the second Update.
		if (pEnableParticles > 0)
		{
			--pEnableParticles;
			if (pEnableParticles == 0)
			{
				pWaterRingsPS.enableEmission = true;
				pSplatsPS.enableEmission = true;
			}
		}
		
		// Everything below freezes while paused or while the game is not updating.
		if (Data.pause || !Data.updateGame)
		{
			return;
		}
		
		float lTimeDelta = Time.deltaTime;
		
		//Check if the ship should wobble
		if (pShipWobble > 0.0f)
		{
			// The hull dummy rocks, less and less, and is put back at its rest rotation when the
			// wobble ends.
			pShipWobble -= Time.deltaTime;
			if (pShipWobble <= 0.0f)
			{
				pMainShipDummy.localRotation = Quaternion.Euler(-90.0f, -180.0f, 0.0f);
			}
			else
			{
				// Rocks two full cycles a second with an amplitude of 10 degrees times the time
				// left, e.g. at 0.875 seconds left sin(3.5π) = -1 gives -90 + 8.75 = -81.25
				// degrees.
				pMainShipDummy.localRotation = Quaternion.Euler(
						-90.0f - Mathf.Sin(pShipWobble * Mathf.PI * 4.0f) * 10.0f * pShipWobble, -180.0f, 0.0f);
			}
		}
		
		//Adjust rudder
		pRudderAngle -= (pRudderAngle -
			Mathf.Clamp(rigidbody.angularVelocity.y * -25.0f, -60.0f, 60.0f))
				* lTimeDelta * 15.0f;
		// The rudder eases toward a target of -25 times the yaw rate, clamped to ±60 degrees,
		// closing 15 × dt of the gap per frame; at dt 0.02 that is 30%, and a yaw rate of 1 rad/s
		// gives a target of -25 degrees.
		pRudder.localRotation = Quaternion.Euler(-90.0f, 180.0f + pRudderAngle, 0.0f);
			
		//Update ship bell
		if (pBellAnim > 0.0f)
		{
			pBellAnim -= lTimeDelta;
			if (pBellAnim <= 0.0f)
			{
				pBell.transform.localRotation = Quaternion.Euler(-90.0f, 180.0f, 0.0f);
			}
			else
			{
				// Three swings a second, the amplitude shrinking from 55 degrees as pBellAnim
				// falls from 1 to 0 over one second.
				pBell.transform.localRotation = Quaternion.Euler(
						-90.0f - Mathf.Sin(pBellAnim * Mathf.PI * 6.0f) * 55.0f * pBellAnim, 180.0f, 0.0f);
			}
			
		}
		
		//Update anchor	
		bool lAnchorAnimating = false;
		// pAnchorAnim moves at one unit a second and is clamped to 0..1; on reaching an end the
		// state settles and the sound stops.
		switch (pAnchorState)
		{
		case AnchorState.GOINGUP:
			pAnchorAnim -= lTimeDelta;
			if (pAnchorAnim < 0.0f)
			{
				pAnchorAnim = 0.0f;
				pAnchorState = AnchorState.UP;
				pAnchorSound.Stop();
			}
			lAnchorAnimating = true;
			break;
		case AnchorState.GOINGDOWN:
			pAnchorAnim += lTimeDelta;
			if (pAnchorAnim > 1.0f)
			{
				pAnchorAnim = 1.0f;
				pAnchorState = AnchorState.DOWN;
				pAnchorSound.Stop();
			}
			lAnchorAnimating = true;
			break;
		}
		if (lAnchorAnimating)
		{
			Vector3 lPos = pAnchor.transform.localPosition;
			// The anchor drops from 1.8 to its floor of -0.8, reached at pAnchorAnim 0.65; after
			// that only the chain keeps lengthening up to 1.1.
			lPos.y = Mathf.Max(1.8f - pAnchorAnim * 4.0f, -0.8f);
			pAnchor.transform.localPosition = lPos;
			pAnchorChain.localScale = new Vector3(1.0f, 1.0f, 0.1f + pAnchorAnim);
			// Plays only during a swing; on the frame a swing ends the state has already settled,
			// so the sound is not restarted.
			if (pAnchorState != AnchorState.DOWN &&
				pAnchorState != AnchorState.UP &&
				pAnchorSound.isPlaying == false)
			{
				pAnchorSound.Play();	
			}
		}
		
		//Update Treasure Chest animation
		if (pTreasureChestOpen)
		{
			// Closing: ToggleTreasureChest set the angle 0.01 below open, which passes this test.
			// Once the lid reaches closed the treasure is hidden and the flag cleared.
			if (pTreasureChestTopAngle <= TREASURE_CHEST_TOP_OPEN_ANGLE - 0.001f)
			{
				pTreasureChestTopAngle -= lTimeDelta * 90.0f;
				if (pTreasureChestTopAngle <= TREASURE_CHEST_TOP_CLOSED_ANGLE)
				{
					pTreasureChestTopAngle = TREASURE_CHEST_TOP_CLOSED_ANGLE;
					HideTreasure();
					pTreasureChestOpen = false;
				}

				pTreasureChestTop.transform.localRotation = Quaternion.Euler(
															pTreasureChestTopAngle, 180.0f, 0.0f);
			}
		}
		else
		{
			// Opening: ToggleTreasureChest set the angle 0.01 above closed; reaching the open
			// angle sets the flag, which stops this branch.
			if (pTreasureChestTopAngle >= TREASURE_CHEST_TOP_CLOSED_ANGLE + 0.001f)
			{
				pTreasureChestTopAngle += lTimeDelta * 90.0f;
				if (pTreasureChestTopAngle >= TREASURE_CHEST_TOP_OPEN_ANGLE)
				{
					pTreasureChestTopAngle = TREASURE_CHEST_TOP_OPEN_ANGLE;
					pTreasureChestOpen = true;
				}
				pTreasureChestTop.transform.localRotation = Quaternion.Euler(
															pTreasureChestTopAngle, 180.0f, 0.0f);
			}
		}
		
		//Update ship controls
		if (pPlayer.minigameActive)
		{
			switch (pPlayer.miniGameSetting)
			{
			//Update steering variables
			case "ShipControl":
				// The speed loses dt of itself each frame and turns the wheel by speed × 5 × dt
				// degrees, e.g. 38 at dt 0.02 turns it 3.8 degrees; the angle is kept in
				// -180..180.
				pWheelRotationSpeed *= 1.0f - lTimeDelta;
				pWheelCurrentAngle -= pWheelRotationSpeed * lTimeDelta * 5.0f;
				if (pWheelCurrentAngle > 180.0f)
				{
					pWheelCurrentAngle -= 360.0f;
				}
				if (pWheelCurrentAngle < -180.0f)
				{
					pWheelCurrentAngle += 360.0f;
				}				
				pSteeringWheel.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, pWheelCurrentAngle);
				
				//Update sound
				if (Mathf.Abs(pWheelRotationSpeed) > 2.0f)
				{
					// The turning sound plays only above a speed of 2, and its pitch rises 0.015
					// per unit beyond that, so ±38 gives a pitch of 1.54 either way; switching
					// direction stops the other sound.
					if (pWheelRotationSpeed > 0.0f)
					{
						if (pWheelRightTurn.isPlaying == false)
						{
							pWheelLeftTurn.Stop();
							pWheelRightTurn.Play();
						}
						pWheelRightTurn.pitch = 1.0f + (pWheelRotationSpeed - 2.0f) * 0.015f;
					}
					else	//(pWheelRotationSpeed < 0.0f)
					{
						if (pWheelLeftTurn.isPlaying == false)
						{
							pWheelRightTurn.Stop();
							pWheelLeftTurn.Play();
						}
						pWheelLeftTurn.pitch = 1.0f + (pWheelRotationSpeed + 2.0f) * (-0.015f);
					}
				}
				else
				{
					pWheelLeftTurn.Stop();
					pWheelRightTurn.Stop();
				}
				break;
				
			//Update cannon rotation
			case "SeaBattle":
				// Swipe steps from SwipeDelta are applied once and zeroed; pitch is kept in
				// -50..10 and yaw in -35..35 degrees.
				pCannonYawAngle += pCannonYawRotationSpeed;
				pCannonPitchAngle -= pCannonPitchRotationSpeed;
				pCannonYawRotationSpeed = 0.0f;
				pCannonPitchRotationSpeed = 0.0f;
				if (pCannonPitchAngle > 10.0f)
				{
					pCannonPitchAngle = 10.0f;
					pCannonPitchRotationSpeed = 0.0f;
				}
				if (pCannonPitchAngle < -50.0f)
				{
					pCannonPitchAngle = -50.0f;
					pCannonPitchRotationSpeed = 0.0f;
				}
				if (pCannonYawAngle > 35.0f)
				{
					pCannonYawAngle = 35.0f;
					pCannonYawRotationSpeed = 0.0f;
				}
				if (pCannonYawAngle < -35.0f)
				{
					pCannonYawAngle = -35.0f;
					pCannonYawRotationSpeed = 0.0f;
				}
				// After this the camera dummy moves 5% of the way toward the cannon's world
				// rotation each frame, so it trails the aim.
				pCannon.transform.localRotation = Quaternion.Euler(0.0f, pCannonYawAngle, 0.0f);
				pCannonBarrel.transform.localRotation = Quaternion.Euler(pCannonPitchAngle, 0.0f, -90.0f);
				
				//Update the cannon dummy
				pCannonCamDummy.rotation = Quaternion.Slerp(pCannonCamDummy.rotation, pCannon.transform.rotation, 0.05f);
				break;
			case "CrowsNest":
				// The crow's-nest spin loses 3 × dt of itself each frame.
				pCrowsNestTurnSpeed *= 1.0f - lTimeDelta * 3.0f;
				break;
			}
		}
		
		if (pSwipeApplyTime > 0.0f)
		{
			pSwipeApplyTime -= lTimeDelta;
		}
		
		//Update idle animations of the crew
		UpdateAnimList();
		
		//Update ship movement effect sizes
		float lSpeedMod = rigidbody.velocity.magnitude * pMaxVelocityInv;
		// The wake grows with speed as a fraction of max, capped at 1.5, e.g. half max speed gives
		// 0.75.
		float lWaveSize = Mathf.Min(1.5f, 1.5f * lSpeedMod);
		pPirateShipWave.transform.localScale = new Vector3(lWaveSize, lWaveSize, lWaveSize);
		
		if (!pPlayer.minigameActive)
		{
			if (!pShipWaveSound.isPlaying)
			{
				pShipWaveSound.Play();
			}
			// The driving sound is at full volume from half max speed up and is silenced during
			// any minigame.
			pShipWaveSound.volume = Mathf.Min(1.0f, lSpeedMod * 2.0f);
		}
		else
		{
			if (pShipWaveSound.isPlaying)
			{
				pShipWaveSound.Stop();
			}
		}
	}

	/// <summary>
	/// Copies the keys first, since writing values through the indexer while enumerating Keys would
	/// invalidate the enumerator.
	/// </summary>
	void UpdateAnimList()
	{
		List<string> listOfNames = new List<string>(pAnimationChars.Keys);
		foreach (string lCharName in listOfNames)
		{
			if (pAnimationChars[lCharName] > 0.0f)
			{
				pAnimationChars[lCharName] -= Time.deltaTime;
			}
			else
			{
				string lAnimName;
				int lNum;
				// Random.Range with ints excludes the top value: 1 or 2 cycles, idle clips 1 to 5
				// for people and 1 to 3 for the parrot. The clips loop, so a 2 second clip run
				// twice gets a countdown of 3.8 seconds.
				int lCycles = UnityEngine.Random.Range(1, 3);
				switch (lCharName)
				{
				case "Boy":
					lNum = UnityEngine.Random.Range(1, 6);
					lAnimName = "BoyIdle" + lNum;
					pBoy.animation.CrossFade(lAnimName, 0.15f);
					pAnimationChars[lCharName] = pBoy.animation[lAnimName].length * lCycles - 0.2f;
					break;
				case "Girl":
					lNum = UnityEngine.Random.Range(1, 6);
					lAnimName = "GirlIdle" + lNum;
					pGirl.animation.CrossFade(lAnimName, 0.15f);
					pAnimationChars[lCharName] = pGirl.animation[lAnimName].length * lCycles - 0.2f;
					break;
				case "Captain":
					lNum = UnityEngine.Random.Range(1, 6);
					lAnimName = "CaptainIdle" + lNum;
					pCaptain.animation.CrossFade(lAnimName, 0.15f);
					pAnimationChars[lCharName] = pCaptain.animation[lAnimName].length * lCycles - 0.2f;
					break;
				case "Parrot":
					lNum = UnityEngine.Random.Range(1, 4);
					lAnimName = "ParrotIdle" + lNum;
					pParrot.animation.CrossFade(lAnimName, 0.15f);
					pAnimationChars[lCharName] = pParrot.animation[lAnimName].length * lCycles - 0.2f;
					// Expiry of the parrot's countdown, including after its action clip, is what
					// lets ParrotHit react again.
					pParrotFlyAround = false;		// recover parrot tap effect
					break;
				}
			}
		}
	}
	
	void FixedUpdate()
	{		
		// Forward component of velocity; negative when moving backward.
		float lSpeed = Vector3.Dot(transform.forward, rigidbody.velocity);
		
		if (pPlayer.miniGameSetting == "ShipControl")
		{
			//Do some raycasting for a poor man's invisible wall blocker
			if (!Physics.Raycast((transform.position + new Vector3(0, 5, 0)), transform.forward, 20.0f, 1<<GameData.invisibleWallLayer))
			{
				// In ShipControl the ship is pushed toward 70% of max speed unless the ray from 5
				// units up finds the invisible-wall layer within 20 units ahead; with max 10 and
				// speed 4 the force is 3 × mass × acceleration, and above 7 it brakes.
				float lVelDiff = pMaxVelocity * 0.7f - lSpeed;
				rigidbody.AddRelativeForce(new Vector3(0.0f, 0.0f, lVelDiff * rigidbody.mass * pAcceleration));
			}
			// Wheel speed turns straight into yaw torque scaled by mass.
			rigidbody.AddRelativeTorque(new Vector3(0, pWheelRotationSpeed * rigidbody.mass, 0));
		}
		else if (pPlayer.miniGameSetting == "CrowsNest")
		{
			// The crow's-nest spin turns the ship at half the wheel's torque scale.
			rigidbody.AddRelativeTorque(new Vector3(0, pCrowsNestTurnSpeed * rigidbody.mass * 0.5f, 0));
		}

		if (pAutoMove)
		{
			// Flattened so heading is measured on the water plane.
			Vector3 lForward = transform.forward; lForward.y = 0.0f;
			Vector3 lRight = transform.right; lRight.y = 0.0f;
			Vector3 lShipToDest = pMoveToPosition - transform.position;
			float lShipToDestSQR = lShipToDest.sqrMagnitude;
			// Vector3.Angle is unsigned 0..180 degrees; it is made negative when the destination
			// lies to the ship's left.
			float lAngleToDest = Vector3.Angle(lForward, lShipToDest);
			if (Vector3.Dot(lShipToDest, lRight) < 0.0f)
			{
				lAngleToDest = -lAngleToDest;
			}
			
			float lVelDiff = pMaxVelocity - lSpeed;
			float lShipToDestMag = lShipToDest.magnitude;

			if (lShipToDestMag < STOP_MOVING_DIST * 4.0f)
			{
				// Within 12 units the thrust target shrinks as (distance - 3) / 9, e.g. 6 units
				// away gives a third and 3 units gives zero.
				lVelDiff *= (lShipToDestMag - STOP_MOVING_DIST) * 0.3333f * STOP_MOVING_DIST_INV;
			}
			
			// The allowed heading error is half the distance in degrees; each degree beyond it
			// cuts thrust 5%, e.g. 20 units away allows 10 degrees, so 25 degrees off keeps 25%.
			float lMaxAutoTurnAngle = lShipToDestMag * 0.5f;
			if (Mathf.Abs(lAngleToDest) > lMaxAutoTurnAngle)
			{
				lVelDiff *= Mathf.Max(0.0f, 1.0f - (Mathf.Abs(lAngleToDest) - lMaxAutoTurnAngle) * 0.05f);
			}
			
			// Auto-move never brakes with thrust; a negative result becomes a small forward push
			// of 1.
			if (lVelDiff < 0)
			{
				lVelDiff = 1;
			}
			
			rigidbody.AddRelativeForce(new Vector3(0.0f, 0.0f, lVelDiff * rigidbody.mass * pAcceleration));
			
			// Torque is the yaw-rate headroom below the max, scaled down for errors under 1 degree
			// and signed toward the destination; a yaw rate above max makes it counter-steer.
			float lAdjustedMaxVelocityV = pMaxRotationVelocity - Mathf.Abs(rigidbody.angularVelocity.y);
			lAdjustedMaxVelocityV *= Mathf.Min(1.0f, Mathf.Abs(lAngleToDest));
			if (lAngleToDest < 0.0f)
			{
				lAdjustedMaxVelocityV = -lAdjustedMaxVelocityV;
			}
			rigidbody.AddRelativeTorque(new Vector3(0.0f, lAdjustedMaxVelocityV * rigidbody.mass * pRotationAcceleration, 0.0f));
			
			// Arrival uses the 3D squared distance measured before this step's forces, against 3
			// units.
			pAutoMove = (lShipToDestSQR > STOP_MOVING_DIST_SQR);
			
			// Auto-move adds light damping of 1% speed and 2% spin per physics step.
			rigidbody.velocity *= 0.99f;
			rigidbody.angularVelocity *= 0.98f;
		}
		else if (pSwipeApplyTime > 0.0f)
		{
			// A swipe aims 10 above max speed, scaled by the swipe's forward strength.
			float lMaxVelocity = pMaxVelocity + 10.0f;
			float lVelDiff = (lMaxVelocity - lSpeed) * pSwipeForwardForce;
			rigidbody.AddRelativeForce(new Vector3(0.0f, 0.0f, lVelDiff * rigidbody.mass * pAcceleration));
			rigidbody.AddRelativeTorque(new Vector3(0, pSwipeAngularForce * rigidbody.mass * pRotationAcceleration, 0));
		}
		else
		{
			// With no drive the ship coasts down, losing 3% of speed and spin each physics step.
			rigidbody.velocity *= 0.97f;
			rigidbody.angularVelocity *= 0.97f;
		}

		float lSidewaysSpeed = Vector3.Dot(transform.right, rigidbody.velocity);
		// Counters sideways drift with a force of 10 × mass per unit of lateral speed, so the ship
		// mostly moves where it points.
		rigidbody.AddRelativeForce(new Vector3(-lSidewaysSpeed * rigidbody.mass * 10f, 0, 0));
	}
	
	void OnTriggerEnter(Collider aCollider)
	{
		// Every trigger the ship enters is kept; the set ignores repeats, and the island queries
		// read each entry's parent.
		pInIslandTriggers.Add(aCollider);
	}
	
	void OnTriggerExit(Collider aCollider)
	{
		pInIslandTriggers.Remove(aCollider);
	}
	
	/// <summary>
	/// Drops a collider without waiting for a trigger-exit event.
	/// </summary>
	public void ForceTriggerExit(Collider aCollider)
	{
		OnTriggerExit(aCollider);
	}
	
	public bool CanBoardIsland()
	{
		return (pInIslandTriggers.Count > 0);
	}
	
	/// <summary>
	/// True when any stored trigger's parent object has exactly this name.
	/// </summary>
	public bool CanBoardIsland(string anIslandName)
	{
		foreach (Collider lCol in pInIslandTriggers)
		{
			if (lCol.transform.parent.name == anIslandName)
			{
				return true;
			}
		}
		return false;		
	}
	
	/// <summary>
	/// Returns the parent of the stored trigger whose renderer bounds centre is nearest the ship;
	/// each parent must have a renderer. The starting limit skips islands whose centres are more
	/// than about 1000 units away.
	/// </summary>
	public GameObject GetIslandForTreasureHunt()
	{
		if (pInIslandTriggers.Count == 0)
		{
			Debug.LogError("OOPS! Tried to go treasure hunting when there wasn't an island nearby!");
			return null;
		}
		
		GameObject lIsland = null;
		float lClosestDistSQR = 999999.9f;
		Vector3 lShipPos = transform.position;
		
		foreach (Collider lCol in pInIslandTriggers)
		{
			float lDistSQR = (lCol.transform.parent.renderer.bounds.center - lShipPos).sqrMagnitude;
			if (lDistSQR < lClosestDistSQR)
			{
				lClosestDistSQR = lDistSQR;
				lIsland = lCol.transform.parent.gameObject;
			}
		}
		return lIsland;
	}
	
	public void SwipeEnd(float aScreenAngle, float aForce)
	{
		//Don't really have to do anything here
	}
	
	public void SwipeDelta(Vector2 aPosition, Vector2 aDeltaPosition)
	{
		// Only the three steering minigames use drags.
		if (pPlayer.miniGameSetting != "ShipControl" &&
			pPlayer.miniGameSetting != "CrowsNest" &&
			pPlayer.miniGameSetting != "SeaBattle")
		{
			return;
		}
		
		if (pPlayer.miniGameSetting == "CrowsNest")
		{
			if (aDeltaPosition.sqrMagnitude < 1.0f)
			{
				// A drag of under one pixel damps the spin by 30%; then a drag across a quarter of
				// the screen width adds 12.5.
				pCrowsNestTurnSpeed *= 0.7f;
			}
			pCrowsNestTurnSpeed += aDeltaPosition.x / Screen.width * 50.0f;
			return;
		}
		
		// Ignored for the wheel and cannon when under one pixel.
		if (aDeltaPosition.sqrMagnitude < 1.0f)
		{
			return;
		}

		// The cannon uses screen fractions; the wheel stays in pixels because it is compared with
		// the wheel's screen position.
		if (pPlayer.miniGameSetting != "ShipControl")
		{
			//Adjust the delta position to relative to the screen.
			aDeltaPosition.x /= Screen.width;
			aDeltaPosition.y /= Screen.height;
		}
		
		if (pPlayer.miniGameSetting == "SeaBattle")
		{
			// Dragging a full screen height adds 100 degrees of pitch step, used once by the next
			// Update.
			pCannonPitchRotationSpeed += aDeltaPosition.y * 100.0f;
			pCannonYawRotationSpeed += aDeltaPosition.x * 100.0f;
		}
		else
		{
			// Computed on first use and kept, so a later camera move does not update it.
			if (pSteeringWheelInScreenPos.x < 1.0f)
			{
				Vector3 v3 = Scripts.levelScript.cameraScript.camera.WorldToScreenPoint(pSteeringWheel.transform.position);
				pSteeringWheelInScreenPos.x = v3.x;
				pSteeringWheelInScreenPos.y = v3.y;
			}

			Vector2 lDir1 = aPosition - pSteeringWheelInScreenPos;
			Vector2 lDir2 = (aPosition + aDeltaPosition) - pSteeringWheelInScreenPos;
			// Unsigned angle between the before and after pointer directions around the wheel,
			// negated when the 2D cross product is positive; from (1,0) to (0,1) the cross is 1,
			// giving -90 and a speed change of -13.5.
			float lAngle = Vector2.Angle(lDir1, lDir2) * (((-lDir1.y * lDir2.x + lDir1.x * lDir2.y) > 0.0f) ? -1 : 1);
			pWheelRotationSpeed += lAngle * 0.15f;
			if (pWheelRotationSpeed > 38.0f)
			{
				pWheelRotationSpeed = 38.0f;
			}
			if (pWheelRotationSpeed < -38.0f)
			{
				pWheelRotationSpeed = -38.0f;
			}
		}
	}
	
	public void SetTurn(float aFloat)
	{
		pAutoMove = false;
	}
	
	/// <summary>
	/// Returns the captain and crew to the ship, cancels auto-move and swipes, hides the party
	/// chest and removes the fireworks with their sound.
	/// </summary>
	public void Reset()
	{
		pShipWaveSound.Stop();
		ResetCaptain();
		ResetCrew();
		
		//Other Attributes
		pAutoMove = false;
		pMoveToPosition = Vector3.zero;
		pSwipeApplyTime = -1f;
		
		if (pPiratePartyTreasureChestGO != null)
		{
			pPiratePartyTreasureChestGO.SetActive(false);
		}
		
		if (pPiratePartyFireWorksGO != null)
		{
			Destroy(pPiratePartyFireWorksGO);
			Scripts.audioManager.StopSound("Fireworks");
		}
	}
	
	/// <summary>
	/// Ends every drive mode and zeroes all motion at once.
	/// </summary>
	public void Stop()
	{
		pAutoMove = false;
		pMoveToPosition = Vector3.zero;
		pSwipeApplyTime = -1f;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	/// <summary>
	/// Raises the anchor, then starts auto-move unless the flat distance is under 3 units, in which
	/// case the hull rocks, unless it already is, and false is returned.
	/// </summary>
	public bool SetMoveToPosition(Vector3 aPosition)
	{
		AnchorUp();
		
		Vector3 lShipToDest = aPosition - transform.position;
		lShipToDest.y = 0.0f;
		if (Vector3.SqrMagnitude(lShipToDest) <
			STOP_MOVING_DIST_SQR)
		{
			//Ship is already there
			if (pShipWobble <= 0.0f)
			{
				pShipWobble = 1.0f;
			}
			return false;
		}
		
		pAutoMove = true;
		pMoveToPosition = aPosition;
		// Zero turns swipe forces off; auto-move takes priority in FixedUpdate anyway.
		pSwipeApplyTime = 0.0f;
		return true;
	}

	/// <summary>
	/// Applies pNextState once; repeated calls with the same state do nothing, so another minigame
	/// needs ResetMiniGame to set DRIVE first.
	/// </summary>
	private void SwitchState()
	{
		if (pNextState == pState)
		{
			return;
		}
		
		switch (pNextState)
		{
			case STATE.IDLE:
				break;
			case STATE.DRIVE:
				break;
			case STATE.CANNON:
				break;
			case STATE.EMBARK:
				break;
			case STATE.ISLAND:
				break;
			case STATE.MINIGAME:
				// For these settings steering stops and spin is zeroed, but forward velocity is
				// kept; PirateParty is not in this list.
				if (pPlayer.miniGameSetting == "ShipControl" ||
					pPlayer.miniGameSetting == "TreasureHunt" ||
					pPlayer.miniGameSetting == "SeaBattle" ||
					pPlayer.miniGameSetting == "TreasureGallery" ||
					pPlayer.miniGameSetting == "Map" || 
					pPlayer.miniGameSetting == "CrowsNest")
				{
					pAutoMove = false;
					pMoveToPosition = transform.position;
					rigidbody.angularVelocity = Vector3.zero;
				}
				switch (pPlayer.miniGameSetting)
				{
					case "TreasureHunt":
						// Deactivating the ship halts its Update and FixedUpdate; the captain and
						// crew are then moved under island objects outside the ship.
						gameObject.SetActive(false);
						HoleScript lScript = Scripts.levelScript.levelManager.GetFirstHoleOnIsland(GameData.currentIslandName);
						SetCaptainOnHole(lScript);
						SetCrewOnIsland();
						pShipWaveSound.Stop();
						break;
					case "SeaBattle":
						pBoy.SetActive(false);
						break;
					case "TreasureGallery":
						pBoy.SetActive(false);
						break;
					case "CrowsNest":
						pCrowsNestTurnSpeed = 0.0f;
						break;
					case "ShipControl":
						// Wheel play raises the anchor, starts the wheel at rest and hides the
						// captain.
						AnchorUp();
						pWheelRotationSpeed = 0.0f;
						pCaptain.SetActive(false);
						break;
					case "PirateParty":
						SetUpPartyIsland();
						break;
				}
				break;
		}
		pState = pNextState;
	}

	public Transform GetPlayerTransform()
	{
		return transform;
	}
	
	/// <summary>
	/// pPlayer.miniGameSetting must already hold the new minigame, since SwitchState reads it now.
	/// </summary>
	public void SetMiniGame()
	{
		pNextState = STATE.MINIGAME;
		SwitchState();
	}
	
	/// <summary>
	/// Cancels pending captain invokes and stops the previous jingle's source, then plays a random
	/// fail clip 1 to 3 or the success clip and schedules the return to idle 0.2 seconds before it
	/// ends. On a fail it returns a second less, e.g. a 3 second clip returns 1.8.
	/// </summary>
	public float CaptainReactTreasure(string aTreasure, HoleScript.TreasureType aTreasureType)
	{
		CancelInvoke();
		if (pTreasureJingle != null)
		{
			GameObject.Destroy(pTreasureJingle);
		}
		
		float lAnimTime;
		if (aTreasureType == HoleScript.TreasureType.BAD)
		{
			pTreasureJingle = Scripts.audioManager.PlayMusic("TreasureFail");
			int lClip = UnityEngine.Random.Range(1, 4);
			Scripts.audioManager.PlaySFX("Player/CaptainFail" + lClip);
			pCaptain.animation.CrossFade("CaptainFail" + lClip, 0.2f);
			lAnimTime = pCaptain.animation["CaptainFail" + lClip].length - 0.2f;
			Invoke("CaptainIdle", lAnimTime);
			
			lAnimTime -= 1.0f;
		}
		else
		{
			pTreasureJingle = Scripts.audioManager.PlayMusic("TreasureSucces");
			Scripts.audioManager.PlaySFX("Player/CaptainHappy");
			pCaptain.animation.CrossFade("CaptainSucces", 0.2f);
			lAnimTime = pCaptain.animation["CaptainSucces"].length - 0.2f;
			Invoke("CaptainIdle", lAnimTime);
		}
		
		return lAnimTime;
	}
	
	/// <summary>
	/// A bad treasure is kicked: the kick lands 0.2 seconds into the clip and idle follows near its
	/// end. A good one vanishes at once in a poof that removes itself after 2 seconds.
	/// </summary>
	public void CaptainActOnTreasure(HoleScript aHoleScript)
	{
		CancelInvoke();
		if (aHoleScript.treasureType == HoleScript.TreasureType.BAD)
		{
			pCaptain.animation.CrossFade("CaptainKick", 0.2f);
			pKickHoleScript = aHoleScript;
			Invoke("CaptainKick", 0.2f);
			Invoke("CaptainIdle", pCaptain.animation["CaptainKick"].length - 0.2f);
		}
		else
		{
			GameObject lPoof = Loader.LoadGameObject("Shared", "Effects/TreasurePoof_PS");
			lPoof.transform.parent = aHoleScript.transform;
			lPoof.transform.localPosition = Vector3.zero;
			lPoof.transform.localRotation = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
			Destroy(lPoof, 2.0f);
			Scripts.audioManager.PlaySFX("Effects/TreasurePoof");
			GameObject.Destroy(aHoleScript.treasureGO);
			aHoleScript.treasureGO = null;
		}
	}
	
	/// <summary>
	/// Needs pKickHoleScript set by CaptainActOnTreasure; if the treasure is already gone it does
	/// nothing, otherwise it launches it up and away from the captain and removes it after 2
	/// seconds.
	/// </summary>
	public void CaptainKick()
	{
		if (pKickHoleScript.treasureGO == null)
		{
			return;
		}
		pKickHoleScript.treasureGO.AddComponent<Rigidbody>();
		pKickHoleScript.treasureGO.rigidbody.velocity = -pCaptain.transform.right * 12.0f + Vector3.up * 8.0f;
		Destroy(pKickHoleScript.treasureGO, 2.0f);
		Scripts.audioManager.PlaySFX("Player/CaptainKick");
	}
	
	/// <summary>
	/// The hole needs a child named "Captain". The captain leaves the idle rotation so
	/// UpdateAnimList cannot replace the shovel pose.
	/// </summary>
	public void SetCaptainOnHole(HoleScript tHoleScript)
	{
		pCurCaptainHoleScript = tHoleScript;
		CancelInvoke();
		Transform lDum = tHoleScript.transform.Find("Captain");
		pCaptainShovel.SetActive(true);
		if (pAnimationChars.ContainsKey("Captain"))
		{
			pAnimationChars.Remove("Captain");
		}
		pCaptain.transform.parent = lDum.transform;
		pCaptain.transform.localPosition = Vector3.zero;
		pCaptain.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pCaptain.animation.Play("CaptainIdleWithShovel");
	}
	
	/// <summary>
	/// Moves the boy and girl to the current island's markers with colliders off and idle rotation
	/// removed, then shows the crab or the turtle with even odds.
	/// </summary>
	public void SetCrewOnIsland()
	{
		pGirl.collider.enabled = false;
		pGirl.transform.parent = Scripts.levelScript.levelManager.GetGirlTransform(GameData.currentIslandName);
		pGirl.transform.localPosition = Vector3.zero;
		pGirl.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		if (pAnimationChars.ContainsKey("Girl"))
		{
			pAnimationChars.Remove("Girl");
		}
		pGirl.animation.Play("GirlIdle4");
		
		pBoy.collider.enabled = false;
		pBoy.transform.parent = Scripts.levelScript.levelManager.GetBoyTransform(GameData.currentIslandName);
		pBoy.transform.localPosition = Vector3.zero;
		pBoy.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		if (pAnimationChars.ContainsKey("Boy"))
		{
			pAnimationChars.Remove("Boy");
		}
		pBoy.animation.Play("BoyIdle1");
		
		Transform lAnimalDummy = Scripts.levelScript.levelManager.GetAnimalTransform(GameData.currentIslandName);
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			pCrab.SetActive(true);
			pCrab.transform.parent = lAnimalDummy;
			pCrab.transform.localPosition = Vector3.zero;
			pCrab.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		}
		else
		{
			pTurtle.SetActive(true);
			pTurtle.transform.parent = lAnimalDummy;
			pTurtle.transform.localPosition = Vector3.zero;
			pTurtle.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		}
		
	}
	
	/// <summary>
	/// Places captain, crew, crab and turtle on the party markers with colliders off and party
	/// clips that UpdateAnimList will not replace.
	/// </summary>
	private void SetUpPartyIsland()
	{
		pCaptain.collider.enabled = false;
		pCaptainShovel.SetActive(false);
		if (pAnimationChars.ContainsKey("Captain"))
		{
			pAnimationChars.Remove("Captain");
		}
		pCaptain.transform.parent = pPiratePartyPirate;
		pCaptain.transform.localPosition = Vector3.zero;
		pCaptain.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		pCaptain.animation.Play("CaptainPirateParty");
		
		pGirl.collider.enabled = false;
		pGirl.transform.parent = pPiratePartyGirl;
		pGirl.transform.localPosition = Vector3.zero;
		pGirl.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		if (pAnimationChars.ContainsKey("Girl"))
		{
			pAnimationChars.Remove("Girl");
		}
		pGirl.animation.Play("GirlPirateParty");
		
		pBoy.collider.enabled = false;
		pBoy.transform.parent = pPiratePartyBoy;
		pBoy.transform.localPosition = Vector3.zero;
		pBoy.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		if (pAnimationChars.ContainsKey("Boy"))
		{
			pAnimationChars.Remove("Boy");
		}
		pBoy.animation.Play("BoyPirateParty");
		
		pCrab.SetActive(true);
		pCrab.transform.parent = pPiratePartyCrab;
		pCrab.transform.localPosition = Vector3.zero;
		pCrab.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		
		pTurtle.SetActive(true);
		pTurtle.transform.parent = pPiratePartyTurtle;
		pTurtle.transform.localPosition = Vector3.zero;
		pTurtle.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		
		// The party chest is created once and only hidden again by Reset. The fireworks are
		// created on every party and destroyed, with their looping sound stopped, by Reset.
		if (pPiratePartyTreasureChestGO == null)
		{
			// The party chest is loaded on the first party only.
			pPiratePartyTreasureChestGO = Loader.LoadGameObject("Shared", "Misc/TreasureChest_Prefab");
			pPiratePartyTreasureChestGO.transform.parent = pPiratePartyTreasureChest;
			pPiratePartyTreasureChestGO.transform.localPosition = Vector3.zero;
			pPiratePartyTreasureChestGO.transform.localRotation = Quaternion.identity;
		}
		else
		{
			pPiratePartyTreasureChestGO.SetActive(true);
		}
		
		pPiratePartyFireWorksGO = Loader.LoadGameObject("Shared", "Effects/PiratePartyFireWorks_PS");
		pPiratePartyFireWorksGO.transform.parent = pPiratePartyFireWorks;
		pPiratePartyFireWorksGO.transform.localPosition = Vector3.zero;
		pPiratePartyFireWorksGO.transform.localRotation = Quaternion.identity;
		Scripts.audioManager.PlaySFX("Effects/Fireworks", 1.0f, -1);
	}
	
	/// <summary>
	/// These poses hold on the island because the boy and girl were taken out of the idle rotation
	/// there.
	/// </summary>
	public void CrewBeHappy()
	{
		pGirl.animation.CrossFade("GirlIdle7", 0.2f);
		pBoy.animation.CrossFade("BoyIdle4", 0.2f);
	}
	
	public void CrewBeNormal()
	{
		pGirl.animation.CrossFade("GirlIdle4", 0.2f);
		pBoy.animation.CrossFade("BoyIdle1", 0.2f);
	}

	public HoleScript GetCaptainHoleScript()
	{
		return pCurCaptainHoleScript;
	}
	
	/// <summary>
	/// Plays the dig clip and sound and leaves a sand effect that removes itself after 3 seconds;
	/// the full clip length is returned.
	/// </summary>
	public float CaptainDig(HoleScript aHoleScript)
	{
		CancelInvoke();
		pCaptain.animation.CrossFade("CaptainDig", 0.05f);
		// The captain returns to idle 0.2 seconds before the dig clip ends; the caller waits the
		// whole clip before it checks the hole.
		float lDigTime = pCaptain.animation["CaptainDig"].length - 0.2f;
		Invoke("CaptainIdle", lDigTime);
		Scripts.audioManager.PlaySFX("Player/CaptainDig");
		
		pSandEffect = Loader.LoadGameObject("Shared", "Effects/SandEffect_PS");
		pSandEffect.transform.parent = aHoleScript.transform;
		pSandEffect.transform.localPosition = Vector3.zero;
		pSandEffect.transform.localRotation = Quaternion.identity;
		Destroy(pSandEffect, 3.0f);
		return pCaptain.animation["CaptainDig"].length;
	}
	
	/// <summary>
	/// Ends the latest sand effect early; after Unity destroys it the reference compares equal to
	/// null.
	/// </summary>
	public void ForceRemoveSandEffect()
	{
		if (pSandEffect != null)
		{
			Destroy(pSandEffect);
		}
	}
	
	/// <summary>
	/// Only acts during TreasureHunt; its CancelInvoke drops every other pending invoke on this
	/// component too.
	/// </summary>
	private void CaptainIdle()
	{
		if (pPlayer.miniGameSetting != "TreasureHunt" )
		{
			return;
		}
		
		CancelInvoke();
		pCaptain.animation.CrossFade("CaptainIdleWithShovel", 0.15f);
	}
	
	/// <summary>
	/// Puts the captain back on its ship dummy with collider, idle clip and a place in the idle
	/// rotation, hides the shovel and cancels pending invokes.
	/// </summary>
	private void ResetCaptain()
	{
		pCaptain.collider.enabled = true;
		CancelInvoke();
		pCaptainShovel.SetActive(false);
		if (!pAnimationChars.ContainsKey("Captain"))
		{
			pAnimationChars.Add("Captain", pCaptain.animation["CaptainIdle1"].length - 0.2f);
		}
		pCaptain.animation.Play("CaptainIdle1");
		pCaptain.transform.parent = pDummyCaptain.transform;
		pCaptain.transform.localPosition = Vector3.zero;
		pCaptain.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Puts the boy and girl back on their ship dummies in the idle rotation and hides the crab and
	/// turtle.
	/// </summary>
	private void ResetCrew()
	{
		pGirl.collider.enabled = true;
		pGirl.transform.parent = pDummyGirl.transform;
		pGirl.transform.localPosition = Vector3.zero;
		pGirl.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		if (!pAnimationChars.ContainsKey("Girl"))
		{
			pAnimationChars.Add("Girl", pGirl.animation["GirlIdle1"].length - 0.2f);
		}
		pGirl.animation.Play("GirlIdle1");
		
		pBoy.collider.enabled = true;
		pBoy.transform.parent = pDummyBoy.transform;
		pBoy.transform.localPosition = Vector3.zero;
		pBoy.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		if (!pAnimationChars.ContainsKey("Boy"))
		{
			pAnimationChars.Add("Boy", pBoy.animation["BoyIdle1"].length - 0.2f);
		}
		pBoy.animation.Play("BoyIdle1");
		
		if (pCrab.activeSelf)
		{
			pCrab.SetActive(false);
		}
		if (pTurtle.activeSelf)
		{
			pTurtle.SetActive(false);
		}
	}
	
	/// <summary>
	/// Acts only when the lid is fully open or fully closed, so taps during a swing are ignored;
	/// treasure shows as the lid starts to open and hides once it has closed.
	/// </summary>
	public void ToggleTreasureChest(bool aSuppressSound)
	{
		if (pTreasureChestOpen && pTreasureChestTopAngle >= TREASURE_CHEST_TOP_OPEN_ANGLE - 0.001f)
		{
			//Close it
			pTreasureChestTopAngle = TREASURE_CHEST_TOP_OPEN_ANGLE - 0.01f;
			if (!aSuppressSound)
			{
				Scripts.audioManager.PlaySFX("Misc/TreasureChestClose");
			}
		}
		else if (!pTreasureChestOpen && pTreasureChestTopAngle <= TREASURE_CHEST_TOP_CLOSED_ANGLE + 0.001f)
		{
			//Open it
			pTreasureChestTopAngle = TREASURE_CHEST_TOP_CLOSED_ANGLE + 0.01f;
			ShowTreasure();
			if (!aSuppressSound)
			{
				Scripts.audioManager.PlaySFX("Misc/TreasureChestOpen");
			}
		}
	}

	/// <summary>
	/// GoldCoins has no chest object; any other name must be a key of pTreasureChestObject or the
	/// indexer throws.
	/// </summary>
	public void GlowTreasure(string aTreasureName)
	{
		if (aTreasureName == "GoldCoins")
		{
			return;
		}
		
		pGlowTreasureSpark = Loader.LoadGameObject("Shared", "Effects/TreasureNewSparks_PS");
		pGlowTreasureSpark.transform.parent = pTreasureChestObject[aTreasureName].transform;
		pGlowTreasureSpark.transform.localPosition = Vector3.zero;
		Destroy(pGlowTreasureSpark, 2.0f);
	}
	
	/// <summary>
	/// Counts owned treasures that have a chest object and sets the pile height: 0 gives level 1,
	/// 1–2 level 2, 3–4 level 3, 5–6 level 4, more level 5; e.g. 4 treasures use "ChestLevel3".
	/// Coins alone lift level 1 to 2.
	/// </summary>
	private void ShowTreasure()
	{
		int lTreasureNum = 0;

		foreach (KeyValuePair<string, DicEntry> lKeyValue in GameData.obtainedTreasures)
		{
			if (lKeyValue.Value.i > 0 && pTreasureChestObject.ContainsKey(lKeyValue.Key))
			{
				pTreasureChestObject[lKeyValue.Key].SetActive(true);
				++lTreasureNum;
			}
		}
		
		// The cobweb shows only when the chest holds nothing.
		pTreasureChest.transform.Find("TreasureChestCobweb").gameObject.SetActive(lTreasureNum == 0);
		
		int lChestLevel = 1;
		switch (lTreasureNum)
		{
		case 0:
			lChestLevel = 1;
			pChestGold.SetActive(false);
			break;
		case 1:
		case 2:
			lChestLevel = 2;
			pChestGold.SetActive(true);
			break;
		case 3:
		case 4:
			lChestLevel = 3;
			pChestGold.SetActive(true);
			break;
		case 5:
		case 6:
			lChestLevel = 4;
			pChestGold.SetActive(true);
			break;
		default:
			lChestLevel = 5;
			pChestGold.SetActive(true);
			break;
		}
		if (lChestLevel == 1 && GameData.obtainedTreasures.ContainsKey("GoldCoins") &&
			GameData.obtainedTreasures["GoldCoins"].i > 0)
		{
			pChestGold.SetActive(true);
			lChestLevel = 2;
			pTreasureChest.transform.Find("TreasureChestCobweb").gameObject.SetActive(false);
		}
		
		Transform lDum = pTreasureChest.transform.Find("ChestLevel" + lChestLevel);
		pChestGold.transform.position = lDum.position;
	}
	
	private void HideTreasure()
	{
		foreach (KeyValuePair<string, GameObject> lKeyValue in pTreasureChestObject)
		{
			lKeyValue.Value.SetActive(false);
		}
		pChestGold.SetActive(false);
	}
	
	/// <summary>
	/// Snaps the lid shut with no animation or sound.
	/// </summary>
	public void ForceChestClosed()
	{
		pTreasureChestOpen = false;
		pTreasureChestTopAngle = TREASURE_CHEST_TOP_CLOSED_ANGLE;
		pTreasureChestTop.transform.localRotation = Quaternion.Euler(
															TREASURE_CHEST_TOP_CLOSED_ANGLE, 180.0f, 0.0f);
		HideTreasure();
	}
	
	/// <summary>
	/// Fires along the barrel at 45 units a second plus up to 2 in a random direction, from one
	/// unit in front of the barrel.
	/// </summary>
	public void FireCannon()
	{
		Vector3 lFireVelocity = pCannonBarrel.transform.forward * 45.0f +
			UnityEngine.Random.insideUnitSphere * 2.0f;
		GameObject lCannonball = Loader.LoadGameObject("Shared", "Misc/Cannonball_Prefab");
		lCannonball.AddComponent<CannonBallScript>().Initialize(
			pCannonBarrel.transform.position + pCannonBarrel.transform.forward, lFireVelocity);
		
		Loader.LoadParticle("CannonFire", pCannonBarrel.transform, pCannonBarrel.transform);
		Scripts.levelScript.cameraScript.DoCamShake(0.25f);
		Scripts.audioManager.PlaySFX("Player/Cannon");
	}
	
	/// <summary>
	/// Aims flat at 30 units a second with an upward speed of half the flat distance, e.g. a target
	/// 40 units away gives 30 across and 20 up; a target straight above or below gives no flat
	/// speed.
	/// </summary>
	public void FireCannonAtPosition(Vector3 aPosition)
	{
		Vector3 lPos = pCannonBarrel.transform.position + pCannonBarrel.transform.forward;
		Vector3 lFireVelocity = aPosition - lPos;
		lFireVelocity.y = 0.0f;
		float lTempY = lFireVelocity.magnitude * 0.5f;
		lFireVelocity.Normalize();
		lFireVelocity *= 30.0f;
		lFireVelocity.y = lTempY;
		
		GameObject lCannonball = Loader.LoadGameObject("Shared", "Misc/Cannonball_Prefab");
		lCannonball.AddComponent<CannonBallScript>().Initialize(lPos, lFireVelocity);
		
		Loader.LoadParticle("CannonFire", pCannonBarrel.transform, pCannonBarrel.transform);
		Scripts.levelScript.cameraScript.DoCamShake(0.25f);
		Scripts.audioManager.PlaySFX("Player/Cannon");
	}
	
	/// <summary>
	/// Brings the whole ship back from any minigame: reactivates it, recentres the cannon, stops
	/// motion and swipes, shrinks the wake until Update resizes it, returns the crew and sets DRIVE
	/// so the next SetMiniGame runs.
	/// </summary>
	public void ResetMiniGame()
	{
		if (pGlowTreasureSpark != null)
		{
			Destroy(pGlowTreasureSpark);
		}
		
		gameObject.SetActive(true);
		pBoy.SetActive(true);
		pBoy.SetActive(true);
		pCaptain.SetActive(true);
		
		pWheelLeftTurn.Stop();
		pWheelRightTurn.Stop();

		pCannonYawRotationSpeed = 0.0f;
		pCannonPitchRotationSpeed = 0.0f;
		pCannonYawAngle = 0.0f;
		pCannonPitchAngle = 0.0f;
		pCannon.transform.localRotation = Quaternion.Euler(0.0f, pCannonYawAngle, 0.0f);
		pCannonBarrel.transform.localRotation = Quaternion.Euler(pCannonPitchAngle, 0.0f, -90.0f);
		pCannonCamDummy.rotation = pCannon.transform.rotation;
		
		Scripts.levelScript.cameraScript.ResetCamShake();
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		pAutoMove = false;
		pPirateShipWave.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		pSwipeApplyTime = -1.0f;

		ResetCaptain();
		ResetCrew();
		pNextState = STATE.DRIVE;
		SwitchState();
		Scripts.levelScript.FollowShip();
	}
	
	/// <summary>
	/// Reverses the anchor's direction, continuing from its current depth; lowering it cancels
	/// auto-move.
	/// </summary>
	public void AnchorHit()
	{
		switch (pAnchorState)
		{
		case AnchorState.UP:
		case AnchorState.GOINGUP:
			pAutoMove = false;
			pAnchorState = AnchorState.GOINGDOWN;
			break;
		case AnchorState.GOINGDOWN:
		case AnchorState.DOWN:
			pAnchorState = AnchorState.GOINGUP;
			break;
		default:
			Debug.LogError("Unknown anchor state: " + pAnchorState);
			break;
		}
	}
	
	public void AnchorUp()
	{
		if (pAnchorState == AnchorState.DOWN || 
			pAnchorState == AnchorState.GOINGDOWN)
		{
			pAnchorState = AnchorState.GOINGUP;
		}
	}
	
	/// <summary>
	/// Plays the next melody note, wrapping at the end, so the melody must hold at least one entry.
	/// Unless the captain is already greeting, the crew greet and resume idles 0.2 seconds before
	/// their greet clips end; the bell swings for one second.
	/// </summary>
	public void ChimeBell()
	{
		Scripts.audioManager.PlaySFX("Player/Bell" + pMelody[pMelodyIndex]);
		++pMelodyIndex;
		if (pMelodyIndex >= pMelody.Count)
		{
			pMelodyIndex = 0; 
		}

		if (!pCaptain.animation.IsPlaying("CaptainGreet"))
		{
			pCaptain.animation.CrossFade("CaptainGreet", 0.15f);
			pAnimationChars["Captain"] = pCaptain.animation["CaptainGreet"].length - 0.2f;
			pGirl.animation.CrossFade("GirlGreet", 0.15f);
			pAnimationChars["Girl"] = pGirl.animation["GirlGreet"].length - 0.2f;
			pBoy.animation.CrossFade("BoyGreet", 0.15f);
			pAnimationChars["Boy"] = pBoy.animation["BoyGreet"].length - 0.2f;
		}
		
		pBellAnim = 1.0f;
	}
	
	/// <summary>
	/// Ignored until the parrot's action countdown expires in UpdateAnimList.
	/// </summary>
	public void ParrotHit()
	{
		if (pParrotFlyAround)
		{
			return;
		}
		
		FlurryScript.LogEvent("ship item clicked", new string[] { "parrot" });
		
		pParrotFlyAround = true;
		pParrot.animation.CrossFade("ParrotAction", 0.15f);
		pAnimationChars["Parrot"] = pParrot.animation["ParrotAction"].length - 0.2f;
		Scripts.audioManager.PlaySFX("Misc/ParrotSquawk");
	}
	
	/// <summary>
	/// Stops the crow's-nest turn at once.
	/// </summary>
	public void CrowsNestTap()
	{
		pCrowsNestTurnSpeed = 0.0f;
		rigidbody.angularVelocity = Vector3.zero;
	}
}
