/*
 * Drives the car's brake from this button once other code sets loaded and ac.
 */
using UnityEngine;

public class BrakeButton : MonoBehaviour {

	[HideInInspector]
	public bool loaded=false;
	[HideInInspector]
	public AxisCarController ac;
	[HideInInspector]
	private UIButton btn;
	
	void Awake(){
		btn = (UIButton) gameObject.GetComponent(typeof(UIButton));
	}
	
	void FixedUpdate () {
		
		// Polled every physics step, so the brake follows the button's current pressed state.
		if (loaded) ac.brake_pedal = (btn.state == UIButtonColor.State.Pressed);
		
	}
	
}
