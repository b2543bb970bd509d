/*
 * Runs the garage menu scene: a slowly orbiting 3D preview of the selected car, paging through
 * unlocked cars and race levels, buying per-car upgrades, and switching language or options. Start
 * reads saved progress (stars, money, language, music flag, chosen car) from ObscuredPrefs, spawns
 * the car through LoadCar and enters Default mode. UI buttons send string commands to PressButton,
 * which moves between MenuMode values through SwitchMode; SwitchMode sets widget visibility with
 * SetGUIConfig and refreshes the panels each mode needs. The current car index, its four upgrade
 * levels and the money total are shared state: LoadCar reloads the levels whenever CarNumber
 * changes, and each purchase writes money and level back at once. Update orbits the camera around
 * CamPivot every frame from keyboard or touch input.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StartGarage : MonoBehaviour {





/// <summary>
/// Indexed by CarNumber (0..14); each name is both the prefab path under Resources/Garage and the
/// prefix of that car's saved keys.
/// </summary>
public string[] CarName;
/// <summary>
/// Loaded from "PlayerCarNumber" in Start and saved back only when the player confirms in CarSelect
/// mode.
/// </summary>
public int CarNumber=0;
private GameObject car;
private Transform cam;
private Transform camPos;
private Transform CarStartPos;
private Transform CamPivot;
/// <summary>
/// Rotation impulses from keys or swipes; Update decays them each frame so the orbit coasts to a
/// stop.
/// </summary>
private float dx=0;
private float dy=0;
private float y=0;
public int stars = 0;
/// <summary>
/// Star requirement per level, indexed by level number minus one for levels 1..8.
/// </summary>
public byte[] LevelStars;


 public string[] CarCaptionBig_EN;
 public string[] CarSpecs_EN;
 public string[] CarDecription_EN;
 public string[] RacerDescription_EN;

public string[] CarCaptionBig_RU;
 public string[] CarSpecs_RU;
 public string[] CarDecription_RU;
 public string[] RacerDescription_RU;

 public string[] IconSpriteName;

private MenuMode mode;

public Transform OkButton;
public Transform RaceButton;
public Transform SettingsButton;
public Transform CarsButton;
public Transform ExitButton;
public Transform LeftButton;
public Transform RightButton;
public Transform InfoButton;
public Transform UpgradesButton;
public Transform CarInfoPanel;
public Transform RacerIconPanel;
public Transform InfoPanel;
public Transform OptionsPanel;
public Transform LevelSelectPanel;
public Transform UpgradesPanel;
public UILabel lbCarCaptionBig;
public UILabel lbCarSpecs;
public UILabel lbCarDescription;
public UILabel lbRacerDescription;
public UISprite sprRacerIcon;
public UILabel LevelName;
public UITexture LevelIcon;
/// <summary>
/// When false for a car, LoadCar shows that car's racer icon and description; when true it hides
/// them.
/// </summary>
public bool[] PlayerOwnCar;
public UISprite[] spr_Stars;
public Shader LevelIconShader_normal;
public Shader LevelIconShader_grayscale;
public UILabel lbCarOpenedText;
public UILabel txtEngineUpgrade;
public UILabel txtShieldUpgrade;
public UILabel txtWeightUpgrade;
public UILabel txtSuspensionUpgrade;
public UILabel lblMoney;

/// <summary>
/// Built in Start; maps the unlocked-car fraction 0..1 to the percentage label's colour, black at 0
/// through red, orange and yellow to green at 1.
/// </summary>
Gradient gradient;
GradientColorKey[] colorKeys;
GradientAlphaKey[] alphaKeys;


/// <summary>
/// Upgrade levels of the displayed car, 0..4; purchases stop at 4 and ShowBars draws each as a fill
/// of level*0.25.
/// </summary>
private int CarEngineLevel;
private int CarWeightLevel;
private int CarSuspensionLevel;
private int CarShieldLevel;

/// <summary>
/// Indexed by target level: moving from level n to n+1 costs UpgradePrice[n+1], and
/// ShowUpgradesLevel reads index level+1, so index 5 at level 4.
/// </summary>
public int[] UpgradePrice;

public AudioSource sndUpgrade;
public AudioSource sndNoUpgrade;

public int money=0;


public UISprite engineBar;
public UISprite suspensionBar;
public UISprite weightBar;
public UISprite shieldBar;

/// <summary>
/// Level chosen in SelectRace mode, 1..8; kept between visits, so the selector reopens on the last
/// viewed level.
/// </summary>
int SelLevelNumber=1;
/// <summary>
/// Compared only to "RU"; any other stored value, including the "DEF" default, gives English text.
/// </summary>
string lang = "Ru";
bool musicOff=true;

public struct CarParams{
public int mass;
public int power;
public bool automatic;
public int speed;
}

/// <summary>
/// Base stats per car index (0..14), filled by InitCarParams. ShowCarSpec scales them by engine
/// level (mass by weight level).
/// </summary>
CarParams  [] carParams;



/// <summary>
/// Counts unlocked indices among 0..14 via CarIsOpened. Example: cars 0 and 14 plus three played
/// cars give 5, which CalculateAvailableCars shows as 33%.
/// </summary>
int CarsAvailable(){
int nCarOpened=0;
for (int i=0;i<15;i++){
if (CarIsOpened(i)){nCarOpened++;}
}
return nCarOpened;
}


	void Start () {
// Read before anything else because ShowStars and LoadLevelPreview compare level requirements
// against it.
stars = ObscuredPrefs.GetInt("stars",0);


// Must run before LoadCar, since LoadCar ends in ShowCarSpec, which reads carParams.
InitCarParams();
gradient = new Gradient();
 colorKeys = new GradientColorKey[5];
 alphaKeys = new GradientAlphaKey[2];
colorKeys[0].color = Color.black;
colorKeys[0].time = 0.0F;
colorKeys[1].color = Color.red;
colorKeys[1].time = 0.03F;
colorKeys[2].color = new Color32(255,153,0,1);
colorKeys[2].time = 0.23F;
colorKeys[3].color = Color.yellow;
colorKeys[3].time = 0.5F; 
colorKeys[4].color = Color.green;
colorKeys[4].time = 1F;


alphaKeys[0].alpha = 1.0F;
alphaKeys[0].time = 0.0F;
alphaKeys[1].alpha = 1.0F;
alphaKeys[1].time = 1.0F;
gradient.SetKeys(colorKeys, alphaKeys);


lang = ObscuredPrefs.GetString("Lang","DEF");
money = ObscuredPrefs.GetInt("money",0);

musicOff = ObscuredPrefs.GetBool("MusicOff",false);
// The music object stays active only when "MusicOff" is stored as false.
GameObject.Find("Music").SetActive(musicOff==false);
		cam = GameObject.Find("Cam").transform;
		camPos = GameObject.Find("CamPos").transform;
		CarStartPos = GameObject.Find("CarStartPos").transform;
		CamPivot = GameObject.Find("CamPivot").transform;
		CarNumber = ObscuredPrefs.GetInt("PlayerCarNumber",0);


		// Needs CarStartPos, CarNumber and lang set above: it places the car at CarStartPos and
		// builds localized texts.
		LoadCar();
		mode = MenuMode.Default;
		// Applies the Default widget layout; without it every widget keeps its scene-authored
		// visibility.
		SwitchMode(mode);
	}


	/// <summary>
	/// Each held key adds 1 per frame to its axis; a touch replaces an axis only when its frame
	/// delta is larger in magnitude, so the strongest input wins.
	/// </summary>
	void Update () {
		if (Input.GetKey(KeyCode.W)){dy++;}
		if (Input.GetKey(KeyCode.S)){dy--;}
		if (Input.GetKey(KeyCode.A)){dx--;}
		if (Input.GetKey(KeyCode.D)){dx++;}




		foreach (Touch touch in Input.touches) {
	    
	    if (Mathf.Abs(dx)< Mathf.Abs(touch.deltaPosition.x)) {dx=touch.deltaPosition.x;}
	    if (Mathf.Abs(dy)< Mathf.Abs(touch.deltaPosition.y)) {dy=touch.deltaPosition.y;}
	   }


	   // With no horizontal input (|dx| under 0.001) the pivot idles at 3 degrees per second
	   // around world Y; otherwise it turns at 7*dx degrees per second.
	   if (Mathf.Abs(dx)<0.001f){CamPivot.Rotate(0,3*Time.deltaTime,0,Space.World);} else
		CamPivot.Rotate(0,7*dx*Time.deltaTime,0,Space.World);



		// Tilt about the pivot's local X is allowed only toward the inside of the -1.3..2 height
		// band: dragging down (dy<0) while camPos is below 2, up while above -1.3. The check comes
		// before the rotation, so one frame may overshoot, which SetCamPos clamps.
		var camHeight = camPos.position.y;
		if ((dy<0) && (camHeight<2)){CamPivot.Rotate(-7*dy*Time.deltaTime,0,0,Space.Self);}
	    if ((dy>0) && (camHeight>-1.3f)){CamPivot.Rotate(-7*dy*Time.deltaTime,0,0,Space.Self);}

		SetCamPos();

		// Damping multiplies both impulses by 1-2*dt each frame; at 60 fps that is about 0.967,
		// halving an impulse in roughly 0.34 s.
		dx = dx*(1-Time.deltaTime*2);
		dy = dy*(1-Time.deltaTime*2);
	}

/// <summary>
/// Copies camPos but clamps its height to -1.3..2, then turns the camera to face the pivot.
/// </summary>
void SetCamPos(){
			y= camPos.position.y;
			if (y<-1.3f){y=-1.3f;}
			if (y>2){y=2;}
			cam.position = new Vector3(camPos.position.x,y,camPos.position.z);
			cam.transform.forward = CamPivot.position - cam.position;
		}

/// <summary>
/// Each case passes fourteen flags in SetGUIConfig's parameter order. SelectRace and Upgrades
/// assign mode before ShowStars because ShowStars branches on it; the assignment after the switch
/// covers the remaining cases.
/// </summary>
void SwitchMode(MenuMode newMode){
switch (newMode){
            case MenuMode.Default:
            // Default shows the race, cars, exit, settings, info and upgrades buttons.
            SetGUIConfig (true,true,true,false,false,true,false,true,true,false,false,false,false,false);
            break;

            case MenuMode.CarSelect:
            SetGUIConfig (false,true,false,true,true,false,true,false,false,false,false,false,false,false);
            break;

            case MenuMode.Options:
            SetGUIConfig (false,false,false,false,false,true,false,false,false,false,true,false,false,false);
            break;

            case MenuMode.Info:
            SetGUIConfig (false,false,false,false,false,false,false,true,false,true,false,false,false,false);
            break;

            case MenuMode.SelectRace:
            SetGUIConfig (false,false,true,true,true,false,false,false,false,false,false,true,true,false);
			mode = newMode;
            ShowStars();
            LoadLevelPreview (SelLevelNumber);
            break;

            case MenuMode.Upgrades:
            // The upgrades button stays visible so a second "upgrades" press toggles back to
            // Default.
            SetGUIConfig (false,false,false,false,false,false,false,false,true,false,false,false,false,true);
            CalculateAvailableCars();
            ShowUpgradesLevel();
            ShowMoney();
			ShowBars();
			mode = newMode;
			ShowStars();
            
            break;


          }
          mode = newMode;
}


/// <summary>
/// bCarInfoPanel drives both CarInfoPanel and RacerIconPanel. OkButton's flag can be overridden
/// right after by LoadLevelPreview when the level is locked.
/// </summary>
void SetGUIConfig(bool bRaceButton,bool bCarsButton,bool bExitButton,bool bLeftButton,bool bRightButton,bool bSettingsButton,bool bCarInfoPanel,bool bInfoButton,bool bUpgradesButton,bool bInfoPanel,bool bOptionsPanel,bool RacePanel,bool bOkButton,bool bUpgradesPanel){
RaceButton.gameObject.SetActive(bRaceButton);
CarsButton.gameObject.SetActive(bCarsButton);
ExitButton.gameObject.SetActive(bExitButton);
LeftButton.gameObject.SetActive (bLeftButton);
RightButton.gameObject.SetActive(bRightButton);
SettingsButton.gameObject.SetActive(bSettingsButton);
CarInfoPanel.gameObject.SetActive(bCarInfoPanel);
OkButton.gameObject.SetActive(bOkButton);
RacerIconPanel.gameObject.SetActive(bCarInfoPanel);
InfoButton.gameObject.SetActive(bInfoButton);
UpgradesButton.gameObject.SetActive(bUpgradesButton);
InfoPanel.gameObject.SetActive(bInfoPanel);
OptionsPanel.gameObject.SetActive(bOptionsPanel);
LevelSelectPanel.gameObject.SetActive(RacePanel);
UpgradesPanel.gameObject.SetActive(bUpgradesPanel);



}


/// <summary>
/// Each command is tested with a separate if; a command with no case for the current mode does
/// nothing, while "race" switches to SelectRace from any mode.
/// </summary>
public void PressButton(string command){

if (command == "en"){


                             // The language is saved and the scene reloaded, so Start re-reads it
                             // and rebuilds every text.
                             ObscuredPrefs.SetString("Lang","EN");



                             Application.LoadLevel("garage");


                         }

if (command == "ru"){


                             ObscuredPrefs.SetString("Lang","RU");



                             Application.LoadLevel("garage");
                         }



if (command == "upgrades"){
            switch (mode){
            case MenuMode.Default:
            SwitchMode(MenuMode.Upgrades);
            break;

            case MenuMode.Upgrades:
            SwitchMode(MenuMode.Default);
            break;


          }


}
        

if (command == "race"){
            SwitchMode(MenuMode.SelectRace);
          }

if (command == "info"){
            switch (mode){
            case MenuMode.Default:
            SwitchMode(MenuMode.Info);
            break;

            case MenuMode.Info:
            SwitchMode(MenuMode.Default);
            break;
          }
        }


if (command == "car"){

          switch (mode){
            case MenuMode.Default:
            SwitchMode(MenuMode.CarSelect);
            break;

            case MenuMode.CarSelect:
            // Persists the chosen car both by index and by name before returning to Default.
            ObscuredPrefs.SetInt("PlayerCarNumber",CarNumber);
            ObscuredPrefs.SetString("PlayerCar",CarName[CarNumber]);
            SwitchMode(MenuMode.Default);
            break;
          }


          }

        if (command =="options"){
         switch (mode){
            case MenuMode.Default:
            SwitchMode(MenuMode.Options);
            break;

            case MenuMode.Options:
            // A second options press reloads the scene, whose Start restores Default mode and
            // re-reads the settings.
            Application.LoadLevel("garage");
            break;
          }

}

if (command == "exit"){
			switch (mode){
            
            case MenuMode.CarSelect:
            SwitchMode(MenuMode.Default);
            break;

            case MenuMode.Default:
            Application.Quit();
            break;

            case MenuMode.SelectRace:
            SwitchMode(MenuMode.Default);            
            break;
          }

}

if (command == "arrow-"){
	          switch (mode){
            case MenuMode.CarSelect:
            // Steps backward, wrapping 0 to 14, until an unlocked car; it ends because cars 0 and
            // 14 always count as opened. Example: from 2 with car 1 locked it stops at 0.
            do {
            CarNumber--;
            if (CarNumber < 0){CarNumber =14;}
            } while (!CarIsOpened(CarNumber));
            LoadCar();
            break;

            case MenuMode.SelectRace:
            // LevelIsOpened always returns true, so this moves exactly one step, wrapping 1 to 8.
            do {
            	SelLevelNumber--;
            	if (SelLevelNumber<1){SelLevelNumber=8;}
            }while (!LevelIsOpened (SelLevelNumber));
            
            LoadLevelPreview(SelLevelNumber);
            break;
          }	
}


if (command == "arrow+"){
	          switch (mode){
            case MenuMode.CarSelect:
            do {
            CarNumber++;
            if (CarNumber > 14){CarNumber =0;}
            } while (!CarIsOpened(CarNumber));
            LoadCar();
            break;

            case MenuMode.SelectRace:
            do {
            	SelLevelNumber++;
            	if (SelLevelNumber>8){SelLevelNumber=1;}
            }while (!LevelIsOpened (SelLevelNumber));
            
            LoadLevelPreview(SelLevelNumber);
            break;
          }	
}

if (command == "ok"){
	switch (mode){
            case MenuMode.SelectRace:
            // Only reachable when LoadLevelPreview left the OK button visible, which requires
            // enough stars.
            ObscuredPrefs.SetInt("NextLevel",SelLevelNumber);
Application.LoadLevel ("sceneLoader");
            break;

        }
}





if (command == "upgrade Weight"){

// Example: at level 1 with 500 money and UpgradePrice[2] of 300, money becomes 200 and the level
// 2, both saved at once.
if (money>=UpgradePrice[CarWeightLevel+1] && (CarWeightLevel<4)){
money=money-UpgradePrice[CarWeightLevel+1];
CarWeightLevel++;
ObscuredPrefs.SetInt(CarName[CarNumber] + "_weight_level", CarWeightLevel);
sndUpgrade.Play();
ShowMoney();
// ShowUpgradesLevel also redraws the bars; ShowCarSpec is not called, so the specs label keeps its
// numbers until the next LoadCar.
ShowUpgradesLevel();
ObscuredPrefs.SetInt("money",money);
} else {
sndNoUpgrade.Play();
}

}




if (command == "upgrade Engine"){

if (money>=UpgradePrice[CarEngineLevel+1] && (CarEngineLevel<4)){
money=money-UpgradePrice[CarEngineLevel+1];
CarEngineLevel++;
ObscuredPrefs.SetInt(CarName[CarNumber] + "_engine_level", CarEngineLevel);
sndUpgrade.Play();
ShowMoney();
ShowUpgradesLevel();
ObscuredPrefs.SetInt("money",money);
} else {
sndNoUpgrade.Play();
}

}




if (command == "upgrade Suspension"){


if (money>=UpgradePrice[CarSuspensionLevel+1] && (CarSuspensionLevel<4)){
money=money-UpgradePrice[CarSuspensionLevel+1];
CarSuspensionLevel++;
ObscuredPrefs.SetInt(CarName[CarNumber] + "_suspension_level", CarSuspensionLevel);
sndUpgrade.Play();
ShowMoney();
ShowUpgradesLevel();
ObscuredPrefs.SetInt("money",money);
} else {
sndNoUpgrade.Play();
}

}




if (command == "upgrade Shield"){

if (money>=UpgradePrice[CarShieldLevel+1] && (CarShieldLevel<4)){
money=money-UpgradePrice[CarShieldLevel+1];
CarShieldLevel++;
// Stored under the "_gearbox_level" key, the same key LoadCar reads into CarShieldLevel.
ObscuredPrefs.SetInt(CarName[CarNumber] + "_gearbox_level", CarShieldLevel);
sndUpgrade.Play();
ShowMoney();
ShowUpgradesLevel();
ObscuredPrefs.SetInt("money",money);
} else {
sndNoUpgrade.Play();
}

}


        }


/// <summary>
/// In Upgrades mode writes the star count into lbRankText. In SelectRace it resets sprStar0..5 to
/// outlines, then fills sprStar1..stars, skipping missing objects; with 3 stars, 1-3 are filled and
/// 4-5 stay outlined.
/// </summary>
void ShowStars(){


	if (mode == MenuMode.Upgrades){
UILabel lb =	(UILabel) GameObject.Find("lbRankText").GetComponent(typeof(UILabel));
if (lang == "RU"){
lb.text = stars + " звезд";
} else {lb.text = stars + " stars";}

	}
	if (mode == MenuMode.SelectRace){
//если звезд не хватает то рисуем черные пустые звезды
//если хватает светлые звезды
for (int i=0;i<=5;i++){
if (GameObject.Find("sprStar" + i) !=null) {
    UISprite  StarSprite = 
         (UISprite) GameObject.Find("sprStar" + i).GetComponent(typeof(UISprite));
         StarSprite.spriteName="outline_star";
}
}


for (int i=1;i<=stars;i++){
if (GameObject.Find("sprStar" + i) !=null) {
    UISprite  StarSprite = 
         (UISprite) GameObject.Find("sprStar" + i).GetComponent(typeof(UISprite));
         StarSprite.spriteName="inline_star";
}	
}
	}
}


/// <summary>
/// Destroys the previous preview immediately so only one car exists, spawns the prefab at
/// CarStartPos, reads its four upgrade levels (default 0), fills localized texts, then ShowCarSpec.
/// </summary>
void LoadCar(){
if (car){DestroyImmediate(car);}
car = (GameObject)Instantiate(Resources.Load("Garage/"+CarName[CarNumber], typeof(GameObject)));
car.name=CarName[CarNumber];
car.transform.position = CarStartPos.position;
car.transform.rotation = CarStartPos.rotation;
CarEngineLevel = ObscuredPrefs.GetInt(CarName[CarNumber] + "_engine_level", 0);
CarShieldLevel = ObscuredPrefs.GetInt(CarName[CarNumber] + "_gearbox_level", 0);
CarWeightLevel = ObscuredPrefs.GetInt(CarName[CarNumber] + "_weight_level", 0);
CarSuspensionLevel = ObscuredPrefs.GetInt(CarName[CarNumber] + "_suspension_level", 0);

 if (lang == "RU"){
 lbCarDescription.text = CarDecription_RU[CarNumber];
 lbCarCaptionBig.text = CarCaptionBig_RU[CarNumber];
// The racer icon and description appear only for cars the player does not own.
if (!PlayerOwnCar[CarNumber]){
 sprRacerIcon.gameObject.SetActive(true);
sprRacerIcon.spriteName = IconSpriteName[CarNumber];
 lbRacerDescription.gameObject.SetActive(true);
 lbRacerDescription.text = RacerDescription_RU[CarNumber];
sprRacerIcon.MakePixelPerfect();
} else {sprRacerIcon.gameObject.SetActive(false);
lbRacerDescription.gameObject.SetActive(false);}
  								  } else
								  {
 lbCarDescription.text = CarDecription_EN[CarNumber];
 lbCarCaptionBig.text = CarCaptionBig_EN[CarNumber];
if (!PlayerOwnCar[CarNumber]){
 sprRacerIcon.gameObject.SetActive(true);
sprRacerIcon.spriteName = IconSpriteName[CarNumber];
 lbRacerDescription.gameObject.SetActive(true);
 lbRacerDescription.text = RacerDescription_EN[CarNumber];
sprRacerIcon.MakePixelPerfect();
} else {sprRacerIcon.gameObject.SetActive(false);
lbRacerDescription.gameObject.SetActive(false);}
								  }								  

ShowCarSpec();
}


/// <summary>
/// Every level counts as open here; locking is done in LoadLevelPreview by the star requirement.
/// </summary>
bool LevelIsOpened(int LevelNumber){
	return true;
}





/// <summary>
/// Car 0 and car 14 are always open; any other car opens once its "_wasted_time" value is positive.
/// </summary>
bool CarIsOpened(int carNumber){
	bool CarOpened=false;
int wasted_time = ObscuredPrefs.GetInt(CarName[carNumber] + "_wasted_time", 0);
if ((carNumber==0) || (carNumber==14)){CarOpened=true;}
if (wasted_time>0){CarOpened=true;}
return CarOpened;
}

/// <summary>
/// Returns an empty string for any number outside 1..8.
/// </summary>
string GetLevelName(int ln){
string LevelName="";
if (lang=="RU"){
	if (ln == 1){
	LevelName="Бардак в Царицыно";}

	if (ln == 2){
	LevelName="Отморозки в Бирюлево";
}

if (ln == 3){
	LevelName="Гнев строителей";}

if (ln == 4){
	LevelName="Разборки у канализации";}


if (ln == 5){
	LevelName="Выживание на свалке";}

if (ln == 6){
	LevelName="Город разрушений";}

if (ln == 7){
	LevelName="Утро на заводе";}

if (ln == 8){
	LevelName="Южный городок";}

 } else
{
	if (ln == 1){
	LevelName="Mess in Tsaritsyno";}

	if (ln == 2){
	LevelName="Thugs in Biryulyovo";}

if (ln == 3){
	LevelName="Anger of builders";}

if (ln == 4){
	LevelName="Sewage collision";}


if (ln == 5){
	LevelName="Survival at the dump";}

if (ln == 6){
	LevelName="Demolition city";}

if (ln == 7){
	LevelName="Factory morning";}

if (ln == 8){
	LevelName="South city";}
}
return LevelName;
}

/// <summary>
/// If stars reach LevelStars[ln-1], the icon uses the normal shader, the name is shown and OK is
/// enabled; otherwise the icon is grayscale, the requirement is shown and OK is hidden so "ok"
/// cannot start the level.
/// </summary>
void LoadLevelPreview(int ln){

LevelIcon.mainTexture = (Texture2D) Resources.Load ("LevelIcons/highway" + (ln).ToString() , typeof (Texture2D));	
if (stars>=LevelStars[ln-1]){
LevelIcon.shader = LevelIconShader_normal;	
LevelName.text = GetLevelName(ln);
OkButton.gameObject.SetActive(true);
} else {
OkButton.gameObject.SetActive(false);
LevelIcon.shader = LevelIconShader_grayscale;	
if (lang=="RU"){
LevelName.text="Нужно " + LevelStars[ln-1].ToString() + " или больше звезд";}
else {
LevelName.text="Need " + LevelStars[ln-1].ToString() + " or more stars";}
}
}

void ShowUpgradesLevel(){
string PRICE; string LEVEL;
if (lang == "RU"){ PRICE = "ЦЕНА:"; LEVEL = "УРОВЕНЬ:";} else{
PRICE = "PRICE:"; LEVEL = "LEVEL:";
}
// Each label shows the price of the next level and the current level.
txtEngineUpgrade.text = PRICE + UpgradePrice[CarEngineLevel+1] + "\n" + LEVEL + CarEngineLevel.ToString();
txtShieldUpgrade.text = PRICE + UpgradePrice[CarShieldLevel+1] + "\n" + LEVEL + CarShieldLevel.ToString();
txtSuspensionUpgrade.text = PRICE + UpgradePrice[CarSuspensionLevel+1] + "\n" + LEVEL + CarSuspensionLevel.ToString();
txtWeightUpgrade.text = PRICE + UpgradePrice[CarWeightLevel+1] + "\n" + LEVEL + CarWeightLevel.ToString();
ShowBars();

}


void CalculateAvailableCars(){
// Example: 6 unlocked cars give 0.4, shown as "40%" in a colour between the orange key at 0.23 and
// yellow at 0.5.
float proc = CarsAvailable()/15.0f;
lbCarOpenedText.text = Mathf.RoundToInt(proc*100).ToString() + "%";
lbCarOpenedText.color = gradient.Evaluate(proc);
}


void ShowMoney(){
lblMoney.text=money.ToString();
}

void ShowBars(){
engineBar.fillAmount = CarEngineLevel*0.25f;
shieldBar.fillAmount = CarShieldLevel*0.25f;
suspensionBar.fillAmount = CarSuspensionLevel*0.25f;
weightBar.fillAmount = CarWeightLevel*0.25f;

}

/// <summary>
/// Indices follow CarName order; cars 11..13 have speed 0, which makes ShowCarSpec's speed
/// coefficient 0 and their shown speed always 0.
/// </summary>
void InitCarParams(){
carParams = new CarParams[15];
carParams[0].mass=1100; carParams[0].power=100;  carParams[0].automatic = false; carParams[0].speed=180;
carParams[1].mass=1600; carParams[1].power=130;  carParams[1].automatic = false; carParams[1].speed=170;
carParams[2].mass=700; carParams[2].power=160;   carParams[2].automatic = false; carParams[2].speed=250;
carParams[3].mass=1150; carParams[3].power=115;   carParams[3].automatic = true; carParams[3].speed=170;
carParams[4].mass=1550; carParams[4].power=380;   carParams[4].automatic = false; carParams[4].speed=280;
carParams[5].mass=1450; carParams[5].power=320;   carParams[5].automatic = false; carParams[5].speed=260;
carParams[6].mass=2450; carParams[6].power=500;  carParams[6].automatic = true; carParams[6].speed=320;
carParams[7].mass=2850; carParams[7].power=550;  carParams[7].automatic = true; carParams[7].speed=220;
carParams[8].mass=3000; carParams[8].power=450;  carParams[8].automatic = true; carParams[8].speed=200;
carParams[9].mass=2500; carParams[9].power=140; carParams[9].automatic = false; carParams[9].speed=150;
carParams[10].mass=2000; carParams[10].power=140; carParams[10].automatic = false; carParams[10].speed=150;
carParams[11].mass=5000; carParams[11].power=1000; carParams[11].automatic = false; carParams[11].speed=0;
carParams[12].mass=8000; carParams[12].power=1200; carParams[12].automatic = false; carParams[12].speed=0;
carParams[13].mass=9000; carParams[13].power=1300; carParams[13].automatic = false; carParams[13].speed=0;
carParams[14].mass=1050; carParams[14].power=70; carParams[14].automatic = false; carParams[14].speed=160;
}

/// <summary>
/// Shown mass scales by 1.1^weight level and power by 1.1^engine level. Example: car 0 at weight
/// level 2 and engine level 0 gives mass 1100*1.21 = 1331 kg and power 100. Dynamic is 1331/100 =
/// 13.3 sec. Speed is 180/sqrt(100) * sqrt(100) = 180 km/h.
/// </summary>
void ShowCarSpec(){

string WEIGHT; string DYNAMIC;string SPEED;string GEARBOX;string strKG;string strSEC;string strKMH;string strMANUAL;

if (lang == "RU"){ WEIGHT = "ВЕС: "; DYNAMIC="ДИНАМИКА: ";SPEED="СКОРОСТЬ: ";GEARBOX="КОРОБКА: ";  strKG="Кг"; strSEC="Сек";strKMH="Км/ч"; if (carParams[CarNumber].automatic==false){strMANUAL="Ручная";}else{strMANUAL="Автомат";}} else{
WEIGHT = "WEIGHT: "; DYNAMIC="DYNAMIC: ";SPEED="SPEED: ";GEARBOX="GEARBOX: ";strKG="Kg"; strSEC="Sec";strKMH="Km/h";if (carParams[CarNumber].automatic==false){strMANUAL="Manual";}else{strMANUAL="Automatic";}
}

// Mass is rounded to an integer before the division, and the dynamic figure is rounded to one
// decimal.
float Multiplier = Mathf.Pow(1.1f, CarWeightLevel);
int _mass = Mathf.RoundToInt(carParams[CarNumber].mass*Multiplier);
float _power_Multiplier = Mathf.Pow(1.1f, CarEngineLevel);
float _power = carParams[CarNumber].power*_power_Multiplier;
float _dynamic = Mathf.Round((_mass/_power)*10)/10;
// Shown speed grows with the square root of power: at engine level 4 power is 1.4641 times base,
// so car 0 shows 180*1.21 = 217.8, rounded to 218.
float CoefV= carParams[CarNumber].speed/(Mathf.Sqrt(carParams[CarNumber].power));
int _speed = Mathf.RoundToInt(CoefV*(Mathf.Sqrt(_power)));
// The [FFEE00]...[-] tags are NGUI colour markup that tint each caption yellow.
lbCarSpecs.text = "[FFEE00]" + WEIGHT + "[-]" +  _mass.ToString() + " " + strKG + "\n"
              + "[FFEE00]" + DYNAMIC + "[-]" + _dynamic.ToString() + " " + strSEC + "\n"
              + "[FFEE00]" + SPEED + "[-]" + _speed.ToString() + " " + strKMH + "\n"
              + "[FFEE00]" + GEARBOX + "[-]"+ strMANUAL + "\n";
}



enum MenuMode {
Default,
CarSelect,
Options,
Info,
SelectRace,
Upgrades

}
}
