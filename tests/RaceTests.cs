/*
 * Tests the race level. It covers spawning the saved car with its upgrades and its rivals, the
 * pedals, gears, tilt and touch steering, and the car's camera and lights. It also covers the race
 * camera, the rival AI, messages, damage icons, and the menu and restore actions. Prefs are set
 * after Host.Fresh and before Race, which loads highway1 and runs one frame so the highway's car,
 * rivals and labels exist. Press sends OnPress with a down flag, so a pedal stays held across
 * frames until it is released, while Click sends OnClick and then steps the given frames.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class RaceTests
{
	// Loads the example's race level (prefs set after Host.Fresh) and runs its first frame.
	internal static Highway Race()
	{
		Engine.LoadLevel("highway1");
		Engine.Step();
		return Host.Get<Highway>("highway");
	}

	static void Press(string button, bool down)
	{
		Engine.Send(GameObject.Find(button), "OnPress", down);
	}

	static void Click(string button, int frames)
	{
		Host.Click(GameObject.Find(button));
		Engine.Step(frames);
	}

	[Fact]
	public void RaceSpawnsTheSavedCarUpgradedAndTheOtherModelsAsRivals()
	{
		Host.Fresh();
		// The Granta gets saved levels for weight, engine, suspension and gearbox. The asserted
		// mass, power, torque, spring rate and part forces are what those levels give.
		ObscuredPrefs.SetString("PlayerCar", "Granta");
		ObscuredPrefs.SetInt("Granta_weight_level", 2);
		ObscuredPrefs.SetInt("Granta_engine_level", 1);
		ObscuredPrefs.SetInt("Granta_suspension_level", 3);
		ObscuredPrefs.SetInt("Granta_gearbox_level", 1);
		ObscuredPrefs.SetInt("money", 5000);
		ObscuredPrefs.SetBool("Mirror", true);
		ObscuredPrefs.SetBool("UseGyro", false);
		ObscuredPrefs.SetString("Lang", "EN");
		Highway hw = Race();
		Drivetrain dt = hw.car.GetComponent<Drivetrain>();
		MidatorCarDamage dmg = hw.car.GetComponent<MidatorCarDamage>();
		Assert.Equal("Granta", hw.car.name);
		Assert.Equal(1331f, hw.car.rigidbody.mass, 0.1f);
		Assert.Equal(110f, dt.maxPower, 0.01f);
		Assert.Equal(165f, dt.maxTorque, 0.01f);
		Assert.Equal(330f, dt.clutch.maxTorque, 0.01f);
		Assert.Equal(26620f, hw.car.GetComponent<Axles>().rearAxle.suspensionRate, 1f);
		Assert.Equal(220f, dmg.bp_engine.BreakForce, 0.01f);
		Assert.Equal(220f, dmg.bp_gearbox.ResidualForce, 0.01f);
		// The rivals are the other models in list order, Sedan then Coupe, and the Coupe starts at
		// (5, 0, 40).
		Assert.Equal(new[] { "Sedan", "Coupe" }, System.Array.ConvertAll(hw.RacerCar, c => c.name));
		Assert.Equal(new Vector3(5, 0, 40), hw.RacerCar[1].transform.position);
		Assert.Equal("5000", hw.LabelMoney.text);
		// The opponents label starts at 0 of the two rivals.
		Assert.Equal("0/2", hw.LabelOpponents.text);
		Assert.Equal(1, hw.lang);
		Assert.False(hw.car.GetComponent<AxisCarController>().useHyro);
		// With Mirror on, a mirror camera exists and shares the main camera's skybox material.
		Assert.Same(Host.Get<Skybox>("Cam").material, Host.Get<Skybox>("MirrorCamera(Clone)").material);
	}

	[Fact]
	public void ACarMissingFromTheRivalListRacesTheFirstModelsAndUnsetPrefsGiveDefaults()
	{
		// The bonus Brabus, and the Classic that the garage offers from the start.
		foreach (string name in new[] { "Brabus", "Classic" })
		{
			Host.Fresh();
			ObscuredPrefs.SetString("PlayerCar", name);
			// An unknown "de" gives the same lang value as EN in the previous test.
			ObscuredPrefs.SetString("Lang", "de");
			Highway hw = Race();
			Assert.Equal(name, hw.car.name);
			// A car that is not among the rivals' models races the first two, Granta and Sedan.
			// Unset prefs give mass 1100, money 0, gyro steering and no mirror camera.
			Assert.Equal(new[] { "Granta", "Sedan" }, System.Array.ConvertAll(hw.RacerCar, c => c.name));
			Assert.Equal(1100f, hw.car.rigidbody.mass);
			Assert.Equal("0", hw.LabelMoney.text);
			Assert.Equal(1, hw.lang);
			Assert.True(hw.car.GetComponent<AxisCarController>().useHyro);
			Assert.Null(GameObject.Find("MirrorCamera(Clone)"));
		}
	}

	[Fact]
	public void AcceleratorDrivesAndRevsTheCarAndTheBrakeSlowsIt()
	{
		Host.Fresh();
		Highway hw = Race();
		// The car starts in first with an empty tacho.
		Assert.Equal("1", hw.GearGauge.text);
		Assert.Equal(0f, hw.TachoGauge.fillAmount);
		Press("accel_button", true);
		// 200 frames of throttle take it forward into second with the revs partway up. 50 frames
		// of brake then take more than 7 off its speed.
		Engine.Step(200);
		Vector3 v = hw.car.rigidbody.velocity;
		Assert.True(v.z > 10 && hw.car.transform.position.z > 15, "drives forward");
		Assert.Equal("2", hw.GearGauge.text);
		Assert.InRange(hw.TachoGauge.fillAmount, 0.3f, 0.85f);
		Press("accel_button", false);
		Press("brake_button", true);
		Engine.Step(50);
		Assert.True(hw.car.rigidbody.velocity.z < v.z - 7, "brakes");
	}

	[Fact]
	public void GearButtonsShiftThroughNeutralIntoReverse()
	{
		Host.Fresh();
		Highway hw = Race();
		// One click down from first gives neutral, where the held throttle revs the engine but the
		// car stays at the origin. The next click gives reverse, which backs it up, and two clicks
		// up return it to first.
		Click("gear_down_button", 2);
		Assert.Equal("N", hw.GearGauge.text);
		Press("accel_button", true);
		Engine.Step(50);
		Assert.Equal(Vector3.zero, hw.car.transform.position);
		Assert.True(hw.TachoGauge.fillAmount > 0.5f, "revs in neutral");
		Click("gear_down_button", 75);
		Assert.Equal("R", hw.GearGauge.text);
		Assert.True(hw.car.rigidbody.velocity.z < -1, "backs up");
		Click("gear_up_button", 2);
		Click("gear_up_button", 2);
		Assert.Equal("1", hw.GearGauge.text);
	}

	[Fact]
	public void TiltSteersOnlyWithTheGyroOn()
	{
		foreach (bool gyro in new[] { true, false })
		{
			Host.Fresh();
			ObscuredPrefs.SetBool("UseGyro", gyro);
			Highway hw = Race();
			// A tilt of 0.5 to the right, with throttle held, moves and turns the car right only
			// when UseGyro is on.
			Input.acceleration = new Vector3(0.5f, 0, 0);
			Press("accel_button", true);
			Engine.Step(100);
			Assert.Equal(gyro, hw.car.transform.position.x > 1);
			Assert.Equal(gyro, hw.car.transform.forward.x > 0.1f);
		}
	}

	[Fact]
	public void ATouchDraggedRightOnTheSteeringAreaTurnsTheCarRight()
	{
		Host.Fresh();
		ObscuredPrefs.SetBool("UseGyro", false);
		Highway hw = Race();
		Press("accel_button", true);
		// The steering area is pressed, and the touch moves 250 to the right between frames, which
		// steers the car right.
		Press("rule_area", true);
		Input.touches = new[] { new Touch { position = new Vector2(700, 300) } };
		Engine.Step();
		Input.touches = new[] { new Touch { position = new Vector2(950, 300) } };
		Engine.Step(100);
		Assert.True(hw.car.transform.forward.x > 0.1f);
	}

	[Fact]
	public void CameraFliesIntoAndOutOfTheCarAndLightsCycle()
	{
		Host.Fresh();
		Highway hw = Race();
		AxisCarController ax = hw.car.GetComponent<AxisCarController>();
		Transform cam = GameObject.Find("Cam").transform;
		// The camera starts flying inside. By 52 frames it sits at CarCam with the inside meshes
		// shown.
		Assert.Equal(AxisCarController.CameraMode.FlyInside, ax.mode);
		Engine.Step(52);
		Assert.Equal(AxisCarController.CameraMode.InsideCar, ax.mode);
		Assert.True(ax.Inside_meshes[0].enabled && !ax.Outside_meshes[0].enabled);
		Assert.Equal(hw.car.transform.Find("CarCam").position, cam.position);
		// The cam button flies the camera out. At 26 frames it is more than 2 from both end
		// points, and 26 frames later it is Outside at CamP2.
		Click("cam_button", 26);
		Assert.Equal(AxisCarController.CameraMode.FlyOutside, ax.mode);
		Assert.InRange(cam.position.z, ax.CamP2.position.z + 2, ax.CamP1.position.z - 2);
		Engine.Step(26);
		Assert.Equal(AxisCarController.CameraMode.Outside, ax.mode);
		Assert.True(!ax.Inside_meshes[0].enabled && ax.Outside_meshes[0].enabled);
		Assert.Equal(ax.CamP2.position, cam.position);
		// The lights button cycles lightMode through 1, 2, 3 and 0. Dash emission is on except at
		// 0, the near spot is on only at 2, and the far spot only at 3.
		float[] dash = { 1, 1, 1, 0 };
		bool[] near = { false, true, false, false }, far = { false, false, true, false };
		for (int i = 0; i < 4; i++)
		{
			Click("lights_button", 1);
			Assert.Equal((i + 1) % 4, ax.lightMode);
			Assert.Equal(dash[i], ax.lightMaterials[0].GetFloat("_EmissionLM"));
			Assert.Equal(near[i], ax.Spotlight.gameObject.activeSelf);
			Assert.Equal(far[i], ax.SpotlightFar.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BackLightsShowOnlyWhileBrakingOutsideTheCar()
	{
		Host.Fresh();
		Highway hw = Race();
		GameObject front = hw.car.transform.Find("FrontLight1").gameObject, back = hw.car.transform.Find("BackLight1").gameObject;
		// Braking while inside the car shows neither lamp. Once the camera is outside, front and
		// back lights are on while braking, and the back ones go off two frames after release.
		Press("brake_button", true);
		Engine.Step(55);
		Assert.False(front.activeSelf || back.activeSelf);
		Click("cam_button", 55);
		Assert.True(front.activeSelf && back.activeSelf);
		Press("brake_button", false);
		Engine.Step(2);
		Assert.True(front.activeSelf && !back.activeSelf);
	}

	[Fact]
	public void RaceCameraGlidesFromTheStartViewThenFollowsShortOfWalls()
	{
		Host.Fresh();
		Highway hw = Race();
		Transform camP2 = hw.car.GetComponent<AxisCarController>().CamP2;
		// At 25 frames the camera point is still gliding from the start view, at y 6.25 and z -13.
		// By 55 frames it follows at (0, 2.5, -6).
		Engine.Step(25);
		Assert.Equal(Highway.CameraMode.cmRaceBegin, hw.cameraMode);
		Assert.Equal(6.25f, camP2.position.y, 0.01f);
		Assert.Equal(-13f, camP2.position.z, 0.01f);
		Engine.Step(30);
		Assert.Equal(Highway.CameraMode.cmRace, hw.cameraMode);
		Assert.Equal(new Vector3(0, 2.5f, -6), camP2.position);
		// The wall is centred at z -3 and is 0.5 thick, so its front face is at -2.75, between the
		// car and the follow point. The camera is pulled in to between that face and -2.
		GameObject wall = Host.Make("wall", typeof(BoxCollider));
		wall.transform.position = new Vector3(0, 2, -3);
		wall.GetComponent<BoxCollider>().size = new Vector3(10, 10, 0.5f);
		Engine.Step();
		Assert.InRange(camP2.position.z, -2.75f, -2f);
	}

	[Fact]
	public void RivalsStartTheirAIAndDriveOffEvenFromNeutral()
	{
		Host.Fresh();
		Engine.LoadLevel("highway1");
		// The second example model is put in gear 1 before the first frame, neutral as the test
		// name has it. It races as RacerCar[0], the Sedan starting at (-5, 0, 40), and must still
		// drive off and reach second.
		Host.Get<Highway>("highway").OpponentsExample[1].GetComponent<Drivetrain>().gear = 1;
		Engine.Step(250);
		GameObject sedan = Host.Get<Highway>("highway").RacerCar[0];
		Assert.True(Vector3.Distance(new Vector3(-5, 0, 40), sedan.transform.position) > 1);
		Assert.True(sedan.GetComponent<Drivetrain>().gear >= 2);
	}

	[Fact]
	public void RivalsTargetOnlyIntactCars()
	{
		// The Sedan has the player on its left and the Coupe on its right; it turns to the intact one,
		// even where its weight for the player is the higher (seed 0).
		for (int wrecked = 0; wrecked < 2; wrecked++)
		{
			Host.Fresh();
			Random.InitState(0);
			Highway hw = Race();
			// The player is moved to (-15, 0, 50). The first pass wrecks the player and the second
			// wrecks the Coupe.
			hw.car.transform.position = new Vector3(-15, 0, 50);
			GameObject wreck = wrecked == 0 ? hw.car : hw.RacerCar[1];
			DamageTests.Hit(wreck, new Vector3(0, 0.5f, 1.8f), DamageTests.Wall(), 20);
			// SelectTarget runs again after the hit so the choice sees the wreck. forward.x > 0
			// means the Sedan turned right toward the Coupe.
			hw.RacerCar[0].GetComponent<AxisCarController>().SelectTarget();
			Engine.Step(150);
			Assert.Equal(wrecked == 0, hw.RacerCar[0].transform.forward.x > 0);
		}
	}

	[Fact]
	public void AStuckRivalBacksUpWithBrakeLightsThenAttacksAgain()
	{
		Host.Fresh();
		Highway hw = Race();
		GameObject sedan = hw.RacerCar[0];
		AxisCarController ai = sedan.GetComponent<AxisCarController>();
		// With the Coupe wrecked and the player ahead at (-5, 0, 100), the player is the Sedan's
		// only target.
		DamageTests.Hit(hw.RacerCar[1], new Vector3(0, 0.5f, 1.8f), DamageTests.Wall(), 20);
		hw.car.transform.position = new Vector3(-5, 0, 100);
		ai.SelectTarget();
		// A huge mass keeps the Sedan still, so it brakes as stuck, but only after more than a
		// second. Back at normal mass it takes gear 0 with its back light on and reverses from z
		// 40 to between 34 and 35.5. It then throttles again, and the light goes off.
		sedan.rigidbody.mass = 1e9f;
		Assert.True(Engine.StepUntil(() => ai.brake_pedal, 80));
		Assert.True(Time.timeSinceLevelLoad > 1);
		sedan.rigidbody.mass = 1100;
		Engine.Step(5);
		Assert.Equal(0, sedan.GetComponent<Drivetrain>().gear);
		Assert.True(sedan.transform.Find("BackLight1").gameObject.activeSelf);
		Assert.True(Engine.StepUntil(() => ai.throttle_pedal, 200));
		Assert.InRange(sedan.transform.position.z, 34f, 35.5f);
		Engine.Step(5);
		Assert.False(sedan.transform.Find("BackLight1").gameObject.activeSelf);
	}

	[Fact]
	public void BigMessageFliesInHoldsAndFliesOutWhileTheMiniMessageFades()
	{
		Host.Fresh();
		Highway hw = Race();
		Transform big = hw.LabelMessage.transform;
		UILabel mini = hw.LabelMiniMessage;
		// The big label enters at x 1280, keeping its y, nears 0 by 50 frames, then leaves to the
		// left and is hidden after about 120 frames. The mini label fades in over 25 frames, out
		// by 50, and is hidden by 65.
		big.localPosition = new Vector3(0, 100, 0);
		hw.ShowInfoMessage("HELLO", "hi", false);
		Assert.True(big.gameObject.activeSelf && mini.gameObject.activeSelf);
		Assert.Equal(new Vector3(1280, 100, 0), big.localPosition);
		Engine.Step(10);
		Assert.InRange(big.localPosition.x, 900f, 970f);
		Assert.InRange(mini.color.a, 0.55f, 0.65f);
		Engine.Step(15);
		Assert.InRange(mini.color.a, 0.9f, 1f);
		Engine.Step(25);
		Assert.InRange(big.localPosition.x, -40f, 0f);
		Assert.True(mini.color.a < 0.1f);
		Engine.Step(15);
		Assert.False(mini.gameObject.activeSelf);
		Engine.Step(50);
		Assert.InRange(big.localPosition.x, -1280f, -100f);
		Engine.Step(20);
		Assert.False(big.gameObject.activeSelf);
		hw.AddMoney(700);
		// UpdateStats writes the total to LabelMoney.
		hw.UpdateStats();
		Assert.Equal("700", hw.LabelMoney.text);
	}

	[Fact]
	public void NoMoneyMessageIsAMiniMessageInTheLanguage()
	{
		foreach (string lang in new[] { "RU", "EN" })
		{
			Host.Fresh();
			ObscuredPrefs.SetString("Lang", lang);
			Highway hw = Race();
			hw.ShowNoMoneyMessage();
			Assert.Equal(lang == "EN" ? "NOT ENOUGH MONEY!" : "МАЛО ДЕНЕГ!", hw.LabelMiniMessage.text);
		}
	}

	[Fact]
	public void DamageIconsShowTheWeakestPartFromGreenToBlack()
	{
		Host.Fresh();
		Highway hw = Race();
		UISprite[] icons = { Host.Get<UISprite>("IconWheels"), Host.Get<UISprite>("IconSuspension"), Host.Get<UISprite>("IconEngine"), Host.Get<UISprite>("IconGearbox") };
		// Four frames let the icons update. A heavy hit at the rear left corner turns wheels and
		// suspension black, while engine and gearbox stay nearly green.
		Engine.Step(4);
		foreach (UISprite icon in icons) Assert.Equal(Color.green, icon.color);
		DamageTests.Hit(hw.car, new Vector3(-1.3f, 0, -1.3f), DamageTests.Wall(), 50);
		Engine.Step(4);
		Assert.Equal(Color.black, icons[0].color);
		Assert.Equal(Color.black, icons[1].color);
		foreach (UISprite icon in new[] { icons[2], icons[3] }) Assert.True(icon.color.r > 0.05f && icon.color.g > 0.9f);
	}

	[Fact]
	public void ChangeModeSwapsPanelsAndRestorePutsTheCarAtTheNearestOpenNav()
	{
		Host.Fresh();
		Highway hw = Race();
		hw.ChangeMode(Highway.HMenuMode.hmMenu);
		Assert.True(!hw.GamePanels[0].activeSelf && hw.MenuPanels[0].activeSelf);
		hw.ChangeMode(Highway.HMenuMode.hmGame);
		Assert.True(hw.GamePanels[0].activeSelf && !hw.MenuPanels[0].activeSelf);
		foreach (int closed in new[] { 4, 2 })
		{
			// The car is dropped at (30, 5, 180) facing sideways. RestorePlayerCar sets it upright
			// at y 1 on an open nav: z 200 when nav 4 is closed and z 100 when nav 2 is closed.
			Host.Get<MidatorRoad>("Road0").ClosedNavs = new[] { closed };
			hw.car.transform.position = new Vector3(30, 5, 180);
			hw.car.transform.rotation = Quaternion.Euler(0, 90, 0);
			hw.RestorePlayerCar();
			Assert.Equal(new Vector3(30, 1, closed == 2 ? 100 : 200), hw.car.transform.position);
			Assert.Equal(Quaternion.identity, hw.car.transform.rotation);
		}
	}
}
