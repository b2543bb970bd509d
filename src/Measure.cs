/*
 * Times a player car's run and shows max speed, 0–100 km/h, 0–400 m and 0–1000 m in labels, in
 * English or Russian according to the saved "Lang" setting. Init must hand it the car before
 * FixedUpdate samples anything. Timing starts on the first forward movement after two seconds of
 * level time, and each time keeps counting until its threshold is reached. A 0–100 time lower than
 * the saved one is stored as the best result. Any collision loads the menu.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Measure : MonoBehaviour {

	bool inited;
	GameObject car;

	public UILabel laMaxSpeed;
	public UILabel la1000m;
	public UILabel la400m;
	public UILabel la100kmh;

	float result_maxspeed = 0;
	float result_1000m = 0;
	float result_400m = 0;
	float result_100kmh = 0;

	bool started;
	float start_time;

	bool score100kmh;

	string lang = "EN";

	public void Start(){
		lang = ObscuredPrefs.GetString ("Lang", "EN");
	}
	
	public void Init(GameObject playerCar){
		car = playerCar;
		inited = true;
	}

	void FixedUpdate(){
		if (inited) {
			if (car.rigidbody.velocity.z > 0) {
				if (Mathf.Abs (car.rigidbody.velocity.z) > result_maxspeed) {
					result_maxspeed = car.rigidbody.velocity.z;
				}

				if (!started) {
					// The two-second guard ignores motion while the level settles; start_time is
					// taken from level time, so each result is seconds since that moment.
					if (Mathf.Abs (car.rigidbody.velocity.z) > 0.1f && Time.timeSinceLevelLoad > 2) {
						started = true;
						start_time = Time.timeSinceLevelLoad;
					}
				}
			}
		}

		if(started){
			// Keeps updating while the car's z is below 400, so the value freezes at the time it
			// first passes 400; the 1000 m check works the same way.
			if (car.transform.position.z < 400) {
				result_400m = Time.timeSinceLevelLoad - start_time;
			}

			if(car.transform.position.z < 1000){
				result_1000m = Time.timeSinceLevelLoad - start_time;
			}

			if(!score100kmh){
				result_100kmh = Time.timeSinceLevelLoad - start_time;
			}

			// Once timing starts the maximum is kept in km/h, so the label holds the top speed
			// after the car slows.
			result_maxspeed = Mathf.Max (result_maxspeed, Mathf.Abs (car.rigidbody.velocity.z) * 3.6f);
		}
	}

	// Update is called once per frame
	void Update () {
		UpdateLabels ();
		// 27.77 m/s × 3.6 ≈ 100 km/h, so the 0–100 timer stops on the first frame the car goes
		// faster than that.
		if(Mathf.Abs(car.rigidbody.velocity.z) > 27.77f && !score100kmh){
			score100kmh = true;
			// The time is submitted as a record only when no object named "brabus" is in the
			// scene.
			if(!GameObject.Find("brabus")){
				SubmitScore100kmh();
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		Application.LoadLevel("menu");
	}

	void UpdateLabels(){
		if(lang == "EN"){
			la100kmh.text = "Accel 0-100km/h:" + result_100kmh.ToString (".0 s");
			laMaxSpeed.text = "Max Speed:" + result_maxspeed.ToString ("0. km/h");
			la400m.text = "Time 0-400m:" + result_400m.ToString (".0 s");
			la1000m.text = "Time 0-1000m:" + result_1000m.ToString (".0 s");
		}
		if(lang == "RU"){
			la100kmh.text = "Разгон 0-100km/h:" + result_100kmh.ToString (".0 с");
			laMaxSpeed.text = "Макс. скорость:" + result_maxspeed.ToString ("0. км/ч");
			la400m.text = "Время 0-400m:" + result_400m.ToString (".0 с");
			la1000m.text = "Время 0-1000m:" + result_1000m.ToString (".0 с");
		}
	}

	void SubmitScore100kmh(){
		// The 1000000 default makes the first result always count as a record.
		if(ObscuredPrefs.GetFloat ("result_100kmh", 1000000) > result_100kmh){
			ObscuredPrefs.SetFloat ("result_100kmh", result_100kmh);
			ObscuredPrefs.SetBool("b_result_100mkh", true);
			ObscuredPrefs.Save();
		}
	}
}
