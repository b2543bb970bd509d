/*
 * Spins the attached object continuously about its local z axis.
 */
using UnityEngine;

public class Gaz66Fun : MonoBehaviour
{
    void Update()
    {
        // Scaling by deltaTime gives 500 degrees per second at any frame rate.
        transform.Rotate(new Vector3(0, 0, Time.deltaTime * 500));
    }
}
