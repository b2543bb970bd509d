/*
 * Menu button that saves the gyro-steering choice, then shows the panel for the stored language
 * and hides the time panel.
 */
using UnityEngine;

public class BtnControl : MonoBehaviour {

	string lang;

	public string sprite_EN;
	public string sprite_RU;

	public bool useGyro;

	public GameObject EnPanel;
	public GameObject RuPanel;
	public GameObject TimePanel;

	// Use this for initialization
	void Start () {
		UpdateSprite();
	}


	void OnClick(){
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("UseGyro", useGyro);

		// Language defaults to EN when unset; any other value leaves both language panels hidden.
		lang = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Lang","EN");
		EnPanel.SetActive(lang=="EN");
		RuPanel.SetActive(lang=="RU");

		TimePanel.SetActive(false);
	}

	public void UpdateSprite(){		
		LangLabel label = (LangLabel) transform.FindChild("Label").gameObject.GetComponent(typeof(LangLabel));
		label.UpdateText();
	}
}
