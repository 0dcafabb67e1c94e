/*
 * Each frame, moves this marker over the vehicle at a fixed height and copies its heading.
 */
using UnityEngine;

public class CarMarker : MonoBehaviour {
	public GameObject Vehicle;
	void Start () {
	
	}
	
	void Update () {
		gameObject.transform.position = new Vector3 (Vehicle.transform.position.x, 193.14f, Vehicle.transform.position.z);	
		// The x angle stays fixed at 270, while y and z follow the vehicle's rotation.
		transform.eulerAngles = new Vector3(270.0f,Vehicle.transform.eulerAngles.y,Vehicle.transform.eulerAngles.z);
	}
}
