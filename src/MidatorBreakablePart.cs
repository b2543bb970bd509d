/*
 * Tracks one damageable car part. Start picks a role from the object's name (wheel, suspension,
 * engine or gearbox) and finds the Wheel or Drivetrain that role drives. MidatorCarDamage passes
 * each collision into Hit. Hit turns force and distance into lost ResidualForce, sets condition to
 * the remaining fraction of BreakForce, and pushes condition into the linked component. Once the
 * clear force exceeds what remains, BreakMe reports a wrecked car to Highway and detaches, hides
 * or throws the part.
 */
using UnityEngine;

public class MidatorBreakablePart : MonoBehaviour
{
	//how much force should be hit to break this part
	public float BreakForce;
	//how much damage to engine, etc
	public float ResidualForce;
	public float MinForceToDamage;
	//utilize this component after breaking
	public bool Utilize;
	//for break children
	public bool IsWheelCollider;
	//should add object after breaking
	public bool IsAddObject;
	public GameObject AddObject;
	public bool JustThrowAndDisactivate; 
	//нифига не делать после смерти (для переднего крыла) 
	public bool DontDoAny;
	public bool RestoreByMeshCondition;
	
	//to make wheel breaking nonlinear
	private float start_time;
	private float CurrentHitForce;
	public bool alreadyThrownPart;
	private float ClearHitForce;
	
	//Wheel Special effects
	private bool SpecialWheelEffect;
	private Transform VisibleWheel;
	private Wheel wl;
	
	//Suspension
	private bool SpecialSuspensionEffect;
	
	//Car Engine
	private bool SpecialEngineEffect;
	private Drivetrain dt;
	private bool SpecialGearboxEffect;
	private GameObject fire1;
	private GameObject fire2;
	private GameObject fire3;
	public bool isOpponent;
	public bool isCop;
	//for player not to break opponents and policemen
	public bool broken;

	public float PartAwardMoney;
	public float mass = 10.0f;
	public float condition = 1.0f;
	private float StartHitCondition;
	private float MoneyAdded;
	
	private void Start ()
	{
		// A zero BreakForce becomes 1 so the condition division in Hit never divides by zero.
		if (BreakForce == 0) 
		{
			BreakForce = 1;
		}
		ResidualForce = BreakForce;
		
		//Wheels
		if (gameObject.name.Contains("Wheel"))
		{
			foreach (Transform child in transform)
			{
				if (gameObject.GetComponent(typeof(Wheel)))
				{
					wl = (Wheel)gameObject.GetComponent(typeof(Wheel)); 
					SpecialWheelEffect = true;
				} 
			}
		}
		
		//Suspension
		if (gameObject.name.Contains("Suspension"))
		{
			// Strips the 10 letters of "Suspension", so "Suspension2" looks up "Wheels/Wheel2"
			// under the car's root.
			string wheel_number = gameObject.name.Remove(0,10);
			GameObject wheelObject = gameObject.transform.root.Find("Wheels/Wheel"+wheel_number).gameObject;
			if (wheelObject)
			{
				SpecialSuspensionEffect = true;
				wl = (Wheel)wheelObject.GetComponent(typeof(Wheel));
			}
		}
		
		if (gameObject.name.Contains("Engine"))
		{
			dt = (Drivetrain)gameObject.transform.root.gameObject.GetComponent(typeof(Drivetrain));
			if (dt) 
			{
				SpecialEngineEffect = true;
				// The three fire effects sit at the engine's origin, and ShowFire switches their
				// emitters as condition drops.
				fire1 = (GameObject) Instantiate(Resources.Load("Effects/Fire1"));
				fire1.transform.parent = gameObject.transform;
				fire1.transform.localPosition = Vector3.zero;
			
				fire2 = (GameObject) Instantiate(Resources.Load("Effects/Fire2"));
				fire2.transform.parent = gameObject.transform;
				fire2.transform.localPosition = Vector3.zero;

				fire3 = (GameObject) Instantiate(Resources.Load("Effects/Fire3"));
				fire3.transform.parent = gameObject.transform;
				fire3.transform.localPosition = Vector3.zero;
			}
		}
		
		if (gameObject.name.Contains("Gearbox"))
		{
			dt = (Drivetrain)gameObject.transform.root.gameObject.GetComponent(typeof(Drivetrain));
			if (dt) 
			{
				SpecialGearboxEffect = true;
			}
		}
	}
	
