/*
 * Tests the level scripts: part buttons that tune and save the player's car, the acceleration
 * measure and its leaderboard label, the bonus car trigger, exploding barrels, water, and the
 * night lights. Each test begins with Host.Fresh so the static engine starts anew. It then sets
 * the prefs it needs, loads a level and steps frames before checking. The helpers build what a
 * scene would hold: labels under a parent, a race on highway1, a Granta prefab carrying five
 * upgrades, upgrade buttons with their two labels, and lit materials. Tuning and Measured load the
 * level but leave the first step to the caller, so objects made after them still get Awake on that
 * step.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Hangs the label under the parent so that Transform.Find on the parent reaches it by name.
	/// </summary>
	static UILabel Label(string name, Transform parent)
	{
		GameObject go = Host.Make(name, typeof(UILabel));
		go.transform.parent = parent;
		return go.GetComponent<UILabel>();
	}

	/// <summary>
	/// Runs one frame after loading so the highway has spawned the player's car before the test
	/// reads it.
	/// </summary>
	static Highway Race()
	{
		Engine.LoadLevel("highway1");
		Engine.Step();
		return Host.Get<Highway>("highway");
	}

	// The Granta prefab gets an "Upgradable" with five parts; shifter and shortgear share a kind.
	static void Tuning(string lang)
	{
		Host.Fresh();
		// The language is saved before the level loads; the exclusion test passes RU to get the
		// Russian captions and notes.
		ObscuredPrefs.SetString("Lang", lang);
		GameObject car = (GameObject)Resources.Load("Granta");
		Upgradable u = Host.Make("Upgradable", typeof(Upgradable)).GetComponent<Upgradable>();
		// The Upgradable hangs under the prefab itself, so every Granta the level spawns carries
		// it.
		u.transform.parent = car.transform;
		u.car_name = "Granta";
		u.isReal = true;
		u.powa = 100;
		// Names and kinds are paired by index. Only the turbo scales power, with a k_powa of 1.2;
		// every other factor is 1.
		string[] names = { "turbo", "dudki", "shifter", "shortgear", "tacho" };
		string[] kinds = { "engine", "exhaust", "gearbox", "gearbox", "gauge" };
		u.upgrades = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			Upgrade p = Host.Make(names[i], typeof(Upgrade)).GetComponent<Upgrade>();
			p.transform.parent = u.transform;
			p.kind = kinds[i];
			// The English caption is the upper-case name and the Russian one is the name plus "
			// (RU)", so the buttons read back TURBO or "dudki (RU)".
			p.cap_eng = names[i].ToUpper();
			p.cap_rus = names[i] + " (RU)";
			p.k_powa = i == 0 ? 1.2f : 1;
			p.k_powa_rmp = p.k_max_rmp = p.k_moment = p.k_moment_rmp = 1;
			u.upgrades[i] = p.gameObject;
		}
		// The dial starts inactive. Installing the tacho part must show it, which the test checks
		// with GameObject.Find, since Find returns only active objects.
		u.tacho = new GameObject("TachoDial");
		u.tacho.transform.parent = car.transform;
		u.tacho.SetActive(false);
		// The edited prefab is registered as an asset before the level loads. The caller adds its
		// buttons before the first Engine.Step.
		Engine.MakeAsset(car);
		Engine.LoadLevel("highway1");
	}

	/// <summary>
	/// The button gets the two child labels the tests read: Label holds the caption, and
	/// LabelAlready holds the installed or excluded note. exclude lists the car names the part may
	/// not go into.
	/// </summary>
	static GameObject Button(string part, params string[] exclude)
	{
		GameObject b = Host.Make("Button_" + part, typeof(UIPlaySound), typeof(UpgradeButton));
		Label("Label", b.transform);
		Label("LabelAlready", b.transform);
		b.GetComponent<UpgradeButton>().upgrade_caption = part;
		b.GetComponent<UpgradeButton>().exclude = exclude;
		return b;
	}

	static UILabel Text(GameObject button, string label)
	{
		return button.transform.Find(label).GetComponent<UILabel>();
	}

	/// <summary>
	/// Four of the five parts get buttons. After the first step the car's power, shift time and
	/// final drive are kept as baselines.
	/// </summary>
	[Fact]
	public void PartButtonsInstallOnePartPerKindTuneTheCarAndAreAppliedAtStart()
	{
		Tuning("EN");
		GameObject turbo = Button("turbo"), shifter = Button("shifter"), shortgear = Button("shortgear"), tacho = Button("tacho");
		Host.Get<Highway>("highway").upgButtons = new GameObject[] { turbo, shifter, shortgear, tacho };
		Engine.Step();
		GameObject car = Host.Get<Highway>("highway").car;
		Drivetrain d = car.GetComponent<Drivetrain>();
		float power = d.maxPower, shift = d.shiftTime, ratio = d.finalDriveRatio;
		Assert.Equal("TURBO", Text(turbo, "Label").text);
		Assert.Equal("", Text(turbo, "LabelAlready").text);

		// Installing the turbo multiplies maxPower by 1.2 and marks the sound controller. It saves
		// 1 under the key made of the car name, an underscore and the part name.
		Host.Click(turbo);
		Assert.Equal("installed", Text(turbo, "LabelAlready").text);
		Assert.Equal(power * 1.2f, d.maxPower, 3);
		Assert.True(car.GetComponent<SoundController>().hasTurbo);
		Assert.Equal(1, ObscuredPrefs.GetInt("Granta_turbo"));
		// The shifter is expected to cut the shift time to a fifth of the baseline.
		Host.Click(shifter);
		Assert.Equal(shift / 5, d.shiftTime, 5);
		// The short gear is of the shifter's kind, so the shifter comes out.
		Host.Click(shortgear);
		Assert.Equal(shift, d.shiftTime, 5);
		Assert.Equal(ratio * 1.25f, d.finalDriveRatio, 5);
		Assert.Equal(0, ObscuredPrefs.GetInt("Granta_shifter"));
		Assert.Equal("", Text(shifter, "LabelAlready").text);
		Assert.Equal("installed", Text(shortgear, "LabelAlready").text);
		// The shifter's button acts on the saved state: the shifter goes back in the short gear's place.
		Host.Click(shifter);
		Assert.Equal(shift / 5, d.shiftTime, 5);
		Assert.Equal(ratio, d.finalDriveRatio, 5);
		Assert.Equal("installed", Text(shifter, "LabelAlready").text);
		Assert.Equal("", Text(shortgear, "LabelAlready").text);
		Host.Click(tacho);
		Assert.NotNull(GameObject.Find("TachoDial"));
		// A second click on an installed part removes it and brings power back to the baseline.
		Host.Click(turbo);
		Assert.Equal("", Text(turbo, "LabelAlready").text);
		Assert.Equal(power, d.maxPower, 3);
		Assert.False(car.GetComponent<SoundController>().hasTurbo);

		// Reloading the race applies the saved parts at start: the shifter and tacho are still in,
		// and the removed turbo is not.
		d = Race().car.GetComponent<Drivetrain>();
		Assert.Equal(shift / 5, d.shiftTime, 5);
		Assert.Equal(power, d.maxPower, 3);
		Assert.NotNull(GameObject.Find("TachoDial"));
	}

	[Fact]
	public void PartExcludedForTheCarShowsRedStaysSilentAndIgnoresClicks()
	{
		Tuning("RU");
		// dudki lists Granta among its excluded cars, while turbo lists only brabus, so on the
		// Granta only dudki is refused.
		GameObject dudki = Button("dudki", "Granta"), turbo = Button("turbo", "brabus");
		Host.Get<Highway>("highway").upgButtons = new GameObject[] { dudki, turbo };
		Engine.Step();
		// With RU the caption comes from cap_rus.
		Assert.Equal("dudki (RU)", Text(dudki, "Label").text);
		Assert.Equal("не устанавливается в это авто", Text(dudki, "LabelAlready").text);
		Assert.Equal(Color.red, Text(dudki, "LabelAlready").color);
		// An excluded button is muted through its UIPlaySound volume. Clicking it changes neither
		// the saved flag nor the car's sound.
		Assert.Equal(0, dudki.GetComponent<UIPlaySound>().volume);
		Host.Click(dudki);
		Assert.Equal(0, ObscuredPrefs.GetInt("Granta_dudki"));
		Assert.False(Host.Get<Highway>("highway").car.GetComponent<SoundController>().hasDrossels);
		Host.Click(turbo);
		Assert.Equal("установлено", Text(turbo, "LabelAlready").text);
	}

	/// <summary>
	/// Adds a Measure with its four labels before the first step, then holds the accelerator so the
	/// run starts.
	/// </summary>
	static Measure Measured()
	{
		Engine.LoadLevel("highway1");
		Measure m = Host.Make("measure", typeof(Measure)).GetComponent<Measure>();
		m.la100kmh = Label("la100kmh", m.transform);
		m.la400m = Label("la400m", m.transform);
		m.la1000m = Label("la1000m", m.transform);
		m.laMaxSpeed = Label("laMaxSpeed", m.transform);
		Engine.Step();
		Engine.Send(GameObject.Find("accel_button"), "OnPress", true);
		return m;
	}

	static float Number(UILabel label)
	{
		// Takes the text between the colon and the first space: "Accel 0-100km/h:7.3 s" gives 7.3.
		return float.Parse(label.text.Split(':')[1].Split(' ')[0]);
	}

	[Fact]
	public void MeasureTimesTheRunKeepsTheTopSpeedAndSavesTheBest0To100()
	{
		Host.Fresh();
		Measure m = Measured();
		Transform car = Host.Get<Highway>("highway").car.transform;
		float at400 = 0;
		Assert.True(Engine.StepUntil(() =>
		{
			// at400 keeps the last time the car was still short of 400 m, which is about when it
			// crossed. The run gets up to 2000 frames to reach 1000 m.
			if (car.position.z < 400) at400 = Time.timeSinceLevelLoad;
			return car.position.z >= 1000;
		}, 2000));
		// The best time and its flag are saved during the run. The label prints the time with one
		// decimal and " s", so 7.31 shows as "7.3 s".
		float best = ObscuredPrefs.GetFloat("result_100kmh");
		Assert.True(ObscuredPrefs.GetBool("b_result_100mkh"));
		Assert.InRange(best, 5, 10);
		Assert.Equal("Accel 0-100km/h:" + best.ToString(".0 s"), m.la100kmh.text);
		// Timing starts as the car moves, 2 s after the level loads.
		Assert.InRange(Number(m.la400m) - (at400 - 2), -0.1f, 0.1f);
		Assert.InRange(Number(m.la1000m) - (Time.timeSinceLevelLoad - 2), -0.1f, 0.1f);
		// The top speed text is kept to check that braking afterwards does not lower it.
		string top = m.laMaxSpeed.text;
		Assert.InRange(Number(m.laMaxSpeed), 150, 200);

		Engine.Send(GameObject.Find("accel_button"), "OnPress", false);
		Engine.Send(GameObject.Find("brake_button"), "OnPress", true);
		Engine.Step(200);
		Assert.InRange(car.rigidbody.velocity.z, 0, 20);
		Assert.Equal(top, m.laMaxSpeed.text);
		// A collision on the measure object ends the run, and the menu loads on the next frame.
		Engine.Send(m.gameObject, "OnCollisionEnter", new Collision());
		Engine.Step();
		Assert.Equal("menu", Application.loadedLevelName);

		// These are made after the menu loads. With a time saved, the leaderboard label keeps
		// Button_SubmitScore active and prints the best as "00.00", so 7.31 shows as "07.31".
		GameObject submit = Host.Make("Button_SubmitScore");
		TextMesh board = Host.Make("lbResult100kmh", typeof(TextMesh), typeof(lbResult100kmh)).GetComponent<TextMesh>();
		Engine.Step();
		Assert.Equal("My time: " + best.ToString("00.00"), board.text);
		Assert.True(submit.activeSelf);
	}

	[Fact]
	public void ASlowerRunOrTheBonusCarKeepsTheSavedTime()
	{
		Host.Fresh();
		// A saved 3 s is beyond this run. After 500 frames the car is already past the checked
		// speed, yet the saved value is unchanged.
		ObscuredPrefs.SetFloat("result_100kmh", 3);
		Measured();
		Engine.Step(500);
		Assert.InRange(Host.Get<Highway>("highway").car.rigidbody.velocity.z, 27.78f, 60);
		Assert.Equal(3, ObscuredPrefs.GetFloat("result_100kmh"));

		Host.Fresh();
		// With the bonus Brabus the run is not recorded at all, and the flag stays unset.
		ObscuredPrefs.SetString("PlayerCar", "Brabus");
		Measured();
		Engine.Step(500);
		Assert.InRange(Host.Get<Highway>("highway").car.rigidbody.velocity.z, 27.78f, 60);
		Assert.False(ObscuredPrefs.GetBool("b_result_100mkh", false));
	}

	[Fact]
	public void LeaderboardWithoutAResultSaysSoAndHidesTheSubmitButton()
	{
		Host.Fresh();
		// The button is active when made; with no saved time the label hides it.
		GameObject submit = Host.Make("Button_SubmitScore");
		TextMesh en = Host.Make("lbResult100kmh", typeof(TextMesh), typeof(lbResult100kmh)).GetComponent<TextMesh>();
		Engine.Step();
		Assert.Equal("My time: no result yet", en.text);
		Assert.False(submit.activeSelf);
		// Now no button is found: the label alone still shows.
		ObscuredPrefs.SetString("Lang", "RU");
		TextMesh ru = Host.Make("lbResult100kmh", typeof(TextMesh), typeof(lbResult100kmh)).GetComponent<TextMesh>();
		Engine.Step();
		Assert.Equal("Мое время: пока нет результата", ru.text);
	}

	[Fact]
	public void BonusTriggerMakesBrabusThePlayersCarAndReloadsTheLevel()
	{
		Host.Fresh();
		Highway hw = Race();
		// The trigger accepts the car's own collider. The choice is saved at once, and within two
		// frames the level reloads with the Brabus and its "brabus" object.
		Engine.Send(GameObject.Find("BrabusGift"), "OnTriggerEnter", hw.car.GetComponent<Collider>());
		Assert.Equal("Brabus", ObscuredPrefs.GetString("PlayerCar"));
		Engine.Step(2);
		Assert.Equal("Brabus", Host.Get<Highway>("highway").car.name);
		Assert.NotNull(GameObject.Find("brabus"));
	}

	[Fact]
	public void BarrelTouchedByTheCarExplodesOnceDentingAndPushingIt()
	{
		Host.Fresh();
		Highway hw = Race();
		PowerUp barrel = Host.Get<PowerUp>("PowerUp");
		// Exactly one of the two barrel models is active at start.
		Assert.NotEqual(barrel.barrels[0].activeSelf, barrel.barrels[1].activeSelf);
		hw.car.transform.position = new Vector3(0, 0, 118);
		MeshFilter body = hw.car.transform.Find("Body").GetComponent<MeshFilter>();
		Vector3[] shape = body.mesh.vertices;
		// A wheel collider counts as the car. The barrel hides and plays its sound, the body mesh
		// is dented, the engine is damaged, and the car is thrown backwards.
		Engine.Send(barrel.gameObject, "OnTriggerEnter", hw.car.transform.Find("Wheels/Wheel1").GetComponent<Collider>());
		Assert.False(barrel.barrels[0].activeSelf || barrel.barrels[1].activeSelf);
		Assert.True(barrel.audio.isPlaying);
		Assert.NotEqual(shape, body.mesh.vertices);
		Assert.True(hw.car.GetComponent<MidatorCarDamage>().bp_engine.condition < 1);
		Assert.True(hw.car.rigidbody.velocity.z < -5);

		// The barrel fires only once: a second touch, with the velocity zeroed first, leaves the
		// car still.
		hw.car.rigidbody.velocity = Vector3.zero;
		Engine.Send(barrel.gameObject, "OnTriggerEnter", hw.car.GetComponent<Collider>());
		Assert.Equal(Vector3.zero, hw.car.rigidbody.velocity);

		// The explosion steps through a sprite sheet. Its offset is (0, 0.75) at first and (0.25,
		// 0.75) five frames later, one cell to the right; 45 frames after that the sprite is
		// hidden.
		Material sheet = barrel.explosion_sprite.renderer.material;
		Assert.Equal(new Vector2(0, 0.75f), sheet.GetTextureOffset("_MainTex"));
		Engine.Step(5);
		Assert.Equal(new Vector2(0.25f, 0.75f), sheet.GetTextureOffset("_MainTex"));
		Engine.Step(45);
		Assert.False(barrel.explosion_sprite.activeSelf);
	}

	[Fact]
	public void WaterGivesTheCarDragAndTheCameraItsFogUntilTheyLeave()
	{
		Host.Fresh();
		// Red is set before the race so the test can see that colour come back once the car leaves
		// the water.
		RenderSettings.fogColor = Color.red;
		Highway hw = Race();
		Rigidbody car = hw.car.rigidbody;
		// Below the surface at z -300 the car is in the water. Drag 3 follows on the next frame,
		// while the fog and its colour take up to 100 frames.
		car.transform.position = new Vector3(0, -5, -300);
		Engine.Step();
		Assert.Equal(3, car.drag);
		Engine.Step(100);
		Assert.True(RenderSettings.fog);
		Assert.Equal(new Color(0f, 0.3f, 0.5f), RenderSettings.fogColor);
		// Back at the origin the drag returns to 0 on the next frame, and within 100 frames the
		// fog goes off with its old colour.
		car.transform.position = Vector3.zero;
		Engine.Step();
		Assert.Equal(0, car.drag);
		Engine.Step(100);
		Assert.False(RenderSettings.fog);
		Assert.Equal(Color.red, RenderSettings.fogColor);
	}

	/// <summary>
	/// Gives the object a fresh material and returns renderer.material, the per-renderer instance
	/// the light scripts write _EmissionLM to.
	/// </summary>
	static Material Lit(string name, Type script)
	{
		GameObject go = Host.Make(name, typeof(MeshRenderer), script);
		go.renderer.sharedMaterial = new Material((Shader)null);
		return go.renderer.material;
	}

	[Fact]
	public void LightsAndEmissionFollowNightCheckedNowAndThen()
	{
		Host.Fresh();
		Engine.LoadLevel("highway1");
		Material lamp = Lit("lamp", typeof(Illumination)), sign = Lit("sign", typeof(ForceIllumination));
		nstolb post = Host.Make("post", typeof(nstolb)).GetComponent<nstolb>();
		post.lights = new Transform[] { new GameObject("bulb").transform };
		// The level starts at night. Two frames let it spawn its vehicle and traffic car, and let
		// the scripts apply the night emission and lights.
		Engine.Step(2);
		Highway hw = Host.Get<Highway>("highway");
		Vehicle v = GameObject.Find("Vehicle(Clone)").GetComponent<Vehicle>();
		MidatorCarEffects traffic = GameObject.Find("TrafficCar(Clone)").GetComponent<MidatorCarEffects>();
		Assert.Equal(2, lamp.GetFloat("_EmissionLM"));
		Assert.Equal(4, sign.GetFloat("_EmissionLM"));
		Assert.True(post.lights[0].gameObject.activeSelf);
		Assert.True(v.lights[0].gameObject.activeSelf);
		Assert.Equal(3, v.renderer.material.GetFloat("_EmissionLM"));
		Assert.True(traffic.lights[0].gameObject.activeSelf);
		Assert.Equal(2, traffic.renderer.material.GetFloat("_EmissionLM"));
		// Without a switch nothing is touched.
		lamp.SetFloat("_EmissionLM", 7);
		Engine.Step(400);
		Assert.Equal(7, lamp.GetFloat("_EmissionLM"));

		// Day is set on both the highway and MidatorScene. The vehicles switch off on the next
		// frame, but the lamp and post change only on their periodic check within 400 frames; the
		// forced sign keeps 4.
		hw.isNight = false;
		Host.Get<MidatorScene>("MidatorScene").isNight = false;
		Engine.Step();
		Assert.False(v.lights[0].gameObject.activeSelf);
		Assert.Equal(0, v.renderer.material.GetFloat("_EmissionLM"));
		Assert.False(traffic.lights[0].gameObject.activeSelf);
		Assert.Equal(0, traffic.renderer.material.GetFloat("_EmissionLM"));
		Assert.Equal(7, lamp.GetFloat("_EmissionLM"));
		Engine.Step(400);
		Assert.Equal(0, lamp.GetFloat("_EmissionLM"));
		Assert.False(post.lights[0].gameObject.activeSelf);
		Assert.Equal(4, sign.GetFloat("_EmissionLM"));
	}
}
