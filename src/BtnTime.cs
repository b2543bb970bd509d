/*
 * Time button: stores its hour value, then leaves the time panel for the panel matching the saved
 * language.
 */
using UnityEngine;

public class BtnTime : MonoBehaviour {

	public float time;

	string lang;

	public GameObject EnPanel;
	public GameObject RuPanel;

	public GameObject TimePanel;

	void OnClick(){
		
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("Hour", time);
		
		
		lang = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Lang","EN");
		EnPanel.SetActive(lang=="EN");
		RuPanel.SetActive(lang=="RU");
		
		TimePanel.SetActive(false);
	}
	
}
