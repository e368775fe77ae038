using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Automatically destroys the gameObject when the attached shuriken system is not alive anymore.
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken: MonoBehaviour
{
	public bool OnlyDeactivate;

	void OnEnable ()
	{
		// Restarted on every enable, so a deactivated object is watched again when reactivated.
		StartCoroutine ("CheckIfAlive");
	}

	IEnumerator CheckIfAlive()
	{
		ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();

		while (ps != null)
		{
			// Checks twice a second, so removal lags by up to half a second.
			yield return new WaitForSeconds(0.5f);

			// Passing true also counts child particle systems as alive.
			if(!ps.IsAlive(true))
			{
				if(OnlyDeactivate)
					gameObject.SetActive(false);
				else
					GameObject.Destroy(gameObject);

				break;
			}
		}
	}
}
