using UnityEngine;

public class OctopusScript : MonoBehaviour
{
	/// <summary>
	/// Player
	/// </summary>
	Transform pPlayer = null;
	#region Properties
	// Octopus is near and interactable?
	bool pInRange = false;
	bool pHit = false;
	/// <summary>
	/// Never assigned here, so surfacing returns the octopus to a y of 0 while it stays at the
	/// default.
	/// </summary>
	float pSurface;
	float pDownUnder = -10.0f;
	BoxCollider pBoxCollider;
	Transform pHeadBone;
	GameObject pHitStars;
	GameObject pColliderSphereGO;
	int pTimesShot;
	bool pDefeated = false;
	#endregion
	const int MAX_SHOTS = 3;

	#region Methods
	void Awake()
	{
		gameObject.name = "Octopus_Prefab";
		// Start rotation...
		//
		transform.localRotation = Quaternion.Euler(0, 180, 0);
	   
		// Let its box collider be added by script
		//
		pBoxCollider = gameObject.AddComponent<BoxCollider>();
		pBoxCollider.center = new Vector3(1.25f, 2.0f, -1.4f);
		pBoxCollider.size = new Vector3(35.0f, 20.0f, 35.0f);
		// Collider stays off until OctopusSurface runs, so a rising octopus cannot be hit.
		pBoxCollider.enabled = false;
		
		// ClampForever holds the last frame of each clip, so the octopus stays in its end pose
		// until the next Play call.
		animation.wrapMode = WrapMode.ClampForever;
		animation.Play("OctopusAppear");

		// Enable the collider slightly before the appear clip ends, so the monster becomes
		// hittable as it settles; OctopusSurface then cross-fades to idle.
		Invoke("OctopusSurface", animation["OctopusAppear"].length - 0.15f);

		// Set layer recursively to allow raycast hits
		//
		gameObject.SetLayerRecursively(GameData.enemiesLayer);
		
		pHeadBone = transform.Find("OctopusRoot/Octopus_BoneRoot/Octopus_BoneHead");
		
		// Invisible sphere on the invisible-wall layer, 30 units across and 5 below the octopus;
		// DownUnder disables it after a defeat and DefeatBackToSurface re-enables it.
		pColliderSphereGO = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		pColliderSphereGO.name = "OctopusInvisibleWall";
		pColliderSphereGO.layer = GameData.invisibleWallLayer;
		pColliderSphereGO.transform.position = transform.position + Vector3.down * 5;
		pColliderSphereGO.transform.localScale = Vector3.one * 30;
		pColliderSphereGO.renderer.enabled = false;
	}
	
	void Start()
	{
		pPlayer = GameData.player.playerScript.GetPlayerTransform();
	}
	
	/// <summary>
	/// Get whether the player is close enough to interact with the monster
	/// </summary>
	public bool PlayerInRange()
	{
		return pInRange;
	}
	
	/// <summary>
	/// Get whether the player is close enough to interact with the monster and has not been defeated
	/// </summary>
	public bool AbleForSeaBattle()
	{
		return pInRange && !pDefeated;
	}
	
	void Update()
	{
		if (Data.pause)
			return;
		
		//If no player, return
		//
		if (pPlayer == null)			
		    return;
		
		//Rotate towards player
		//
		Vector3 toPlayer = pPlayer.position - transform.position;
		// Flatten to the water plane so facing and range checks ignore height.
		toPlayer.y = 0;
		
		//Sqr distance
		//
		float sqrMag = toPlayer.sqrMagnitude;
		
		//Rotate octopus in direction player is
		//
		if (sqrMag < 200*200)
			transform.rotation = Quaternion.LookRotation(-toPlayer);
		
		//Set monster can be hit state
		//
		if (sqrMag < 80*80)
		    pInRange = true;
		else
			pInRange = false;
		
		// The stars follow the head bone while the death clip plays; DownUnder destroys them and
		// sets this back to null.
		if (pHitStars != null)
		{
			pHitStars.transform.position = pHeadBone.transform.position;
		}
	}
	
	/// <summary>
	/// Octopus is at the surface.
	/// </summary>
	void OctopusSurface()
	{
		//Let player hit this!
		//
		pBoxCollider.enabled = true;
		
		//Start idle animation
		//
		CancelInvoke();
		animation.CrossFade("OctopusIdle", 0.1f);
	}
	
	/// <summary>
	/// Hit the octopus!
	/// </summary>
	public void Hit()
	{
		//Allow Hit()
		//
		if (pHit)
			return;

		pTimesShot++;
		
		// On the third hit the monster counts as defeated; earlier hits only dunk it for a second.
		if (pTimesShot >= MAX_SHOTS)
		{
			GameData.flurryDefeatedOcto = true;
			pDefeated = true;
			Scripts.audioManager.PlaySFX("Misc/OctopusDeath");
		}
		else
		{
			Scripts.audioManager.PlaySFX("Misc/OctopusHit");
		}
		
		pBoxCollider.enabled = false;
		pHit = true;
		
		//Play death animation
		//
		animation.Play("OctopusDeath");
		
		//Down under
		//
		Invoke("DownUnder", animation["OctopusDeath"].length);
		
		//Stars from the top!
		//
		pHitStars = Loader.LoadGameObject("Shared", "Effects/StarsForMonster_PS");
		pHitStars.transform.position = pHeadBone.transform.position;
	}
	
	/// <summary>
	/// Octopus is down under.
	/// Set all parameters to be able to hit again...
	/// </summary>
	void DownUnder()
	{
		// Drop any pending surface calls before scheduling the next one.
		CancelInvoke();
		
		Destroy(pHitStars);
		pHitStars = null;

		animation.Play("OctopusIdle");
		transform.position = new Vector3(transform.position.x, pDownUnder, transform.position.z);
		
		// Defeated: reset the counter, turn off the invisible wall and stay under for 30 seconds.
		if (pTimesShot >= MAX_SHOTS)
		{
			pTimesShot = 0;
			pColliderSphereGO.collider.enabled = false;
			
			Invoke("DefeatBackToSurface", 30);
		}
		else
		{
			Invoke("BackToSurface", 1.0f);
		}
	}
	
	/// <summary>
	/// Gets the pop up to the surface
	/// </summary>
	void BackToSurface()
	{
		pHit = false;
		
		animation.Play("OctopusAppear");
		Invoke("OctopusSurface", animation["OctopusAppear"].length - 0.15f);
		
		Scripts.audioManager.PlaySFX("Misc/OctopusAppear", gameObject);
		transform.position = new Vector3(transform.position.x, pSurface, transform.position.z);
		
		// Splash lags the reappear by 0.3 seconds and sits at water level, y = 0.
		Invoke("DoSplash", 0.3f);
	}
	
	void DoSplash()
	{
		GameObject g = Loader.LoadGameObject("Shared", "Effects/WaterSplash_PS");
		g.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		Destroy(g, 2.0f);		
	}

	void DefeatBackToSurface()
	{		
		// Wait while the player's ship is within 15 units of the wall's centre, retrying every 2
		// seconds.
		if (Physics.CheckSphere(pColliderSphereGO.transform.position, 15.0f, 1 << GameData.playerLayer))
		{
			Invoke("DefeatBackToSurface", 2);
			return;
		}
		
		pColliderSphereGO.collider.enabled = true;
		pHit = false;
		pDefeated = false;
		
		animation.Play("OctopusAppear");
		Invoke("OctopusSurface", animation["OctopusAppear"].length - 0.15f);
		
		transform.position = new Vector3(transform.position.x, pSurface, transform.position.z);
	}
	#endregion
}
