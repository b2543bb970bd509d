/*
 * Switches this object's light children on at night and off by day, following Highway.isNight.
 * Start applies the current state at once, and Update rechecks every 201 to 400 frames, a count
 * picked for each object so the checks fall on different frames.
 */
using UnityEngine;

public class nstolb : MonoBehaviour {

	private Highway hw;
	private bool nightPrepared;

	public Transform[] lights;
	private int cc, cc_max;

	void Start () {
		hw = (Highway)GameObject.Find ("highway").GetComponent (typeof(Highway));
		nightPrepared = !hw.isNight;
		cc_max = 200 + Random.Range(0,200);

			bool here = hw.isNight;
			for(int i=0;i<lights.Length; i++) lights [i].gameObject.SetActive (here);
			nightPrepared = here;
	}
	
	// Update is called once per frame
	void Update () {
		cc++;
		if(cc > cc_max){
			CheckLight ();
			cc = 0;
		}
	}
	
	private void CheckLight(){
		if(hw.isNight != nightPrepared){
			for(int i=0;i<lights.Length; i++) lights [i].gameObject.SetActive (hw.isNight);
			nightPrepared = hw.isNight;
		}
	}


}
