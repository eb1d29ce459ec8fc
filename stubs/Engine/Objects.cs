// Stand-in for the Unity engine's object model: Object (with Unity's rule that a destroyed object
// equals null), GameObject, Component, Behaviour, MonoBehaviour and Transform. The lifecycle calls
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) are made by Simulation, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Cube }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool pDestroyed;

		public virtual string name { get; set; }

		static bool pIsNull(Object o) { return ReferenceEquals(o, null) || o.pDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = pIsNull(a), bn = pIsNull(b);
			return (an || bn) ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !pIsNull(o); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name, whereas Unity's ToString adds the type in brackets, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		internal Object pShallowCopy() { return (Object)MemberwiseClone(); }

		/// <summary>
		/// A deep copy of the object's hierarchy, named "X(Clone)"; references inside the copied
		/// hierarchy point at the copies, as in Unity.
		/// </summary>
		public static Object Instantiate(Object anOriginal)
		{
			GameObject tSource = anOriginal is Component ? ((Component)anOriginal).gameObject : (GameObject)anOriginal;
			Dictionary<Object, Object> tMap = new Dictionary<Object, Object>();
			GameObject tCopy = pCopy(tSource, tMap);
			tCopy.name = tSource.name + "(Clone)";
			foreach (Object tNew in tMap.Values)
			{
				if (!(tNew is Component) || tNew is Transform) continue;
				for (Type t = tNew.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Redirects to the copies only those fields that hold a single object, so
						// objects inside lists or arrays still point at the originals, whereas
						// Unity remaps serialized references there too.
						Object tOld = f.GetValue(tNew) as Object;
						if (!ReferenceEquals(tOld, null) && tMap.ContainsKey(tOld)) f.SetValue(tNew, tMap[tOld]);
					}
				}
			}
			if (tCopy.activeSelf) Simulation.ActivationChanged(tCopy, true);
			return anOriginal is Component ? tMap[anOriginal] : tCopy;
		}

		static GameObject pCopy(GameObject aSource, Dictionary<Object, Object> aMap)
		{
			GameObject tCopy = new GameObject(aSource.name);
			tCopy.pActiveSelf = aSource.activeSelf;
			tCopy.layer = aSource.layer;
			aMap[aSource] = tCopy;
			aMap[aSource.transform] = tCopy.transform;
			tCopy.transform.localPosition = aSource.transform.localPosition;
			tCopy.transform.localRotation = aSource.transform.localRotation;
			tCopy.transform.localScale = aSource.transform.localScale;
			foreach (Component c in aSource.pComponents)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and unserialized ones included, and
				// a copied list is the same list object as the original's unless pCopied replaces
				// it, whereas Unity copies only serialized fields.
				Component tNew = (Component)c.pShallowCopy();
				tNew.pCopied();
				aMap[c] = tNew;
				tCopy.pAttach(tNew, false);
			}
			foreach (Transform tChild in aSource.transform)
			{
				pCopy(tChild.gameObject, aMap).transform.pSetParent(tCopy.transform, false);
			}
			return tCopy;
		}

		public static void Destroy(Object anObject) { Destroy(anObject, 0); }
		public static void Destroy(Object anObject, float aDelay) { if (anObject) Simulation.DestroyLater(anObject, aDelay); }
		public static void DestroyImmediate(Object anObject) { if (anObject) Simulation.DestroyNow(anObject); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> pComponents = new List<Component>();
		internal bool pActiveSelf = true;
		string pName;
		Transform pTransform;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string aName)
		{
			pName = aName;
			pTransform = new Transform();
			pAttach(pTransform, false);
			Simulation.Register(this);
		}

		public override string name { get { return pName; } set { pName = value; } }
		public Transform transform { get { return pTransform; } }
		public bool activeSelf { get { return pActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return pActiveSelf && !pDestroyed && (pTransform.parent == null || pTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool aValue)
		{
			if (aValue == pActiveSelf) return;
			bool tWas = activeInHierarchy;
			pActiveSelf = aValue;
			if (tWas != activeInHierarchy) Simulation.ActivationChanged(this, !tWas);
		}

		internal void pAttach(Component aComponent, bool aWake)
		{
			aComponent.gameObject = this;
			pComponents.Add(aComponent);
			Simulation.Attach(aComponent);
			aComponent.pAdded();
			if (aWake && activeInHierarchy) Simulation.Wake(aComponent as MonoBehaviour);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T tComponent = new T();
			pAttach(tComponent, true);
			return tComponent;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in pComponents)
			{
				if (c is T && !c.pDestroyed) return c as T;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> tList = new List<T>();
			pCollect(tList);
			return tList.ToArray();
		}

		/// <summary>
		/// Takes at most one component per object and visits inactive children too, while Unity
		/// returns every matching component and by default skips inactive objects.
		/// </summary>
		void pCollect<T>(List<T> aList) where T : class
		{
			T c = GetComponent<T>();
			if (c != null) aList.Add(c);
			foreach (Transform tChild in pTransform) tChild.gameObject.pCollect(aList);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>
		/// The first active object of that name.
		/// </summary>
		public static GameObject Find(string aName)
		{
			foreach (GameObject g in Simulation.Objects())
			{
				// Matches whole names only, whereas Unity's GameObject.Find also takes a path such
				// as "a/b".
				if (g.name == aName && g.activeInHierarchy) return g;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType aType)
		{
			GameObject g = new GameObject(aType.ToString());
			g.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, Vector3.one);
			if (aType == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
			else g.AddComponent<BoxCollider>();
			return g;
		}

		public void SendMessage(string aMethod) { SendMessage(aMethod, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string aMethod, SendMessageOptions anOption) { SendMessage(aMethod, null, anOption); }

		public void SendMessage(string aMethod, object aValue, SendMessageOptions anOption)
		{
			bool tReceived = false;
			foreach (Component c in pComponents.ToArray())
			{
				// Reaches components whether or not the object is active, while Unity sends no
				// message to an inactive object.
				if (c is MonoBehaviour && !c.pDestroyed) tReceived |= Simulation.Call((MonoBehaviour)c, aMethod, aValue);
			}
			if (!tReceived && anOption == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + aMethod + " has no receiver on " + name + "!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public Camera camera { get { return gameObject.camera; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public void SendMessage(string aMethod) { gameObject.SendMessage(aMethod); }

		/// <summary>Called when the component is put on its object.</summary>
		internal virtual void pAdded() { }
		/// <summary>Called on a copy made by Instantiate.</summary>
		internal virtual void pCopied() { }
	}

	public class Behaviour : Component
	{
		bool pEnabled = true;

		public bool enabled
		{
			get { return pEnabled; }
			set
			{
				if (value == pEnabled) return;
				pEnabled = value;
				MonoBehaviour m = this as MonoBehaviour;
				if (m != null && m.pAwoken && gameObject.activeInHierarchy) Simulation.Call(m, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator pRoutine;
		internal MonoBehaviour pOwner;
		internal object pWait;
		internal int pFrame;
		internal bool pDone;
	}

	public class WaitForSeconds
	{
		internal float pSeconds;
		public WaitForSeconds(float aSeconds) { pSeconds = aSeconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool pAwoken, pStarted;

		internal override void pCopied() { pAwoken = false; pStarted = false; }

		public Coroutine StartCoroutine(IEnumerator aRoutine) { return Simulation.StartCoroutine(this, aRoutine); }
		public void Invoke(string aMethod, float aDelay) { Simulation.Invoke(this, aMethod, aDelay, -1); }
		public void InvokeRepeating(string aMethod, float aDelay, float aRate) { Simulation.Invoke(this, aMethod, aDelay, aRate); }
		public void CancelInvoke() { Simulation.CancelInvoke(this, null); }
		public void CancelInvoke(string aMethod) { Simulation.CancelInvoke(this, aMethod); }
	}

	/// <summary>
	/// Position, rotation and scale relative to the parent. Setting the parent keeps the world
	/// position, rotation and scale, as in Unity.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> pChildren = new List<Transform>();
		Transform pParent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return pParent; }
			set { pSetParent(value, true); }
		}

		internal void pSetParent(Transform aParent, bool aKeepWorld)
		{
			Vector3 tPos = position, tScale = lossyScale;
			Quaternion tRot = rotation;
			bool tWas = gameObject.activeInHierarchy;
			if (pParent != null) pParent.pChildren.Remove(this);
			pParent = aParent;
			if (pParent != null) pParent.pChildren.Add(this);
			if (aKeepWorld)
			{
				position = tPos;
				rotation = tRot;
				Vector3 tParentScale = pParent == null ? Vector3.one : pParent.lossyScale;
				localScale = new Vector3(tScale.x / tParentScale.x, tScale.y / tParentScale.y, tScale.z / tParentScale.z);
			}
			if (tWas != gameObject.activeInHierarchy) Simulation.ActivationChanged(gameObject, !tWas);
		}

		public Vector3 position
		{
			get { return pParent == null ? localPosition : pParent.TransformPoint(localPosition); }
			set { localPosition = pParent == null ? value : pParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return pParent == null ? localRotation : pParent.rotation * localRotation; }
			set { localRotation = pParent == null ? value : Quaternion.Inverse(pParent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return pParent == null ? localScale : Vector3.Scale(pParent.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 aPoint)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, aPoint);
			return pParent == null ? q : pParent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 aPoint)
		{
			Vector3 q = pParent == null ? aPoint : pParent.InverseTransformPoint(aPoint);
			q = Quaternion.Inverse(localRotation) * (q - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public void LookAt(Vector3 aPoint)
		{
			if ((aPoint - position).sqrMagnitude > 1e-9f) rotation = Quaternion.LookRotation(aPoint - position);
		}

		public int childCount { get { return pChildren.Count; } }
		public int GetChildCount() { return childCount; }
		public Transform GetChild(int anIndex) { return pChildren[anIndex]; }

		/// <summary>
		/// A child by name, or a path of names ("a/b/c"); inactive children are found too.
		/// </summary>
		public Transform Find(string aPath)
		{
			Transform t = this;
			foreach (string tName in aPath.Split('/'))
			{
				Transform tNext = null;
				foreach (Transform c in t.pChildren)
				{
					if (c.name == tName && !c.pDestroyed) { tNext = c; break; }
				}
				if (tNext == null) return null;
				t = tNext;
			}
			return t;
		}

		public Transform FindChild(string aPath) { return Find(aPath); }

		/// <summary>
		/// By index, as Unity does, so that children added during the loop are visited too.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < pChildren.Count; i++) yield return pChildren[i];
		}
	}
}
