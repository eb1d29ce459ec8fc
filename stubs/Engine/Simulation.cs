// Stand-in for the Unity engine's player loop: the frame that the player program and the tests
// drive. Each Frame() advances simulated time by a fixed step and makes the calls in Unity's order:
// FixedUpdate and the physics step, Start, Update, Invoke, coroutines, LateUpdate, then the
// destruction of what Destroy marked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the objects, behaviours, colliders, bodies, coroutines, pending Invoke calls and
	/// pending destructions in static lists that Register and Attach fill, Frame reads and Reset
	/// empties; messages go through Call, which finds a method by reflection and caches the lookup
	/// per type and name.
	/// </summary>
	public static class Simulation
	{
		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		class Doomed
		{
			public Object target;
			public float time;
		}

		/// <summary>Seconds of simulated time per frame.</summary>
		public const float FrameStep = 0.02f;

		static List<GameObject> pObjects = new List<GameObject>();
		static List<MonoBehaviour> pBehaviours = new List<MonoBehaviour>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		static List<Coroutine> pCoroutines = new List<Coroutine>();
		static List<Invocation> pInvokes = new List<Invocation>();
		static List<Doomed> pDoomed = new List<Doomed>();
		static Dictionary<string, MethodInfo[]> pMethods = new Dictionary<string, MethodInfo[]>();
		static float pFixedAccumulator;

		/// <summary>
		/// Removes every object and timer, as a new start of the program would.
		/// </summary>
		public static void Reset()
		{
			pObjects.Clear(); pBehaviours.Clear(); colliders.Clear(); bodies.Clear();
			pCoroutines.Clear(); pInvokes.Clear(); pDoomed.Clear();
			pFixedAccumulator = 0;
			Time.pReset();
			Input.pReset();
			Physics.pReset();
			UICamera.hoveredObject = null;
		}

		internal static void Register(GameObject anObject) { pObjects.Add(anObject); }
		internal static List<GameObject> Objects() { return new List<GameObject>(pObjects); }

		internal static void Attach(Component aComponent)
		{
			if (aComponent is MonoBehaviour) pBehaviours.Add((MonoBehaviour)aComponent);
			if (aComponent is Collider) colliders.Add((Collider)aComponent);
			if (aComponent is Rigidbody) bodies.Add((Rigidbody)aComponent);
		}

		#region Messages

		/// <summary>
		/// Calls a method of the behaviour by name, public or private; false if it has none.
		/// </summary>
		internal static bool Call(MonoBehaviour aBehaviour, string aMethod, object aValue)
		{
			MethodInfo tMethod = pFind(aBehaviour.GetType(), aMethod, aValue);
			if (tMethod == null) return false;
			object[] tArgs = tMethod.GetParameters().Length == 0 ? null : new object[] { aValue };
			try
			{
				object tResult = tMethod.Invoke(aBehaviour, tArgs);
				if (tResult is IEnumerator) StartCoroutine(aBehaviour, (IEnumerator)tResult);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo pFind(Type aType, string aMethod, object aValue)
		{
			string tKey = aType.FullName + "." + aMethod;
			MethodInfo[] tMethods;
			if (!pMethods.TryGetValue(tKey, out tMethods))
			{
				List<MethodInfo> tList = new List<MethodInfo>();
				for (Type t = aType; t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == aMethod && m.GetParameters().Length <= 1) tList.Add(m);
					}
				}
				tMethods = tList.ToArray();
				pMethods[tKey] = tMethods;
			}
			MethodInfo tNoArgs = null;
			foreach (MethodInfo m in tMethods)
			{
				ParameterInfo[] tParams = m.GetParameters();
				if (tParams.Length == 0) { if (tNoArgs == null) tNoArgs = m; }
				else if (aValue != null && tParams[0].ParameterType.IsInstanceOfType(aValue)) return m;
			}
			return tNoArgs;
		}

		internal static void Wake(MonoBehaviour aBehaviour)
		{
			if (aBehaviour == null || aBehaviour.pAwoken) return;
			aBehaviour.pAwoken = true;
			Call(aBehaviour, "Awake", null);
			if (aBehaviour && aBehaviour.enabled && aBehaviour.gameObject.activeInHierarchy) Call(aBehaviour, "OnEnable", null);
		}

		/// <summary>
		/// The object's hierarchy became active or inactive: Awake on a first activation,
		/// OnEnable or OnDisable, and the coroutines of a deactivated behaviour stop.
		/// </summary>
		internal static void ActivationChanged(GameObject anObject, bool anActive)
		{
			foreach (Component c in anObject.pComponents.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || m.pDestroyed) continue;
				if (anActive)
				{
					if (!m.pAwoken) Wake(m);
					else if (m.enabled) Call(m, "OnEnable", null);
				}
				else
				{
					if (m.pAwoken && m.enabled) Call(m, "OnDisable", null);
					StopCoroutines(m);
				}
			}
			foreach (Transform t in anObject.transform.pChildren.ToArray())
			{
				if (t.gameObject.activeSelf) ActivationChanged(t.gameObject, anActive);
			}
		}

		#endregion
		#region Coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour anOwner, IEnumerator aRoutine)
		{
			Coroutine c = new Coroutine();
			c.pRoutine = aRoutine;
			c.pOwner = anOwner;
			if (!anOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + anOwner.name + "' is inactive!");
				c.pDone = true;
				return c;
			}
			pStep(c);
			if (!c.pDone) pCoroutines.Add(c);
			return c;
		}

		static void pStep(Coroutine c)
		{
			try
			{
				if (!c.pRoutine.MoveNext()) { c.pDone = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.pDone = true;
				return;
			}
			c.pWait = c.pRoutine.Current;
			c.pFrame = Time.frameCount;
			if (c.pWait is WaitForSeconds) c.pWait = Time.time + ((WaitForSeconds)c.pWait).pSeconds;
			else if (c.pWait is IEnumerator) c.pWait = StartCoroutine(c.pOwner, (IEnumerator)c.pWait);
		}

		static bool pReady(Coroutine c)
		{
			if (c.pWait is float) return Time.time >= (float)c.pWait - 1e-5f;
			if (c.pWait is Coroutine) return ((Coroutine)c.pWait).pDone;
			return Time.frameCount > c.pFrame;
		}

		internal static void StopCoroutines(MonoBehaviour anOwner)
		{
			foreach (Coroutine c in pCoroutines)
			{
				if (c.pOwner == (object)anOwner) c.pDone = true;
			}
		}

		internal static void Invoke(MonoBehaviour anOwner, string aMethod, float aDelay, float aRate)
		{
			pInvokes.Add(new Invocation { owner = anOwner, method = aMethod, time = Time.time + aDelay, rate = aRate });
		}

		internal static void CancelInvoke(MonoBehaviour anOwner, string aMethod)
		{
			pInvokes.RemoveAll(i => i.owner == (object)anOwner && (aMethod == null || i.method == aMethod));
		}

		#endregion
		#region Destruction

		internal static void DestroyLater(Object anObject, float aDelay)
		{
			pDoomed.Add(new Doomed { target = anObject, time = Time.time + aDelay });
		}

		internal static void DestroyNow(Object anObject)
		{
			if (anObject.pDestroyed) return;
			GameObject g = anObject as GameObject;
			if (g != null)
			{
				if (g.activeInHierarchy) ActivationChanged(g, false);
				pDestroyTree(g);
				if (g.transform.parent != null) g.transform.parent.pChildren.Remove(g.transform);
				return;
			}
			Component c = (Component)anObject;
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && m.pAwoken)
			{
				if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable", null);
				StopCoroutines(m);
				Call(m, "OnDestroy", null);
			}
			c.pDestroyed = true;
			c.gameObject.pComponents.Remove(c);
			pForget(c);
		}

		static void pDestroyTree(GameObject g)
		{
			foreach (Transform t in g.transform.pChildren.ToArray()) pDestroyTree(t.gameObject);
			foreach (Component c in g.pComponents)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.pAwoken && !m.pDestroyed) Call(m, "OnDestroy", null);
				c.pDestroyed = true;
				pForget(c);
			}
			g.pDestroyed = true;
			pObjects.Remove(g);
		}

		static void pForget(Component c)
		{
			if (c is MonoBehaviour) { pBehaviours.Remove((MonoBehaviour)c); CancelInvoke((MonoBehaviour)c, null); StopCoroutines((MonoBehaviour)c); }
			if (c is Collider) colliders.Remove((Collider)c);
			if (c is Rigidbody) bodies.Remove((Rigidbody)c);
		}

		#endregion
		#region Frame

		static bool pRuns(MonoBehaviour m)
		{
			return !m.pDestroyed && m.pAwoken && m.enabled && m.gameObject.activeInHierarchy;
		}

		static void pBroadcast(string aMethod)
		{
			foreach (MonoBehaviour m in pBehaviours.ToArray())
			{
				if (pRuns(m) && m.pStarted) Call(m, aMethod, null);
			}
		}

		/// <summary>
		/// One frame of FrameStep simulated seconds, scaled by Time.timeScale.
		/// </summary>
		public static void Frame()
		{
			Time.pAdvance(FrameStep);
			float tDelta = Time.deltaTime;
			pFixedAccumulator += tDelta;
			while (pFixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				pFixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				pBroadcast("FixedUpdate");
				Physics.pStep(Time.fixedDeltaTime);
			}
			Time.deltaTime = tDelta;

			foreach (MonoBehaviour m in pBehaviours.ToArray())
			{
				// Start runs here, after the fixed steps, and pBroadcast skips behaviours that
				// have not started, so a new behaviour gets no FixedUpdate in its first frame;
				// Unity calls Start before the first FixedUpdate.
				if (pRuns(m) && !m.pStarted) { m.pStarted = true; Call(m, "Start", null); }
			}
			pBroadcast("Update");

			foreach (Invocation i in pInvokes.ToArray())
			{
				if (!pInvokes.Contains(i) || Time.time < i.time - 1e-5f) continue;
				if (i.rate > 0) i.time += i.rate; else pInvokes.Remove(i);
				if (i.owner) Call(i.owner, i.method, null);
			}

			foreach (Coroutine c in pCoroutines.ToArray())
			{
				if (!c.pDone && pReady(c)) pStep(c);
			}
			pCoroutines.RemoveAll(c => c.pDone);

			pBroadcast("LateUpdate");

			foreach (Doomed d in pDoomed.ToArray())
			{
				if (Time.time >= d.time - 1e-5f) { pDoomed.Remove(d); DestroyNow(d.target); }
			}
			Input.pEndFrame();
			Time.frameCount++;
		}

		/// <summary>
		/// Runs frames for that many seconds of unscaled time.
		/// </summary>
		public static void Run(float aSeconds)
		{
			int tFrames = (int)Math.Round(aSeconds / FrameStep);
			for (int i = 0; i < tFrames; i++) Frame();
		}

		#endregion
	}
}
