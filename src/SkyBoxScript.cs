using UnityEngine;

/// <summary>
/// Turns the skybox camera with the camera it is linked to.
/// </summary>
public class SkyBoxScript : MonoBehaviour
{
	private Camera pCamera;
	
	public void LinkToCamera(Camera aCamera)
	{
		pCamera = aCamera;
	}
	
	void LateUpdate()
	{
		if (pCamera != null)
		{
			transform.rotation = pCamera.transform.rotation;
			camera.fieldOfView = pCamera.fieldOfView;
		}
	}
}
