/*
 * Shifts the car panel sideways by deltaX per click, clamped to minX through maxX.
 */
using UnityEngine;

public class CarPanelScroll : MonoBehaviour {

	public GameObject CarPanel;

	public float deltaX;
	public float minX;
	public float maxX;


	void OnClick() {
		Debug.Log("click");
		float x = CarPanel.transform.localPosition.x;
		x += deltaX;
		// For example, x 90, deltaX 20 and maxX 100 give 100.
		if (x<minX) x = minX;
		if (x>maxX) x = maxX;

		CarPanel.transform.localPosition = new Vector3(x, CarPanel.transform.localPosition.y, CarPanel.transform.localPosition.z);

	}

}
