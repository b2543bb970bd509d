/*
 * A loading screen for the next highway level. It reads NextLevel, shows that level's caption and
 * icon, and starts the async load of highway plus the number. Each frame it copies the load
 * progress into a fill sprite.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class SceneLoader : MonoBehaviour {

	int loadLevelNumber;
	AsyncOperation op;
	public UISprite progressSprite;
	public UITexture levelTexture;
	public UILabel LevelCaption;
	public string[] LevelNames_RU;
	public string[] LevelNames_EN;
	
	public UILabel lblLowGraphic;
	
	string lang = "EN";
	
	void Start () {
		// DEF marks that no language is stored; then a Russian system language gives RU and any
		// other gives EN.
		lang = ObscuredPrefs.GetString("Lang","DEF");
		
		bool superGraphic = ObscuredPrefs.GetBool("SuperGraphic",false);
		// The low graphics label is shown only when SuperGraphic is off.
		lblLowGraphic.gameObject.SetActive(!superGraphic);
		if (lang == "DEF") {
			if (Application.systemLanguage == SystemLanguage.Russian) {
				lang = "RU";
			} else {
				lang = "EN"; 
			}
		}
		
		// Levels are numbered from 1: NextLevel 3 loads highway3, shows caption index 2 and the
		// icon LevelIcons/highway3.
		loadLevelNumber = ObscuredPrefs.GetInt("NextLevel",1);
		if (lang == "RU") {
			LevelCaption.text = LevelNames_RU[loadLevelNumber -1];
		} else {
			LevelCaption.text = LevelNames_EN[loadLevelNumber -1];
		}
		levelTexture.mainTexture = (Texture2D)Resources.Load("LevelIcons/highway" + loadLevelNumber.ToString(),typeof(Texture2D));
		op = Application.LoadLevelAsync("highway"+loadLevelNumber.ToString());
	}
	
	void Update () {
		
		// progress runs from 0 to 1, the same range fillAmount uses.
		progressSprite.fillAmount = op.progress;
		
		
	}
}
