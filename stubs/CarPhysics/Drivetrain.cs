// Stand-in for the car-physics package the game builds on (not the game's own code): plain, small, written from its callers.
// Engine, clutch and gearbox: turns the pedal and road speed into rpm and a drive force along the car.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	// Gear 0 is reverse, 1 neutral, 2 first, ...
	public float[] gearRatios = new float[] { -3.5f, 0f, 3.6f, 2.1f, 1.4f, 1.0f, 0.8f };
	public float finalDriveRatio = 4.0f;
	public float wheelRadius = 0.32f;

	public float minRPM = 800;
	public float maxRPM = 6500;
	public float maxTorque = 150;		// Nm
	public float maxTorqueRPM = 4000;
	public float maxPower = 100;		// kW
	public float maxPowerRPM = 5500;

	public float shiftTime = 0.5f;
	public bool automatic = true;
	public bool shifter = false;

	public float conditionEngine = 1;
	public float conditionGearbox = 1;

	public int gear = 2;
	public float rpm;
	public Clutch clutch = new Clutch();

	// How fast rpm rises and falls when no gear holds it (rpm/s).
	public float freeRevUp = 6000;
	public float freeRevDown = 3000;

	float shiftTimer;

	// True while a gear change is in progress; nothing drives then.
	public bool Shifting
	{
		get { return shiftTimer > 0; }
	}

	// Engine torque (Nm) at the given rpm: a smooth curve peaking at maxTorque near maxTorqueRPM,
	// capped at maxPower, zero at and above maxRPM, scaled by conditionEngine.
	public float Torque(float atRpm)
	{
		if (atRpm >= maxRPM || atRpm <= 0)
			return 0;
		float x = (atRpm - maxTorqueRPM) / Mathf.Max(maxTorqueRPM, 1);
		float t = maxTorque / (1 + 0.8f * x * x);
		float powerCap = maxPower * 1000 / (atRpm * 2 * Mathf.PI / 60);
		return Mathf.Min(t, powerCap) * conditionEngine;
	}

	// Starts a change to gear g (clamped to the gearbox); the same gear does nothing.
	public void ShiftTo(int g)
	{
		g = Mathf.Clamp(g, 0, gearRatios.Length - 1);
		if (g == gear)
			return;
		gear = g;
		shiftTimer = shiftTime;
	}

	// One physics step: updates rpm, shifting and the automatic box, and returns the drive force (N)
	// along the car's forward axis (negative in reverse).
	public float Step(float forwardSpeed, float pedal, float clutchInput, float dt)
	{
		if (shiftTimer > 0)
			shiftTimer -= dt;
		gear = Mathf.Clamp(gear, 0, gearRatios.Length - 1);
		float ratio = gearRatios[gear] * finalDriveRatio;
		float engaged = 1 - Mathf.Clamp01(clutchInput);

		if (ratio == 0 || Shifting || engaged <= 0)
		{
			// Free-revving: toward maxRPM*pedal, back to idle without it.
			float target = Mathf.Max(minRPM, maxRPM * Mathf.Clamp01(pedal));
			float rate = target > rpm ? freeRevUp : freeRevDown;
			rpm = Mathf.MoveTowards(rpm, target, rate * dt);
			return 0;
		}

		// Held by the road.
		rpm = Mathf.Abs(forwardSpeed) / wheelRadius * Mathf.Abs(ratio) * 60 / (2 * Mathf.PI);
		rpm = Mathf.Max(rpm, minRPM);

		if (automatic && gear >= 2)
		{
			if (rpm > 0.9f * maxRPM && gear < gearRatios.Length - 1)
			{
				ShiftTo(gear + 1);
				return 0;
			}
			if (rpm < 0.4f * maxRPM && gear > 2)
			{
				ShiftTo(gear - 1);
				return 0;
			}
		}

		// The clutch slips above its torque limit.
		float torque = Mathf.Min(Torque(rpm) * Mathf.Clamp01(pedal), clutch.maxTorque) * engaged;
		return torque * ratio / wheelRadius * Mathf.Clamp01(conditionGearbox);
	}

	// Prints the torque and power curve every 1000 rpm.
	public void LogCurve()
	{
		for (float r = minRPM; r <= maxRPM; r += 1000)
		{
			float t = Torque(r);
			Debug.Log("rpm " + r + ": torque " + t.ToString("0.0") + " Nm, power " + (t * r * 2 * Mathf.PI / 60 / 1000).ToString("0.0") + " kW");
		}
	}
}

// Clutch limit: engine torque above maxTorque slips.
[System.Serializable]
public class Clutch
{
	public float maxTorque = 300;	// Nm
}
