/*
 * On enable, switches off emission for every particle system here and in children, then a frame
 * later re-enables it and replays each system with its children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFX_ShurikenThreadFix: MonoBehaviour
{
	ParticleSystem[] systems;

	void OnEnable ()
	{
		systems = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem ps in systems) {
			ps.enableEmission = false;
		}
		StartCoroutine ("WaitFrame");
	}
	
	IEnumerator WaitFrame ()
	{
		yield return null;
		foreach (ParticleSystem ps in systems) {
			ps.enableEmission = true;
			ps.Play (true);
		}
	}
}
