/*
 * Gives the car drag while its position lies inside any WaterSpace object's bounds and removes it
 * on leaving, checking every frame. Start gathers up to ten such objects.
 */
using UnityEngine;

public class MidatorWaterBody : MonoBehaviour {

	WaterBounds[] waterSpace;
	
	int water_count=0;
	
	bool BodyInWater=false;
	
	Rigidbody rb;
	Transform tr;
	
	MidatorCarDamage cd;
	
	Highway hw;
	
	bool checkedWater;
	
	void Start () {
		cd=gameObject.GetComponent(typeof(MidatorCarDamage)) as MidatorCarDamage;
		hw=(GameObject.Find("highway").GetComponent(typeof(Highway)) as Highway);
		rb=gameObject.rigidbody;
		tr=transform;
		// Only WaterSpace1 to WaterSpace10 are counted, and the second loop takes every match in
		// turn, so the numbers may have gaps.
		for(int i=0;i<10;i++){
			if(GameObject.Find("WaterSpace"+(i+1))){
				water_count++;
			}
		}
		if(water_count>0){
			waterSpace=new WaterBounds[water_count];
			int n=0;
			for(int i=0;i<10;i++){
				if(GameObject.Find("WaterSpace"+(i+1)))waterSpace[n++]=GameObject.Find("WaterSpace"+(i+1)).GetComponent(typeof(WaterBounds)) as WaterBounds;
			}
		}
	}
	
	void Update () {
    	CheckInWater();
	}
	
	void CheckInWater(){
		checkedWater=false;
		for(int i=0;i<water_count;i++){
			if(waterSpace[i].Contain(tr.position)){
				checkedWater=true;
			}
		}
		// SwitchWater runs only when the state changes, so drag is written once per entry or exit.
		if(checkedWater){ // Enter
			if(!BodyInWater)SwitchWater(true);
		}else{ // Exit
			if(BodyInWater)SwitchWater(false);
		}
	}
	
	void SwitchWater(bool InWater){
		if(InWater){
			rb.drag=3;
			rb.angularDrag=3;
		}else{
			// On exit, drag returns to zero whatever it was before entering.
			rb.drag=0;
			rb.angularDrag=0;
		}
		BodyInWater=InWater;
	}
	
}
