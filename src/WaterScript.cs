using UnityEngine;

/// <summary>
/// The spray's water jet: the water button turns it on and off; while it runs it uses the tank's
/// water, and each water particle that hits a burning fire puts out one heat.
/// </summary>
public class WaterScript : MonoBehaviour {

	/// <summary>
	/// Public with no parameters, so the water button's OnClick can call it.
	/// </summary>
	public void WaterOnOff () {
		gameObject.SetActive (!gameObject.activeSelf);
	}

	/// <summary>
	/// One unit of water a frame, down to exactly 0, which GameManager takes as an empty tank.
	/// </summary>
	void Update () {
		if (Parameters.Variables.waterlevel > 0) {
			Parameters.Variables.waterlevel--;
		}
	}

	/// <summary>
	/// A water particle hit a fire: while its flames (child 0) have particles, they lose one and
	/// the level loses one heat. FireScript puts the fire out once its flames have none.
	/// </summary>
	void OnParticleCollision (GameObject other) {
		ParticleSystem flames = other.transform.GetChild (0).GetComponent<ParticleSystem> ();
		if (flames.maxParticles > 0) {
			flames.maxParticles--;
			Parameters.Variables.heatlevel--;
		}
	}
}
