// Stand-in for the NGUI interface plug-in: panels, sprites, labels, the scale tween, the hovered
// widget, the button message and the localization. Nothing is drawn; a button is clicked by the
// player program's "click NAME" command.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIPanel : MonoBehaviour { }

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
	public Color color = Color.white;
	public int depth;
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

/// <summary>
/// Tweens the local scale from 'from' to 'to' over 'duration' seconds of real time, as NGUI's
/// tweens ignore the time scale.
/// </summary>
public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public float duration = 1;
	float pFactor, pDirection = 1, pLast = -1;

	public void Play(bool aForward)
	{
		pDirection = aForward ? 1 : -1;
		enabled = true;
	}

	public void Reset()
	{
		pFactor = 0;
		transform.localScale = from;
	}

	void Update()
	{
		float tNow = Time.realtimeSinceStartup;
		if (pLast >= 0) pFactor = Mathf.Clamp01(pFactor + pDirection * (tNow - pLast) / duration);
		pLast = tNow;
		transform.localScale = Vector3.Lerp(from, to, pFactor);
	}
}

public class UICamera
{
	/// <summary>The widget under the pointer; set while the player clicks a button.</summary>
	public static GameObject hoveredObject;
}

/// <summary>
/// On a click, sends its function name with the button to its target (itself when none is set).
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Reads the game's language file, Data/Localization.csv: a header "KEY,language,language..." and a
/// line per key. Get returns the key itself when the current language has no text for it.
/// </summary>
public class Localization : MonoBehaviour
{
	Dictionary<string, string[]> pTexts;
	string[] pLanguages;
	int pIndex = -1;
	string pCurrent;

	public string currentLanguage
	{
		get { return pCurrent; }
		set
		{
			pLoad();
			pCurrent = value;
			pIndex = Array.IndexOf(pLanguages, value);
			if (pIndex < 0) Debug.LogWarning("Localization: unknown language " + value);
		}
	}

	void pLoad()
	{
		if (pTexts != null) return;
		pTexts = new Dictionary<string, string[]>();
		string[] tLines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "Localization.csv"));
		pLanguages = tLines[0].Split(',');
		for (int i = 1; i < tLines.Length; i++)
		{
			string[] tCells = tLines[i].Split(',');
			if (tCells[0].Length > 0) pTexts[tCells[0]] = tCells;
		}
	}

	public string Get(string aKey)
	{
		string[] tCells;
		if (pIndex > 0 && pTexts.TryGetValue(aKey, out tCells) && pIndex < tCells.Length) return tCells[pIndex];
		return aKey;
	}
}

public class LanguageSelector : MonoBehaviour { }
