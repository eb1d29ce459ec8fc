/*
 * Scales every panel in resizePanels uniformly by a factor chosen from the screen width, and for
 * some width bands from the height as well. Start applies it once, and Update compares the cached
 * width and height with Screen and reruns the sizing on any change.
 */
using UnityEngine;

public class ResizePanels : MonoBehaviour
{
	
	public Resolution currentScreenResolution;
	public int screenWidth;
	public int screenHeight;

	public UIPanel[] resizePanels;
	
	void Start ()
	{
		UpdateInterfaceSize ();
	}
	
	void Update () {
		if (screenWidth != Screen.width || screenHeight != Screen.height) {
			UpdateInterfaceSize ();
		}
	}
	
	/// <summary>
	/// The bands never overlap, so exactly one SetPanelSize runs. For example, 1280x800 falls in
	/// 1137 to 1280 with a height over 720 and gives 1.3, while 1280x720 gives 1.1. Widths below
	/// 640 get 0.5 and widths above 2048 get 2.
	/// </summary>
	public void UpdateInterfaceSize () {
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		currentScreenResolution = Screen.currentResolution;

		Debug.Log ("Update interface size. Current width is : " + screenWidth);
		
		if (screenWidth < 640) {
			SetPanelSize (0.5f);
		}
		
		if (screenWidth >= 640 && screenWidth <= 854) {
			SetPanelSize (0.75f);
		}
		
		if (screenWidth > 854 && screenWidth <= 960) {
			SetPanelSize (1f);
		}
		
		if (screenWidth > 960 && screenWidth <= 1024 && screenHeight <= 600) {
			SetPanelSize (0.9f);
		}
		
		if (screenWidth > 960 && screenWidth <= 1024 && screenHeight > 600) {
			SetPanelSize (1f);
		}
		
		if (screenWidth > 1024 && screenWidth <= 1136) {
			SetPanelSize (1f);
		}
		
		if (screenWidth > 1136 && screenWidth <= 1280 && screenHeight <= 720) {
			SetPanelSize (1.1f);
		}
		
		if (screenWidth > 1136 && screenWidth <= 1280 && screenHeight > 720) {
			SetPanelSize (1.3f);
		}
		
		if (screenWidth > 1280 && screenWidth <= 1600) {
			SetPanelSize (1.5f);
		}
		
		if (screenWidth > 1600 && screenWidth <= 1920) {
			SetPanelSize (1.6f);
		}
		
		if (screenWidth > 1920 && screenWidth <= 2048) {
			SetPanelSize (1.8f);
		}
		
		if (screenWidth > 2048) {
			SetPanelSize (2f);
		}
	}
	
	/// <summary>
	/// Every panel gets the same factor on all three axes, because the name switch yields 1 both
	/// for OptionsPanel and for any other name.
	/// </summary>
	public void SetPanelSize (float size) {
		Debug.Log ("SetPanelSize called with size: " + size);
		
		for (int i = 0, imax = resizePanels.Length; i < imax; ++i) {
			UIPanel panel = resizePanels [i];
			
			float extra = 1f;
			switch (panel.gameObject.name) {
			case "OptionsPanel":
				extra = 1f;
				break;
			default:
				extra = 1f;
				break;
			}
			
			Vector3 panelSize = new Vector3 (size * extra, size * extra, size * extra);
			panel.gameObject.transform.localScale = panelSize;
		}
	}
}
