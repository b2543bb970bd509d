using UnityEngine;

/// <summary>
/// Simple traffic car drive: controlAhead speeds the car up along its heading or brakes it toward
/// rest, and controlSideways turns it about its up axis, more the faster it goes.
/// </summary>
public class MidatorCarPhysic : MonoBehaviour {

	// -1..1: positive drives forward, negative brakes (never into reverse).
	[HideInInspector]
	public float controlAhead;
	// -1..1: negative steers left, positive right.
	[HideInInspector]
	public float controlSideways;

	// m/s² at full throttle, e.g. 4 reaches 25 m/s (90 km/h) in about 6 s.
	public float acceleration = 4.0f;
	// m/s² at full brake.
	public float brake = 10.0f;
	// Degrees of turn per metre travelled at full steer. MidatorTrafficCar steers by small values
	// (curAngle/200), so 20 m/s at steer 0.05 turns 20 degrees a second.
	public float turnRate = 20.0f;

	void FixedUpdate () {
		float dt = Time.fixedDeltaTime;
		Vector3 v = rigidbody.velocity;
		Vector3 fwd = transform.forward;
		float along = Vector3.Dot(v, fwd);
		// What is left once the forward part is taken out; only its vertical part is kept, so
		// gravity still acts while the wheels hold the car to its heading.
		Vector3 rest = v - fwd * along;

		if (controlAhead > 0) {
			along += controlAhead * acceleration * dt;
		} else if (controlAhead < 0) {
			// Braking brings the speed to rest from either side and stops there.
			float dv = -controlAhead * brake * dt;
			if (along > 0) along = Mathf.Max(0, along - dv);
			else along = Mathf.Min(0, along + dv);
		}

		// The turn grows with the distance covered this step: none at rest, mirrored in reverse.
		float angle = controlSideways * turnRate * along * dt;
		if (angle != 0) transform.Rotate(0, angle, 0);

		rigidbody.velocity = transform.forward * along + Vector3.up * rest.y;
	}
}
