/*
 * Quits the application when this object receives the OnClick message.
 */
using UnityEngine;

public class BtnExit : MonoBehaviour {

	void OnClick() {
		Application.Quit();
	}
}
