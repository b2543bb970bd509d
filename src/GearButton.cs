using UnityEngine;

public class GearButton : MonoBehaviour {

	// +1 on the gear up button, -1 on the gear down button.
	public int GearDelta;

	Transform pcar;
	AxisCarController ac;
	
	void OnClick() {
		// A click before SetPcar finds the car first; the shift is then requested either way.
		if (!pcar){
			SetPcar();
		}
		ac.gearDelta = GearDelta;
	}
	
	public void SetPcar(){
		pcar = ((Highway)GameObject.Find("highway").GetComponent(typeof(Highway))).car.transform;
		ac = (AxisCarController)pcar.gameObject.GetComponent(typeof(AxisCarController));
	}
}
