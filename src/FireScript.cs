using UnityEngine;
using System.Collections;

public class FireScript : MonoBehaviour {
	private bool once;
	void Start () {
		once = false;
		if (Parameters.Variables.Sound){
			audio.Play();
		}else{
			audio.Pause();
		}
	}
	
	/// <summary>
	/// Waits for 2 seconds after the off the fire effect, then disappears the fire and its sound
	/// </summary>
	void Update () {
		// Needs a ParticleSystem on child 0. Zero maxParticles marks the fire as out, and once
		// stops repeat coroutines.
		if (gameObject.transform.GetChild (0).GetComponent <ParticleSystem> ().maxParticles == 0 && !once) {
			once=true;
			StartCoroutine (waitforme ());	
		}
	}
	/// <summary>
	/// Wait for 2 seconds.
	/// </summary>
	IEnumerator waitforme(){
		
		yield return new WaitForSeconds (2);
		// Deactivating the object also stops its sound.
		gameObject.SetActive (false);
	}
}
