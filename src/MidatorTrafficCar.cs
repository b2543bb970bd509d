/*
 * Drives a traffic car along one lane of a road's nav points. Start caches components and picks a
 * favourite speed, and Init must be called before FixedUpdate does anything. Each physics step,
 * CheckObstacle sets the throttle and Rule steers toward the next nav point's lane position,
 * advancing to the next point when near. The car destroys itself and decrements road.vehicles when
 * it reaches the road's last or first nav point, or drifts too far from the player.
 */
using UnityEngine;

public class MidatorTrafficCar : MonoBehaviour {
	
	public float min_speed_kmh;
	public float max_speed_kmh;
	float min_speed_ms;
	float max_speed_ms;
	
	MidatorCarPhysic ecc;
	Highway hw;
	
	[HideInInspector]
	public int StartNav;
	public int navDirection;
	
	Transform tr;
	
	public LayerMask UseLayerMask;
	
	[HideInInspector]
	public int lane;
	
	public float ruleK=1;
	public float curAngle;
	float pcar_distance;
	
	[HideInInspector]
	public MidatorRoad road;
	
	Ray rl;
	Ray rr;
	bool obstacle;
	float ab;
	
	float speed;
	float startspeed;
	float favorite_speed_ms;
	
	bool valid;
	int nav;
	int nextNav;
	Vector3 navPosition;
	
	// Update is called once per frame
	void Update () {
		// DistanceXZ adds the x and z gaps instead of taking a straight line, so dx 30 and dz 40
		// give 70, not 50.
		if(DistanceXZ(tr.position, hw.PlayerTransform.position)>road.MaxDistance){
			road.vehicles--;
			Destroy(gameObject);
		}
	}
	
	void FixedUpdate () {
		if(valid){
			CheckObstacle();
			Rule();
		}
	}
	
	public void Start () {
		ecc=gameObject.GetComponent(typeof(MidatorCarPhysic)) as MidatorCarPhysic;
		hw=(GameObject.Find("highway").GetComponent(typeof(Highway)) as Highway);
		tr=transform;
		navPosition=tr.position;
		min_speed_ms=min_speed_kmh/3.6f;
		max_speed_ms=max_speed_kmh/3.6f;
		// Speeds are converted from km/h to m/s by dividing by 3.6, e.g. 72 km/h becomes 20 m/s.
		favorite_speed_ms=Random.Range(min_speed_ms,max_speed_ms);
	}
	
	/// <summary>
	/// StartNav, navDirection, lane and road must be set before this call, since Rule reads them
	/// once valid is true.
	/// </summary>
	public void Init(){
		nav=StartNav;
		nextNav=nav+navDirection;
		valid=true;
	}
	
	void CheckObstacle(){
		speed=Mathf.Abs(rigidbody.velocity.z);
		rl=new Ray(tr.position+Vector3.up-Vector3.left*0.7f,tr.forward);
		rr=new Ray(tr.position+Vector3.up+Vector3.left*0.7f,tr.forward);
		// Two rays start 1 unit up and 0.7 units to either side along world x, and their reach
		// grows with speed: at 10 m/s they look 45 units ahead.
		obstacle=Physics.Raycast(rl,5+4*speed,UseLayerMask) || Physics.Raycast(rr,5+4*speed,UseLayerMask);
		if(obstacle){
			if(speed>0) ecc.controlAhead=-1;
			if(speed<0) ecc.controlAhead=1;
		}else{
			if(speed<favorite_speed_ms) ecc.controlAhead=1;
			// Speeds above the favourite ease off gently, and an exact match leaves the previous
			// throttle in place.
			if(speed>favorite_speed_ms) ecc.controlAhead=-0.3f;
		}
	}
	
	public void SetNextNav(){
		nav+=navDirection;
		nextNav=nav+navDirection;
		if(navDirection==1){
			// Moving forward, the last nav index ends the trip; moving backward, index 0 does.
			if(nav==road.Navs.Length-1){
				road.vehicles-=1;
				valid=false;
				Destroy(gameObject);
			}
		}else if(nav==0){
			road.vehicles-=1;
			valid=false;
			Destroy(gameObject);
		}
	}
	
	void Rule(){
		if(valid){
			// The squared distance under 6 means within about 2.45 units of the lane point.
			if(Vector3.SqrMagnitude(transform.position-road.ENavs[nextNav].lanes[lane].position)<6){
				SetNextNav();
			}else{
				// AngleDir gives the signed length of the cross product along up, which grows with
				// both the turn and the target's distance, so it is not in degrees.
				curAngle=AngleDir(transform.forward,road.ENavs[nextNav].lanes[lane].position-transform.position,Vector3.up);
				RotateTo(ruleK*curAngle/200);
				// Throttle shrinks as steering grows, e.g. curAngle 3 gives 0.25, but only while
				// accelerating.
				if(ecc.controlAhead>0)ecc.controlAhead=LimitAbs1(1/(Mathf.Abs(curAngle)+1));
			}
		}
	}
	
	public float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
	    Vector3 perp = Vector3.Cross(fwd, targetDir);
	    float dir = Vector3.Dot(perp, up);
	    return dir;
	}
	
	public void RotateTo(float rAngle){
		ecc.controlSideways=rAngle;
		if(ecc.controlSideways<-1)ecc.controlSideways=-1;
		if(ecc.controlSideways>1)ecc.controlSideways=1;
	}
	
	public float LimitAbs1(float inAhead){
		if(inAhead<-1){
			return -1;
		}else if(inAhead>1){
			return 1;
		}else{
			return inAhead;
		}
	}
	
	float DistanceXZ(Vector3 v1, Vector3 v2){
		return Mathf.Abs(v1.x-v2.x)+Mathf.Abs(v1.z-v2.z);
	}
	
}
