using UnityEngine;

/// <summary>
/// Both Unity callbacks hold no logic, so this component has no behaviour.
/// </summary>
public class people : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
