/*
 * Turns the car's light objects on or off and sets the material's "_EmissionLM" whenever
 * MidatorScene's night flag changes.
 */
using UnityEngine;

public class MidatorCarEffects : MonoBehaviour
{
	public float LightBritness = 2.0f;
	public Transform[] lights;
	private bool CarHasLights;
	private MidatorScene es;
	private bool nightPrepared;
	private MidatorCarPhysic cp;
	void Start ()
	{
		es = (MidatorScene)GameObject.Find("MidatorScene").GetComponent(typeof(MidatorScene));
		// Starting opposite to isNight makes the first Update apply the current state.
		nightPrepared = !es.isNight;
	}
	
	void Update ()
	{
		
		if (es.isNight != nightPrepared)
		{
			
			for (int i = 0;i < lights.Length;i++)
			{
				lights[i].gameObject.SetActive(es.isNight);
			}
			nightPrepared = es.isNight;
			
			if (es.isNight) renderer.material.SetFloat("_EmissionLM", LightBritness);
			if (!es.isNight) renderer.material.SetFloat("_EmissionLM", 0f);
		}
		
	}
}
