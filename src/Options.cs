using UnityEngine;

public class Options
{
	/// <summary>
	/// Low details turn the fog off.
	/// </summary>
	public static void SetVisuals()
	{
		RenderSettings.fog = Data.highDetails;
	}
	
	public static void ToggleFullScreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
		UserData.Save();
	}
	
	public static void EnableTouch()
	{
		Input.multiTouchEnabled = true;
	}
}
