using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swims or flies a wildlife group round its centre, at the Speed and Radius that
/// Shared["Wildlife"] gives for it. A tap on its animal (its first child) makes the animal answer.
/// </summary>
public class AnimalPathScript : MonoBehaviour
{
	private Dictionary<string, DicEntry> pSettings;
	private Vector3 pCenter;
	private float pAngle;
	private Transform pAnimal;
	
	void Awake()
	{
		pSettings = Data.Shared["Wildlife"].d[name].d;
		pCenter = transform.position;
		pAnimal = transform.GetChild(0);
	}
	
	void Update()
	{
		if (Data.pause)
			return;
		
		float tRadius = pSettings["Radius"].f;
		pAngle += pSettings["Speed"].f / tRadius * Time.deltaTime;
		Vector3 tOffset = new Vector3(Mathf.Cos(pAngle), 0.0f, Mathf.Sin(pAngle)) * tRadius;
		transform.position = pCenter + tOffset;
		transform.rotation = Quaternion.LookRotation(new Vector3(-tOffset.z, 0.0f, tOffset.x));
	}
	
	void Interact()
	{
		pAnimal.animation.Play(pAnimal.name + "Interact");
		Scripts.audioManager.PlaySFX("Misc/" + pAnimal.name, pAnimal.gameObject);
	}
}
