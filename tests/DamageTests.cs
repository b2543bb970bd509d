/*
 * Drives the car damage code through whole races and reads back what it changed: mesh vertices and
 * colours, part conditions, detached parts, the wasted count, money, labels and saved
 * ObscuredPrefs values. Hit builds the Collision that the physics layer never detects itself and
 * sends it to one car. Wall gives a collider on no car, so tests can compare hits by the player,
 * by a rival and by scenery.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class DamageTests
{
	// Delivers a collision to the car as the engine would: one contact at a point given in the
	// car's space, pushing toward the car's centre, so its force is speed / 50 (full at 50); then
	// touches at the same point as a second contact.
	internal static void Hit(GameObject car, Vector3 local, Collider other, float speed, Collider then = null)
	{
		Vector3 p = car.transform.TransformPoint(local);
		// The normal runs from the contact point toward the car's position, so it pushes into the
		// car.
		Vector3 n = (car.transform.position - p).normalized;
		Collision c = new Collision();
		c.contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = car.GetComponent<Collider>(), otherCollider = other } };
		// With a second collider the array is rebuilt as two contacts at the same point and
		// normal, the original first, so the handler meets the other car before the touching one.
		if (then != null) c.contacts = new[] { c.contacts[0], new ContactPoint { point = p, normal = n, thisCollider = car.GetComponent<Collider>(), otherCollider = then } };
		c.relativeVelocity = n * speed;
		// The car's OnCollisionEnter handlers run inside this call, as the asserts right after
		// each Hit expect to see the whole effect.
		Engine.Send(car, "OnCollisionEnter", c);
	}

	// A collider without a rigidbody or tag: nobody's car.
	internal static Collider Wall()
	{
		return Host.Make("wall", typeof(BoxCollider)).GetComponent<Collider>();
	}

	static MidatorBreakablePart Part(GameObject car, string name)
	{
		return car.transform.Find(name).GetComponent<MidatorBreakablePart>();
	}

	[Fact]
	public void ACollisionDentsAndDarkensTheBodyAndDamagesThePartsNearItMost()
	{
		Host.Fresh();
		// A second, smaller mesh in front of the windscreen keeps its own integrity and saved shape.
		GameObject prefab = (GameObject)Resources.Load("Granta");
		GameObject cabin = new GameObject("Cabin");
		cabin.transform.SetParent(prefab.transform);
		Mesh small = new Mesh();
		small.vertices = new[] { new Vector3(0, 0.7f, 2), new Vector3(0, 1.2f, 1.2f) };
		cabin.AddComponent<MeshFilter>().sharedMesh = small;
		Engine.MakeAsset(cabin);
		MidatorCarDamage pd = prefab.GetComponent<MidatorCarDamage>();
		pd.optionalMeshList = new[] { pd.optionalMeshList[0], cabin.GetComponent<MeshFilter>() };
		Highway hw = RaceTests.Race();
		GameObject car = hw.car;
		// cab is read from the race car's own mesh while small stays the prefab's mesh; the
		// asserts below expect cab to dent and come back, and small to keep its vertices.
		Mesh cab = car.transform.Find("Cabin").GetComponent<MeshFilter>().mesh;
		// Off the origin, so the body's own space is not the world's; the front light comes back with the mesh.
		car.transform.position = new Vector3(0, 0, -40);
		Part(car, "FrontLight1").RestoreByMeshCondition = true;
		Mesh mesh = car.transform.Find("Body").GetComponent<MeshFilter>().mesh;
		Vector3[] before = mesh.vertices;
		Hit(car, new Vector3(0, 0.5f, 2.6f), hw.RacerCar[0].GetComponent<Collider>(), 10);
		// Vertex 17 is (0, 0.7, 2.2) at the front, vertex 9 is (0, -0.7, -2.2) at the back.
		Assert.NotEqual(before[17], mesh.vertices[17]);
		// A dented vertex has its red channel set to 0, while the untouched rear vertex keeps 255.
		Assert.Equal(0, mesh.colors32[17].r);
		Assert.Equal(before[9], mesh.vertices[9]);
		Assert.Equal(255, mesh.colors32[9].r);
		Assert.NotEqual(small.vertices[0], cab.vertices[0]);
		float engine = Part(car, "EnginePos").condition, gearbox = Part(car, "GearboxPos").condition;
		Assert.True(engine < gearbox && gearbox < 1, engine + " " + gearbox);
		// The drivetrain's engine condition is half the part's condition plus a half: a part at
		// 0.8 gives 0.9.
		Assert.Equal(0.5f + engine / 2, car.GetComponent<Drivetrain>().conditionEngine, 0.001f);
		Wheel front = car.transform.Find("Wheels/Wheel1").GetComponent<Wheel>(), rear = car.transform.Find("Wheels/Wheel3").GetComponent<Wheel>();
		Assert.True(front.damageAngle < rear.damageAngle && rear.damageAngle < 0);
		Assert.True(front.condition < rear.condition && rear.condition < 1);
		Assert.True(!Part(car, "FrontLight1").gameObject.activeSelf && !Part(car, "BackLight1").broken);
		// The hood is unparented from the car but stays in the scene with a rigidbody, and a
		// debris clone is spawned.
		Assert.Null(car.transform.Find("Hood"));
		Assert.NotNull(GameObject.Find("Hood").rigidbody);
		Assert.NotNull(GameObject.Find("Debris(Clone)"));
		// A restore to 0.2 does not yet bring the light back; the full restore returns both
		// meshes, the front vertex colour and the light.
		car.GetComponent<MidatorCarDamage>().RestoreMesh(0.2f);
		Assert.False(Part(car, "FrontLight1").gameObject.activeSelf);
		car.GetComponent<MidatorCarDamage>().RestoreMesh(1);
		Assert.Equal(before, mesh.vertices);
		Assert.Equal(small.vertices, cab.vertices);
		Assert.Equal(255, mesh.colors32[17].r);
		Assert.True(Part(car, "FrontLight1").gameObject.activeSelf);
	}

	[Fact]
	public void EngineFireGrowsStageByStageAsItsConditionFalls()
	{
		Host.Fresh();
		Highway hw = RaceTests.Race();
		Transform engine = hw.car.transform.Find("EnginePos");
		ParticleEmitter f1 = engine.Find("Fire1(Clone)").particleEmitter, f2 = engine.Find("Fire2(Clone)").particleEmitter;
		ParticleEmitter f3 = engine.Find("Fire3(Clone)/Fire").particleEmitter, smoke = engine.Find("Fire3(Clone)/Smoke").particleEmitter;
		Collider wall = Wall();
		// Each hit 1 unit before the engine takes 28 of its 200: 0.86, 0.72, 0.58, 0.44, 0.30, 0.16.
		foreach (int stage in new[] { 0, 0, 1, 1, 2, 3 })
		{
			Hit(hw.car, new Vector3(0, 0.5f, 2.6f), wall, 14);
			// Only the current stage emits: stage 0 shows nothing, stage 1 only Fire1, stage 2
			// only Fire2, stage 3 Fire3 with smoke. So 0.86 and 0.72 show no fire, 0.58 and 0.44
			// the first flame, 0.30 the second and 0.16 the third.
			Assert.Equal(new[] { stage == 1, stage == 2, stage == 3, stage == 3 }, new[] { f1.emit, f2.emit, f3.emit, smoke.emit });
		}
		// A full-strength hit breaks the engine, and the broken engine leaves the drivetrain's
		// condition at 0, not the 0.5 the halving rule would give.
		Hit(hw.car, new Vector3(0, 0.5f, 2.6f), wall, 50);
		Assert.True(engine.GetComponent<MidatorBreakablePart>().broken);
		Assert.Equal(0f, hw.car.GetComponent<Drivetrain>().conditionEngine);
		Assert.Equal(0, hw.wasted);
	}

	[Fact]
	public void ThePlayerRammingTrafficHardPaysABounty()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "EN");
		Highway hw = RaceTests.Race();
		GameObject traffic = GameObject.Find("TrafficCar(Clone)");
		// Beside the player, where dents are made.
		traffic.transform.position = hw.car.transform.position + new Vector3(4, 0, 0);
		Collider player = hw.car.GetComponent<Collider>();
		Vector3 front = new Vector3(0, 0, 2);
		// These three hits pay nothing: a full hit by the player before its rigidbody gets a
		// velocity, a hit at 15 while it drives at 20, and a full hit by a wall.
		Hit(traffic, front, player, 50);
		hw.car.rigidbody.velocity = new Vector3(0, 0, 20);
		Hit(traffic, front, player, 15);
		Hit(traffic, front, Wall(), 50);
		Assert.Equal(0, hw.money);
		// A wheel touching too ends the collision, but the bounty is still paid.
		Hit(traffic, front, player, 50, Host.Make("Wheel", typeof(BoxCollider)).GetComponent<Collider>());
		Assert.Equal(500, hw.money);
		Assert.Equal("Bonus:500", hw.LabelMiniMessage.text);
		Assert.Equal("500", hw.LabelMoney.text);
		// Without a saved shape (save_mesh off) the colours still come back.
		Mesh body = traffic.GetComponent<MeshFilter>().mesh;
		Assert.Equal(0, body.colors32[17].r);
		traffic.GetComponent<MidatorCarDamage>().RestoreMesh(1);
		Assert.Equal(255, body.colors32[17].r);
	}

	[Fact]
	public void WreckingEveryRivalPaysAndFinishesTheRaceWithATally()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "EN");
		Highway hw = RaceTests.Race();
		AxisCarController ax = hw.car.GetComponent<AxisCarController>();
		Engine.Step(60);
		Collider player = hw.car.GetComponent<Collider>();
		// A player hit at speed 20 on a rival's front wrecks it, counts 1 of 2 rivals and saves
		// the Sedan wasted flag.
		Hit(hw.RacerCar[0], new Vector3(0, 0.5f, 1.8f), player, 20);
		Assert.Equal(1, hw.wasted);
		Assert.Equal("1/2", hw.LabelOpponents.text);
		Assert.Equal(1, ObscuredPrefs.GetInt("Sedan_wasted_time"));
		Assert.True(hw.money > 20000);
		Assert.Equal("Sedan IS WRECKED!", hw.LabelMessage.text);
		Assert.Equal(AxisCarController.CameraMode.InsideCar, ax.mode);
		Hit(hw.RacerCar[1], new Vector3(0, 0.5f, 1.8f), player, 20);
		int total = hw.money;
		Assert.Equal("RACE COMPLETE", hw.LabelMessage.text);
		Assert.Equal(Highway.CameraMode.cmRaceComplete, hw.cameraMode);
		Assert.Equal(AxisCarController.CameraMode.FlyOutside, ax.mode);
		Assert.False(GameObject.Find("UI").transform.Find("GamePanel").gameObject.activeSelf);
		Assert.True(ObscuredPrefs.GetInt("money") > 40000);
		// After 500 more frames the stars have been bought from the saved money.
		Engine.Step(500);
		// Stars are bought in order: 10000 and 25000 for stars 1 and 2; 50000 for star 3 is too much.
		Assert.Equal(2, ObscuredPrefs.GetInt("stars"));
		Assert.Equal(total - 35000, ObscuredPrefs.GetInt("money"));
		Assert.Equal("inline_star", Host.Get<UISprite>("sprStar2").spriteName);
		Assert.Equal("outline_star", Host.Get<UISprite>("sprStar3").spriteName);
		Assert.Equal(Vector3.zero, hw.RacerCar[0].rigidbody.velocity);
	}

	[Fact]
	public void ExitMidRaceBuysTheStarsTheMoneyAffordsAndLoadsTheGarage()
	{
		Host.Fresh();
		ObscuredPrefs.SetInt("money", 30000);
		// From 30000, star 1 costs 10000 and leaves 20000, below the 25000 of star 2, so one star
		// is bought.
		RaceTests.Race().PressExit();
		Assert.Equal(1, ObscuredPrefs.GetInt("stars"));
		Assert.Equal(20000, ObscuredPrefs.GetInt("money"));
		Engine.Step();
		Assert.Equal("garage", Application.loadedLevelName);
	}

	[Fact]
	public void ARivalIsWastedOncePaysOnlyThePlayerAndExitEndsTheTally()
	{
		Host.Fresh();
		ObscuredPrefs.SetInt("money", 90000);
		ObscuredPrefs.SetInt("stars", 1);
		Highway hw = RaceTests.Race();
		Collider wall = Wall();
		Hit(hw.RacerCar[0], new Vector3(0, 0.5f, 1.8f), wall, 20);
		Hit(hw.RacerCar[0], new Vector3(0, 0.3f, 0.8f), wall, 20);
		Assert.Equal(0f, hw.RacerCar[0].GetComponent<MidatorCarDamage>().bp_gearbox.condition);
		Assert.Equal(1, hw.wasted);
		Assert.Equal(1, ObscuredPrefs.GetInt("Sedan_wasted_time"));
		Assert.Equal(90000, hw.money);
		Hit(hw.RacerCar[1], new Vector3(0, 0.5f, 1.8f), wall, 20);
		Assert.Equal(Highway.CameraMode.cmRaceComplete, hw.cameraMode);
		// Exit still buys stars: from 1 star, stars 2 and 3 cost 25000 and 50000, so 90000 falls
		// to 15000.
		Engine.Step(75);
		hw.PressExit();
		Assert.Equal(3, ObscuredPrefs.GetInt("stars"));
		Assert.Equal(15000, ObscuredPrefs.GetInt("money"));
		Engine.Step();
		Assert.Equal("garage", Application.loadedLevelName);
	}
}
