/*
 * Pause screen component whose only behaviour is logging when OnPausePanel is called.
 */
using UnityEngine;

public class PausePanel :  MonoBehaviour 
{
	void Awake()
	{
	
	}

	void Start() {
	}
	
	void Update() {
	
	}
	
	public void OnPausePanel ()
	{
		Debug.Log ("On pause panel called");
	}	
}
