/*
 * Loads the scene named polygon when this object receives OnClick.
 */
using UnityEngine;

public class BtnPolygon : MonoBehaviour {

	void OnClick() {
		
		Application.LoadLevel("polygon");
		
	}
}
