/*
 * Tests the splash screen and the car panel scroll button. The splash fades the logo in and out,
 * saves a language and a quality level, and loads the garage.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SplashFadesTheLogoAndLoadsTheGarageOnce()
	{
		Host.Fresh();
		// No Lang is saved, so the Russian system language is stored as RU.
		Application.systemLanguage = SystemLanguage.Russian;
		Engine.LoadLevel("splash");
		Engine.Step();
		UISprite logo = Host.Get<UISprite>("logo");
		// The red channel is about half after 24 frames, full by 99, and about half again 25
		// frames later.
		Engine.Step(24);
		Assert.InRange(logo.color.r, 0.45f, 0.55f);
		Engine.Step(75);
		Assert.Equal(1f, logo.color.r);
		Engine.Step(25);
		Assert.InRange(logo.color.r, 0.45f, 0.55f);
		Assert.True(Engine.StepUntil(() => Application.loadedLevelName == "garage", 60));
		Assert.Equal("RU", ObscuredPrefs.GetString("Lang"));
	}

	[Fact]
	public void SplashKeepsASavedLanguageAndSetsQualityBySuperGraphic()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "EN");
		ObscuredPrefs.SetBool("SuperGraphic", false);
		Application.systemLanguage = SystemLanguage.Russian;
		Engine.LoadLevel("splash");
		Engine.Step();
		Assert.Equal("EN", ObscuredPrefs.GetString("Lang"));
		// SuperGraphic false gives quality level 1, and the saved EN is kept.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void CarPanelScrollMovesByDeltaWithinLimits()
	{
		Host.Fresh();
		GameObject panel = new GameObject("CarPanel");
		GameObject button = Host.Make("scroll", typeof(CarPanelScroll));
		CarPanelScroll s = button.GetComponent<CarPanelScroll>();
		s.CarPanel = panel;
		// Each click adds deltaX, clamped to minX and maxX: 40, then 80, then 120 held at 100. A
		// delta of -500 gives -400, held at -100.
		s.deltaX = 40;
		s.minX = -100;
		s.maxX = 100;
		Engine.Step();
		Host.Click(button);
		Assert.Equal(40, panel.transform.localPosition.x);
		Host.Click(button);
		Host.Click(button);
		Assert.Equal(100, panel.transform.localPosition.x);
		s.deltaX = -500;
		Host.Click(button);
		Assert.Equal(-100, panel.transform.localPosition.x);
	}
}
