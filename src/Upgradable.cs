/*
 * Applies saved performance upgrades to a car. Each upgrade's installed flag is kept in
 * ObscuredPrefs under car_name, "_" and the upgrade object's name, and the multipliers on its
 * Upgrade component scale the power, torque and rpm figures held here. Installing first removes
 * any other installed part of the same kind, then saves the flag and appends the part's caption to
 * list. When isReal is set, the same factors also go to the root Drivetrain, and turbo, dudki and
 * tacho parts switch their sound flags or object; otherwise only the numbers and flags change.
 * Uninstalling divides by the same factors.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Upgradable : MonoBehaviour {

	public string car_name;

	public float powa;
	public float powa_rpm;

	public float moment;
	public float moment_rpm;

	public float max_rpm;

	public GameObject[] upgrades;

	public string list;
	string lang;
	int ucount;

	public bool isReal;

	public void Start(){
		if(isReal)LoadUpgrades ();
	}
	 
	public void LoadUpgrades(){
		float k = 0;
		float powa_start = powa;
		// lang is only set here, and InstallUpgrade reads it to pick the caption, so on an object
		// where LoadUpgrades never ran neither caption branch matches and list is left as it is.
		lang = ObscuredPrefs.GetString ("Lang", "RU");
		list = string.Empty;
		foreach (GameObject uui in upgrades) {
			// Only a saved value of exactly 1 counts as installed; a missing key defaults to 0.
			int up_inst = ObscuredPrefs.GetInt(car_name + "_" +uui.name,0);
			if(up_inst == 1){
				InstallUpgrade(uui);
				ucount ++;
			}
		}

		if(ucount == 0){
			if(lang == "EN")list = "full stock";
			if(lang == "RU")list = "полный сток";
		}

		// k is the relative power gain scaled by 0.3: with powa 200 raised to 260, k = 0.3 × 60 /
		// 200 = 0.09, which becomes the SoundController hi4volume. With no upgrades, k is 0.
		k = 0.3f * (powa - powa_start) / powa_start;
		
		if (isReal) {
			SoundController sound = 
			(SoundController)(transform.root).gameObject.GetComponent (typeof(SoundController));
			sound.hi4volume = k;
			
			Drivetrain drivetrain = 
				(Drivetrain)(transform.root).gameObject.GetComponent (typeof(Drivetrain));
			// Runs after every saved upgrade has been applied to the Drivetrain.
			drivetrain.LogCurve ();
		}
	}
	 
	public void InstallUpgrade(GameObject obj){
		Debug.Log ("InstallUpgrade:" + obj.name);
		Upgrade uu = 
			(Upgrade)obj.GetComponent (typeof(Upgrade));

		// Passing the part's own name keeps it out of the sweep, so only other installed parts of
		// the same kind are taken out before this one's factors apply.
		UninstallUpgradesKind (uu.kind, obj.name);

		// Each stat is rounded to a whole number after the multiply; for example, powa 180 with
		// k_powa 1.1 becomes 198.
		powa = Mathf.RoundToInt(powa * uu.k_powa);
		powa_rpm = Mathf.RoundToInt(powa_rpm *  uu.k_powa_rmp);
		
		moment = Mathf.RoundToInt(moment *  uu.k_moment);
		moment_rpm = Mathf.RoundToInt(moment_rpm *  uu.k_moment_rmp);
		
		max_rpm = Mathf.RoundToInt(max_rpm *  uu.k_max_rmp);

		ObscuredPrefs.SetInt (car_name + "_" + obj.name, 1);
		ObscuredPrefs.Save ();

		if(lang == "EN")list = list + "\n" +  uu.cap_eng;
		if(lang == "RU")list = list + "\n" +  uu.cap_rus;

		if (isReal) {		
			InstallUpgradeReal(obj);
		}

		if(obj.name.Contains ("turbo") && isReal){
			SetTurbo(true);
		}
		if(obj.name.Contains ("dudki") && isReal){
			SetDrossels(true);
		}
	}
	 
	public void UnistallUpgrade(GameObject obj){
		Debug.Log ("UnistallUpgrade:" + obj.name);
		Upgrade uu = 
			(Upgrade)obj.GetComponent (typeof(Upgrade));
		
		// Reverses InstallUpgrade by dividing by the same factors, rounding again, and saving the
		// flag as 0.
		powa = Mathf.RoundToInt(powa / uu.k_powa);
		powa_rpm = Mathf.RoundToInt(powa_rpm /  uu.k_powa_rmp);
		
		moment = Mathf.RoundToInt(moment /  uu.k_moment);
		moment_rpm = Mathf.RoundToInt(moment_rpm /  uu.k_moment_rmp);
		
		max_rpm = Mathf.RoundToInt(max_rpm /  uu.k_max_rmp);

		ObscuredPrefs.SetInt (car_name + "_" + obj.name, 0);
		ObscuredPrefs.Save ();

		if(isReal){
			UninstallUpgradeReal(obj);
		}

		if(obj.name.Contains ("turbo")  && isReal){
			SetTurbo(false);
		}
		if(obj.name.Contains ("dudki")  && isReal){
			SetDrossels(false);
		}
	}

	/// <summary>
	/// Reads saved flags rather than scene state, so only parts stored as installed are reversed;
	/// each one removed has its flag saved as 0.
	/// </summary>
	void UninstallUpgradesKind(string kind, string exclude){
		foreach (GameObject uui in upgrades) {
			if(uui.name != exclude){
				int up_inst = ObscuredPrefs.GetInt(car_name + "_" + uui.name,0);
				if(up_inst == 1){
					Upgrade uu = 
						(Upgrade)uui.GetComponent (typeof(Upgrade));
					if(uu.kind == kind){
						UnistallUpgrade(uui);
					}
				}
			}
		}
	}

	public bool IsInstalled(string upgradeName){
		return ObscuredPrefs.GetInt(car_name + "_" + upgradeName, 0) == 1;
	}

	 void InstallUpgradeReal(GameObject obj){

		Upgrade uu = 
			(Upgrade)obj.GetComponent (typeof(Upgrade));

		Drivetrain d = 
			(Drivetrain)gameObject.transform.root.gameObject.GetComponent (typeof(Drivetrain));
		
		// Drivetrain values are multiplied without rounding, unlike the fields on this component.
		d.maxPower					= d.maxPower * uu.k_powa;
		d.maxPowerRPM				= d.maxPowerRPM * uu.k_powa_rmp;
		d.maxRPM					= d.maxRPM * uu.k_max_rmp;
		d.maxTorque					= d.maxTorque *  uu.k_moment;
		d.maxTorqueRPM				= d.maxTorqueRPM *  uu.k_moment_rmp;

		// Named parts add extra effects: "shifter" cuts shift time to a fifth, "shortgear" raises
		// the final drive ratio by 25%, and "tacho" shows the tacho object. UninstallUpgradeReal
		// undoes each of these.
		if(obj.name ==  "shifter"){
			d.shiftTime = d.shiftTime / 5;
		}
		if(obj.name ==  "shortgear"){
			d.finalDriveRatio = d.finalDriveRatio *1.25f;
		}
		if(obj.name ==  "tacho"){
			SetTacho(true);
		}
	}
	 
	 void UninstallUpgradeReal(GameObject obj){
		Debug.Log("UnistallUpgradeReal:" + obj.name);
		Upgrade uu = 
			(Upgrade)obj.GetComponent (typeof(Upgrade));
		
		Drivetrain d = 
			(Drivetrain)gameObject.transform.root.gameObject.GetComponent (typeof(Drivetrain));
		
		
		d.maxPower					= d.maxPower /  uu.k_powa;
		d.maxPowerRPM				= d.maxPowerRPM / uu.k_powa_rmp;
		
		d.maxRPM					= d.maxRPM / uu.k_max_rmp;
		
		d.maxTorque					= d.maxTorque /  uu.k_moment;
		d.maxTorqueRPM				= d.maxTorqueRPM / uu.k_moment_rmp;

		if(obj.name ==  "shifter"){
			d.shiftTime = d.shiftTime * 5;
		}
		if(obj.name ==  "shortgear"){
			d.finalDriveRatio = d.finalDriveRatio / 1.25f;
		}
		if(obj.name ==  "tacho"){
			SetTacho(false);
		}
	}

	void SetTurbo(bool turbo){
		SoundController s = 
			(SoundController)(transform.root).gameObject.GetComponent (typeof(SoundController));
		s.hasTurbo = turbo;
	}

	void SetDrossels(bool drossels){
		SoundController s = 
			(SoundController)(transform.root).gameObject.GetComponent (typeof(SoundController));
		s.hasDrossels = drossels;
	}

	public GameObject tacho;
	/// <summary>
	/// Does nothing if no tacho object is assigned.
	/// </summary>
	void SetTacho(bool stacho){
		if (tacho) {
				tacho.SetActive(stacho);
		}
	}
}
