/*
 * Builds a traffic lane network from child waypoints and spawns traffic cars onto it. InitRoad,
 * called from Start, collects the children named Nav0, Nav1 and so on, copies Nav0's lane markers
 * onto every other nav, aims each nav at the next one and marks each lane as forward or backward.
 * Cars are spawned at the road ends, at random interior navs, and every VehicleAddInterval seconds
 * at an interior nav within a distance band of the player taken from the scene's Highway. Each
 * spawn sets the car's start nav, lane, direction, heading and speed, initializes its components
 * and counts it in vehicles against MaxVehicles.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MidatorRoad : MonoBehaviour {


    public int MaxVehicles = 20;

    private float laneWidth = 3;
    private int lanesCount;

	void Start () {
        hw = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
        // Without the IncreaseTraffic preference, spawning runs at half rate and half capacity, so
        // the default 20 becomes 10.
        IncreaseTraffic = ObscuredPrefs.GetBool("IncreaseTraffic", false);
        if (!IncreaseTraffic) VehicleAddInterval *= 2;
        if (!IncreaseTraffic) MaxVehicles /= 2;
		InitRoad();
	}
	
	// Update is called once per frame
	void Update () {

        // LastVehicleAddTime starts at 0, so the first spawn attempt comes once VehicleAddInterval
        // seconds have passed.
        if (Time.timeSinceLevelLoad - LastVehicleAddTime > VehicleAddInterval)
        {
            LastVehicleAddTime = Time.timeSinceLevelLoad;
            AddRandomNavVehicleNearPlayer();
        }
		
	}

    void InitRoad()
    {
        // Every child counts as a nav and is looked up by the name Nav0 to Nav(n-1), so the road
        // must hold no other children and the names must have no gaps.
        Navs = new Transform[this.transform.childCount];
        ENavs = new MidatorNav[Navs.Length];

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Navs[i] = this.transform.FindChild("Nav" + i.ToString());
            ENavs[i] = (MidatorNav)Navs[i].gameObject.GetComponent(typeof(MidatorNav));
            // The lane count always comes from Nav0, so every nav gets the same number of lanes.
            lanesCount = Navs[0].childCount;
            ENavs[i].lanes = new Transform[lanesCount];

            //Fill the Nav0 element
            if (i == 0)
            {
                //Get forward lanes number
                for (int j = 0; j < lanesCount; j++)
                {
                    // Ends holding the highest j for which a LaneForward child exists, for example
                    // 1 when LaneForward0 and LaneForward1 are present.
                    if (this.transform.FindChild("Nav0").transform.FindChild("LaneForward" + j.ToString()))
                        forwardlanes = j;
                }

                //Fill the road Nav[0] lanes array
                for (int j = 0; j < lanesCount; j++)
                {
                    // Nav0's lanes are its children in hierarchy order, and that order defines the
                    // lane indices for the whole road.
                    ENavs[i].lanes[j] = Navs[i].transform.GetChild(j);
                    if (this.transform.FindChild("Nav0").FindChild("LaneBack1"))
                        TwoWayRoad = true;
                }
            }

            //Fill the other element Nav1.. Navn
            else
            {
                for (int j = 0; j < lanesCount; j++)
                {

                    // Each other nav gets empty copies of Nav0's lane markers with the same names
                    // and local offsets; GetChild(j) then returns the new copy only if that nav
                    // started with no children.
                    GameObject lane = new GameObject(ENavs[0].lanes[j].gameObject.name);
                    lane.transform.parent = Navs[i];
                    lane.transform.localPosition = ENavs[0].lanes[j].transform.localPosition;
                    ENavs[i].lanes[j] = Navs[i].GetChild(j);
                }
            }
        }

        //Look to the next Nav
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if (i < this.transform.childCount - 1)
            {
                // Aiming each nav at the next also turns its lane children, since their offsets
                // are local; the last nav keeps its own rotation.
                Navs[i].forward = Navs[i + 1].position - Navs[i].position;
            }
        }

        LanesDirection = new int[this.transform.FindChild("Nav0").transform.childCount];
        //Get all lanes direction
        for (int i = 0; i < lanesCount; i++)
        {
            // A lane counts as forward (1) when its name contains Forward; any other lane runs
            // backward (-1), from the last nav toward the first.
            if (ENavs[0].lanes[i].gameObject.name.Contains("Forward"))
            {
                LanesDirection[i] = 1;
            }
            else
                LanesDirection[i] = -1;
        }

        // One car enters at a road end, then ImmediateRandomStart more are scattered over interior
        // navs; both spawners respect MaxVehicles.
        AddVehicle();

        for (int i = 0; i < ImmediateRandomStart; i++)
            AddRandomNavVehicle();
        
    }

    #region ADDVEHICLES

    void AddRandomNavVehicleNearPlayer()
    {
        bool anyvehicle = false;
        int nav = 1;
        int r = newRandomLaneNumber();
        Vector3 vel = hw.car.transform.rigidbody.velocity;
        // Only interior navs 1 to Length-2 are scanned, so a backward car always has a previous
        // nav to face. The last nav whose distance lies strictly between MinDistance and
        // MaxDistance wins: with navs at 300, 500, 700 and 900 and the default band, the one at
        // 700 is used.
        for (int i = 1; i < Navs.Length - 1; i++)
        {
            dst = DistanceXZ(Navs[i].position, hw.PlayerTransform.position);
            if (dst > MinDistance && dst < MaxDistance)
            {
                nav = i;
                anyvehicle = true;
            }
        }

        // If no nav fell inside the band, nothing spawns on this attempt.
        if (vehicles < MaxVehicles && anyvehicle)
            AddVehicle(nav, r);
    }

    /// <summary>
    /// Places one car at the given nav and lane without checking MaxVehicles; the caller does that
    /// check.
    /// </summary>
    void AddVehicle(int vnav, int lane)
    {
        Vector3 startpos;

        if (LanesDirection[lane] == 1)
        {
            startpos = ENavs[vnav].lanes[lane].position;
        }
        else
        { startpos = ENavs[vnav].lanes[lane].position; }

        // Each prefab in vehicle_sample needs MidatorTrafficCar and MidatorCarDamage components
        // and a rigidbody, because all three are used below.
        Transform car = (Transform)Instantiate(vehicle_sample[newVehNumber()]);
        car.position = startpos;
        MidatorTrafficCar c = (MidatorTrafficCar)car.gameObject.GetComponent(typeof(MidatorTrafficCar));
        if (LanesDirection[lane] == 1)
        {
            car.rotation = Navs[vnav].transform.rotation;
            c.StartNav = vnav;
            c.navDirection = 1;
        }
        else
        {
            Quaternion lookat_rot = Navs[vnav].rotation;
            // Backward cars face the previous nav, so vnav must be at least 1.
            lookat_rot.SetLookRotation(Navs[vnav - 1].position - Navs[vnav].position);
            car.rotation = lookat_rot;
            c.StartNav = vnav;
            c.navDirection = -1;
        }
        c.road = this;
        c.lane = lane;
        // Speed is drawn in km/h and divided by 6, so a car drawn at 60 km/h starts at 10 units
        // per second along its heading.
        c.gameObject.rigidbody.velocity = c.gameObject.transform.forward * Random.Range(c.min_speed_kmh, c.max_speed_kmh) / 6;
        c.Init();
        MidatorCarDamage d = (MidatorCarDamage)car.gameObject.GetComponent(typeof(MidatorCarDamage));
        d.Init();
        vehicles++;

    }

    void AddRandomNavVehicle()
    {

        if (vehicles < MaxVehicles)
        {
            int r = newRandomLaneNumber();
            Vector3 startpos;
            // The integer Range excludes its upper bound, so with 5 navs rndNav is 1, 2 or 3 and
            // both end navs are skipped.
            int rndNav = Random.Range(1, ENavs.Length - 1);
            if (LanesDirection[r] == 1)
            {
                startpos = ENavs[rndNav].lanes[r].position;
            }
            else
            { startpos = ENavs[rndNav].lanes[r].position; }

            Transform car = (Transform)Instantiate(vehicle_sample[newVehNumber()]);
            car.position = startpos;
            MidatorTrafficCar c = (MidatorTrafficCar)car.gameObject.GetComponent(typeof(MidatorTrafficCar));
            if (LanesDirection[r] == 1)
            {
                car.rotation = Navs[rndNav].transform.rotation;
                c.StartNav = rndNav;
                c.navDirection = 1;
            }
            else
            {
                Quaternion lookat_rot = Navs[rndNav].rotation;
                lookat_rot.SetLookRotation(Navs[rndNav - 1].position - Navs[rndNav].position);
                car.rotation = lookat_rot;
                c.StartNav = rndNav;
                c.navDirection = -1;
            }
            c.road = this;
            c.lane = r;
            c.gameObject.rigidbody.velocity = c.gameObject.transform.forward * Random.Range(c.min_speed_kmh, c.max_speed_kmh) / 6;
            c.Init();
            MidatorCarDamage d = (MidatorCarDamage)car.gameObject.GetComponent(typeof(MidatorCarDamage));
            d.Init();
            vehicles++;
        }

    }

    void AddVehicle()
    {

        if (vehicles < MaxVehicles)
        {
            int r = newRandomLaneNumber();
            Vector3 startpos;
            if (LanesDirection[r] == 1)
            {
                // Forward cars enter at Nav0 and backward cars at the last nav facing the one
                // before it, so traffic comes in from the matching road end; this needs at least
                // two navs.
                startpos = ENavs[0].lanes[r].position;
            }
            else
            { startpos = ENavs[ENavs.Length - 1].lanes[r].position; }

            Transform car = (Transform)Instantiate(vehicle_sample[newVehNumber()]);
            car.position = startpos;
            MidatorTrafficCar c = (MidatorTrafficCar)car.gameObject.GetComponent(typeof(MidatorTrafficCar));
            if (LanesDirection[r] == 1)
            {
                car.rotation = Navs[0].transform.rotation;
                c.StartNav = 0;
                c.navDirection = 1;
            }
            else
            {
                Quaternion lookat_rot = Navs[ENavs.Length - 1].rotation;
                lookat_rot.SetLookRotation(Navs[ENavs.Length - 2].position - Navs[ENavs.Length - 1].position);
                car.rotation = lookat_rot;
                c.StartNav = ENavs.Length - 1;
                c.navDirection = -1;
            }
            c.road = this;
            c.lane = r;
            c.gameObject.rigidbody.velocity = c.gameObject.transform.forward * Random.Range(c.min_speed_kmh, c.max_speed_kmh) / 6;
            c.Init();
            MidatorCarDamage d = (MidatorCarDamage)car.gameObject.GetComponent(typeof(MidatorCarDamage));
            d.Init();
            vehicles++;

        }

    }

    #endregion

    #region RANDOMS

    int newVehNumber()
    {
        // The upper bound is exclusive, so the result is always a valid prefab index.
        return Random.Range(0, vehicle_sample.Length);
    }

    int newRandomLaneNumber()
    {
        return Random.Range(0, lanesCount);
    }

    /// <summary>
    /// The XZ sum of absolute differences, not a squared length.
    /// </summary>
    float DistanceXZ(Vector3 v1, Vector3 v2)
    {
        // For (0,0,0) and (3,5,4) this gives 3 + 4 = 7; height is ignored.
        return Mathf.Abs(v1.x - v2.x)+Mathf.Abs(v1.z - v2.z);
    }

    #endregion


/// <summary>
/// Reports false when nav_no appears in ClosedNavs and true otherwise, including when the array is
/// empty.
/// </summary>
public bool OpenedNav(int nav_no)
{
    for (int i = 0; i < ClosedNavs.Length; i++)
    {
        if (ClosedNavs[i] == nav_no) return false;
    }
    return true;
}


#region PUBLIC_variables

public Transform[] vehicle_sample;
    public float VehicleAddInterval;
    [HideInInspector]
    float LastVehicleAddTime;
    [HideInInspector]
    public Transform[] Navs;
    
    int forwardlanes;
    bool TwoWayRoad = false;
    [HideInInspector]
    public MidatorNav[] ENavs;
    int[] LanesDirection;
    Highway hw;

    /// <summary>
    /// Spawn band for the near-player spawner, measured with DistanceXZ on the ground plane.
    /// </summary>
    public float MinDistance = 400;
    public float MaxDistance = 800;

    public int ImmediateRandomStart;
    float dst;

    bool IncreaseTraffic;

    /// <summary>
    /// Count of spawned cars, raised by each successful spawn.
    /// </summary>
    public int vehicles;

    public int[] ClosedNavs;

#endregion
	
}
