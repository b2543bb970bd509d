/*
 * Tests the traffic of the "highway1" level, both the lane cars that Road0's MidatorRoad spawns
 * and the vehicles that Highway keeps around the player. Each test resets with Host.Fresh, loads
 * the level, then advances frames with Engine.Step or StepUntil and checks counts, positions and
 * speeds. Race and Wall are shared setup helpers. Tests that depend on the IncreaseTraffic pref
 * set it before LoadLevel.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class TrafficTests
{
	// The road's traffic or the highway's vehicles alone, so that one does not stand in the other's way.
	static Highway Race(bool road)
	{
		Host.Fresh();
		Engine.LoadLevel("highway1");
		Highway hw = Host.Get<Highway>("highway");
		GameObject.Find("Road0").SetActive(road);
		// An empty VehicleExample array gives the highway nothing to spawn, so only the road's
		// cars remain.
		if (road) hw.VehicleExample = new GameObject[0];
		// One frame lets the spawners lay lanes and place their first cars before the test reads
		// them.
		Engine.Step();
		return hw;
	}

	static BoxCollider Wall(Vector3 at)
	{
		BoxCollider box = Host.Make("wall", typeof(BoxCollider)).GetComponent<BoxCollider>();
		box.transform.position = at;
		// The box is thin along z, so it blocks a lane that runs along z.
		box.size = new Vector3(4, 4, 2);
		return box;
	}

	[Fact]
	public void RoadLaysLanesOnEveryNavAndItsCarsDriveThemToTheEnd()
	{
		Highway hw = Race(true);
		MidatorRoad road = Host.Get<MidatorRoad>("Road0");
		Transform nav3 = road.ENavs[3].lanes[1];
		Assert.Equal("LaneBack1", nav3.name);
		Assert.Equal(new Vector3(28, 0, 300), nav3.position);
		Assert.Equal(10, road.MaxVehicles);
		Assert.Equal(3, road.vehicles);
		// The first car starts at the far end on the back lane and drives it down to Nav0.
		GameObject car = GameObject.Find("TrafficCar(Clone)");
		Vector3 last = car.transform.position;
		Assert.InRange(Vector3.Distance(new Vector3(28, 0, 400), last), 0, 1);
		// Race already stepped once, so a fourth car appears only after roughly 200 frames in all.
		Engine.Step(199);
		Assert.Equal(3, road.vehicles);
		Engine.Step(2);
		Assert.Equal(4, road.vehicles);
		int before = 0;
		// The loop polls each frame until the car is destroyed, keeping its last position and the
		// count just before removal, for up to 3000 frames.
		Assert.True(Engine.StepUntil(() =>
		{
			if (!car) return true;
			last = car.transform.position;
			before = road.vehicles;
			return false;
		}, 3000));
		Assert.InRange(Vector3.Distance(new Vector3(28, 0, 0), last), 0, 2.5f);
		Assert.Equal(before - 1, road.vehicles);

		// Putting the player 1000 units behind the road takes every car out of range, so all of
		// them are removed in one frame.
		hw.car.transform.position = new Vector3(0, 0, -1000);
		Engine.Step();
		Assert.Equal(0, road.vehicles);
		Assert.Null(GameObject.Find("TrafficCar(Clone)"));
	}

	[Fact]
	public void TrafficCarFollowsTheLanesThroughBends()
	{
		Host.Fresh();
		Engine.LoadLevel("highway1");
		Host.Get<Highway>("highway").VehicleExample = new GameObject[0];
		// Each Nav of Road0 turns 10 degrees more than the last.
		Transform road = GameObject.Find("Road0").transform;
		Vector3 at = road.position;
		for (int i = 1; i < 5; i++)
		{
			// Each segment is 100 long, turned i*10 degrees; for example, Nav1 lands about (17.4,
			// 0, 98.5) from the road's origin.
			at += Quaternion.Euler(0, i * 10, 0) * Vector3.forward * 100;
			road.Find("Nav" + i).position = at;
		}
		Engine.Step();
		MidatorRoad r = road.GetComponent<MidatorRoad>();
		// The first car drives the back lane from Nav4, passes each lane point and is removed at Nav0's.
		GameObject car = GameObject.Find("TrafficCar(Clone)");
		int next = 3;
		Assert.True(Engine.StepUntil(() =>
		{
			if (!car) return true;
			// A squared distance under 6 means within about 2.45 units. next counts 3 down to 0
			// and reaches -1 once Nav0's lane point is passed.
			if (Vector3.SqrMagnitude(car.transform.position - r.ENavs[next].lanes[1].position) < 6) next--;
			return false;
		}, 3000));
		Assert.Equal(-1, next);
	}

	[Fact]
	public void IncreasedTrafficSpawnsEveryIntervalUpToTheCap()
	{
		Host.Fresh();
		ObscuredPrefs.SetBool("IncreaseTraffic", true);
		Engine.LoadLevel("highway1");
		MidatorRoad road = Host.Get<MidatorRoad>("Road0");
		road.MaxVehicles = 4;
		Engine.Step();
		Assert.Equal(3, road.vehicles);
		// With the cap lowered to 4, one spawn adds the fourth car and the next interval adds
		// none.
		Engine.Step(101);
		Assert.Equal(4, road.vehicles);
		Engine.Step(100);
		Assert.Equal(4, road.vehicles);
	}

	[Fact]
	public void TrafficCarStopsForAnObstacleAhead()
	{
		Race(true);
		GameObject car = GameObject.Find("TrafficCar(Clone)");
		// The first car drives the back lane toward -z; a wall 30 ahead stops it short.
		Wall(car.transform.position + new Vector3(0, 0, -30));
		Engine.Step(300);
		Assert.InRange(car.rigidbody.velocity.magnitude, 0, 2);
		// The wall stands near z 370, so the car stops between the wall and its start.
		Assert.InRange(car.transform.position.z, 372, 400);
	}

	[Fact]
	public void HighwayKeepsVehiclesAroundThePlayerAndReplacesThoseOutOfRange()
	{
		Highway hw = Race(false);
		Engine.Step(39);
		// The first frame plus 39 more gives 40, so one vehicle is added per frame.
		Assert.Equal(40, hw.vehicles);
		Engine.Step(10);
		Assert.Equal(40, hw.vehicles);
		Vehicle v = GameObject.Find("Vehicle(Clone)").GetComponent<Vehicle>();
		float x = v.transform.position.x;
		Assert.Contains(Mathf.Abs(x), new float[] { 3.5f, 7, 10.5f });
		// "vp" rows (x > 0) drive along +z, the oncoming "ovp" rows along -z.
		Assert.Equal(Mathf.Sign(x), v.transform.forward.z);
		// Start speeds from 50 to 90 km/h are converted to metres per second by dividing by 3.6.
		Assert.InRange(v.startspeed, 50 / 3.6f, 90 / 3.6f);

		// After a 2000-unit jump, the old vehicles are replaced, and within 39 frames new ones
		// fill back in ahead of the player.
		hw.car.transform.position = new Vector3(0, 0, 2000);
		Engine.Step();
		Assert.True(v == null);
		Assert.Equal(1, hw.vehicles);
		Engine.Step(39);
		Assert.Equal(40, hw.vehicles);
		Assert.InRange(GameObject.Find("Vehicle(Clone)").transform.position.z, 1900, 2410);
	}

	[Fact]
	public void WithoutIncreaseTrafficTheHighwayHoldsTwentyVehicles()
	{
		Host.Fresh();
		ObscuredPrefs.SetBool("IncreaseTraffic", false);
		Engine.LoadLevel("highway1");
		Engine.Step(40);
		Assert.Equal(20, Host.Get<Highway>("highway").vehicles);
	}

	[Fact]
	public void VehicleBrakesAndHonksForAnObstacleThenSpeedsUpAgain()
	{
		Highway hw = Race(false);
		hw.max_vehicles = 1;
		Vehicle v = GameObject.Find("Vehicle(Clone)").GetComponent<Vehicle>();
		BoxCollider wall = Wall(v.transform.position + v.transform.forward * 30);
		// A fixed seed makes the random choices repeat between runs.
		Random.InitState(7);
		Engine.Step(300);
		Assert.InRange(v.speed, 0, 2);
		Assert.InRange(Vector3.Distance(v.transform.position, wall.transform.position), 4, 12);
		Assert.True(v.audio.isPlaying);
		wall.gameObject.SetActive(false);
		// The saved wheel rotation shows that the wheels turn again once the car moves.
		Quaternion wheel = v.wheels[0].rotation;
		Engine.Step(50);
		Assert.InRange(v.speed, 4.5f, v.startspeed);
		Assert.NotEqual(wheel, v.wheels[0].rotation);
	}
}