	public float Hit ( Vector3 hitPosition, float hitForce, bool addMoney)
	{
		// Force falls with the square of distance. For example, hitForce 0.5 at 2 units gives
		// 100*0.5/4 = 12.5. With MinForceToDamage 2.5 that leaves 10, so ResidualForce 200 becomes
		// 190 and condition becomes 0.95.
		CurrentHitForce = 100.0f * hitForce / (transform.position - hitPosition).sqrMagnitude;
		ClearHitForce = CurrentHitForce - MinForceToDamage;
		MoneyAdded = 0;
		// The condition before the hit is kept only when money is paid, so the award below prices
		// just the condition lost in this hit.
		if (addMoney) StartHitCondition = condition;
		if (ClearHitForce > 0)
		{
			if (ClearHitForce > ResidualForce)
			{
				// BreakMe runs before condition reaches zero and before SetEngineDamage, which
				// then sees broken as true.
				BreakMe ( addMoney);
				ResidualForce = 0;
			}
			else
			{
				ResidualForce = ResidualForce - ClearHitForce;
			}
			condition = ResidualForce / BreakForce;
			if (condition < 0) condition = 0;
			if (SpecialWheelEffect)
			{
				SetVisibleWheelDamage();
			}
			if (SpecialSuspensionEffect)
			{
				SetSuspensionDamage();
			}
			if (SpecialEngineEffect)
			{
				SetEngineDamage();
			}
			if (SpecialGearboxEffect)
			{
				SetGearboxDamage();
			}
			// Example: PartAwardMoney 500 with condition falling from 0.95 to 0.75 pays 100.
			if (addMoney) MoneyAdded = PartAwardMoney*(StartHitCondition-condition);
		}
		return MoneyAdded;

	}
	
	public void SetVisibleWheelDamage()
	{
		wl.damageAngle =  (condition-1)*15;
		wl.condition = condition; 	// wheel grip condition
		wl.slipVelo = 0;//Ofset of wheel rotate damned on not working
	}
	
	public void SetSuspensionDamage()
	{
		wl.suspension_condition = condition;
	}

	public void SetEngineDamage()
	{
		// Engine output stays at half or more until the part breaks, then drops to zero.
		dt.conditionEngine = 0.5f+condition/2f;
		if (broken) 
		{
			dt.conditionEngine = 0;
			SetOpponentBreak();
		}
		// Fire stages: none from 0.6 up, fire1 above 0.4, fire2 above 0.2, and fire3 with its Fire
		// and Smoke children at 0.2 and below.
		if (condition >= 0.6)
			ShowFire(0);
		if (condition < 0.6 && condition > 0.4 )
			ShowFire(1);
		if (condition <= 0.4 && condition > 0.2)
			ShowFire(2);
		if (condition <= 0.2)
			ShowFire(3);
	}
	
	private void ShowFire(int fn) // 0 - no fire
	{
		switch (fn)
		{
		case 0:
			fire1.particleEmitter.emit = false;
			fire2.particleEmitter.emit = false;
			ShowFire3(false);
			break;
		case 1:
			fire1.particleEmitter.emit = true;
			fire2.particleEmitter.emit = false;
			ShowFire3(false);
			break;
		case 2:
			fire1.particleEmitter.emit = false;
			fire2.particleEmitter.emit = true;
			ShowFire3(false);
			break;
		case 3:
			fire1.particleEmitter.emit = false;
			fire2.particleEmitter.emit = false;
			ShowFire3(true);
			break;
		}
	}
	
	private void ShowFire3(bool show)
	{
		fire3.transform.Find("Fire").particleEmitter.emit = show;
		fire3.transform.Find("Smoke").particleEmitter.emit = show;
	}
	
	public void SetGearboxDamage()
	{
		dt.conditionGearbox = condition;
		// A nearly dead gearbox marks the whole car broken, after which MidatorCarDamage stops
		// paying money for later part hits.
		if (condition < 0.01)
		{
			SetOpponentBreak();
		}
	}
	
