/*
 * Drives one car from either player input or a simple chase AI, and runs the player's camera views
 * and the light objects of both kinds of car. Init must run first, because it finds the highway,
 * drivetrain, cameras and damage component and builds the breakable-part arrays. StartAI then
 * fills the enemy list before an AI car acts. Each frame Update moves the camera and lights,
 * FixedUpdate eases steering or runs the AI step, and GetInput turns player state or the AI's
 * desireAccelerate and desireRotate into drivetrain inputs.
 */
using UnityEngine;

public class AxisCarController : CarController
{	
	/// <summary>
	/// Sub-step of the current AI task; only 0 is handled, and every task switch resets it to 0.
	/// </summary>
	public int globalTaskStatus = 0;

	// car
	public string throttleAxis = "Throttle";
	public string brakeAxis = "Brake";
	public string steerAxis = "Horizontal";
	public string handbrakeAxis = "Handbrake";
	public string clutchAxis = "Clutch";
	public string shiftUpButton = "ShiftUp";
	public string shiftDownButton = "ShiftDown";
	public string startEngineButton = "StartEngine";
	public float steerK = 1.0f;
	
	public enum ControllerMode {cmPlayer=0,cmRacer=1,cmCop=2,cmStopped=3};
	/// <summary>
	/// Player mode reads input and runs the camera; any other mode is driven by the AI once StartAI
	/// has run.
	/// </summary>
	public ControllerMode controllerMode = ControllerMode.cmPlayer;
	
	public Transform Spotlight;
	public Transform SpotlightFar;
	/// <summary>
	/// Pedal flags are set by outside code for the player and written by GetCompInput for AI cars;
	/// brake_pedal also gates the back lights.
	/// </summary>
	[HideInInspector]
	public bool throttle_pedal = false;
	public bool brake_pedal = false;
	/// <summary>
	/// One-shot gear offset, added to the current gear and reset to 0 on the next player input
	/// read.
	/// </summary>
	public int gearDelta = 0;	
	
	public bool useHyro = false;
	/// <summary>
	/// Raw steering value, scaled by steerK into steerInput; with gyro steering off and correct_si
	/// set, FixedUpdate eases it back toward 0.
	/// </summary>
	public float si;
	public bool correct_si = true;
	/// <summary>
	/// Easing rate for si, loaded in Init.
	/// </summary>
	private float sens = 0.0f;
	
	Drivetrain dt;
	
	public GameObject[] front_lights;
	public GameObject[] back_lights;
	
	public MidatorBreakablePart[] bp_front_lights;
	public MidatorBreakablePart[] bp_back_lights;

	public MeshRenderer[] Inside_meshes;
	public MeshRenderer[] Outside_meshes;
	
	public enum CameraMode{InsideCar=0,FlyInside,FlyOutside,Outside};
	public CameraMode mode = CameraMode.Outside;
	
	/// <summary>
	/// Request flags set elsewhere and consumed on the next player input read.
	/// </summary>
	public bool NeedSwitchView = false;
	/// <summary>
	/// timeSinceLevelLoad at which the current camera fly began.
	/// </summary>
	public float SwitchViewTime;
	public bool NeedSwitchLight = false;
	
	public Transform CamP1,CamP2;
	Transform cam,carcam;
	
	// light
	public int lightMode = 0;
	public Material[] lightMaterials;
	
	bool AIStarted = false;
	float aggression;
	float curAngle;
	Vector3 targetPosition;
	Vector3 reverseStartPosition;
	/// <summary>
	/// Random weight per enemy slot; SelectTarget chases the qualifying slot with the highest one.
	/// </summary>
	float[] AggressionToPlayer;
	GameObject[] enemy;
	MidatorCarDamage[] enemyDamage;
	/// <summary>
	/// Index into enemy of the car being chased.
	/// </summary>
	int target;
	/// <summary>
	/// AI steering and pedal wishes in -1..1, turned into inputs by GetCompInput.
	/// </summary>
	float desireRotate;
	float desireAccelerate;
	Transform tr;
	
