/*
 * Static shortcuts that forward named events, optionally with string parameters, to the
 * FlurryAnalytics singleton.
 */
using UnityEngine;

public class FlurryScript {
	
	public static void LogEvent(string anEvent, string[] aParams) {
		FlurryAnalytics.Instance().LogEvent(anEvent, aParams, false);
	}
	
	public static void LogEvent(string anEvent) {
		FlurryAnalytics.Instance().LogEvent(anEvent);
	}
}
