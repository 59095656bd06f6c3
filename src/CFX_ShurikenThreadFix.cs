using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {
	
	ParticleSystem[] systems;
	
	void OnEnable() {
		//Work around for a bug where play on awake emits 1 particle burst.
		
		systems = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems)
			system.enableEmission = false;
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame ()
	{
		// Emission stays off for exactly one frame. Then every system, children included, is
		// re-enabled and replayed.
		yield return null;		//Wait one frame
		foreach(ParticleSystem system in systems)
		{
			system.enableEmission = true;
			system.Play(true);
		}
	}
}
