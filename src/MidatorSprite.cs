/*
 * Billboard that, every frame and in the editor too, points this object's forward back toward the
 * main camera, sharing its up.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class MidatorSprite : MonoBehaviour {
	
    Transform cam_transform;
	
	private Transform myTransform;
	
	void Awake() {
		myTransform = transform;
		if(!cam_transform) cam_transform = Camera.main.gameObject.transform;
	}

	void Update () {
		myTransform.LookAt(myTransform.position+(cam_transform.rotation*Vector3.back),
                                     cam_transform.rotation*Vector3.up);
	}
}
