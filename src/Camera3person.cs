/*
 * Drives a third-person chase camera each frame from the Highway component's camera mode. At race
 * start it blends from a start marker to the CameraP3 anchor over one second, then switches the
 * mode to race. During the race it sits at the anchor unless geometry blocks the view of the look
 * target, and after the race the anchor orbits the player. Awake sets halfWidth and Start caches
 * the scene objects that every later frame relies on.
 */
using UnityEngine;


public class Camera3person : MonoBehaviour
{
    Vector3 np;
    float y;
    Transform lookAt;
    Transform p3;
    Vector3 upGroundPoint = Vector3.zero;
    Vector3 upGroundLookPos;
    Vector3 camDirection;
    Vector3 p3up;
    RaycastHit hit;
    RaycastHit hitLeftPoint;
    RaycastHit hitRightPoint;
    Transform tr;
    Transform gtr;
    Highway hw;
    Transform start_cam;
    Vector3 camLeftPoint;
    Vector3 camRightPoint;
    Vector3 camLeftPointUP;
    Vector3 camRightPointUP;
    Vector3 leftHitPoint;
    Vector3 rightHitPoint;
    float leftHitPointDistance;
    float rightHitPointDistance;
    float halfWidth;


	public LayerMask maskNoVehicles;
    bool leftCut;
    bool rightCut;
    
    

	void Awake(){
        float camAngle = Camera.main.fieldOfView / 2f;
        float camAspect = Camera.main.aspect;
        // Half the near-plane height; e.g. a 60° FOV and 0.3 near plane give 0.173, times 16:9
        // aspect is the half-width 0.308.
        float nPlaneH = Mathf.Tan(camAngle * Mathf.Deg2Rad) * (Camera.main.nearClipPlane);
        // halfWidth is used to keep the near plane's side edges clear of walls.
        halfWidth = nPlaneH * camAspect;
    }
    // Use this for initialization
    void Start() {
	
		// Setting bit 21 and then inverting it makes every linecast hit all layers except layer
		// 21.
		maskNoVehicles = 1 << 21;
		//Change mask for 3-person viewpoint
		maskNoVehicles = ~maskNoVehicles;

        tr = gameObject.transform;
        lookAt = GameObject.Find("CameraP1").transform;
        p3 = GameObject.Find("CameraP3").transform;
        hw = (Highway)GameObject.Find("highway").GetComponent(typeof(Highway));
        start_cam = GameObject.Find("StartCameraPosition").transform;
        gtr = gameObject.transform.root;
    }

    // Update is called once per frame
    void Update()
    {
        switch (hw.cameraMode)
        {
            
            case Highway.CameraMode.cmRaceComplete:
                // The anchor orbits the player at 10 degrees per second before the camera aims, so
                // the camera circles the player.
                p3.RotateAround(hw.PlayerTransform.position, Vector3.up, Time.deltaTime * 10);
                TryLookFromP3();
                break;

        }
        SuperUpdate();
    }


    void SuperUpdate()
    {
        switch (hw.cameraMode)
        {
            case Highway.CameraMode.cmRaceBegin:
                // Seconds since load serve as the blend fraction, and Lerp clamps it to 1. For
                // example, at 0.5 s the camera is halfway.
                transform.position = Vector3.Lerp(start_cam.position, p3.position, Time.timeSinceLevelLoad);
                transform.rotation = Quaternion.Lerp(start_cam.rotation, p3.rotation, Time.timeSinceLevelLoad);
                // Changing the mode ends the blend, and later frames take the race branch.
                if (Time.timeSinceLevelLoad > 1f) { hw.cameraMode = Highway.CameraMode.cmRace; }
                break;
            case Highway.CameraMode.cmRace:
                TryLookFromP3();
                break;
        }
    }
    void TryLookFromP3()
    {
        

        // Linecast returns the hit nearest its start, so any surface above the target lifts the
        // look point onto the top of that surface.
        if (Physics.Linecast(lookAt.position + Vector3.up * 3f, lookAt.position, out hit, maskNoVehicles))
        {
            upGroundLookPos = hit.point;
        }
        else
        {
            upGroundLookPos = lookAt.position;
        }

        // Height is the root's y plus the anchor's local y, while x and z come from the anchor.
        p3up = new Vector3(p3.position.x, gtr.position.y + p3.localPosition.y, p3.position.z);
        // The 1.3 factor probes a little beyond the near plane's actual edges.
        camLeftPoint = p3up - p3.right * halfWidth * 1.3f;
        camRightPoint = p3up + p3.right * halfWidth * 1.3f;

        // Resetting y removes any vertical part that a tilted anchor adds through p3.right.
        camLeftPointUP = new Vector3(camLeftPoint.x, gtr.position.y + p3.localPosition.y, camLeftPoint.z);
        camRightPointUP = new Vector3(camRightPoint.x, gtr.position.y + p3.localPosition.y, camRightPoint.z);

        // Cleared each frame so that a hit from an earlier frame does not stick.
        leftCut = false; rightCut = false;
        //left hit counting
        if (Physics.Linecast(upGroundLookPos, camLeftPointUP, out hitLeftPoint, maskNoVehicles))
        {
            leftHitPoint = hitLeftPoint.point;
            leftCut = true;
        }
        else
        {
            leftHitPoint = camLeftPointUP;
        }
        if (Physics.Linecast(upGroundLookPos, camRightPointUP, out hitRightPoint, maskNoVehicles))
        {
            rightHitPoint = hitRightPoint.point;
            rightCut = true;
        }
        else
        {
            rightHitPoint = camRightPointUP;
        }
        // Squared lengths are enough for the comparison below.
        leftHitPointDistance = (upGroundLookPos - leftHitPoint).sqrMagnitude;
        rightHitPointDistance = (upGroundLookPos - rightHitPoint).sqrMagnitude;


        
        
        if (!leftCut && !rightCut)
        {
            tr.position = p3up;
        }
        else
        {
                // The nearer blocked point wins, and the camera is pushed one halfWidth back
                // toward the center. An unblocked side measures to its full probe point, so a
                // single cut side is usually the nearer one.
                if (leftHitPointDistance < rightHitPointDistance)
                {
                    tr.position = leftHitPoint + p3.right * halfWidth;
                }
                else
                {
                    tr.position = rightHitPoint - p3.right * halfWidth;
                }
        }
		// Aiming at the adjusted look point keeps the target centered after any sideways shift.
		camDirection = upGroundLookPos - tr.position;
        tr.forward = camDirection;

        
    }
}
