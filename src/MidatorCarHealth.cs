/*
 * Holds only empty Start and Update methods, so it has no effect.
 */
using UnityEngine;

public class MidatorCarHealth : MonoBehaviour
{

	void Start()
	{
	}

	void Update()
	{
	}

}
