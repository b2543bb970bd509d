// Stand-in for the car-physics package the game builds on (not the game's own code): plain, small, written from its callers.
// Base car controller: reads input from the subclass each physics step and moves the Rigidbody by setting its velocity.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	public float brakeDeceleration = 8;		// m/s² at full brake
	public float handbrakeDeceleration = 8;	// m/s² at full handbrake
	public float maxYawRate = 60;				// deg/s at full steer
	public float fullYawSpeed = 8;				// m/s from which the full yaw rate is reached
	public float gripRate = 8;					// 1/s, how fast the velocity follows the heading at grip 1
	public float rollingResistance = 0.15f;		// m/s²
	public float airDrag = 0.45f;				// N per (m/s)²

	protected Drivetrain drivetrain;
	protected Rigidbody body;
	protected Axles axles;

	protected void Start()
	{
		drivetrain = (Drivetrain)GetComponent(typeof(Drivetrain));
		body = rigidbody;
		axles = (Axles)GetComponent(typeof(Axles));
	}

	protected void Update()
	{
	}

	protected void FixedUpdate()
	{
		if (!body)
			body = rigidbody;
		if (!drivetrain)
			drivetrain = (Drivetrain)GetComponent(typeof(Drivetrain));
		if (!body || !drivetrain)
			return;

		float throttleInput, brakeInput, steerInput, handbrakeInput, clutchInput;
		bool startEngineInput;
		int targetGear;
		GetInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);

		float dt = Time.fixedDeltaTime;
		drivetrain.ShiftTo(targetGear);
		float pedal = Mathf.Clamp01(Mathf.Abs(throttleInput));

		Vector3 v = body.velocity;
		v.y = 0;
		float forwardSpeed = Vector3.Dot(v, transform.forward);

		// Drive.
		float force = drivetrain.Step(forwardSpeed, pedal, clutchInput, dt);
		float mass = Mathf.Max(body.mass, 0.001f);

		// Steering: yaw grows with forward speed and reverses when backing up.
		float steer = Mathf.Clamp(steerInput, -1, 1);
		float yawRate = steer * maxYawRate * Mathf.Clamp(forwardSpeed / fullYawSpeed, -1, 1);
		transform.Rotate(0, yawRate * dt, 0);
		Vector3 fwd = transform.forward;
		fwd.y = 0;
		fwd = fwd.normalized;

		v = v + fwd * (force / mass * dt);

		// The velocity turns toward the heading as far as the grip allows, keeping its speed.
		float speed = v.magnitude;
		if (speed > 0.001f)
		{
			float along = Vector3.Dot(v, fwd);
			Vector3 target = fwd * (along >= 0 ? speed : -speed);
			float t = Mathf.Clamp01(Grip() * gripRate * dt);
			v = (v + (target - v) * t).normalized * speed;
		}

		// Brakes and resistance slow the car toward rest, never past it. In reverse with the pedal
		// down the brake is ignored once the car is (nearly) still or backing, so reversing works.
		float brake = Mathf.Clamp01(brakeInput);
		if (drivetrain.gear == 0 && pedal > 0 && Vector3.Dot(v, fwd) < 1)
			brake = 0;
		float decel = brake * brakeDeceleration + Mathf.Clamp01(handbrakeInput) * handbrakeDeceleration;
		decel += rollingResistance + airDrag * speed * speed / mass;
		if (speed > 0.001f)
			v = v * (Mathf.Max(0, speed - decel * dt) / speed);
		else
			v = Vector3.zero;

		v.y = 0;
		body.velocity = v;
	}

	// Average wheel condition, 1 without wheels.
	float Grip()
	{
		if (!axles || axles.allWheels == null || axles.allWheels.Length == 0)
			return 1;
		float sum = 0;
		int n = 0;
		foreach (Wheel w in axles.allWheels)
		{
			if (w)
			{
				sum += w.condition;
				n++;
			}
		}
		return n > 0 ? sum / n : 1;
	}

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);
}
