using UnityEngine;
using System.Collections;

/// <summary>
/// Calculates the trains speed and is responsible for the rotative lights.
/// </summary>
public class CalculateSpeed : MonoBehaviour {
	/// <summary>
	/// Lights and train speed.
	/// </summary>
	public float trainspeed;
	public GameObject RedLights;
	public GameObject BlueLights;
	public GameObject HeadLight1;
	public GameObject HeadLight2;
	private bool red=true;
	private bool blue;
	private bool locking = true;
	private int ftimer;
	
	/// <summary>
	/// Collision.
	/// </summary>
	private bool collide=true;
	public Rigidbody rb;
	
	void Start(){
		ftimer = 0;
		if (Parameters.Variables.Sound){
			audio.Play ();
		}else{
			audio.Pause ();
		}
	}
	
	/// <summary>
	/// If there is a collision and it is not the terrain, the number of collisions is raised by 1
	/// </summary>
	void OnCollisionEnter(Collision anyobject){
		if (collide){
			if (anyobject.transform.name!="Terrain" && anyobject.transform.name !="Mesh1") {
				Parameters.Variables.collision++;
			}
			// Any hit, terrain included, blocks collision counting for the next second.
			StartCoroutine (waitforme());
		}
	}
	/// <summary>
	/// Wait for 1 second to check for a new collision
	/// </summary>
	IEnumerator waitforme(){
		collide=false;		
		yield return new WaitForSeconds (1);
		collide=true;
	}
	
	/// <summary>
	/// Caluculates train speed and decides when to change lights
	/// </summary>
	void Update () {
		// Rigidbody speed in world units per second.
		trainspeed = rb.velocity.magnitude;
		ftimer++;	
		if (red) {
			// Counted in frames, so blink speed follows frame rate: the active colour toggles
			// every 4th frame.
			if (ftimer %4==0){
				LightsOnOff ();
			}
			// Keeps only one colour-swap coroutine pending; without it a new one would start every
			// frame.
			if (locking) {
				StartCoroutine (waitforlights ());
				locking = false;
			}
		} else if (blue) {
			if (ftimer %4==0){
				LightsOnOff ();
			}
			if (locking) {
				StartCoroutine (waitforlights ());
				locking = false;
			}
		}
		// Headlights alternate every 9th frame.
		if (ftimer%9==0){
			HeadLightsOnOff();
		}


	}
	
	/// <summary>
	/// Wait for 2 secons before changing the lights color
	/// </summary>
	IEnumerator waitforlights(){
		yield return new WaitForSeconds (2);
		if (red) {
			red=false;
			blue=true;
		} else if (blue) {
			blue=false;
			red=true;
		}
		locking = true;
	}
	
	/// <summary>
	/// Makes two headlights blink in the train.
	/// </summary>
	void HeadLightsOnOff(){
		// Whatever the starting state, exactly one headlight is lit after this.
		if (HeadLight1.activeSelf) {
			HeadLight1.SetActive (false);
			HeadLight2.SetActive(true);
		}else{
			HeadLight2.SetActive (false);
			HeadLight1.SetActive(true);
		}
	}

	/// <summary>
	/// Makes the blue and the red lights blink in the train.
	/// </summary>
	void LightsOnOff(){
		if (red) {
			// Turns off the other colour so the two do not stay lit together.
			BlueLights.SetActive (false);
			if (RedLights.activeSelf) {
				RedLights.SetActive (false);
			} else {
				RedLights.SetActive(true);
			}

		} else if (blue) {
			RedLights.SetActive (false);
			if (BlueLights.activeSelf) {
				BlueLights.SetActive (false);
			} else {
				BlueLights.SetActive(true);
			}
		}
	}
	
}
