using UnityEngine;

/// <summary>
/// Dents and darkens the car mesh on collisions and passes mass-scaled hit force to every
/// MidatorBreakablePart under the car.
/// </summary>
public class MidatorCarDamage : MonoBehaviour
{
	public float impactDirManipulator = 0;
	public float maxMoveDelta = 1f;
	public float maxCollisionStrength = 50f;
	public float YforceDamp = 1f;
	public float demolutionRange = 1.5f;
	
	public MeshFilter[] optionalMeshList;
	private MeshFilter[] meshfilters;
	
	private float sqrDemRange;
	
	public bool valid = false;
	private Highway hw;
	private Transform tr;
	public Component[] BreakableAutoParts;
	
	private float MassK = 1.0f; // коэффицент массы для снарядов и протчего
	private float myMass = 1000.0f;
	
	private byte vDmg;
	private byte[][] vertIntegrity;
	
	//Forces to break
	public float EngineBreakForce = 200; //влобняк
	public float SuspensionBreakForce = 200; //влобняк
	public float WheelBreakForce = 200; //влобняк
	public float GearboxBreakForce = 200; //влобняк
	
	public float Engine_MinForceToDamage;
	public float Suspension_MinForceToDamage;
	public float Wheel_MinForceToDamage;
	public float Gearbox_MinForceToDamage;
	
	public MidatorBreakablePart bp_engine;
	public MidatorBreakablePart bp_suspension;
	public MidatorBreakablePart bp_wheels;
	public MidatorBreakablePart bp_gearbox;
	public bool isOpponent;
	public bool isCop;

	[HideInInspector]
	public float hitResult;
	public float CarPrice;
	Vector3 plv;
	Vector3 myv;
	bool AddMoney;
	private float MoneyAdded;
	
	[HideInInspector]
	public bool brokenOpponent; 
	
	//restore functions
	public bool save_mesh = false;
	private Vector3[][] sverts;
	private Color32 WhiteOpaque;
	
	//------------------
	//  Initialisation
	//------------------
	
	public void Init()
	{
		tr = transform;
		hw = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
		// Includes inactive children so parts hidden by RestoreByMeshCondition stay in the list.
		BreakableAutoParts = gameObject.GetComponentsInChildren(typeof(MidatorBreakablePart),true);
		
		foreach (MidatorBreakablePart bp in BreakableAutoParts)
		{
			// Engine needs the exact name. The others match by substring, so each bp_ field keeps
			// the last match.
			if (bp.gameObject.name == "EnginePos")
			{
				bp_engine = bp;
				bp.BreakForce = EngineBreakForce;
				bp.MinForceToDamage = Engine_MinForceToDamage;
				if (isOpponent) bp.isOpponent = true;
				if (isCop) bp.isCop = true;
				// Engine and gearbox pay half the car price each from full to zero condition.
				// Wheels and suspension pay an eighth.
				bp.PartAwardMoney = CarPrice / 2f;
			}
			if (bp.gameObject.name.Contains("Wheel"))
			{
				bp_wheels = bp;
				bp.BreakForce = WheelBreakForce;
				bp.MinForceToDamage = Wheel_MinForceToDamage;
				bp.PartAwardMoney = CarPrice / 8f;
			}

			if (bp.gameObject.name.Contains("Suspension"))
			{
				bp_suspension = bp;
				bp.BreakForce = SuspensionBreakForce;
				bp.MinForceToDamage = Suspension_MinForceToDamage;
				bp.PartAwardMoney = CarPrice / 8f;
			}
			if (bp.gameObject.name.Contains("Gearbox"))
			{
				bp_gearbox = bp;
				bp.BreakForce = GearboxBreakForce;
				bp.MinForceToDamage = Gearbox_MinForceToDamage;
				if (isOpponent) bp.isOpponent = true;
				if (isCop) bp.isCop = true;
				bp.PartAwardMoney = CarPrice / 2f;
			}
			// Resets the budget after BreakForce was overwritten above, so condition starts at 1.
			bp.SetResidualMax();
		}

		
		WhiteOpaque = new Color32(255,255,255,255);
		myMass = gameObject.rigidbody.mass;
		
		if (save_mesh) SaveVerts();
		valid = true;
	}
	
