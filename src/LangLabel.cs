/*
 * Writes the RU or EN string into this object's UILabel or TextMesh, chosen by the stored Lang
 * preference.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class LangLabel : MonoBehaviour {

	public string RU;
	public string EN;
	
	string lang;
	
	public bool useNgui=false;
	
	// Use this for initialization
	void Start () {
				
		UpdateText();
	}
	
	/// <summary>
	/// useNgui decides which of the two components must be present on this object.
	/// </summary>
	void SetText(string newText) {
		if (useNgui==true) {
			UILabel ll = (UILabel)gameObject.GetComponent(typeof(UILabel));
			ll.text = newText;
		} else {
			TextMesh tm = (TextMesh)gameObject.GetComponent(typeof(TextMesh));
			tm.text = newText;
		}
	}
	
	public void UpdateText() {
		// Lang falls back to EN when none is stored; any value other than EN or RU leaves the text
		// unchanged.
		lang = ObscuredPrefs.GetString("Lang","EN");
		if (lang == "EN") SetText(EN);
		if (lang == "RU") SetText(RU);
	
	}
}
