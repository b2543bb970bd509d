/*
 * Drives one traffic car along its forward axis at a randomly chosen cruising speed, braking for
 * anything hit by two forward rays and speeding back up when the way is clear. Init must run
 * first: it converts the km/h limits to m/s, picks the start speed and finds the Highway. Each
 * physics step then sets the velocity, toggles lights for night, spins the wheels and removes the
 * car, decrementing Highway's vehicle count, once it is too far behind or ahead of the player car.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {

	public bool signal = false;
	public float min_speed;
	public float max_speed;
	public Transform[] lights;
	public Transform[] wheels;
	private int material = 0;
	public float speed = 0;
	public float startspeed = 0;
	private Highway hw;
	[HideInInspector]
	public float start_x;
	[HideInInspector]
	public float cur_x;

	public float direction = 0;

	private float wheel_circle_length;

		private bool nightPrepared;

		private Transform tr;


	public void Init () {
		tr = transform;
		// Speeds are entered in km/h; for example, 90 becomes 25 m/s.
		min_speed = min_speed / 3.6f;
		max_speed = max_speed / 3.6f;
		startspeed = Random.Range (min_speed, max_speed);
		speed = startspeed;
		rigidbody.velocity = tr.forward * speed;
		// Extents are half sizes, so this is the radius times pi, half a circumference.
		wheel_circle_length = wheels [0].renderer.bounds.extents.y * 3.14f;
		hw = (Highway)GameObject.Find ("highway").GetComponent (typeof(Highway));
				// Inverting the flag forces the first CheckLight to apply the current state.
				nightPrepared = ! hw.isNight;
	}
		 
		private void CheckLight(){
				if(hw.isNight != nightPrepared){
						for(int i=0;i<lights.Length; i++) lights [i].gameObject.SetActive (hw.isNight);
						nightPrepared = hw.isNight;
						if(hw.isNight) renderer.material.SetFloat("_EmissionLM",3); 
						if(!hw.isNight)renderer.material.SetFloat("_EmissionLM",0);
				}
		}
		 
		private void RotateWheels(){
				for (int i=0; i<wheels.Length; i++) {
						// 180 × speed / (π × radius) is the rolling rate in degrees per second;
						// for example, 20 m/s with a radius of 0.3 gives about 3820.
						wheels [i].transform.Rotate (180 * speed / wheel_circle_length * Time.deltaTime, 0, 0);
						// pcar_distance comes from the previous step's CheckOutOfRoad, so the
						// wheels hide once the car is 150 or more ahead.
						wheels [i].renderer.enabled = (pcar_distance < 150);
				}
		}
		
		float pcar_distance;
		private void CheckOutOfRoad() {
				pcar_distance = tr.position.z - hw.car.transform.position.z;
				// The car is removed when it is more than 100 behind the player car or more than
				// 600 ahead.
				if (hw.car.transform.position.z - tr.position.z > 100) {
						Destroy (gameObject);
						hw.vehicles--;
						Resources.UnloadUnusedAssets ();
				}
				
				if(pcar_distance > 600){
						Destroy (gameObject);
						hw.vehicles--;
						Resources.UnloadUnusedAssets ();
				}
				if(tr.position.y < -0.1f){
						tr.position = new Vector3(tr.position .x, 0, tr.position .z);
				}
		}
		 

		private Ray rl;
		private Ray rr;
		private bool obstacle;
		void FixedUpdate() {
			speed = Mathf.Abs (rigidbody.velocity.z);
			 
			// Vector3.left points to negative x, so the rays start 1 up and 0.8 to either side of
			// the centre.
			rl = new Ray (tr.position + Vector3.up - Vector3.left * 0.8f, tr.forward);
			rr = new Ray (tr.position + Vector3.up + Vector3.left * 0.8f, tr.forward);
			
			// The look-ahead grows with speed: 5 + 3 × 20 = 65 at 20 m/s.
			obstacle = Physics.Raycast (rl, 5 + 3  * speed) || Physics.Raycast (rr, 5 + 3 * speed);


			if (speed > max_speed) {
					speed = speed - 5 * Time.deltaTime;
			}
			
			if(obstacle){
				// Brakes at 45 per second squared, clamped at zero; with signal set, the horn
				// starts on about one step in ten while it is not already playing.
				if(speed > 0)speed = speed - 45 * Time.deltaTime;
				if(speed < 0){
					speed = 0;
				}
				if(signal && !audio.isPlaying && Random.Range(0f,10f) > 9f){
					audio.Play();
				}
			}else{
				// With no obstacle the car regains 5 m/s per second up to its start speed; above
				// max_speed it loses 5 per second.
				if (speed < startspeed) {
						speed = speed + 5 * Time.deltaTime;
				}
			}
			rigidbody.velocity = tr.forward * speed; 
			CheckLight ();
			RotateWheels ();
			CheckOutOfRoad ();
		}
}
