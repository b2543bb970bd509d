/*
 * Switches between the current language's main panel and the options panel; showOptions picks
 * which becomes visible.
 */
using UnityEngine;

/// <summary>
/// кнопка время-погода. При нажатии вызывается панель выбора режима
/// </summary>
public class BtnTimeSelMode : MonoBehaviour {
		
	public GameObject EnPanel;
	public GameObject RuPanel;

	public GameObject OptionsPanel;
	
	public bool showOptions;
	
	void OnClick() {
		
		string lang = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Lang","EN");
			// A language other than EN or RU leaves both language panels untouched.
			if (lang == "EN"){
					EnPanel.SetActive(!showOptions);
				}
			if (lang == "RU"){
				RuPanel.SetActive(!showOptions);
			}
		
		OptionsPanel.SetActive(showOptions);
	}
}
