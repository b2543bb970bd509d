/*
 * Loads the scene named lb100kmh when this object receives OnClick.
 */
using UnityEngine;

public class BtnLeaders : MonoBehaviour {

	void OnClick() {
		Application.LoadLevel("lb100kmh");
	}
}
