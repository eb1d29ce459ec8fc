// Stand-in for the Unity player's part of running the game: it creates the start object, as Unity
// creates a scene's first object, and turns the commands click, tap, drag, key, wait and quit into
// frames and input. The tests drive the game through the same calls.
using System;
using System.Globalization;
using UnityEngine;

public static class GamePlayer
{
	/// <summary>Creates the start object and runs the first frame.</summary>
	public static void Start()
	{
		Simulation.Reset();
		UnityEngine.Random.seed = 1;
		new GameObject("Menu").AddComponent<MenuScript>();
		Simulation.Frame();
	}

	/// <summary>Carries out one command line; false for quit.</summary>
	public static bool Execute(string aLine)
	{
		string[] w = aLine.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		Console.WriteLine("> " + aLine.Trim());
		try
		{
			switch (w[0])
			{
			case "quit": return false;
			case "click": Click(w[1]); break;
			case "tap":
				if (w.Length == 3) Tap(new Vector3(F(w[1]), F(w[2]), 0)); else Tap(w[1]);
				break;
			case "drag": Drag(new Vector3(F(w[1]), F(w[2]), 0), new Vector3(F(w[3]), F(w[4]), 0)); break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			case "wait": Simulation.Run(F(w[1])); break;
			default: Console.WriteLine("Unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("Bad command: " + aLine.Trim());
		}
		return true;
	}

	static float F(string aText) { return float.Parse(aText, CultureInfo.InvariantCulture); }

	/// <summary>An NGUI click on the active button of that name.</summary>
	public static bool Click(string aName)
	{
		GameObject tButton = GameObject.Find(aName);
		if (tButton == null || tButton.GetComponent<UIButtonMessage>() == null)
		{
			Console.WriteLine("No active button named " + aName);
			return false;
		}
		UICamera.hoveredObject = tButton;
		tButton.SendMessage("OnClick");
		Simulation.Frame();
		UICamera.hoveredObject = null;
		return true;
	}

	/// <summary>A press and release of the mouse at a screen point.</summary>
	public static void Tap(Vector3 aPoint)
	{
		Input.PressMouse(aPoint);
		Simulation.Frame();
		Input.ReleaseMouse();
		Simulation.Frame();
	}

	/// <summary>A tap where the active object of that name shows through the main camera.</summary>
	public static bool Tap(string aName)
	{
		Vector3 tPoint;
		if (!ScreenPoint(aName, out tPoint))
		{
			Console.WriteLine("Not on the screen: " + aName);
			return false;
		}
		Tap(tPoint);
		return true;
	}

	/// <summary>Where the object (the centre of its collider, if it has one) shows on the screen.</summary>
	public static bool ScreenPoint(string aName, out Vector3 aPoint)
	{
		aPoint = Vector3.zero;
		GameObject tObject = GameObject.Find(aName);
		GameObject tCamera = GameObject.Find("MainCamera");
		if (tObject == null || tCamera == null) return false;
		Vector3 tWorld = tObject.collider != null ? tObject.collider.bounds.center : tObject.transform.position;
		aPoint = tCamera.camera.WorldToScreenPoint(tWorld);
		return aPoint.z > 0 && aPoint.x >= 0 && aPoint.x <= Screen.width && aPoint.y >= 0 && aPoint.y <= Screen.height;
	}

	/// <summary>A press, a move over ten frames, and a release.</summary>
	public static void Drag(Vector3 aFrom, Vector3 aTo)
	{
		Input.PressMouse(aFrom);
		Simulation.Frame();
		for (int i = 1; i <= 10; i++)
		{
			Input.MoveMouse(aFrom + (aTo - aFrom) * (i / 10.0f));
			Simulation.Frame();
		}
		Input.ReleaseMouse();
		Simulation.Frame();
	}

	public static void Key(KeyCode aKey)
	{
		Input.PressKey(aKey);
		Simulation.Frame();
	}
}
