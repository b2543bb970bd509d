/*
 * Each frame, keeps a shadow object a fixed height above its parent, pointing straight down and
 * turned to the parent's forward heading.
 */
using UnityEngine;

public class BlobShadowController : MonoBehaviour {

	private Transform mTransform;
	
	void Start () {
		mTransform = transform;
	}
	
	void Update () {
		mTransform.position = mTransform.parent.position + Vector3.up * 8.246965f;
		mTransform.rotation = Quaternion.LookRotation(- Vector3.up, mTransform.parent.forward);
	}
}
