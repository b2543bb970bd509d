/*
 * Steers the car by dragging on a UIButton area. While the button is pressed, each physics step it
 * takes the touch nearest the area's local origin, records that touch's x on the first step, and
 * then nudges the controller's si in proportion to the horizontal drag. On release it clears the
 * start point and sets correct_si back to true. Nothing runs until loaded is set, and ac and
 * carBody must be assigned by then.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class RuleArea : MonoBehaviour {

	[HideInInspector]
	public bool loaded = false;
	UIButton btn;
[HideInInspector]
public 	AxisCarController ac;
	Camera cam;
	Vector2 screenPos;
	Vector3 worldPos;
	Vector3 localPos;
	public Rigidbody carBody;
	float dpos;
	float mag;
	float minmag;
	float c_x;
	float startX;
	float sens;
	Touch closestTouch;
	float sw;
	bool SettedTP;
	
	void Start () {
		// Sensitivity defaults to 1.0 when none is stored.
		sens = ObscuredPrefs.GetFloat("SENS",1.0f);
	}
	
	void Awake () {
		btn = (UIButton)gameObject.GetComponent(typeof(UIButton));
		cam = NGUITools.FindCameraForLayer(gameObject.layer);
		sw = Screen.width;
	}
	
	void FixedUpdate() {
		if (loaded == true) {
			if (btn.state == UIButtonColor.State.Pressed) {
				// 60000 is the starting bound for the nearest distance in local units, so a touch
				// farther away than that is never picked.
				minmag = 60000.0f;
				foreach (Touch f in Input.touches) {				
					Vector3 localTouch = transform.worldToLocalMatrix.MultiplyPoint3x4(cam.ScreenToWorldPoint(f.position));
					mag = localTouch.magnitude;
					if (mag < minmag) {
						closestTouch = f;
						minmag = mag;
					}
				}
				if (!SettedTP) {
					startX = closestTouch.position.x;
					SettedTP = true;
				} else {
					// The drag is scaled to a 4000-pixel-wide screen and damped by speed, e.g. 100
					// px on an 800 px screen at speed 15 gives 100*5/20 = 25.
					dpos = (closestTouch.position.x-startX)*(4000.0f/sw)/(Mathf.Abs(carBody.velocity.magnitude)+5.0f);
					ac.si = ac.si + 0.03f*Time.deltaTime*dpos*sens;
					// si is clamped to -1.5..1.5, and correct_si stays false while the player
					// steers.
					if (ac.si <-1.5f) ac.si = -1.5f;
					if (ac.si >1.5f) ac.si = 1.5f;
					ac.correct_si = false;
				}
			} else {
				// Releasing clears the anchor, so the next press starts from its own touch.
				SettedTP = false;
				ac.correct_si = true;
			}
		}
	}
	
	void OnGUI() {
		
	}
	
}
