// Stand-in for the car-physics package the game builds on (not the game's own code): plain, small, written from its callers.
// Wheels and axles hold only the values the game reads and writes; CarController uses the wheel condition as grip.
using UnityEngine;

// One wheel; damage sets its tilt, grip and suspension condition.
public class Wheel : MonoBehaviour
{
	public float damageAngle;
	public float condition = 1;	// grip, 0..1
	public float slipVelo;
	public float suspension_condition = 1;
}

// The car's axles and the list of all its wheels (set by the scene).
public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();
	public Axle rearAxle = new Axle();
	public Wheel[] allWheels = new Wheel[0];
}

[System.Serializable]
public class Axle
{
	public float suspensionRate = 20000;	// N/m, only stored
}
