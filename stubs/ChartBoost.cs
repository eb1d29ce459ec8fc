// Stand-in for the Chartboost ad plug-in: it shows no ad, it only prints the request.
using UnityEngine;

public class ChartBoostScript
{
	public static void ShowInterstitial(string aLocation)
	{
		Debug.Log("Chartboost interstitial requested at " + aLocation + " (stand-in: no ad is shown)");
	}
}
