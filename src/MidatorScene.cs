using UnityEngine;

public class MidatorScene : MonoBehaviour {
    
    /// <summary>
    /// Plain scene settings that other scripts can read; this class keeps no logic of its own.
    /// </summary>
    public float DayTime;
    public bool isNight;
    
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
