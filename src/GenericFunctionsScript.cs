using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class GenericFunctionsScript
{
	/// <summary>
	/// The first object of that name anywhere under the given one, active or not; null if none.
	/// </summary>
	public static GameObject FindChild(GameObject aGameObject, string aName)
	{
		foreach (Transform tChild in aGameObject.transform)
		{
			if (tChild.name == aName)
			{
				return tChild.gameObject;
			}
			GameObject tFound = FindChild(tChild.gameObject, aName);
			if (tFound != null)
			{
				return tFound;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Plays the named fade on a new Fade(Clone) under the interface's anchor, in place of the
	/// previous one. A fade whose name ends in Teleport ends in InterfaceScript.Teleport, one that
	/// ends in Quit in InterfaceScript.QuitGame.
	/// </summary>
	public static void Fade(string aName)
	{
		Transform tAnchor = Scripts.interfaceScript.anchor.transform;
		Transform tPrevious = tAnchor.Find("Fade(Clone)");
		if (tPrevious != null)
		{
			GameObject.Destroy(tPrevious.gameObject);
		}
		
		GameObject tFade = Loader.LoadGameObject("Shared", "Interface/Fade");
		tFade.transform.parent = tAnchor;
		tFade.animation.Play(aName);
		
		if (aName.EndsWith("Teleport"))
		{
			Scripts.interfaceScript.StartCoroutine(FadeEnd(tFade, tFade.animation[aName].length, "Teleport"));
		}
		else if (aName.EndsWith("Quit"))
		{
			Scripts.interfaceScript.StartCoroutine(FadeEnd(tFade, tFade.animation[aName].length, "QuitGame"));
		}
	}
	
	/// <summary>
	/// Interface animations run in real time, so a fade also ends while the game is paused.
	/// </summary>
	private static IEnumerator FadeEnd(GameObject aFade, float aLength, string aCall)
	{
		float tEnd = Time.realtimeSinceStartup + aLength;
		while (Time.realtimeSinceStartup < tEnd)
		{
			yield return null;
		}
		// a fade that another replaced ends in nothing
		if (aFade != null)
		{
			Scripts.interfaceScript.SendMessage(aCall);
		}
	}
	
	/// <summary>
	/// Hides what ResetAnimation shows, so its tween plays again on the next show, and rewinds the
	/// animations.
	/// </summary>
	public static void ResetAnimations(GameObject aGameObject)
	{
		foreach (ResetAnimation tReset in aGameObject.GetComponentsInChildren<ResetAnimation>())
		{
			tReset.gameObject.SetActive(false);
		}
		foreach (Animation tAnimation in aGameObject.GetComponentsInChildren<Animation>())
		{
			tAnimation.Rewind();
			tAnimation.Stop();
		}
	}
	
	/// <summary>
	/// A colour from a list of red, green, blue and, if there, alpha.
	/// </summary>
	public static Color ColorFromList(List<DicEntry> aList)
	{
		return new Color(aList[0].f, aList[1].f, aList[2].f, (aList.Count > 3) ? aList[3].f : 1.0f);
	}
	
	public static void SetLayerRecursively(this GameObject aGameObject, int aLayer)
	{
		aGameObject.layer = aLayer;
		foreach (Transform tChild in aGameObject.transform)
		{
			tChild.gameObject.SetLayerRecursively(aLayer);
		}
	}
}
