/*
 * Models a diggable treasure spot. Awake finds the cover, hole and sand children, attaches a cross
 * marker prefab and records the position of a child named Camera. Each Hit deepens the hole and
 * sand, hides the cover and cross, and spends health, and CompletedDigActionGiveTreasure reports
 * when the health is spent. Reset restores the untouched look and destroys any spawned treasure
 * object.
 */
using UnityEngine;

public class HoleScript : MonoBehaviour
{
	public enum TreasureType
	{
		GOOD,
		DEFAULT,
		BAD
	}

	public bool Active = true;

	public GameObject island;
	public TreasureType treasureType = TreasureType.BAD;
	public string treasure = string.Empty;
	public Vector3 treasureCamPos = Vector3.zero;

	public GameObject treasureGO;

	private const float MAXHEALTH = 50;
	private float pHealth = MAXHEALTH;
	private float pScale = 0f;
	private float pScaleStep = 7.5f;
	private float pScaleTotal = 75f;
	private float pHit = 10f;
	
	private GameObject pCover;
	private GameObject pHole;
	private GameObject pSand;
	
	private GameObject pCross;


	private void Awake()
	{
		pScale = 0f;

		// The hits that 50 health allows (50 / 10 = 5) share the depth: a step of 15, so the fifth
		// hit brings the scale to the full 75.
		pScaleStep = pScaleTotal / (MAXHEALTH / pHit);
		
		pCover = GenericFunctionsScript.FindChild(gameObject, "TreasureHoleCover");
		pHole = GenericFunctionsScript.FindChild(gameObject, "TreasureHole");
		pSand = GenericFunctionsScript.FindChild(gameObject, "TreasureHoleSand");
		
		// The sand starts just below the surface at a local y of -0.02 and stays hidden until the
		// first hit.
		pSand.transform.localPosition = new Vector3(pSand.transform.localPosition.x, -0.02f, pSand.transform.localPosition.z);
		pSand.SetActive(false);
		
		pCross = Loader.LoadGameObject("Shared", "Misc/PirateCross_Prefab");
		pCross.transform.parent = transform;
		pCross.transform.localPosition = Vector3.zero;
		pCross.transform.localRotation = Quaternion.Euler(-90,0,0);

		treasureCamPos = GenericFunctionsScript.FindChild(this.gameObject, "Camera").transform.position;
	}
	
	/// <summary>
	/// Each hit takes 10 from 50 health, so the fifth hit empties it and brings the scale to 75.
	/// </summary>
	public void Hit()
	{
		pScale += pScaleStep;
		pHealth -= pHit;
		
		// After the fifth hit health is 0, below 0.01, so Active turns false.
		Active = (pHealth >= 0.01f);
		
		pCover.SetActive(false);
		pCross.SetActive(false);
		// The depth axis scales to twice pScale, so the first hit gives 30 and the fifth gives
		// 150.
		pHole.transform.localScale = new Vector3(1,1,pScale*2);
		
		pSand.SetActive(true);
		pSand.transform.localScale = new Vector3(1,1,pScale*2);
	}
	
	public bool CompletedDigActionGiveTreasure ()
	{
		// Hit keeps subtracting past zero, so further hits push health negative and this stays
		// true.
		return (pHealth <= 0.01f);
	}


	
	public void Reset()
	{
		Active = true;		
		treasure = string.Empty;
		
		if (treasureGO != null)
		{
			Destroy(treasureGO);
		}
		
		pHealth = MAXHEALTH;
		pScale = 0f;
		
		pCover.SetActive(true);
		pCross.SetActive(true);
		pHole.transform.localScale = new Vector3(1,1,1);
		pSand.transform.localScale = new Vector3(1,1,1);
		pSand.SetActive(false);
	}
	
}
