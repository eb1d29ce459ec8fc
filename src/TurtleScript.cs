using UnityEngine;

/// <summary>
/// The turtle on the island answers a tap.
/// </summary>
public class TurtleScript : MonoBehaviour
{
	void Interact()
	{
		animation.Play("TurtleInteract");
		Scripts.audioManager.PlaySFX("Misc/Turtle", gameObject);
	}
}
