/*
 * Shows the stored result_100kmh time on this object's TextMesh in English or Russian. The submit
 * button is active only when a result exists.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class lbResult100kmh : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
		string lang = ObscuredPrefs.GetString("Lang","EN");
		bool result100 = ObscuredPrefs.GetBool("b_result_100mkh",false);
		// The 00.00 format pads to two integer digits and two decimals, e.g. 7.5 shows as 07.50.
		string result = ObscuredPrefs.GetFloat("result_100kmh").ToString("00.00");
		// Only EN and RU set the text, so any other Lang value leaves it as is.
		if (!result100) {
			if (lang == "EN") SetText("My time: " + "no result yet");
			if (lang == "RU") SetText("Мое время: " + "пока нет результата");
		} else {
			if (lang == "EN") SetText("My time: " + result );
			if (lang == "RU") SetText("Мое время: " + result );
		}
		// GameObject.Find returns only active objects, so a button that is already inactive is not
		// found and stays hidden.
		if (GameObject.Find("Button_SubmitScore"))
		GameObject.Find("Button_SubmitScore").SetActive(result100);
	}
	
	void SetText(string newText) {
		TextMesh tm = (TextMesh)gameObject.GetComponent(typeof(TextMesh));
		tm.text = newText;
	}
}
