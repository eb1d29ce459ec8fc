// Stand-in for the Unity engine's static services: Time, Input (fed by the player program and the
// tests), Screen, Physics (raycasts, sphere checks, rigidbody steps, trigger enter and exit), Debug
// (to standard output), Application, RenderSettings, SystemInfo and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount;

		internal static void pAdvance(float aStep)
		{
			realtimeSinceStartup += aStep;
			deltaTime = aStep * timeScale;
			time += deltaTime;
		}

		internal static void pReset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
	}

	/// <summary>
	/// The mouse and keys are set by the player program (and the tests) before a frame; a press or
	/// release counts for that one frame.
	/// </summary>
	public static class Input
	{
		static bool pHeld, pDown, pUp;
		static HashSet<KeyCode> pKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;

		public static bool GetMouseButton(int aButton) { return aButton == 0 && pHeld; }
		public static bool GetMouseButtonDown(int aButton) { return aButton == 0 && pDown; }
		public static bool GetMouseButtonUp(int aButton) { return aButton == 0 && pUp; }
		public static bool GetKeyDown(KeyCode aKey) { return pKeys.Contains(aKey); }

		public static void PressMouse(Vector3 aPosition) { mousePosition = aPosition; pHeld = true; pDown = true; }
		public static void MoveMouse(Vector3 aPosition) { mousePosition = aPosition; }
		public static void ReleaseMouse() { pHeld = false; pUp = true; }
		public static void PressKey(KeyCode aKey) { pKeys.Add(aKey); }

		internal static void pEndFrame() { pDown = false; pUp = false; pKeys.Clear(); }
		internal static void pReset() { pEndFrame(); pHeld = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}

		public static void SetResolution(int aWidth, int aHeight, bool aFullScreen)
		{
			width = aWidth; height = aHeight; fullScreen = aFullScreen;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static HashSet<KeyValuePair<Collider, Collider>> pTouching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void pReset() { pTouching.Clear(); }

		internal static Bounds WorldBounds(Transform aTransform, Vector3 aCenter, Vector3 aSize)
		{
			Vector3 tMin = Vector3.one * float.MaxValue, tMax = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = aCenter + Vector3.Scale(aSize * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 w = aTransform.TransformPoint(c);
				tMin = Vector3.Min(tMin, w);
				tMax = Vector3.Max(tMax, w);
			}
			return new Bounds((tMin + tMax) * 0.5f, tMax - tMin);
		}

		/// <summary>The ray parameter where it enters the box, or -1 (also when it starts inside, as in Unity).</summary>
		internal static float IntersectBox(Vector3 o, Vector3 d, Vector3 aCenter, Vector3 aSize)
		{
			float tMin = float.MinValue, tMax = float.MaxValue;
			float[] tO = { o.x, o.y, o.z }, tD = { d.x, d.y, d.z };
			float[] tLo = { aCenter.x - aSize.x / 2, aCenter.y - aSize.y / 2, aCenter.z - aSize.z / 2 };
			float[] tHi = { aCenter.x + aSize.x / 2, aCenter.y + aSize.y / 2, aCenter.z + aSize.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(tD[i]) < 1e-9f)
				{
					if (tO[i] < tLo[i] || tO[i] > tHi[i]) return -1;
					continue;
				}
				float t1 = (tLo[i] - tO[i]) / tD[i], t2 = (tHi[i] - tO[i]) / tD[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			return (tMax < tMin || tMin < 0) ? -1 : tMin;
		}

		public static bool Raycast(Vector3 anOrigin, Vector3 aDirection, float aDistance, int aMask)
		{
			RaycastHit tHit;
			return Raycast(new Ray(anOrigin, aDirection), out tHit, aDistance, aMask);
		}

		/// <summary>The nearest live collider on a layer of the mask that the ray enters within the distance.</summary>
		public static bool Raycast(Ray aRay, out RaycastHit aHit, float aDistance, int aMask)
		{
			aHit = new RaycastHit();
			float tBest = aDistance;
			foreach (Collider c in colliders())
			{
				if (!c.pLive || (aMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 o = c.transform.InverseTransformPoint(aRay.origin);
				Vector3 d = c.transform.InverseTransformPoint(aRay.origin + aRay.direction) - o;
				float t = c.pIntersect(o, d);
				if (t >= 0 && t <= tBest)
				{
					tBest = t;
					aHit.collider = c;
					aHit.distance = t;
					aHit.point = aRay.GetPoint(t);
				}
			}
			return aHit.collider != null;
		}

		public static bool CheckSphere(Vector3 aPosition, float aRadius, int aMask)
		{
			return OverlapSphere(aPosition, aRadius, aMask).Length > 0;
		}

		/// <summary>The live colliders on a layer of the mask whose bounds the sphere touches.</summary>
		public static Collider[] OverlapSphere(Vector3 aPosition, float aRadius, int aMask)
		{
			return colliders().FindAll(c =>
			{
				if (!c.pLive || (aMask & (1 << c.gameObject.layer)) == 0) return false;
				Bounds b = c.bounds;
				Vector3 tNearest = Vector3.Max(b.min, Vector3.Min(b.max, aPosition));
				return (tNearest - aPosition).sqrMagnitude <= aRadius * aRadius;
			}).ToArray();
		}

		/// <summary>
		/// Pushes a body's solid colliders out of the solid colliders on the InvisibleWall layer, and
		/// stops its velocity into them, as Unity's contacts do: out of a box along the free axis where
		/// they overlap least, out of a sphere away from its centre.
		/// </summary>
		internal static void pPushOut(Rigidbody aBody)
		{
			int tLayer = LayerMask.NameToLayer("InvisibleWall");
			List<Collider> tAll = colliders();
			List<Collider> tWalls = tAll.FindAll(w => !w.isTrigger && w.pLive && w.gameObject.layer == tLayer);
			foreach (Collider c in tAll)
			{
				if (c.isTrigger || !c.pLive || c.attachedRigidbody != aBody) continue;
				foreach (Collider w in tWalls)
				{
					Bounds tBody = c.bounds, tWall = w.bounds;
					if (!tBody.Intersects(tWall)) continue;
					SphereCollider s = w as SphereCollider;
					Vector3 tPush = s != null ? pOutOfSphere(tBody, s.transform.TransformPoint(s.center), s.radius * s.transform.lossyScale.x)
						: pOutOfBox(tBody, tWall, (int)aBody.constraints);
					tPush = aBody.pFreeze(tPush, 2);
					aBody.transform.position += tPush;
					Vector3 tNormal = tPush.normalized;
					float tInto = Vector3.Dot(aBody.velocity, tNormal);
					if (tInto < 0) aBody.velocity -= tNormal * tInto;
				}
			}
		}

		static Vector3 pOutOfSphere(Bounds aBody, Vector3 aCentre, float aRadius)
		{
			Vector3 d = Vector3.Max(aBody.min, Vector3.Min(aBody.max, aCentre)) - aCentre;
			return d.magnitude >= aRadius ? Vector3.zero : d.normalized * (aRadius - d.magnitude);
		}

		static Vector3 pOutOfBox(Bounds aBody, Bounds aWall, int aFrozen)
		{
			Vector3 tBest = Vector3.zero;
			Vector3[] tAxes = { Vector3.right, Vector3.up, Vector3.forward };
			for (int i = 0; i < 3; i++)
			{
				if ((aFrozen & (2 << i)) != 0) continue;
				float tPlus = Vector3.Dot(aWall.max - aBody.min, tAxes[i]), tMinus = Vector3.Dot(aWall.min - aBody.max, tAxes[i]);
				Vector3 p = tAxes[i] * (tPlus < -tMinus ? tPlus : tMinus);
				if (tBest == Vector3.zero || p.sqrMagnitude < tBest.sqrMagnitude) tBest = p;
			}
			return tBest;
		}

		static List<Collider> colliders() { return new List<Collider>(Simulation.colliders); }

		/// <summary>
		/// Moves the rigidbodies, then sends OnTriggerEnter and OnTriggerExit to both sides when a
		/// rigidbody's collider starts or stops overlapping a trigger. A pair whose collider was turned
		/// off, destroyed or taken off its body is dropped without a message, as in Unity.
		/// </summary>
		internal static void pStep(float aStep)
		{
			foreach (Rigidbody r in new List<Rigidbody>(Simulation.bodies)) r.pStep(aStep);
			HashSet<KeyValuePair<Collider, Collider>> tNow = new HashSet<KeyValuePair<Collider, Collider>>();
			List<Collider> tAll = colliders();
			foreach (Collider c in tAll)
			{
				Rigidbody r = c.attachedRigidbody;
				if (r == null || !c.pLive || c.isTrigger) continue;
				Bounds tBounds = c.bounds;
				foreach (Collider t in tAll)
				{
					if (!t.isTrigger || !t.pLive || t.attachedRigidbody == r || !tBounds.Intersects(t.bounds)) continue;
					KeyValuePair<Collider, Collider> p = new KeyValuePair<Collider, Collider>(c, t);
					tNow.Add(p);
					if (!pTouching.Contains(p))
					{
						r.gameObject.SendMessage("OnTriggerEnter", t, SendMessageOptions.DontRequireReceiver);
						t.gameObject.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> p in pTouching)
			{
				if (tNow.Contains(p) || !p.Key.pLive || !p.Value.pLive || p.Key.attachedRigidbody == null) continue;
				p.Key.attachedRigidbody.gameObject.SendMessage("OnTriggerExit", p.Value, SendMessageOptions.DontRequireReceiver);
				p.Value.gameObject.SendMessage("OnTriggerExit", p.Key, SendMessageOptions.DontRequireReceiver);
			}
			pTouching = tNow;
		}
	}

	public static class Debug
	{
		public static void Log(object aMessage) { Console.WriteLine(aMessage); }
		public static void LogWarning(object aMessage) { Console.WriteLine("Warning: " + aMessage); }
		public static void LogError(object aMessage) { Console.WriteLine("Error: " + aMessage); }
		public static void LogException(Exception anException) { Console.WriteLine("Exception: " + anException); }
	}

	public static class Application
	{
		/// <summary>Where the game keeps its saved data; the tests point it at a folder of their own.</summary>
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "PirateGame");

		/// <summary>There are no other scenes here: the request is only logged.</summary>
		public static void LoadLevel(string aName) { Debug.Log("Application.LoadLevel: " + aName); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight, fogColor;
		public static bool fog;
		public static FogMode fogMode;
		public static float fogStartDistance, fogEndDistance, fogDensity;
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceVersion { get { return "OpenGL stand-in (nothing is drawn)"; } }
	}

	/// <summary>Layer numbers as the project's tag manager gives them.</summary>
	public static class LayerMask
	{
		static readonly string[] pNames = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Skybox", "Interface", "Level", "Mouse", "Player", "InvisibleWall", "IslandRange", "Enemies" };

		public static int NameToLayer(string aName) { return aName == "" ? -1 : Array.IndexOf(pNames, aName); }
		public static string LayerToName(int aLayer) { return aLayer >= 0 && aLayer < pNames.Length ? pNames[aLayer] : ""; }
	}
}
