/*
 * Loads a cubemap from "Reflections/" named after the loaded scene and sets it as "_Cube" on each
 * listed material.
 */
using UnityEngine;

public class MidatorCarSceneReflection : MonoBehaviour
{
	public Material[] ReflectionMatrls;
	private string cubemap;
	
	void Start ()
	{
		cubemap = Application.loadedLevelName;
		 Cubemap cub = Resources.Load("Reflections/" + cubemap) as Cubemap;

		if (!cub) Debug.Log("Cubemap not loaded!");
		
		foreach(Material mtrl in ReflectionMatrls)
		{
				mtrl.SetTexture("_Cube", cub);	
		}
	}
	
	
}
