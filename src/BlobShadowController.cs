using UnityEngine;

public class BlobShadowController : MonoBehaviour {

	private Transform mTranform;
	
	void Start () {
		mTranform = transform;
	}
	
	void Update () {
		// The shadow stays at a fixed height above its parent.
		mTranform.position = mTranform.parent.position + Vector3.up * 8.246965f;
		// The shadow faces straight down and turns with the parent's heading.
		mTranform.rotation = Quaternion.LookRotation(- Vector3.up, mTranform.parent.forward);
	}
}