	public Transform mirror;
	public string Opponent_Name_RU;
	public string Opponent_Name_EN;
	public float Gearbox_Condition;
	public float Engine_Condition;
	
	MidatorCarDamage carDamage;
	Highway hw;
	
	public string BreakMessageRU;
	public string BreakMessageEN;
	[HideInInspector]
	public bool breakMessageTranslated;
	
	/// <summary>
	/// Seconds the AI has pushed a pedal while barely moving; see CarIsStuck.
	/// </summary>
	float CarStuckTime;
	float veloMagnitude;
	/// <summary>
	/// Cleared by BrakeInput; nothing in this class sets it back.
	/// </summary>
	bool CanControl = true;
	
	void CalculateP3Position()
	{
	}

	
	// Use this for initialization
	void Start () 
	{
		base.Start();
	}
	
	/// <summary>
	/// Nearly every later method uses hw, dt, tr, cam or the breakable-part arrays, so this must
	/// run before the first Update. A player car starts with inside meshes shown, outside meshes
	/// hidden and all car lights off.
	/// </summary>
	public void Init()
	{
		Debug.Log( name+".Init");
		hw = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
		dt = (Drivetrain)gameObject.GetComponent(typeof(Drivetrain));
		
		// Saved sensitivity read through ObscuredPrefs, with 1.0 when nothing is stored.
		sens = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("SENS",1.0f);
		tr = gameObject.transform;
		switch ( controllerMode )
		{
		case  ControllerMode.cmPlayer:
			SetMeshes(true,true);
			SetMeshes(false,false);
			SetCarLight(false,false,false);
			
			cam = GameObject.Find("Cam").transform;
			carcam = GameObject.Find("CarCam").transform;
		break;
		}

		if (gameObject.GetComponent(typeof(MidatorCarDamage)) != null)
		carDamage = (MidatorCarDamage)gameObject.GetComponent(typeof(MidatorCarDamage));
		
		// These arrays are rebuilt to match the light arrays index for index. Every light object
		// must carry an MidatorBreakablePart, or the light loops fail on the null entry.
		bp_back_lights = new MidatorBreakablePart[back_lights.Length];
		bp_front_lights = new MidatorBreakablePart[front_lights.Length];

		for ( int i=0;i<bp_back_lights.Length;i++ )
		bp_back_lights[i] = (MidatorBreakablePart)back_lights[i].GetComponent(typeof(MidatorBreakablePart));
			
		for ( int i=0;i<bp_front_lights.Length;i++ )
		bp_front_lights[i] = (MidatorBreakablePart)front_lights[i].GetComponent(typeof(MidatorBreakablePart));
	}


	// Update is called once per frame
	void Update ()
	{
		base.Update();	
		switch ( controllerMode )
		{
		case  ControllerMode.cmPlayer:
			CameraControl();
			LightControlPlayer();
		break;
		default:
			// AI cars do nothing here until StartAI sets AIStarted.
			if ( AIStarted ) 
			{			
				// Only AI cars read carDamage here, so an AI car needs an MidatorCarDamage component.
				Engine_Condition = carDamage.bp_engine.condition;
				Gearbox_Condition = carDamage.bp_gearbox.condition;
				LightControlComputer();
			}
		break;
		}
	}
	
	void FixedUpdate()
	{
		base.FixedUpdate();

		switch ( controllerMode )
		{
		case  ControllerMode.cmPlayer:
			if ( useHyro )
			{
			}
			else
			{
				// Pulls si the fraction sens*deltaTime of the way to 0 each step: with sens 1 and
				// a 0.02 s step, si keeps 98% of its value per step, so released steering fades
				// out.
				if ( correct_si ) si = Mathf.Lerp(si,0,sens*Time.deltaTime);
			}	
		break; 
				
		default:
			if ( AIStarted ) AIThink();
		break;
		}
	}	
	
