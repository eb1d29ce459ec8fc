using UnityEngine;

/// <summary>
/// Puts the main camera where each mode needs it, so that what the player must tap is on the
/// screen: behind the ship, behind the wheel, the cannon or the chest, above the crow's nest, over
/// the island of the treasure hunt, on the good treasure, or on the pirate party.
/// </summary>
public class CameraScript : MonoBehaviour
{
	public Transform target;
	
	private string pMode = "Ship";
	private Transform pFocus;
	private Vector3 pCamPos;
	private Vector3 pLookAt;
	private float pShake;
	
	public void TriggerShip()
	{
		pMode = "Ship";
	}
	
	public void ForceShipView()
	{
		TriggerShip();
		LateUpdate();
	}
	
	public void TriggerMiniGame(string aSetting)
	{
		pMode = aSetting;
		if (aSetting == "TreasureGallery")
		{
			pFocus = GenericFunctionsScript.FindChild(target.gameObject, "TreasureChest").transform;
		}
		else if (aSetting == "SeaBattle")
		{
			pFocus = GenericFunctionsScript.FindChild(target.gameObject, "CannonCamDummy").transform;
		}
	}
	
	public void TriggerIsland(GameObject anIsland)
	{
		pMode = "Island";
		pFocus = anIsland.transform;
	}
	
	public void TriggerPirateParty()
	{
		pMode = "PirateParty";
		pFocus = GameObject.Find("PiratePartyTreasureChest").transform;
	}
	
	public void GoToGoodTreasureCam(Vector3 aCamPos, Vector3 aLookAt)
	{
		pMode = "GoodTreasure";
		pCamPos = aCamPos;
		pLookAt = aLookAt;
	}
	
	public void GoOutOfGoodTreasureCam()
	{
		pMode = "Island";
	}
	
	public void DoCamShake(float aTime)
	{
		pShake = aTime;
	}
	
	public void ResetCamShake()
	{
		pShake = 0.0f;
	}
	
	public void Reset()
	{
		TriggerShip();
		ResetCamShake();
	}
	
	void LateUpdate()
	{
		Vector3 tPosition;
		Vector3 tLookAt = target.position;
		switch (pMode)
		{
		case "ShipControl":
			tPosition = target.position + target.rotation * new Vector3(0.0f, 14.0f, -26.0f);
			break;
		case "CrowsNest":
			tPosition = target.position + target.rotation * new Vector3(0.0f, 60.0f, -20.0f);
			break;
		case "TreasureGallery":
			tLookAt = pFocus.position;
			tPosition = tLookAt + target.rotation * new Vector3(0.0f, 6.0f, -7.0f);
			break;
		case "SeaBattle":
			tPosition = pFocus.position + pFocus.rotation * new Vector3(0.0f, 5.0f, -12.0f);
			tLookAt = pFocus.position + pFocus.forward * 30.0f;
			break;
		case "Island":
			tLookAt = pFocus.renderer.bounds.center;
			tPosition = tLookAt + new Vector3(0.0f, 40.0f, -30.0f);
			break;
		case "GoodTreasure":
			tPosition = pCamPos;
			tLookAt = pLookAt;
			break;
		case "PirateParty":
			tLookAt = pFocus.position;
			tPosition = tLookAt + new Vector3(0.0f, 15.0f, -25.0f);
			break;
		default:
			tPosition = target.position + target.rotation * new Vector3(0.0f, 25.0f, -40.0f);
			break;
		}
		
		if (pShake > 0.0f)
		{
			pShake -= Time.deltaTime;
			tPosition += Random.insideUnitSphere * 0.3f;
		}
		
		transform.position = tPosition;
		transform.LookAt(tLookAt);
	}
}
