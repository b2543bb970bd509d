/*
 * Moves the camera along a looped chain of transforms and can divert it to one special transform
 * and back. Update runs a three-state machine: standard mode blends position and rotation between
 * consecutive entries of points, fly_to_pt blends from the pose captured in FlyToSpecPoint to
 * SpecPoint, and fly_out eases back to points[0] before restarting the loop. All three states
 * share pointTransition as a progress clock that advances by speed times frame time and is
 * measured against startTransition or flyin_starttime. The two public methods reset that clock
 * whenever they switch mode.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Defaults to standard, the first enum member, so the camera starts looping without any call.
    /// </summary>
    Flymode mode;

    public Transform[] points;
    public float speed;
    int curPoint;
    int goPoint;
    private float startTransition;
    private float pointTransition;

    public Transform SpecPoint;
    private float flyin_starttime = 0;
    private Vector3 fly_start_point;
    private Quaternion fly_start_rot;

    void Start()
    {
        curPoint = 0;
        SetGoPoint();
        startTransition = Time.timeSinceLevelLoad;
        pointTransition = startTransition;
    }

    void Update()
    {
        
        switch (mode)
        {
            case Flymode.standard:
                pointTransition += speed * Time.deltaTime;
                if (pointTransition < startTransition + 10)
                {
                    // Progress is (pointTransition - startTransition) / 10, so one leg spans 10
                    // clock units; with speed 2 a leg takes 5 seconds and the halfway blend of 0.5
                    // comes after 2.5 seconds.
                    transform.position = Vector3.Lerp(points[curPoint].position, points[goPoint].position, (pointTransition - startTransition) / 10);
                    transform.rotation = Quaternion.Lerp(points[curPoint].rotation, points[goPoint].rotation, (pointTransition - startTransition) / 10);
                }
                else
                {
                    startTransition = Time.timeSinceLevelLoad;
                    pointTransition = startTransition;
                    curPoint++;
                    if (curPoint > points.GetUpperBound(0)) curPoint = 0;
                    SetGoPoint();
                }
                break;
            case Flymode.fly_to_pt:
                pointTransition += 5f*speed * Time.deltaTime;
                if (pointTransition < flyin_starttime + 2)
                {
                    // The blend factor reaches 1 after 1/(5*speed) seconds and Lerp clamps it, so
                    // the camera rests on SpecPoint until the window closes at 2 units; after that
                    // nothing is written and it stays where it is.
                    transform.position = Vector3.Lerp(fly_start_point, SpecPoint.position, (pointTransition - flyin_starttime));
                    transform.rotation = Quaternion.Lerp(fly_start_rot, SpecPoint.rotation, (pointTransition - flyin_starttime));
                }
                break;
            case Flymode.fly_out:
                pointTransition += speed * Time.deltaTime;
                if (pointTransition < flyin_starttime + 1)
                {
                    // Blending from the current pose each frame, instead of from a stored start
                    // pose, makes the approach to points[0] slow down as it closes in.
                    transform.position = Vector3.Lerp(transform.position, points[0].position,(pointTransition-flyin_starttime));
                    transform.rotation = Quaternion.Lerp(transform.rotation, points[0].rotation, (pointTransition - flyin_starttime));
                }
                else
                {
                    curPoint = 0;
                    SetGoPoint();
                    startTransition = Time.timeSinceLevelLoad;
                    pointTransition = startTransition;
                    mode = Flymode.standard;
                }
                break;

        }
	
	}

    public void FlyToSpecPoint()
    {
        fly_start_point = transform.position;
        fly_start_rot = transform.rotation;
        mode = Flymode.fly_to_pt;
        flyin_starttime = Time.timeSinceLevelLoad;
        pointTransition = flyin_starttime;
    }

    public void FlyOutOfSpecPoint()
    {
        mode = Flymode.fly_out;
        flyin_starttime = Time.timeSinceLevelLoad;
        pointTransition = flyin_starttime;
    }

    /// <summary>
    /// With three points, curPoint 2 gives goPoint 0, which closes the loop.
    /// </summary>
    void SetGoPoint()
    {
        goPoint = curPoint + 1;
        if(goPoint>points.GetUpperBound(0)) goPoint = 0;
    }

    enum Flymode { standard, fly_to_pt, fly_out }


}
