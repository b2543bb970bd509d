/*
 * Asks the highway's car to switch its camera view.
 */
using UnityEngine;

public class CamSwitchButton : MonoBehaviour {

	public int GearDelta;

	Transform pcar;
	AxisCarController ac;
	
	void OnClick() {
		// The first click only looks up the car; switching begins from the next click.
		if (pcar){
			ac.NeedSwitchView = true;
		}
		else{
			SetPcar();
		}
	}
	
	public void SetPcar(){
		pcar = ((Highway)GameObject.Find("highway").GetComponent(typeof(Highway))).car.transform;
		ac = (AxisCarController)pcar.gameObject.GetComponent(typeof(AxisCarController));
	}
}
