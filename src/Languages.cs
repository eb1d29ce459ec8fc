/*
 * Chooses the Localization language name from Data.branding, keeps "English (US)" for any other
 * branding, and assigns the result to the Localization component on the scene object of that name.
 */
using UnityEngine;

public class Languages
{
	public static Localization localization;
	
	public static void Init()
	{		
		Debug.Log ("Languages: Branding is: "+Data.branding);
		
		localization = GameObject.Find("Localization").GetComponent<Localization>();
		
		string tLanguageSetting = "English (US)";
		
		if (Data.branding == "Zennodor") 
		{
			tLanguageSetting = "English (US)";
		}
		if (Data.branding == "Norronor") 
		{
			tLanguageSetting = "English (US) Norronor";
		}
		if (Data.branding == "EVTENIX") 
		{
			tLanguageSetting = "English (US) EVTENIX";
		}
		if (Data.branding == "QuavaBex") 
		{
			tLanguageSetting = "Portuguese (BR) QuavaBex";
		}
		
		localization.currentLanguage = tLanguageSetting;
	}
}
