using UnityEngine;

/// <summary>
/// Scrolls the texture of the object's material by ScrollVector per second.
/// </summary>
public class TextureScrollScript : MonoBehaviour
{
	public Vector2 ScrollVector;
	
	void Update()
	{
		if (renderer != null)
		{
			renderer.material.mainTextureOffset += ScrollVector * Time.deltaTime;
		}
	}
}
