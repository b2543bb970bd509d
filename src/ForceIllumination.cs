using UnityEngine;

public class ForceIllumination : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
		// Setting this on renderer.material changes this object's own material instance, so other
		// objects sharing it stay as they were.
		renderer.material.SetFloat("_EmissionLM",4);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
