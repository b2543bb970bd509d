/*
 * Drives the garage menu through StartGarage.PressButton and checks its labels, panels, sprites,
 * sounds and saved ObscuredPrefs for car choice, upgrades, race choice, language and the camera.
 * Garage loads the garage level and steps once so the load takes effect. It then returns the
 * StartGarage on the object named garage; tests call it again to see what a reload reads from the
 * saved prefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class GarageTests
{
	static StartGarage Garage()
	{
		Engine.LoadLevel("garage");
		Engine.Step();
		return Host.Get<StartGarage>("garage");
	}

	static bool Shown(Transform t)
	{
		return t.gameObject.activeSelf;
	}

	[Fact]
	public void ArrowsSkipLockedCarsAndConfirmingSavesTheChoice()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "EN");
		// The Buggy's wasted flag lets the arrows stop on it.
		ObscuredPrefs.SetInt("Buggy_wasted_time", 1);
		StartGarage g = Garage();
		Assert.Equal("GRANTA", g.lbCarCaptionBig.text);
		Assert.Contains("WEIGHT: [-]1100 Kg", g.lbCarSpecs.text);
		Assert.False(g.sprRacerIcon.gameObject.activeSelf);
		g.PressButton("car");
		Assert.True(Shown(g.CarInfoPanel));
		// From Granta one arrow+ lands on the Buggy, and the racer icon, description and spec
		// lines switch with it.
		g.PressButton("arrow+");
		Assert.Equal("BUGGY", g.lbCarCaptionBig.text);
		Assert.Equal("About the Buggy", g.lbCarDescription.text);
		Assert.Equal("racer_buggy", g.sprRacerIcon.spriteName);
		Assert.Equal("Rival in the Buggy", g.lbRacerDescription.text);
		Assert.Equal("[FFEE00]WEIGHT: [-]700 Kg\n[FFEE00]DYNAMIC: [-]4.4 Sec\n[FFEE00]SPEED: [-]250 Km/h\n[FFEE00]GEARBOX: [-]Manual\n", g.lbCarSpecs.text);
		Assert.NotNull(GameObject.Find("Buggy"));
		Assert.Null(GameObject.Find("Granta"));
		// Two arrow- presses from the Buggy reach CLASSIC; two arrow+ presses return to the Buggy,
		// and car then saves its name and number 2.
		g.PressButton("arrow-");
		g.PressButton("arrow-");
		Assert.Equal("CLASSIC", g.lbCarCaptionBig.text);
		g.PressButton("arrow+");
		g.PressButton("arrow+");
		g.PressButton("car");
		Assert.Equal("Buggy", ObscuredPrefs.GetString("PlayerCar"));
		Assert.Equal(2, ObscuredPrefs.GetInt("PlayerCarNumber", 0));
		Assert.False(Shown(g.CarInfoPanel));
	}

	[Fact]
	public void GarageShowsTheSavedCarInRussianAndExitLeavesCarSelectWithoutSaving()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "RU");
		ObscuredPrefs.SetInt("PlayerCarNumber", 3);
		StartGarage g = Garage();
		Assert.Equal("HATCH (RU)", g.lbCarCaptionBig.text);
		Assert.Equal("Соперник на Hatch", g.lbRacerDescription.text);
		Assert.Contains("ВЕС: [-]1150 Кг", g.lbCarSpecs.text);
		Assert.Contains("Автомат", g.lbCarSpecs.text);
		g.PressButton("car");
		g.PressButton("arrow+");
		// Exit from car select drops the arrow+ choice: the saved number stays 3 and the race
		// button shows again, without quitting.
		g.PressButton("exit");
		Assert.Equal(3, ObscuredPrefs.GetInt("PlayerCarNumber", 0));
		Assert.True(Shown(g.RaceButton));
		Assert.False(Engine.QuitRequested);
	}

	[Fact]
	public void BuyingAWeightLevelSavesItWithTheMoneyAndShowsTheHeavierCar()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "EN");
		ObscuredPrefs.SetInt("money", 5000);
		ObscuredPrefs.SetInt("stars", 3);
		StartGarage g = Garage();
		g.PressButton("upgrades");
		Assert.True(Shown(g.UpgradesPanel));
		Assert.Equal("5000", g.lblMoney.text);
		Assert.Equal("PRICE:1000\nLEVEL:0", g.txtWeightUpgrade.text);
		Assert.Equal("3 stars", Host.Get<UILabel>("lbRankText").text);
		Assert.Equal("13%", g.lbCarOpenedText.text);
		Assert.InRange(g.lbCarOpenedText.color.g, 0.25f, 0.37f);
		// Weight level 0 costs 1000 and level 1 costs 2000; each level fills a quarter of the bar,
		// and the reloaded garage shows 1100 kg as 1210.
		g.PressButton("upgrade Weight");
		Assert.True(g.sndUpgrade.isPlaying);
		Assert.Equal("4000", g.lblMoney.text);
		Assert.Equal("PRICE:2000\nLEVEL:1", g.txtWeightUpgrade.text);
		Assert.Equal(0.25f, g.weightBar.fillAmount);
		Assert.Equal(4000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(1, ObscuredPrefs.GetInt("Granta_weight_level", 0));
		g = Garage();
		Assert.Contains("WEIGHT: [-]1210 Kg", g.lbCarSpecs.text);
	}

	[Fact]
	public void EachUpgradeIsSavedPerCarAndRefusedWithoutMoneyOrAtLevelFour()
	{
		Host.Fresh();
		ObscuredPrefs.SetInt("money", 3000);
		ObscuredPrefs.SetInt("Granta_suspension_level", 4);
		StartGarage g = Garage();
		g.PressButton("upgrades");
		g.PressButton("upgrade Engine");
		// The Shield button is checked against the gearbox level; engine and Shield at 1000 each
		// leave 1000, too little for a second engine level.
		g.PressButton("upgrade Shield");
		Assert.Equal(1, ObscuredPrefs.GetInt("Granta_engine_level", 0));
		Assert.Equal(1, ObscuredPrefs.GetInt("Granta_gearbox_level", 0));
		Assert.Equal(1000, ObscuredPrefs.GetInt("money", 0));
		Assert.False(g.sndNoUpgrade.isPlaying);
		g.PressButton("upgrade Engine");
		Assert.True(g.sndNoUpgrade.isPlaying);
		Assert.Equal(1, ObscuredPrefs.GetInt("Granta_engine_level", 0));
		ObscuredPrefs.SetInt("money", 100000);
		g = Garage();
		Assert.Contains("DYNAMIC: [-]10 Sec", g.lbCarSpecs.text);
		Assert.Contains("SPEED: [-]189 Km/h", g.lbCarSpecs.text);
		g.PressButton("upgrades");
		// Suspension already at level 4 is refused even with 100000, leaving money and level
		// unchanged and its bar full.
		g.PressButton("upgrade Suspension");
		Assert.True(g.sndNoUpgrade.isPlaying);
		Assert.Equal(4, ObscuredPrefs.GetInt("Granta_suspension_level", 0));
		Assert.Equal(100000, ObscuredPrefs.GetInt("money", 0));
		Assert.Equal(1f, g.suspensionBar.fillAmount);
		g.PressButton("upgrades");
		g.PressButton("car");
		// Levels are kept per car: after switching to the previous car, its engine bar reads 0.
		g.PressButton("arrow-");
		g.PressButton("car");
		g.PressButton("upgrades");
		Assert.Equal(0f, g.engineBar.fillAmount);
	}

	[Fact]
	public void RaceChoiceGreysLevelsNeedingMoreStarsAndOkLoadsTheLoader()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "EN");
		ObscuredPrefs.SetInt("stars", 1);
		StartGarage g = Garage();
		g.PressButton("race");
		Assert.Equal("Mess in Tsaritsyno", g.LevelName.text);
		Assert.Same(Resources.Load("LevelIcons/highway1"), g.LevelIcon.mainTexture);
		Assert.Same(g.LevelIconShader_normal, g.LevelIcon.shader);
		Assert.Equal("inline_star", g.spr_Stars[0].spriteName);
		Assert.Equal("outline_star", g.spr_Stars[1].spriteName);
		g.PressButton("arrow+");
		g.PressButton("arrow+");
		g.PressButton("arrow+");
		// Three arrow+ presses from the first level reach one needing 2 stars, which the single
		// star cannot open, so its icon turns grey and OK hides.
		Assert.Equal("Need 2 or more stars", g.LevelName.text);
		Assert.Same(g.LevelIconShader_grayscale, g.LevelIcon.shader);
		Assert.False(Shown(g.OkButton));
		g.PressButton("arrow-");
		Assert.True(Shown(g.OkButton));
		// OK saves NextLevel, and the loader scene is in place after the next step.
		g.PressButton("ok");
		Engine.Step();
		Assert.Equal(3, ObscuredPrefs.GetInt("NextLevel", 0));
		Assert.Equal("sceneLoader", Application.loadedLevelName);
	}

	[Fact]
	public void RaceArrowsWrapInRussianAndOkOutsideRaceChoiceIsIgnored()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "RU");
		StartGarage g = Garage();
		g.PressButton("race");
		// arrow- from the first level wraps to the last, which needs 5 stars, and arrow+ wraps
		// back.
		g.PressButton("arrow-");
		Assert.Equal("Нужно 5 или больше звезд", g.LevelName.text);
		g.PressButton("arrow+");
		Assert.Equal("Бардак в Царицыно", g.LevelName.text);
		g.PressButton("exit");
		Assert.False(Shown(g.LevelSelectPanel));
		// With the level panel closed, OK neither saves NextLevel nor leaves the garage.
		g.PressButton("ok");
		Engine.Step();
		Assert.Equal("garage", Application.loadedLevelName);
		Assert.Equal(0, ObscuredPrefs.GetInt("NextLevel", 0));
	}

	[Fact]
	public void LanguageButtonsSaveTheLanguageAndReloadTheGarage()
	{
		Host.Fresh();
		StartGarage g = Garage();
		Assert.Equal("GRANTA", g.lbCarCaptionBig.text);
		g.PressButton("ru");
		// A language button saves Lang and reloads the garage; the new StartGarage needs its own
		// step before its caption reads in the new language.
		Engine.Step();
		Assert.Equal("RU", ObscuredPrefs.GetString("Lang"));
		g = Host.Get<StartGarage>("garage");
		Engine.Step();
		Assert.Equal("GRANTA (RU)", g.lbCarCaptionBig.text);
		g.PressButton("en");
		Engine.Step(2);
		Assert.Equal("GRANTA", Host.Get<StartGarage>("garage").lbCarCaptionBig.text);
	}

	[Fact]
	public void OptionsAndInfoTogglePanelsAndExitQuitsOnlyFromTheMainMenu()
	{
		Host.Fresh();
		StartGarage g = Garage();
		g.PressButton("options");
		Assert.True(Shown(g.OptionsPanel));
		g.PressButton("info");
		// Exit first closes the open info panel and does not quit; pressing options again then
		// reloads the garage as a new StartGarage.
		g.PressButton("exit");
		Assert.False(Shown(g.InfoPanel));
		Assert.False(Engine.QuitRequested);
		g.PressButton("options");
		Engine.Step(2);
		Assert.NotSame(g, Host.Get<StartGarage>("garage"));
		g = Host.Get<StartGarage>("garage");
		Assert.True(Shown(g.RaceButton));
		g.PressButton("info");
		Assert.True(Shown(g.InfoPanel));
		Assert.False(Shown(g.CarsButton));
		g.PressButton("info");
		Assert.False(Shown(g.InfoPanel));
		// Only from the main menu does exit ask to quit.
		g.PressButton("exit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void CameraOrbitsByKeysAndTouchesAndKeepsItsHeightInTheBand()
	{
		Host.Fresh();
		Garage();
		Transform pivot = GameObject.Find("CamPivot").transform;
		Transform cam = GameObject.Find("Cam").transform;
		// Left alone, the pivot's yaw reaches about 3 degrees in 50 frames; holding A for 10
		// frames swings it back past 0, to between 354 and 358.
		Engine.Step(50);
		Assert.InRange(pivot.eulerAngles.y, 2.9f, 3.1f);
		Input.keys.Add(KeyCode.A);
		Engine.Step(10);
		Input.keys.Clear();
		Assert.InRange(pivot.eulerAngles.y, 354f, 358f);
		Input.touches = new[] { new Touch { deltaPosition = new Vector2(0, -300) } };
		Engine.Step(10);
		// Vertical touch drags take the camera's height to 2 and then to -1.3, where it stops, and
		// it still looks at the pivot.
		Assert.Equal(2f, cam.position.y, 3);
		Input.touches = new[] { new Touch { deltaPosition = new Vector2(0, 300) } };
		Engine.Step(20);
		Assert.Equal(-1.3f, cam.position.y, 3);
		Assert.True(Vector3.Angle(cam.forward, pivot.position - cam.position) < 0.1f);
	}
}
