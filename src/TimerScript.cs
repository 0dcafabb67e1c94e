using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the level's time down in game time and shows its whole seconds.
/// </summary>
public class TimerScript : MonoBehaviour {
	public float Timing;

	void Update () {
		Timing -= Time.deltaTime;
		GetComponent<Text> ().text = "Time : " + (int)Timing;
	}
}
