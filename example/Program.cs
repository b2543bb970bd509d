using System;
using UnityEngine;

/// <summary>
/// The start: the splash hands on to the garage, the garage's race button and OK load the first
/// level through the loading screen, then the accelerator is held for five seconds and the brake
/// for two, as a player's thumbs would on the NGUI buttons.
/// </summary>
static class Program
{
	static void Main()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel("splash");
		Engine.StepUntil(() => Application.loadedLevelName == "garage");
		Engine.Step();
		StartGarage garage = (StartGarage)GameObject.Find("garage").GetComponent(typeof(StartGarage));
		Console.WriteLine("Garage: " + garage.lbCarCaptionBig.text);
		Console.WriteLine(garage.lbCarSpecs.text.Replace("[FFEE00]", "").Replace("[-]", ""));
		garage.PressButton("race");
		garage.PressButton("ok");
		Engine.StepUntil(() => Application.loadedLevelName == "highway1");
		Engine.Step();
		Highway hw = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
		Console.WriteLine("Race: " + Application.loadedLevelName + ", car " + hw.car.name);

		Engine.Send(GameObject.Find("accel_button"), "OnPress", true);
		for (int s = 1; s <= 5; s++) Second(hw, "accelerator", s);
		Engine.Send(GameObject.Find("accel_button"), "OnPress", false);
		Engine.Send(GameObject.Find("brake_button"), "OnPress", true);
		for (int s = 6; s <= 7; s++) Second(hw, "brake", s);
	}

	static void Second(Highway hw, string pedal, int s)
	{
		Engine.Step(50);
		float kmh = hw.car.rigidbody.velocity.magnitude * 3.6f;
		Console.WriteLine(string.Format("{0,2} s {1,-11} {2,6:0.0} km/h  gear {3}  tacho {4:0.00}  money {5}  opponents {6}",
			s, pedal, kmh, hw.GearGauge.text, hw.TachoGauge.fillAmount, hw.LabelMoney.text, hw.LabelOpponents.text));
	}
}
