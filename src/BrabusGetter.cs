/*
 * Any collider entering this trigger saves "Brabus" as the player car and reloads the current
 * level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class BrabusGetter : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		ObscuredPrefs.SetString("PlayerCar", "Brabus");
		Application.LoadLevel (Application.loadedLevelName);
	}
}
