/*
 * Flashes the red and blue siren materials in turn while this car still runs, and stops its audio
 * once the root's damage component reports a dead engine, a dead gearbox or a broken opponent.
 */
using UnityEngine;

public class MidatorPoliceSiren : MonoBehaviour {
	
	public Material red;
	public Material blue;
	MidatorCarDamage cd;
	
	AudioSource siren;
	
	float k;float k_red;float k_blues;
	
	void Start () {
		cd=gameObject.transform.root.GetComponent(typeof(MidatorCarDamage)) as MidatorCarDamage;
	}
	
	void Update () {
		if(cd.bp_engine.condition==0||cd.bp_gearbox.condition==0||cd.brokenOpponent){
			audio.Stop();
		}else{
			// k swings from 1 to 0 and back; red's alpha is k and blue's is 1-k, so one fades as
			// the other brightens.
			k=(1+Mathf.Cos(Time.timeSinceLevelLoad*15))/2;
			red.SetColor("_TintColor", new Color(1,.15f,.15f,k));
			blue.SetColor("_TintColor", new Color(.15f,.15f,1,1-k));
		}
	}
}
