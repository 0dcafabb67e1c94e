using UnityEngine;

/// <summary>
/// Turns the object by the mouse: Mouse X about y, Mouse Y about x.
/// </summary>
public class MouseLooking : MonoBehaviour {
	public float sensitivity = 2;

	void Update () {
		transform.localEulerAngles += new Vector3 (-Input.GetAxis ("Mouse Y") * sensitivity, Input.GetAxis ("Mouse X") * sensitivity, 0);
	}
}
