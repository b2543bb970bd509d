// Stand-in for the car-physics package the game builds on (not the game's own code): plain, small, written from its callers.
// Engine sound settings; no sound is played.
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public float hi4volume;
	public bool hasTurbo;
	public bool hasDrossels;
}
