using UnityEngine;

/// <summary>
/// A cannon ball in flight. Its gravity of 30 brings a shot of FireCannonAtPosition (30 units per
/// second flat, rising at half the distance) down on its target. A ball that hits the octopus or a
/// target barrel, or starts inside one, counts for it, one that hits something else that can be
/// tapped ends there, and one that reaches the sea splashes.
/// </summary>
public class CannonBallScript : MonoBehaviour
{
	private const float GRAVITY = 30.0f;
	private const float LIFE_TIME = 10.0f;
	
	private Vector3 pVelocity;
	private float pLife;
	
	public void Initialize(Vector3 aPosition, Vector3 aVelocity)
	{
		transform.position = aPosition;
		pVelocity = aVelocity;
		pLife = LIFE_TIME;
		
		// A ball that starts inside the octopus or a barrel hits it, as a Unity ball's collider would.
		foreach (Collider tInside in Physics.OverlapSphere(aPosition, 0.0f, 1 << GameData.enemiesLayer | 1 << GameData.mouseLayer))
		{
			if (CountsFor(tInside))
			{
				Destroy(gameObject);
				return;
			}
		}
	}
	
	void Update()
	{
		Vector3 tStep = pVelocity * Time.deltaTime;
		pVelocity.y -= GRAVITY * Time.deltaTime;
		pLife -= Time.deltaTime;
		
		RaycastHit tHit;
		if (tStep.sqrMagnitude > 0.0f && Physics.Raycast(new Ray(transform.position, tStep), out tHit, tStep.magnitude, 1 << GameData.enemiesLayer | 1 << GameData.mouseLayer))
		{
			CountsFor(tHit.collider);
			Destroy(gameObject);
			return;
		}
		
		transform.position += tStep;
		
		if (transform.position.y < 0.0f)
		{
			Loader.LoadParticle("WaterSplash", transform);
			Scripts.audioManager.PlaySFX("Effects/Splash" + Random.Range(1, 6));
			Destroy(gameObject);
		}
		else if (pLife < 0.0f)
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// The octopus or the barrel's set takes the hit; false for anything else.
	/// </summary>
	bool CountsFor(Collider aCollider)
	{
		OctopusScript tOctopus = aCollider.GetComponent<OctopusScript>();
		if (tOctopus != null)
		{
			tOctopus.Hit();
		}
		else if (aCollider.transform.parent != null && aCollider.transform.parent.GetComponent<TargetPracticeSetScript>() != null)
		{
			aCollider.transform.parent.GetComponent<TargetPracticeSetScript>().BarrelHit(aCollider.gameObject);
		}
		else
		{
			return false;
		}
		return true;
	}
}
