using UnityEngine;

public class far_forest_obtacle : MonoBehaviour {

	public Transform car;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (car) {
			// Keeps this object 150 units ahead of and 2 below the car, so it moves with it along
			// z.
			transform.position = car.position + new Vector3 (0, -2, 150);
		}
	}
}
