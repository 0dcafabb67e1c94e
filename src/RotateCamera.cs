using UnityEngine;
using System;

/// <summary>
/// Orbits the object around the target about the vertical axis, looking at the target.
/// </summary>
public class RotateCamera : MonoBehaviour {
	public GameObject target;
	public float degreesPerSecond = 30;

	void Update () {
		Vector3 centre = target.transform.position;
		Vector3 offset = transform.position - centre;
		double angle = degreesPerSecond * Time.deltaTime * Math.PI / 180;
		float cos = (float)Math.Cos (angle), sin = (float)Math.Sin (angle);
		transform.position = centre + new Vector3 (offset.x * cos + offset.z * sin, offset.y, offset.z * cos - offset.x * sin);
		transform.LookAt (centre);
	}
}
