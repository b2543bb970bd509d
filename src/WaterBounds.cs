/*
 * Describes an axis-aligned box by its center and full size and tests whether a point lies
 * strictly inside it; Setup replaces both values.
 */
using UnityEngine;

public class WaterBounds : MonoBehaviour {

    public Vector3 center;

    public Vector3 size;

    public Color WaterColor;

    public void Setup(Vector3 Center, Vector3 Size)
    {
         center = Center;
    
         size = Size;
     }

    public bool Contain(Vector3 Point) 
    {
        // Faces are excluded: with center 0 and size 10 on x, x = 5 fails while 4.9 passes.
        if (Point.x > (center.x - size.x / 2) &&
                Point.x < (center.x + size.x / 2) &&
                Point.y > (center.y - size.y / 2) &&
                Point.y < (center.y + size.y / 2) &&
                Point.z > (center.z - size.z / 2) &&
                Point.z < (center.z + size.z / 2))
            return true;
        else return false;
     
    }
}
