/*
 * Menu button for one upgrade, named by upgrade_caption, which has to match an Upgrade object in
 * the scene. Init marks the button unusable when any object named in exclude exists, showing a red
 * notice and muting the click sound; otherwise the labels show the localized caption and whether
 * the part is saved as installed. A click toggles the part through the scene's "Upgradable"
 * component and then refreshes every button listed by Highway. Init has to run before clicks,
 * since it sets lang, which the labels depend on.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

 public class UpgradeButton : MonoBehaviour {

		string lang;
		public string upgrade_caption;

		bool installed = false;
		public string[] exclude;
		bool canInstall = true;

		public void Init () {
			foreach (string exclude_value in exclude) {
					// One match is enough to block the part, and nothing sets canInstall back to
					// true.
					if(GameObject.Find(exclude_value))canInstall = false;
			}
				lang = ObscuredPrefs.GetString ("Lang", "RU");
				CheckInstalled ();
			if(!canInstall){
				Upgrade uu = 
						(Upgrade)GameObject.Find (upgrade_caption).GetComponent (typeof(Upgrade));
					UILabel uuL = 	(UILabel)transform.FindChild ("Label").gameObject.GetComponent (typeof(UILabel));
					UILabel uuLI = 	(UILabel)transform.FindChild ("LabelAlready").gameObject.GetComponent (typeof(UILabel));
				UIPlaySound uups = 
					(UIPlaySound)GetComponent (typeof(UIPlaySound));
				// Muting the click sound is the only change to a blocked button's behaviour
				// besides its labels; OnClick and CheckInstalled skip all work while canInstall is
				// false.
				uups.volume = 0;
					if(lang == "EN"){
						uuL.text = uu.cap_eng;
						uuLI.text = "cant be installed to this car";
						uuLI.color = Color.red;
					}
				if(lang == "RU"){
					uuL.text = uu.cap_rus;
					uuLI.text = "не устанавливается в это авто";
					uuLI.color = Color.red;
				}
			}
	}
	 
		void OnClick(){
		if (canInstall) {
			// Acts on the saved state, which a part of the same kind may have changed.
			CheckInstalled ();
			if (!installed) {
				Upgradable u = 
					(Upgradable)(GameObject.Find ("Upgradable")).GetComponent (typeof(Upgradable));
				u.InstallUpgrade (GameObject.Find (upgrade_caption));
				CheckInstalled ();
			} else {
				Upgradable u = 
					(Upgradable)(GameObject.Find ("Upgradable")).GetComponent (typeof(Upgradable));
				u.UnistallUpgrade (GameObject.Find (upgrade_caption));
				CheckInstalled ();
			}
			// Installing may take out another button's part, so every button shows its saved state.
			foreach (GameObject ub in ((Highway)GameObject.Find ("highway").GetComponent (typeof(Highway))).upgButtons)
				((UpgradeButton)ub.GetComponent (typeof(UpgradeButton))).CheckInstalled ();
		}
		}

	void CheckInstalled(){
		if (canInstall) {
			Upgrade uu = 
					(Upgrade)GameObject.Find (upgrade_caption).GetComponent (typeof(Upgrade));
			UILabel uuL = 	(UILabel)transform.FindChild ("Label").gameObject.GetComponent (typeof(UILabel));
			UILabel uuLI = 	(UILabel)transform.FindChild ("LabelAlready").gameObject.GetComponent (typeof(UILabel));
	
	
			Upgradable u = 
						(Upgradable)(GameObject.Find ("Upgradable")).GetComponent (typeof(Upgradable));
			// installed mirrors the saved flag rather than the scene, so it stays correct after
			// another button changes a part of the same kind.
			installed = u.IsInstalled (upgrade_caption);
	
			UIPlaySound uups = 
					(UIPlaySound)GetComponent (typeof(UIPlaySound));
	
			// Only "EN" and "RU" update the labels; any other language leaves them unchanged.
			if(lang == "EN"){
				uuL.text = uu.cap_eng;
					if (installed) {
							uuLI.text = "installed";
					} else {
							uuLI.text = string.Empty;
					}
			}
		
		 
			if(lang == "RU"){
				uuL.text = uu.cap_rus;
					if (installed) {
						uuLI.text = "установлено";
					} else {
						uuLI.text = string.Empty;
					}
				
			}
		
	}
	}  
}