	/// <summary>
	/// Dispatches by mode, but a car stopped by BrakeInput gets the held-brake inputs whatever its
	/// mode.
	/// </summary>
	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		if ( CanControl )
		{
			switch (controllerMode)
			{
			case  ControllerMode.cmPlayer:
				GetPlayerInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);
			break;		
			default:
				GetCompInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);		
			break;
			}
		}
		else
		{
			GetStoppedInput(out throttleInput, out brakeInput, out steerInput, out handbrakeInput, out clutchInput, out startEngineInput, out targetGear);
		}
	}
	
	
	void LightControlPlayer()
	{
		// Inside the car all light objects are turned off. From other views front lights show
		// unless broken, and back lights show only while braking.
		if ( mode != CameraMode.InsideCar )
		{
			for ( int i=0;i<front_lights.Length;i++ )		
			{
				front_lights[i].SetActive(!bp_front_lights[i].broken);
			}
			
			for (int i=0;i<back_lights.Length;i++ )
			{
				back_lights[i].SetActive(!bp_back_lights[i].broken&&(brake_pedal));
			}
		
		}
		else
		{
			foreach ( GameObject l in front_lights )		
				if (l) l.SetActive(false);
		
			foreach ( GameObject l in back_lights )		
				if (l) l.SetActive(false);
		}
	}

	/// <summary>
	/// Same rule as the outside views of LightControlPlayer, with brake_pedal coming from the AI's
	/// own input.
	/// </summary>
	void LightControlComputer()
	{
		
		for (int i=0;i<front_lights.Length;i++ )
		{
			front_lights[i].SetActive(!bp_front_lights[i].broken);
		}
		
		for (int i=0;i<back_lights.Length;i++ )
		{
			back_lights[i].SetActive(!bp_back_lights[i].broken&&(brake_pedal));
		}	
	}
	
	
	
	/// <summary>
	/// A fly starts only from a settled view. A request made during a fly is dropped, because the
	/// flag is cleared either way, and the fly goes on from where it is.
	/// </summary>
	public void SwitchView()
	{
		NeedSwitchView = false;
		switch ( mode )
		{
		case  CameraMode.InsideCar:
			SwitchViewTime = Time.timeSinceLevelLoad;
			mode = CameraMode.FlyOutside;
			// Both directions hide the inside meshes and show the outside ones for the fly. A fly
			// toward the inside swaps them back when it ends in CameraControl.
			SetMeshes(true,false);
			SetMeshes(false,true);
			break;		
		case  CameraMode.Outside:
			SwitchViewTime = Time.timeSinceLevelLoad;
			SetMeshes(true,false);
			SetMeshes(false,true);
			mode = CameraMode.FlyInside;
			break;				
		}
	}
	
	/// <summary>
	/// Flies last one second: t is elapsed seconds over 1.0, and Lerp clamps t to 0..1. For
	/// example, 0.25 s after SwitchView the camera sits a quarter of the way from CamP2 to CamP1.
	/// </summary>
	void CameraControl()
	{
		switch ( mode )
		{
		case  CameraMode.InsideCar:
			cam.transform.position = carcam.transform.position;
			cam.transform.rotation = carcam.transform.rotation;
			break;		
		case  CameraMode.Outside:
			cam.transform.position = CamP2.transform.position;
			// Position snaps to CamP2 while rotation closes half the remaining gap each frame.
			cam.transform.rotation =	Quaternion.Lerp(cam.transform.rotation,CamP2.transform.rotation,0.5f);
			break;	
		case  CameraMode.FlyInside:
			// The mode flips once a second has passed, yet this frame still runs the lerp below,
			// which clamps to the destination.
			if (Time.timeSinceLevelLoad - SwitchViewTime > 1.0f)
			{
				SetMeshes(true,true);
				SetMeshes(false,false);
				mode = CameraMode.InsideCar;
			}
		
			cam.transform.position = Vector3.Lerp(CamP2.transform.position,CamP1.transform.position,(Time.timeSinceLevelLoad - SwitchViewTime)/1.0f);
			cam.transform.rotation =	Quaternion.Lerp(CamP2.transform.rotation,CamP1.transform.rotation,(Time.timeSinceLevelLoad - SwitchViewTime)/1.0f);
			break;	
		case  CameraMode.FlyOutside:
			if (Time.timeSinceLevelLoad - SwitchViewTime > 1.0f)
			{
				SetMeshes(true,false);
				SetMeshes(false,true);
				mode = CameraMode.Outside;
			}
		
			cam.transform.position = Vector3.Lerp(CamP1.transform.position,CamP2.transform.position,(Time.timeSinceLevelLoad - SwitchViewTime)/1.0f);
			cam.transform.rotation =	Quaternion.Lerp(CamP1.transform.rotation,CamP2.transform.rotation,(Time.timeSinceLevelLoad - SwitchViewTime)/1.0f);
			break;			
		}
	}
	
	/// <summary>
	/// Inside selects Inside_meshes, otherwise Outside_meshes.
	/// </summary>
	void SetMeshes(bool Inside,bool enabled)
	{
		if (Inside)
		{
			foreach (MeshRenderer m in Inside_meshes) m.enabled = enabled;	
		}
		else
		{
			foreach (MeshRenderer m in Outside_meshes) m.enabled = enabled;	
		}
	}
	
	void SwitchLight()
	{
		// Cycle: 0 all off, 1 dash glow, 2 dash plus near spotlight, 3 dash plus far spotlight,
		// then back to 0.
		lightMode = lightMode + 1;
		if (lightMode >= 4) lightMode = 0;
		
		switch (lightMode)
		{
		case 0:
			SetCarLight(false,false,false);
			break;		
		case 1:
			SetCarLight(true,false,false);
			break;
			case 2:
			SetCarLight(true,true,false);
			break;			
			case 3:
			SetCarLight(true,false,true);
			break;
		}
	}
	
	void SetCarLight(bool dash, bool near, bool far)
	{
		for (int i=0;i<lightMaterials.Length;i++)
		{
			// Dash glow is the _EmissionLM float set to 1 or 0 on every listed material.
			lightMaterials[i].SetFloat("_EmissionLM",dash?1:0);
		}
		
		Spotlight.gameObject.SetActive(near);
		SpotlightFar.gameObject.SetActive(far);
		
	}
	
	protected void GetPlayerInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		// Starts from the current gear, so no shift happens unless something below asks for one.
		targetGear = drivetrain.gear;

		//brakeInput
		if ( brake_pedal )
		{
			brakeInput = 1.0f;
		}
		else
		{
			brakeInput = 0.0f;
		}
		
		//throttleInput
		if (dt.rpm < dt.maxRPM) 
		{
			if (throttle_pedal) 
			{
				throttleInput = 1.0f;
			}
			else
			{
				throttleInput = 0.0f;
			}
		}
		else
		{
			throttleInput = 0.0f;
		}
		
		// In the Windows editor, keyboard axes override the pedal throttle and si, and releasing
		// the arrow keys shifts. On Android, si comes from accelerometer x only with gyro steering
		// on, and the shift buttons shift. Elsewhere si keeps whatever value outside code gave it.
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			si = Input.GetAxisRaw(steerAxis);
			
			if (dt.rpm < dt.maxRPM) 
			{
				throttleInput = Input.GetAxis(throttleAxis);
			}
			else
			{
				throttleInput = 0.0f;
			}	
			
			if ( Input.GetKeyUp(KeyCode.UpArrow)) 
			{
				targetGear = targetGear + 1;
			}	
			
			if ( Input.GetKeyUp(KeyCode.DownArrow)) 
			{
				targetGear = targetGear - 1;
			}	
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			if ( useHyro ) si = Input.acceleration.x;
			
			if ( Input.GetButtonDown( shiftUpButton ) )
			{
				targetGear = targetGear + 1;
			}				

			if ( Input.GetButtonDown( shiftDownButton ) )
			{
				targetGear = targetGear - 1;
			}					
		}
		
		steerInput = si*steerK; 
		
		// other inputs
		handbrakeInput = Input.GetAxisRaw(handbrakeAxis);
		clutchInput = Input.GetAxisRaw(clutchAxis);
		startEngineInput = Input.GetButton(startEngineButton);
		
		// gearinput
		if ( gearDelta != 0 ) 
		{
			targetGear = drivetrain.gear + gearDelta;
			gearDelta = 0;
		}
		
		// View and light requests are serviced only here, so they take effect only on player cars
		// while input is read.
		if ( NeedSwitchView ) SwitchView();
		if ( NeedSwitchLight ) 
		{
			NeedSwitchLight = false;
			SwitchLight();
		}
		
		// internal shifter
		
		if ( drivetrain.shifter )
		{
			if ( Input.GetButton("reverse") ) targetGear = 0;
			else if ( Input.GetButton("neutral") ) targetGear = 1;
			else if ( Input.GetButton("first") ) targetGear = 2;
			else if ( Input.GetButton("second") ) targetGear = 3;
			else if ( Input.GetButton("third") ) targetGear = 4;
			else if ( Input.GetButton("fourth") ) targetGear = 5;
			else if ( Input.GetButton("fifth") ) targetGear = 6;
			else if ( Input.GetButton("sixth") ) targetGear = 7;
			else targetGear = 1;
		}
	}
	
	/// <summary>
	/// Stuck time grows while the AI asks for more than 0.1 of pedal at a speed under 0.2, resets
	/// only above speed 7, and holds in between. Called from FixedUpdate, so each call adds the
	/// fixed step; at 0.02 s it takes 51 stuck steps to pass 1 second.
	/// </summary>
	bool CarIsStuck()
	{
		if (( Mathf.Abs(desireAccelerate) > 0.1f ) && ( veloMagnitude < 0.2f ))
		{
			CarStuckTime += Time.deltaTime;
		}
		if ( veloMagnitude > 7 )
		{
			CarStuckTime = 0;
		}
		if ( CarStuckTime > 1.0f ) return true;
		return false;
	}
	
	protected void GetCompInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		// A negative wish selects gear 0, which the shifter mapping calls reverse. Forward wishes
		// keep any gear above 1 and otherwise pick 2, first.
		if ( desireAccelerate < 0.0f )
		{	
			targetGear = 0;
		}
		else
		{
			if ( drivetrain.gear > 1 )
			{
				targetGear = drivetrain.gear;
			}
			else
			{
				targetGear = 2;
			}
		}
		
		// Throttle gets the raw wish even when negative; the pedal flags are recorded for the
		// light code.
		throttleInput = desireAccelerate;
		throttle_pedal = ( desireAccelerate > 0.0f );
		brake_pedal = ( desireAccelerate < 0.0f );
		
		//brakeInput
		if (brake_pedal) 
		{
			brakeInput = 1.0f;
		}
		else
		{
			brakeInput = 0.0f;
		}	
			
			
		steerInput = desireRotate*steerK; 
		
		// other inputs
		clutchInput = 0.0f;
		startEngineInput = false;
		handbrakeInput = 0.0f;
	}

	protected void GetStoppedInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		// Zeroing desireAccelerate also stops CarIsStuck from counting once control is lost.
		desireAccelerate = 0;
		targetGear = 1;

		throttleInput = 0f;
		throttle_pedal = false;
		brake_pedal = true;
		brakeInput = 1f;
		
		steerInput = 0f;

		// other inputs
		clutchInput = 0f;
		startEngineInput = false;
		handbrakeInput = 0f;
		// Also switches the drivetrain out of automatic mode on every call.
		dt.automatic = false;
	}

	// limiter
	public float LimitAbs1(float inAhead)
	{	
		if ( inAhead < -1.0f ) return -1.0f;	
		if ( inAhead >  1.0f ) return 1.0f;
		return inAhead;
	}
	
	
	/// <summary>
	/// Its sign tells which side of fwd the target lies on. Because targetDir is not normalized,
	/// its size grows with distance as well as angle: a unit fwd and a target 10 units away at 90
	/// degrees gives a size of 10.
	/// </summary>
	public float AngleDir( Vector3 fwd, Vector3 targetDir, Vector3 up ) 
	{
    	Vector3 perp = Vector3.Cross(fwd, targetDir);   
    	float dir = Vector3.Dot(perp,up);                
    		
    	return dir;	
	}
	
	public void RotateTo( float rAngle ) 
	{
		desireRotate = rAngle;
		if ( desireRotate < -1.0f ) desireRotate = -1.0f;	
		if ( desireRotate >  1.0f ) desireRotate = 1.0f;			
	}
	

	public enum AIGlobalTask {attackTarget=0,moveToTargetPoint,goBackPoint};
	AIGlobalTask globalTask;
	
	
	/// <summary>
	/// Speed is sampled once per step for CarIsStuck, then the current task runs.
	/// </summary>
	void AIThink()
	{
		veloMagnitude = gameObject.rigidbody.velocity.magnitude;
		
		switch ( globalTask )
		{
		case AIGlobalTask.attackTarget:
			globalTaskAttackTarget();
		break;
		case AIGlobalTask.goBackPoint:
			globalTaskgoBackPoint();
		break;
		case AIGlobalTask.moveToTargetPoint:
			globalTaskmoveToTargetPoint();
		break;
		}
	}
	
	/// <summary>
	/// Chasing re-reads the target's position every step and reuses the move-to-point logic,
	/// including its stuck check.
	/// </summary>
	void globalTaskAttackTarget()
	{
		switch ( globalTaskStatus )
		{
		case 0:
			targetPosition = enemy[target].transform.position;
			globalTaskmoveToTargetPoint();
			break;
		}		
	}
	
	/// <summary>
	/// The back point is stored before the task changes, and the stuck timer and sub-step reset, so
	/// the new task starts fresh.
	/// </summary>
	void SwitchToGlobalTask(AIGlobalTask aNewTask) 
	{
		if (aNewTask == AIGlobalTask.goBackPoint)
		{
			SetBackPoint();
		}
		
		CarStuckTime = 0;
		globalTaskStatus = 0;
		globalTask = aNewTask;
	}
	
	
	void SetBackPoint()
	{
		// Records where reversing starts; ReverseDistance is measured from here.
		targetPosition = tr.position;
	}
	
	void globalTaskmoveToTargetPoint()
	{
		DriveToTarget();
		if ( CarIsStuck() )
		{
			SwitchToGlobalTask(AIGlobalTask.goBackPoint);		
		}
	}
	
	/// <summary>
	/// Reverses straight back until stuck or 5 units from the back point, then rolls new
	/// aggression, picks a target and attacks again.
	/// </summary>
	void globalTaskgoBackPoint()
	{
		switch ( globalTaskStatus )
		{
		case 0:
			DriveReverse();
			if ( CarIsStuck() )
			{
				SwitchReverseToAttack();
			}
			else 
			{
				if ( ReverseDistance() > 5.0f)
				{
					SwitchReverseToAttack();
				} 
			}
		break;	
		}
	}
	
	float ReverseDistance()
	{
		return (tr.position-targetPosition).magnitude;
	}
	
	void SwitchReverseToAttack()
	{
		SetRandomAggression();
		SelectTarget();
		SwitchToGlobalTask(AIGlobalTask.attackTarget);
	}
	
	void DriveToTarget()
	{
		// Steer is the side value over 20, clamped: 10 gives 0.5, and 30 gives full lock.
		curAngle = AngleDir(transform.forward,targetPosition-transform.position,Vector3.up);
		RotateTo(curAngle/20.0f);
		
		// Throttle falls as the steering need rises, as 1/(|curAngle|+1): 0 gives 1 and 9 gives
		// 0.1. Once the wish reaches exactly 1 it is not recomputed until something lowers it,
		// such as DriveReverse setting -1.
		if ( desireAccelerate < 1 )
		{
			desireAccelerate = LimitAbs1(1.0f/(Mathf.Abs(curAngle)+1));
		}
	}
	
	
	void DriveReverse()
	{
		desireRotate = 0;
		desireAccelerate = -1;
	}
	
	/// <summary>
	/// Must follow Init, since it reads hw. Fills one enemy slot per racer car, putting the player
	/// car in place of this car's own slot, and puts the first init object in the last slot when
	/// there is one. A cop puts the player car in the last slot instead. Then it rolls aggression,
	/// picks a target and starts the attack task.
	/// </summary>
	public void StartAI()
	{
		Debug.Log( name+".StartAI");

		AggressionToPlayer = new float[hw.RacerCar.Length+hw.InitObjects.Length];
		for (int i=0; i< AggressionToPlayer.Length; i++)
		{
				AggressionToPlayer[i] = 0;
		}	
			
		
		enemy = new GameObject[hw.RacerCar.Length+hw.InitObjects.Length];	
		enemyDamage = new MidatorCarDamage[hw.RacerCar.Length+hw.InitObjects.Length];
		for (int i=0; i< hw.RacerCar.Length; i++)
		{
			enemy[i] = hw.RacerCar[i];
			if (enemy[i] == gameObject) enemy[i] = hw.car;
			enemyDamage[i] = (MidatorCarDamage)enemy[i].GetComponent(typeof(MidatorCarDamage));
		}	
		if(hw.InitObjects.Length>0)
		{
			enemy[enemy.Length-1] = hw.InitObjects[0].gameObject;
		    	enemyDamage[enemy.Length-1] = (MidatorCarDamage)hw.InitObjects[0].gameObject.GetComponent(typeof(MidatorCarDamage));
		}
		if(controllerMode==ControllerMode.cmCop)
		{
			enemy[enemy.Length-1] = hw.car;
		}

		
		SetRandomAggression();
		SelectTarget();
		SwitchToGlobalTask(AIGlobalTask.attackTarget);
		AIStarted = true;

		Debug.Log( name+".StartAI.End" );
	}
	
	void SetRandomAggression()
	{
		for (int i=0; i< AggressionToPlayer.Length; i++)
		{
			// Fresh weights from 0 to 1000 each time a chase starts.
			AggressionToPlayer[i] = Random.Range(0.0f,1000.0f);
		}
	}
	
	public void SelectTarget()
	{
		// sel stays -1 unless a slot is valid, has engine and gearbox condition above 0, and beats
		// the current max, which starts at 0.
		int sel = -1;
		int cnt = AggressionToPlayer.Length;
		float max = 0;
		// A cop drops the last slot from the candidates when that object's name is "Kozel".
		if(controllerMode==ControllerMode.cmCop)
		{
			if(enemy[enemy.Length-1].name=="Kozel")
			{
				cnt -= 1;
			}			
		}

		for (int i=0; i< cnt; i++)
		{
			if ( enemyDamage[i].valid && AggressionToPlayer[i] > max && enemyDamage[i].bp_engine.condition > 0 && enemyDamage[i].bp_gearbox.condition > 0 )
			{		
				sel = i;
				max = AggressionToPlayer[i];
			}
		}
		
		target = sel;
		// With no candidate, the int Random.Range excludes its upper bound, so the pick is any
		// index but the last.
		if (sel == -1) target = Random.Range(0,enemy.Length-1);
	}
	
	void OnCollisionEnter(Collision collision)
	{
	}
	
	
	
	
	

	
	/// <summary>
	/// True within 2 units of targetPosition.
	/// </summary>
	protected bool TargetNear()
	{
		if ((targetPosition-transform.position).magnitude < 2) return true;
		return false;
	}
	
	
	
	/// <summary>
	/// After this, GetInput returns the held-brake, neutral inputs of GetStoppedInput.
	/// </summary>
	public void BrakeInput()
	{
		CanControl = false;
	}
}
