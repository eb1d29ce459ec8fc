/*
 * Plays the title screen intro as a timed coroutine started from Start. It shows the logo
 * background with sound, then the pirate logo and the swipe animation, then the menu buttons,
 * options panel and menu music. It may show a Chartboost interstitial, starts a looping star
 * particle sequence, and shows the branding panels when Data.branding is not "None". StarSequence
 * spawns stars under the logo background, walking through the positions and sizes arrays in order.
 */
using UnityEngine;
using System.Collections;

public class MenuPanel : MonoBehaviour
{
	public GameObject menuPanel;
	
	
    //MAIN MENU
	public GameObject languageSelectButton;
	public LanguageSelector languageSelector;
		
    public GameObject logoBackground;
	public GameObject logoPirates;
	
	public GameObject menuBackground1Panel;
	public Animation swipe;
	
	public GameObject menuButtons;
	public GameObject languages;
	public GameObject smallPrint;
	
	public InterfaceScript interfaceScript;
	
	public GameObject starParticlePrefab;

	/// <summary>
	/// Paired by index with sizes, so sizes needs at least as many entries, or StarSequence throws
	/// when it indexes past the end.
	/// </summary>
	public Vector3 [] positions;
	public float [] sizes;
	
	private Vector3 _pos;
	private float _scale;

	void Start()
	{
		OnMenuPanel ();
	}
	
	public void OnMenuPanel ()
	{
		StartCoroutine (MenuSequence ());
	}
	
    /// <summary>
    /// The waits add up: logo background at 2 s, pirate logo at 3 s, swipe at 4 s, and menu plus
    /// music at 5.5 s.
    /// </summary>
    IEnumerator MenuSequence ()
	{
        Debug.Log("Menusequence started!");
		
		yield return new WaitForSeconds(2f);
		
		Scripts.audioManager.PlaySFX ("Interface/LogoBackground");
        logoBackground.SetActive (true);
		
		yield return new WaitForSeconds(1f);
		
		logoPirates.SetActive (true);
		
		yield return new WaitForSeconds(1f);
		
		swipe.Play ();
		
		Scripts.audioManager.PlaySFX ("Interface/Logo");
		
		yield return new WaitForSeconds(1.5f);
		
		menuButtons.SetActive (true);
		interfaceScript.optionsPanel.SetActive (true);
		Scripts.audioManager.PlayMusic ("Menu", Data.Shared["Misc"].d["MusicVolume"].f, -1);

		// The interstitial shows only when more than one play is recorded and playedGame is still
		// false.
		if (GameData.numPlays > 1 && GameData.playedGame == false)
        {
            //Chartboost
			ChartBoostScript.ShowInterstitial ("StartFromDesk");
        }
        
        StartCoroutine (StarSequence ());
        
		if (Data.branding != "None") {
			interfaceScript.brandingPanel.SetActive (true);
			smallPrint.SetActive (true);
		}
		
        Debug.Log("Menusequence ended!");
	}
	
	public void OnLogoPanel () {
		StartCoroutine (StarSequence ());
	}
	
	/// <summary>
	/// Runs through all positions 99 times with a 0.5 s wait per star; with 4 positions that makes
	/// 396 stars over about 198 s. Each call to OnLogoPanel or MenuSequence starts its own
	/// independent cycle.
	/// </summary>
	IEnumerator StarSequence ()
	{
        int loops = 0;
		
        while (loops < 99)
		{
            for (int i = 0; i < positions.Length; i++)
			{
                _pos = positions[i];
                _scale = sizes[i];
				
				StarParticle (_pos, _scale);
				
                yield return new WaitForSeconds(0.5f);	
            }
            loops++;
        }
	}
	
	/// <summary>
	/// Parents one star to the logo background at a local position and draws it at depth 10. Its
	/// TweenScale target is 90 times scale on x and y, so scale 0.5 ends at 45 by 45.
	/// </summary>
	public void StarParticle(Vector3 pos, float scale)
    {
        GameObject effectAnimation = Object.Instantiate(starParticlePrefab) as GameObject;
        Transform effectTransform = effectAnimation.transform;
        effectTransform.parent = logoBackground.transform;
		
		effectTransform.localPosition = pos;

		UISprite sprite = effectAnimation.GetComponent<UISprite> ();
		sprite.depth = 10;
		
		effectAnimation.GetComponent<TweenScale> ().to = new Vector3 (scale * 90f, scale * 90f, 1);
    }
	
	public void OutMenuPanel () {
		GenericFunctionsScript.ResetAnimations(gameObject);
	}
}
