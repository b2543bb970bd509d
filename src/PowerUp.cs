/*
 * A barrel pickup that shows one random barrel model and explodes against the car whose collider
 * enters its trigger. The explosion hides the barrels, plays the audio, shows and animates the
 * explosion sprite, and applies five random-point hits and explosion forces to the car. The
 * exploding flag keeps a second trigger from firing it again.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {
	
	private enum PowerUpKind{pwMoney,pwDamage}
	
	public Material[] mat;
	public GameObject[] barrels;
	private PowerUpKind kind; 
	public GameObject explosion_sprite;
	
	private int money;
	private int force;
	
	private bool exploding = false;
	float exploded_start_time;
	float exploded_last_frame;
	int frame=0;
	
	void Awake () {
		// The integer Random.Range excludes its maximum, so r is a valid index and exactly one
		// barrel stays active.
		int r = Random.Range(0,barrels.Length);
		for (int i=0;i<barrels.Length;i++) {
			barrels[i].SetActive(i==r);
		}
		if (Random.Range(0.0f,1.0f)>1) {
			kind = PowerUpKind.pwMoney;
			money = Random.Range(0,6000);
		} else  {
			kind = PowerUpKind.pwDamage;
			force = Random.Range(0,1000);
		}
		force = 1000;
		explosion_sprite.SetActive(false);
	}
		
	public void ExplodeTo(MidatorCarDamage cd) {
		for (int i=0;i<barrels.Length;i++) barrels[i].SetActive(false);
		audio.Play();
		exploding = true;
		explosion_sprite.SetActive(true);
		// Each of the five points gets mesh deformation, a hit and an explosion force of 200000
		// with radius 100 on the car's rigidbody.
		for (int i=0;i<5;i++) {
		Vector3 fp =  RandomPoint();
		cd.OnMeshForceExplosion(fp,1.0f);
		cd.Hit(fp,1.0f,1.0f,false);
		cd.gameObject.rigidbody.AddExplosionForce(200000.0f,fp,100.0f);
		}
		MidatorAnimatedSprite sprite = (MidatorAnimatedSprite)explosion_sprite.GetComponent(typeof(MidatorAnimatedSprite));
		sprite.StartAnimation();
	}
	
	
	
	/// <summary>
	/// Offsets are -2..2 on x and z and 0..2 on y, so points lie in a 4 by 2 by 4 box above the
	/// pickup.
	/// </summary>
	private Vector3 RandomPoint (){
		return new Vector3(transform.position.x + Random.Range(-2.0f,2.0f),transform.position.y + Random.Range(0.0f,2.0f),transform.position.z + Random.Range(-2.0f,2.0f));
	}
	
	
	
	void OnTriggerEnter(Collider other) {
		// Only the damage kind reacts, and only while not already exploding.
		if (exploding == false) switch (kind) {
		case PowerUpKind.pwDamage:
		// Expects the root object of the entering collider to carry MidatorCarDamage.
		ExplodeTo((MidatorCarDamage)other.gameObject.transform.root.gameObject.GetComponent(typeof(MidatorCarDamage)));
		break;		
		}
		
	}
}
