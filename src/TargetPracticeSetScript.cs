using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A set of target barrels: it offers a sea battle while the ship is near and a barrel stands.
/// The ship is put on its ShipPosition for the battle.
/// </summary>
public class TargetPracticeSetScript : MonoBehaviour
{
	// the same range as the octopus'
	private const float RANGE = 80.0f;
	
	public Transform shipTransform;
	
	private List<GameObject> pBarrels;
	
	void Awake()
	{
		shipTransform = transform.Find("ShipPosition");
		
		pBarrels = new List<GameObject>();
		foreach (Transform tChild in transform)
		{
			if (tChild.name.StartsWith("Barrel"))
			{
				pBarrels.Add(tChild.gameObject);
			}
		}
	}
	
	public bool AbleForSeaBattle()
	{
		Vector3 tToPlayer = GameData.player.playerScript.GetPlayerTransform().position - transform.position;
		tToPlayer.y = 0;
		return pBarrels.Count > 0 && tToPlayer.sqrMagnitude < RANGE * RANGE;
	}
	
	/// <summary>
	/// A cannon ball broke the barrel.
	/// </summary>
	public void BarrelHit(GameObject aBarrel)
	{
		if (pBarrels.Remove(aBarrel))
		{
			Loader.LoadParticle("BarrelBreak", aBarrel.transform);
			Scripts.audioManager.PlaySFX("Misc/BarrelBreak");
			Destroy(aBarrel);
		}
	}
}
