using UnityEngine;

public class Migalka : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Spins 300 degrees per second regardless of frame rate.
		transform.Rotate (0, Time.deltaTime * 300, 0);
	}
}
