/*
 * Touch button that holds the car's throttle on while pressed, after other code sets loaded and
 * ac.
 */
using UnityEngine;

public class AccelButton : MonoBehaviour {

	[HideInInspector]
	public bool loaded=false;
	[HideInInspector]
	public AxisCarController ac;
	[HideInInspector]
	private UIButton btn;

	void Awake(){
		btn = (UIButton) gameObject.GetComponent(typeof(UIButton));
	}

	void OnPress(bool IsPressed) {


		if (loaded) ac.throttle_pedal = IsPressed;
		
	}
}
