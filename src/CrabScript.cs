using UnityEngine;

/// <summary>
/// The crab on the island answers a tap.
/// </summary>
public class CrabScript : MonoBehaviour
{
	void Interact()
	{
		animation.Play("CrabInteract");
		Scripts.audioManager.PlaySFX("Misc/Crab", gameObject);
	}
}