	private void BreakMe ( bool AddMoney)
	{
		//не ломаемся несколько раз
		if (broken) return;
		broken = true;
		
		//если двигло или коробка, то сообщить водиле
		if (SpecialEngineEffect || SpecialGearboxEffect)
		{
			//obtain broken opponent
			Debug.Log("addMoney for "+gameObject.transform.root.gameObject.name+'.'+gameObject.name);
		
			Highway hw = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
			AxisCarController acc = (AxisCarController)gameObject.transform.root.gameObject.GetComponent(typeof(AxisCarController)); 
			MidatorCarDamage ecd = (MidatorCarDamage)gameObject.transform.root.gameObject.GetComponent(typeof(MidatorCarDamage));
			// Only the first engine or gearbox break of a car counts. It brakes an opponent or
			// cop, adds to Highway's wasted count for non-cops, raises a per-car "_wasted_time"
			// counter, and when paid awards the full CarPrice with an EN or RU message.
			if (!ecd.brokenOpponent)
			{
				ecd.brokenOpponent = true; //если не стоит, то кидаемся в коп рейсинг
				
				if (isOpponent|| isCop)
				{
					acc.BrakeInput();//ставим ручник, чтоб не нашли случаем
				}
				if (isOpponent && !isCop)
				{
					hw.wasted++;
				}
				//after so wasted can't pursue with cops
				if (isOpponent || isCop)
				{					
					int pt = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(gameObject.transform.root.gameObject.name + "_wasted_time",0);
					pt +=1;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(gameObject.transform.root.gameObject.name + "_wasted_time",pt);
				}
				
				if (AddMoney) 
				{
					hw.AddMoney(Mathf.RoundToInt(ecd.CarPrice));
					hw.ShowMoneyMessage(ecd.CarPrice);
					if (hw.lang == 1)
					{
						hw.TranslateBreakMessage(acc.BreakMessageEN, string.Empty);
					}
					else
					{
						hw.TranslateBreakMessage(acc.BreakMessageRU, string.Empty);
					}
				}
			}
			hw.UpdateStats();
		}
		
		// Only one disposal branch runs. The last one detaches the part, gives it a Rigidbody of
		// this mass and destroys it after 20 seconds.
		if (IsWheelCollider)
		{
			WheelCollider wheel = (WheelCollider) gameObject.GetComponent(typeof(WheelCollider));
			wheel.enabled = false;
		}
		else if (IsAddObject)
		{
			ThrowPrefab();
		}
		else if (JustThrowAndDisactivate)
		{
			gameObject.SetActive(false);
			ThrowPrefab();
		}
		else if (!DontDoAny) //если не стоит флага нифига не делать
		{
			gameObject.transform.parent = null;
			Rigidbody body = (Rigidbody) gameObject.AddComponent(typeof(Rigidbody));
			if (body) body.mass = mass;
			Destroy(gameObject, 20);
		}
		
		//destroy stuff
		if (Utilize)
		{
			Destroy(gameObject);
		}
		// Deactivated rather than destroyed, so MidatorCarDamage.RestoreMesh can reactivate it
		// once the nearest body vertex is light again.
		if  (RestoreByMeshCondition)
		{
			gameObject.SetActive(false);
		}
	
	}
	
	private void ThrowPrefab()
	{
		// Spawned once per part with this part's world scale and the car's velocity, then removed
		// after 20 seconds.
		if (!alreadyThrownPart) // такого не было
		{
			GameObject body = (GameObject) Instantiate(AddObject, transform.position, transform.rotation);
			body.transform.localScale = gameObject.transform.lossyScale;
			body.rigidbody.velocity = transform.root.rigidbody.velocity;
			Destroy(body, 20);
			alreadyThrownPart = true;
		}
	}
	
	public void SetResidualMax()
	{
		// MidatorCarDamage.Init calls this after setting BreakForce, so the part starts at full
		// strength with the new value.
		ResidualForce = BreakForce;
		condition = 1.0f;
	}
	
	private void SetOpponentBreak()
	{
		MidatorCarDamage ecd = (MidatorCarDamage)gameObject.transform.root.gameObject.GetComponent(typeof(MidatorCarDamage));
		ecd.brokenOpponent = true;

	}
}
