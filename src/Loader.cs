using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads the art of the asset bundles. The art here is blank placeholders, described in
/// Data/Prefabs.json: only the named objects, positions, colliders, rigidbodies and animation clips
/// that the scripts look up. A prefab that is not described is an empty object.
/// </summary>
public class Loader
{
	private static Dictionary<string, DicEntry> pPrefabs;
	
	/// <summary>
	/// A new instance of the prefab at the path, named after it as "X(Clone)".
	/// </summary>
	public static GameObject LoadGameObject(string aBundle, string aPath)
	{
		if (pPrefabs == null)
		{
			pPrefabs = DicEntry.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Prefabs.json"))).d;
		}
		string tName = aPath.Substring(aPath.LastIndexOf('/') + 1);
		GameObject tObject = Build(pPrefabs.ContainsKey(tName) ? pPrefabs[tName].d : new Dictionary<string, DicEntry>(), null);
		tObject.name = tName + "(Clone)";
		return tObject;
	}
	
	/// <summary>
	/// An object from its description: "n" name, "use" another prefab to start from, "p", "r", "s"
	/// local position, rotation and scale, "layer", "mesh" the renderer's bounds (size, or centre and
	/// size), "box" a box collider (fitted to the mesh when empty, else its size, or centre and size), "trigger", "meshCollider",
	/// "sphere" a sphere collider's radius, "rb" a rigidbody ("kinematic"), "anim" the animation
	/// clips and their lengths, "ps" a particle system, "c" the children.
	/// </summary>
	private static GameObject Build(Dictionary<string, DicEntry> aDescription, Transform aParent)
	{
		GameObject tObject = aDescription.ContainsKey("use") ? Build(pPrefabs[aDescription["use"].s].d, null) : new GameObject();
		if (aDescription.ContainsKey("n")) tObject.name = aDescription["n"].s;
		tObject.transform.parent = aParent;
		Transform t = tObject.transform;
		t.localPosition = aDescription.ContainsKey("p") ? Vector(aDescription["p"].l, 0) : Vector3.zero;
		t.localRotation = aDescription.ContainsKey("r") ? Quaternion.Euler(Vector(aDescription["r"].l, 0)) : Quaternion.identity;
		t.localScale = aDescription.ContainsKey("s") ? Vector(aDescription["s"].l, 0) : Vector3.one;
		if (aDescription.ContainsKey("layer")) tObject.layer = LayerMask.NameToLayer(aDescription["layer"].s);
		if (aDescription.ContainsKey("mesh"))
		{
			List<DicEntry> tMesh = aDescription["mesh"].l;
			tObject.AddComponent<MeshRenderer>().localBounds = (tMesh.Count == 6)
				? new Bounds(Vector(tMesh, 0), Vector(tMesh, 3)) : new Bounds(Vector3.zero, Vector(tMesh, 0));
		}
		if (aDescription.ContainsKey("box"))
		{
			BoxCollider tBox = tObject.AddComponent<BoxCollider>();
			List<DicEntry> tBoxSize = aDescription["box"].l;
			if (tBoxSize.Count == 6) tBox.center = Vector(tBoxSize, 0);
			if (tBoxSize.Count > 0) tBox.size = Vector(tBoxSize, tBoxSize.Count - 3);
			tBox.isTrigger = aDescription.ContainsKey("trigger");
		}
		if (aDescription.ContainsKey("meshCollider")) tObject.AddComponent<MeshCollider>();
		if (aDescription.ContainsKey("sphere")) tObject.AddComponent<SphereCollider>().radius = aDescription["sphere"].f;
		if (aDescription.ContainsKey("rb")) tObject.AddComponent<Rigidbody>().isKinematic = aDescription.ContainsKey("kinematic");
		if (aDescription.ContainsKey("ps")) tObject.AddComponent<ParticleSystem>();
		if (aDescription.ContainsKey("anim"))
		{
			Animation tAnimation = tObject.AddComponent<Animation>();
			foreach (KeyValuePair<string, DicEntry> kvp in aDescription["anim"].d)
			{
				tAnimation.AddClip(new AnimationClip(kvp.Key, kvp.Value.f), kvp.Key);
			}
		}
		if (aDescription.ContainsKey("c"))
		{
			foreach (DicEntry tChild in aDescription["c"].l)
			{
				Build(tChild.d, t);
			}
		}
		return tObject;
	}
	
	private static Vector3 Vector(List<DicEntry> aList, int aStart)
	{
		return new Vector3(aList[aStart].f, aList[aStart + 1].f, aList[aStart + 2].f);
	}
	
	public static Material LoadMaterial(string aBundle, string aPath)
	{
		return new Material(aPath.Substring(aPath.LastIndexOf('/') + 1));
	}
	
	/// <summary>
	/// An effect ("Effects/Name_PS") placed where the transform is, gone after two seconds.
	/// </summary>
	public static GameObject LoadParticle(string aName, Transform anAt)
	{
		return LoadParticle(aName, anAt, null);
	}
	
	public static GameObject LoadParticle(string aName, Transform anAt, Transform aParent)
	{
		GameObject tParticle = LoadGameObject("Shared", "Effects/" + aName + "_PS");
		tParticle.transform.parent = aParent;
		tParticle.transform.position = anAt.position;
		tParticle.transform.rotation = anAt.rotation;
		GameObject.Destroy(tParticle, 2.0f);
		return tParticle;
	}
}