	public void Start ()
	{
		// An empty optionalMeshList falls back to every MeshFilter under the car.
		if (optionalMeshList.Length > 0)
			meshfilters = optionalMeshList;
		else
			meshfilters = GetComponentsInChildren<MeshFilter> ();	

		sqrDemRange = demolutionRange * demolutionRange;
		// One integrity array per mesh, each the size of its own mesh.
		vertIntegrity = new byte[meshfilters.Length][];

		for (int i = 0; i < meshfilters.Length;i++) 
		{
			//init verts and colors
			Vector3[] verts = meshfilters[i].mesh.vertices;
			Color32[] colors = new Color32[verts.Length];
			vertIntegrity[i] = new byte[verts.Length];
			
			for(int j=0;j<verts.Length;j++)
			{
				colors[j] = new Color32(255,255,255,255);
				vertIntegrity[i][j] = 255;
			}
			// Colours start white. Damage darkens them and RestoreMesh lerps them back toward
			// white.
			meshfilters[i].mesh.colors32 = colors;
		}
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.contacts.Length > 0)
		{
			Vector3 relVel = collision.relativeVelocity;
			// Scales only the vertical part of the impact, e.g. 0.5 halves bumps from landings.
			relVel.y *= YforceDamp;
			MoneyAdded = 0;
			//отодвинули цикл foreach
			for (int i=0;i<collision.contacts.Length;i++)
			{
				Vector3 hitDir = transform.position - collision.contacts[i].point;
				float force =  relVel.magnitude*Vector3.Dot(collision.contacts[i].normal, hitDir.normalized);
				if (collision.contacts[i].otherCollider.gameObject.rigidbody)
				{
					// The other body's mass over ours, or 1 for colliders without a rigidbody.
					MassK = collision.contacts[i].otherCollider.gameObject.rigidbody.mass / myMass;
				}
				else
				{
					MassK = 1f;
				}
				//искусственно нелинейно уменьшим усилик
				if (MassK>1f) MassK = 1f+(MassK-1f)*0.2f; //большие значения сильно уменьшим
				if (MassK<1f) MassK = MassK+(1f-MassK)*0.8f;
				
				//mesh colision
				OnMeshForce(collision.contacts[i].point, Mathf.Clamp01(force/maxCollisionStrength), MassK, relVel/30);
				
				// These checks end the contact loop, not just this contact, after its dent is
				// applied; money from earlier contacts is still paid below.
				if (collision.contacts[i].thisCollider.name.Contains("Wheel")) break;//цветы и мусор
				if (collision.contacts[i].otherCollider.name.Contains("Wheel")) break;
				if (collision.contacts[i].otherCollider.name.Length < 1) break; //цветы обратно
				if (collision.contacts[i].otherCollider.tag == "PowerUp") break; // нет поиттил

				//part for increasing money			
				AddMoney = false;
				//hit by player
				if (collision.contacts[i].otherCollider.tag == "Player")
				{
					plv = collision.contacts[i].otherCollider.transform.root.rigidbody.velocity;
					myv = gameObject.rigidbody.velocity;
					//sum of my velocity components is twice smaller than sum of player's velocity 
					if (((brokenOpponent == false)&&(isOpponent == false))&&(((Mathf.Abs(plv.x)+Mathf.Abs(plv.y)+ Mathf.Abs(plv.z))*2) > (Mathf.Abs(myv.x)+ Mathf.Abs(myv.y)+Mathf.Abs(myv.z))))
					{
						
						// Example: CarPrice 20000 at full force gives round(20)*50 = 1000. Results
						// of 200 or less pay nothing.
						hitResult = Mathf.Round((CarPrice * Mathf.Clamp01(force / maxCollisionStrength))/1000f)*50f;
						if (hitResult > 200) 
							MoneyAdded += hitResult;
					}

					//broken opponent
					if ((isOpponent) || (isCop)) AddMoney = true;
				}
				
				Hit (collision.contacts[i].point, Mathf.Clamp01(force/maxCollisionStrength),MassK, AddMoney);
			}
		}
		// Money from bounties and broken parts is summed over all contacts and shown once.
		if (MoneyAdded > 0)
		{
			hw.ShowMoneyMessage(Mathf.RoundToInt(MoneyAdded));
			hw.AddMoney(Mathf.RoundToInt(MoneyAdded));
			hw.UpdateStats();
		}
	}
	
	
	public void OnMeshForceExplosion(Vector3 pos, float force)
	{
		// Neutral mass and a large diagonal relVel push explosion dents mostly along (1,1,1).
		OnMeshForce (pos, force, 1f, new Vector3(1000, 1000, 1000));
	}
	
	public void OnMeshForce(Vector4 originPosAndForce)
	{
		// w carries the force. The MassK left from the last collision is reused.
		OnMeshForce (originPosAndForce, originPosAndForce.w, MassK, Vector3.zero);
	}
	
	public void OnMeshForce(Vector3 originPos, float force, float MassK, Vector3 relVel)
	{
		//Check For Damage
		if (valid)
		{
			//насчитывает кучу вершин при взрывах далеко от камеры
			if ((hw.car.transform.position - tr.position).sqrMagnitude < 180)
			{
			
				force = Mathf.Clamp01(force);
				
				for(int i=0;i<meshfilters.Length;i++)
				{		
					Vector3[] verts = meshfilters[i].mesh.vertices;
					Color32[] colors = meshfilters[i].mesh.colors32;
					
					for (int j = 0;j<verts.Length;j++)
					{
						// Vertices are scaled by this object's localScale, not the mesh's own.
						Vector3 vert = (Vector3.Scale(verts[j],transform.localScale));
						Vector3 vector = meshfilters[i].transform.position + (meshfilters[i].transform.rotation * vert) - originPos;
						
						Vector3 toCentre = transform.position - (meshfilters[i].transform.position + (meshfilters[i].transform.rotation * vert)); //направление от исследуемой вершины к центру машины.
						toCentre.y = 0;
						if (vector.sqrMagnitude < sqrDemRange)
						{
							// Falloff is by squared distance: at half demolutionRange, power is
							// 0.75 of full.
							float lerpValue = Mathf.Clamp01(vector.sqrMagnitude / sqrDemRange);
							float power = force * (1 - lerpValue) * maxMoveDelta;
							// impactDirManipulator blends the push from away-from-hit-point (0)
							// toward the car's horizontal centre (1).
							Vector3 moveVal = (relVel + Vector3.Slerp(vector, toCentre, impactDirManipulator)).normalized * power;
							
							// The world offset is rotated into car space before it is added to the
							// local vertex.
							verts[j] += Quaternion.Inverse(transform.rotation) * moveVal;
							
							// Example: power 0.05 gives a vDmg of about 128; from 0.1 up it is 255.
							vDmg = (byte)Mathf.RoundToInt(Mathf.Min(10*power*255, 255));
							// Integrity only ever drops, so a weaker later hit can't lighten a
							// dent.
							if (255-vDmg < vertIntegrity[i][j]) vertIntegrity[i][j] = (byte)(255-vDmg);
							
							colors[j] = new Color32(vertIntegrity[i][j],vertIntegrity[i][j],vertIntegrity[i][j],255);
						}
					}		
					meshfilters[i].mesh.vertices = verts;
					meshfilters[i].mesh.colors32 = colors;
					// Bounds must follow the moved vertices, or culling uses the old shape.
					meshfilters[i].mesh.RecalculateBounds();
				}
			}
		}
	}

	public void Hit(Vector3 HitPosition, float force, float MassK, bool AddMoney)
	{
		foreach(MidatorBreakablePart bp in BreakableAutoParts)
		{
			if (bp)
			{
				// Parts of a car already marked broken never pay out again.
				MoneyAdded += bp.Hit(HitPosition, force * MassK, (AddMoney && (brokenOpponent==false)));
			}
		}
	}
	
	//-------------------
	// RestoreFunctions
	//-------------------
	
	public void RestoreMesh(float restore_condition)
	{
		for(int i=0;i<meshfilters.Length;i++)
		{		
			Vector3[] verts = meshfilters[i].mesh.vertices;
			Color32[] colors = meshfilters[i].mesh.colors32;
			for (int j = 0;j<verts.Length;j++)
			{
				// restore_condition 1 snaps back to the saved shape and white. 0.5 goes halfway. Only
				// meshes saved by save_mesh get their shape back; the colours always come back.
				if ((sverts != null)&&(i < sverts.Length)) verts[j] = Vector3.Lerp(verts[j],sverts[i][j],restore_condition);
				colors[j] = Color32.Lerp(colors[j],WhiteOpaque,restore_condition);
			}
			meshfilters[i].mesh.vertices = verts;
			meshfilters[i].mesh.colors32 = colors;
			meshfilters[i].mesh.RecalculateBounds();
		}
		
		//restore parts
		foreach (MidatorBreakablePart bp in BreakableAutoParts)
		{
			if ((bp)&&(bp.RestoreByMeshCondition))
			{
				// добавленная работающая система определения нормального положения внутри объекта (для кузова)
				float dval;
				float minimalValue = 1000f;
				int nearest = 0;
				Vector3 partPos = meshfilters[0].transform.InverseTransformPoint(bp.gameObject.transform.position);
				Vector3[] verts = meshfilters[0].mesh.vertices;
				Color32[] colors = meshfilters[0].mesh.colors32;
				
				//compute the closest vertex to current body in the body part
				for(int j = 0; j < verts.Length; j+=1)
				{
					// Nearest vertex by summed per-axis distance. Only distances under 1000 count.
					dval = Mathf.Abs(partPos.x-verts[j].x)+Mathf.Abs(partPos.y-verts[j].y)+Mathf.Abs(partPos.z-verts[j].z);
					if (dval < minimalValue)
					{
						minimalValue = dval;
						nearest = j;
					}
				}
				
				
				// The part comes back only once its nearest vertex is nearly white again.
				if (colors[nearest].r > 220)
				{
					bp.gameObject.SetActive(true);
					bp.condition = 1.0f;
					bp.broken = false;
				}
			}
		}
	}

	private void SaveVerts()
	{
		// Snapshot of the undamaged shape of each mesh in optionalMeshList. Needs save_mesh.
		sverts = new Vector3[optionalMeshList.Length][];
		// vertices hands back a copy, so it can be kept as it is.
		for(int k=0;k<optionalMeshList.Length;k++)
		{
			sverts[k] = optionalMeshList[k].mesh.vertices;
		}
	}
}
