/*
 * On click, flags the highway's player car so its AxisCarController switches the lights.
 */
using UnityEngine;

public class LightsButton : MonoBehaviour {

	private Transform pcar;
	AxisCarController ac;
	Highway hw;
	
	
	void OnClick() {
		AxisCarController pc = (AxisCarController)pcar.gameObject.GetComponent(typeof(AxisCarController));
		pc.NeedSwitchLight = true;
	}
	
	/// <summary>
	/// Caches the car transform from the object named highway, and OnClick relies on this having
	/// run first.
	/// </summary>
	void Start () {
		Highway HW = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
		pcar = HW.car.transform;
	}
}
