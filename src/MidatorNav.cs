using UnityEngine;

public class MidatorNav : MonoBehaviour {
	
	[HideInInspector]
	public int lanesCount=2;
	
	public Transform[] lanes;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
