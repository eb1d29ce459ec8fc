using UnityEngine;

/// <summary>
/// The keys of the level: Escape pauses and resumes while pausing is allowed.
/// </summary>
public class InputManager
{
	public void UpdateInput()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && Data.pausingAllowed && Data.updateGame)
		{
			Scripts.interfaceScript.OnButton(Data.pause ? "ResumeButton" : "PauseButton");
		}
	}
}
