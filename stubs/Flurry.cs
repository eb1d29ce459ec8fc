// Stand-in for the Flurry analytics plug-in: each event is printed with its parameters instead of
// being sent.
using UnityEngine;

public class FlurryAnalytics
{
	static FlurryAnalytics pInstance;

	public static FlurryAnalytics Instance()
	{
		if (pInstance == null) pInstance = new FlurryAnalytics();
		return pInstance;
	}

	public void LogEvent(string anEvent)
	{
		Debug.Log("Flurry event: " + anEvent);
	}

	public void LogEvent(string anEvent, string[] aParams, bool aTimed)
	{
		Debug.Log("Flurry event: " + anEvent + " [" + string.Join(", ", aParams) + "]");
	}
}
