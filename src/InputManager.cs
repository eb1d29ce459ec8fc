using UnityEngine;

/// <summary>
/// The keys of the level: Escape does what the Pause button does, or the Resume button when
/// paused, while pausing is allowed and that button is showing.
/// </summary>
public class InputManager
{
	public void UpdateInput()
	{
		string tButton = Data.pause ? "ResumeButton" : "PauseButton";
		if (Input.GetKeyDown(KeyCode.Escape) && Data.pausingAllowed && Data.updateGame && GameObject.Find(tButton) != null)
		{
			Scripts.interfaceScript.OnButton(tButton);
		}
	}
}
