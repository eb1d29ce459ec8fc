// Stand-in for the Unity engine's built-in components: colliders, renderer and material,
// rigidbody, animation, audio, particle system and camera. Nothing is drawn or heard: a renderer
// only has bounds, an animation only clips with lengths, an audio source only its playing state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset;

		public Material(string aName) { name = aName; }
	}

	/// <summary>
	/// Has no mesh: localBounds stands for the bounds of the mesh it would draw.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		public Material sharedMaterial;

		public Material material
		{
			get { if (sharedMaterial == null) sharedMaterial = new Material(name); return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		public Bounds bounds { get { return Physics.WorldBounds(transform, localBounds.center, localBounds.size); } }
	}

	public class MeshRenderer : Renderer { }

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (t.rigidbody != null) return t.rigidbody;
				}
				return null;
			}
		}

		/// <summary>The world axis-aligned box around the collider.</summary>
		public abstract Bounds bounds { get; }

		/// <summary>The distance along the ray, in the collider's own space, or -1 for no hit.</summary>
		internal abstract float pIntersect(Vector3 anOrigin, Vector3 aDirection);

		internal bool pLive { get { return enabled && !pDestroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2; } }

		/// <summary>Fitted to the renderer's bounds, as Unity fits a new box to the mesh.</summary>
		internal override void pAdded()
		{
			Renderer r = gameObject.renderer;
			if (r != null) { center = r.localBounds.center; size = r.localBounds.size; }
		}

		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }
		internal override float pIntersect(Vector3 o, Vector3 d) { return Physics.IntersectBox(o, d, center, size); }
	}

	/// <summary>Takes the renderer's bounds as its shape.</summary>
	public class MeshCollider : Collider
	{
		Bounds pShape()
		{
			Renderer r = gameObject.renderer;
			return r != null ? r.localBounds : new Bounds(Vector3.zero, Vector3.zero);
		}

		public override Bounds bounds { get { Bounds b = pShape(); return Physics.WorldBounds(transform, b.center, b.size); } }
		internal override float pIntersect(Vector3 o, Vector3 d) { Bounds b = pShape(); return Physics.IntersectBox(o, d, b.center, b.size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, Vector3.one * radius * 2); } }

		internal override float pIntersect(Vector3 o, Vector3 d)
		{
			Vector3 oc = o - center;
			float a = Vector3.Dot(d, d), b = 2 * Vector3.Dot(d, oc), c = Vector3.Dot(oc, oc) - radius * radius;
			float tDisc = b * b - 4 * a * c;
			if (c < 0 || tDisc < 0) return -1;
			return (-b - Mathf.Sqrt(tDisc)) / (2 * a);
		}
	}

	/// <summary>
	/// Moved at the fixed step by its forces, torques and velocities, and kept out of the invisible
	/// walls. Its inertia is that of its box collider about the up axis (its mass without one), taken
	/// the same on every axis.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag = 0, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 pForce, pTorque;

		public void AddRelativeForce(Vector3 aForce) { pForce += transform.rotation * aForce; }
		public void AddRelativeTorque(Vector3 aTorque) { pTorque += transform.rotation * aTorque; }

		internal void pStep(float aStep)
		{
			Vector3 tForce = pForce, tTorque = pTorque;
			pForce = Vector3.zero;
			pTorque = Vector3.zero;
			if (isKinematic || !gameObject.activeInHierarchy) return;
			if (useGravity) velocity += Physics.gravity * aStep;
			velocity = (velocity + tForce * (aStep / mass)) * Mathf.Max(0, 1 - drag * aStep);
			angularVelocity = (angularVelocity + tTorque * (aStep / pInertia)) * Mathf.Max(0, 1 - angularDrag * aStep);
			if (angularVelocity.magnitude > 7) angularVelocity = angularVelocity.normalized * 7;
			velocity = pFreeze(velocity, 2);
			angularVelocity = pFreeze(angularVelocity, 16);
			transform.position += velocity * aStep;
			float tAngle = angularVelocity.magnitude * aStep * Mathf.Rad2Deg;
			if (tAngle > 0) transform.rotation = Quaternion.AngleAxis(tAngle, angularVelocity) * transform.rotation;
			Physics.pPushOut(this);
		}

		float pInertia
		{
			get
			{
				BoxCollider b = GetComponent<BoxCollider>();
				if (b == null) return mass;
				Vector3 s = Vector3.Scale(b.size, transform.lossyScale);
				return mass * (s.x * s.x + s.z * s.z) / 12;
			}
		}

		internal Vector3 pFreeze(Vector3 v, int aFirstFlag)
		{
			int c = (int)constraints;
			if ((c & aFirstFlag) != 0) v.x = 0;
			if ((c & aFirstFlag * 2) != 0) v.y = 0;
			if ((c & aFirstFlag * 4) != 0) v.z = 0;
			return v;
		}
	}

	public class AnimationClip : Object
	{
		public float length;

		public AnimationClip(string aName, float aLength) { name = aName; length = aLength; }
	}

	public class AnimationState
	{
		public string name;
		public float length;
	}

	/// <summary>
	/// Keeps which clip plays since when; a clip that does not loop stops at its length.
	/// </summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> pStates = new Dictionary<string, AnimationState>();
		string pPlaying;
		float pStart;

		public WrapMode wrapMode = WrapMode.Default;
		public AnimationClip clip;

		internal override void pCopied() { pStates = new Dictionary<string, AnimationState>(pStates); }

		public void AddClip(AnimationClip aClip, string aName)
		{
			pStates[aName] = new AnimationState { name = aName, length = aClip.length };
			if (clip == null) clip = aClip;
		}

		public AnimationState this[string aName]
		{
			get { AnimationState s; return pStates.TryGetValue(aName, out s) ? s : null; }
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string aName)
		{
			if (!pStates.ContainsKey(aName)) return false;
			pPlaying = aName;
			pStart = Time.time;
			return true;
		}

		public void CrossFade(string aName, float aFadeLength) { Play(aName); }
		public void CrossFade(string aName) { Play(aName); }
		public void Stop() { pPlaying = null; }
		public void Rewind() { pStart = Time.time; }

		public bool isPlaying { get { return pPlaying != null && IsPlaying(pPlaying); } }

		public bool IsPlaying(string aName)
		{
			if (pPlaying != aName || aName == null) return false;
			return wrapMode == WrapMode.Loop || wrapMode == WrapMode.ClampForever || wrapMode == WrapMode.PingPong
				|| Time.time - pStart < pStates[aName].length;
		}
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string aName, float aLength) { name = aName; length = aLength; }
	}

	/// <summary>
	/// Plays nothing: isPlaying is true from Play until Stop, or until the clip's length has passed
	/// when it does not loop.
	/// </summary>
	public class AudioSource : Behaviour
	{
		bool pPlaying;
		float pStart;

		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;

		public void Play() { pPlaying = true; pStart = Time.realtimeSinceStartup; }
		public void Stop() { pPlaying = false; }

		public bool isPlaying
		{
			get { return pPlaying && clip != null && (loop || Time.realtimeSinceStartup - pStart < clip.length); }
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	/// <summary>
	/// A perspective camera: projects between the screen and the world, draws nothing.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float pTanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ScreenPointToRay(Vector3 aPoint)
		{
			Vector3 d = new Vector3((2 * aPoint.x / Screen.width - 1) * pTanHalf * aspect, (2 * aPoint.y / Screen.height - 1) * pTanHalf, 1);
			Vector3 tWorld = transform.rotation * d;
			return new Ray(transform.position + tWorld * nearClipPlane, tWorld);
		}

		public Vector3 WorldToScreenPoint(Vector3 aPoint)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (aPoint - transform.position);
			if (Mathf.Abs(l.z) < 1e-6f) l.z = 1e-6f;
			return new Vector3((l.x / (l.z * pTanHalf * aspect) + 1) * 0.5f * Screen.width,
				(l.y / (l.z * pTanHalf) + 1) * 0.5f * Screen.height, l.z);
		}
	}
}
