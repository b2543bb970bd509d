/*
 * Sets this renderer's "_EmissionLM" material value to NightValue at night and 0 by day, following
 * Highway.isNight. Start applies it at once, and Update then checks for a change every 201 to 400
 * frames, an interval picked randomly for each object.
 */
using UnityEngine;

public class Illumination : MonoBehaviour {

	private Highway hw;
	private bool nightPrepared;
	public float NightValue = 2f;

	private int cc, cc_max;

	void Start () {
		hw = (Highway)GameObject.Find ("highway").GetComponent (typeof(Highway));
		nightPrepared = !hw.isNight;
		cc_max = 200 + Random.Range(0,200);
		if(hw.isNight)  renderer.material.SetFloat("_EmissionLM",NightValue);
		if(!hw.isNight) renderer.material.SetFloat("_EmissionLM",0);
		nightPrepared = hw.isNight;
	}
	
	// Update is called once per frame
	void Update () {
		cc++;
		if(cc > cc_max){
			CheckLight ();
			cc = 0;
		}
	}
	 
	/// <summary>
	/// Writes to the material only when the night state differs from the last one applied.
	/// </summary>
	private void CheckLight(){
		if(hw.isNight != nightPrepared){
			if(hw.isNight)  renderer.material.SetFloat("_EmissionLM",NightValue);
			if(!hw.isNight) renderer.material.SetFloat("_EmissionLM",0);
			
			nightPrepared = hw.isNight;
		}
	}
	
}
