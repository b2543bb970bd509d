/*
 * Tests the loader screen and the menu buttons. The loader reads NextLevel, Lang and SuperGraphic
 * from ObscuredPrefs, or the system language when no Lang is saved. From these it captions the
 * level, picks its icon and shows or hides the low-graphics note, then fills a bar and loads the
 * level. Each button test builds the button alone, steps once so it wakes, and clicks it. The
 * panel tests pass three bare objects and read their active flags.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuNavTests
{
	[Fact]
	public void LoaderShowsTheLevelInTheSavedLanguageAndLoadsItAsTheBarFills()
	{
		Host.Fresh();
		// Level 3 with RU gives the Russian caption and the highway3 icon. SuperGraphic is unset,
		// so the low-graphics note shows.
		ObscuredPrefs.SetInt("NextLevel", 3);
		ObscuredPrefs.SetString("Lang", "RU");
		Engine.LoadLevel("sceneLoader");
		Engine.Step();
		Assert.Equal("Уровень 3", Host.Get<UILabel>("LevelCaption").text);
		Assert.Same(Resources.Load("LevelIcons/highway3"), Host.Get<UITexture>("levelTexture").mainTexture);
		Assert.True(GameObject.Find("lblLowGraphic").activeSelf);
		UISprite bar = Host.Get<UISprite>("progress");
		// After five frames the bar is about half full, and the level loads within 20 more frames.
		Engine.Step(5);
		Assert.InRange(bar.fillAmount, 0.45f, 0.55f);
		Assert.True(Engine.StepUntil(() => Application.loadedLevelName == "highway3", 20));
	}

	[Fact]
	public void LoaderHidesTheLowGraphicLabelAndFallsBackToTheSystemLanguage()
	{
		Host.Fresh();
		ObscuredPrefs.SetBool("SuperGraphic", true);
		// No Lang is saved, so the system language decides: Russian gives the Russian caption and
		// German falls back to English. With no NextLevel the caption names level 1.
		Application.systemLanguage = SystemLanguage.Russian;
		Engine.LoadLevel("sceneLoader");
		Engine.Step();
		Assert.Equal("Уровень 1", Host.Get<UILabel>("LevelCaption").text);
		Assert.False(Host.Get<SceneLoader>("sceneLoader").lblLowGraphic.gameObject.activeSelf);
		Application.systemLanguage = SystemLanguage.German;
		Engine.LoadLevel("sceneLoader");
		Engine.Step();
		Assert.Equal("Level 1", Host.Get<UILabel>("LevelCaption").text);
	}

	[Fact]
	public void MenuButtonsLoadTheirLevelsAndExitQuits()
	{
		Host.Fresh();
		// Button types and level names are paired by index.
		Type[] buttons = { typeof(BtnLeaders), typeof(BtnLoadMap), typeof(BtnMenuCarSelect), typeof(BtnPolygon) };
		string[] levels = { "lb100kmh", "map", "carselect", "polygon" };
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject b = Host.Make("button", buttons[i]);
			Engine.Step();
			Host.Click(b);
			Engine.Step();
			Assert.Equal(levels[i], Application.loadedLevelName);
		}
		GameObject exit = Host.Make("exit", typeof(BtnExit));
		Engine.Step();
		// Only the click requests the quit, not the button's waking.
		Assert.False(Engine.QuitRequested);
		Host.Click(exit);
		Assert.True(Engine.QuitRequested);
	}

	static GameObject[] Panels()
	{
		// English, Russian and time or options panels, all active when made.
		return new GameObject[] { new GameObject("En"), new GameObject("Ru"), new GameObject("Time") };
	}

	[Fact]
	public void TimeAndControlButtonsSaveTheChoiceAndOpenTheLanguagePanel()
	{
		Host.Fresh();
		ObscuredPrefs.SetString("Lang", "RU");
		GameObject[] p = Panels();
		// The time button saves its hour as a float, closes the time panel and opens the panel of
		// the saved language.
		BtnTime time = Host.Make("time", typeof(BtnTime)).GetComponent<BtnTime>();
		time.time = 21;
		time.EnPanel = p[0];
		time.RuPanel = p[1];
		time.TimePanel = p[2];
		BtnControl control = Host.Make("control", typeof(BtnControl)).GetComponent<BtnControl>();
		GameObject label = Host.Make("Label", typeof(UILabel), typeof(LangLabel));
		label.transform.parent = control.transform;
		LangLabel ll = label.GetComponent<LangLabel>();
		// useNgui makes the LangLabel write to the UILabel on its object.
		ll.useNgui = true;
		ll.EN = "Gyro";
		ll.RU = "Гироскоп";
		control.useGyro = true;
		control.EnPanel = p[0];
		control.RuPanel = p[1];
		control.TimePanel = p[2];
		Engine.Step();
		Assert.Equal("Гироскоп", label.GetComponent<UILabel>().text);
		Host.Click(time.gameObject);
		Assert.Equal(21f, ObscuredPrefs.GetFloat("Hour", 0));
		Assert.False(p[0].activeSelf);
		Assert.True(p[1].activeSelf);
		Assert.False(p[2].activeSelf);
		ObscuredPrefs.SetString("Lang", "EN");
		// UpdateSprite refreshes the child label for the newly saved language.
		control.UpdateSprite();
		Assert.Equal("Gyro", label.GetComponent<UILabel>().text);
		// The time panel is reopened to show that the control click closes it. With EN saved, the
		// click opens the English panel.
		p[2].SetActive(true);
		Host.Click(control.gameObject);
		Assert.True(ObscuredPrefs.GetBool("UseGyro", false));
		Assert.True(p[0].activeSelf);
		Assert.False(p[1].activeSelf);
		Assert.False(p[2].activeSelf);
	}

	[Fact]
	public void ModeButtonSwapsTheCurrentLanguagePanelWithOptions()
	{
		Host.Fresh();
		GameObject[] p = Panels();
		BtnTimeSelMode show = Host.Make("show", typeof(BtnTimeSelMode)).GetComponent<BtnTimeSelMode>();
		BtnTimeSelMode back = Host.Make("back", typeof(BtnTimeSelMode)).GetComponent<BtnTimeSelMode>();
		foreach (BtnTimeSelMode b in new[] { show, back })
		{
			b.EnPanel = p[0];
			b.RuPanel = p[1];
			b.OptionsPanel = p[2];
		}
		// Only show has showOptions set; back keeps the default false.
		show.showOptions = true;
		Engine.Step();
		// No Lang is saved, so show acts on the English panel: it hides it and shows the options.
		// The Russian panel is never touched and stays as made.
		Host.Click(show.gameObject);
		Assert.False(p[0].activeSelf);
		Assert.True(p[1].activeSelf);
		Assert.True(p[2].activeSelf);
		Host.Click(back.gameObject);
		Assert.True(p[0].activeSelf);
		Assert.False(p[2].activeSelf);
		ObscuredPrefs.SetString("Lang", "RU");
		// With RU saved, show hides the Russian panel instead and leaves the English one open.
		Host.Click(show.gameObject);
		Assert.True(p[0].activeSelf);
		Assert.False(p[1].activeSelf);
	}

	[Fact]
	public void LangLabelWritesItsTextMeshAndKeepsTheTextForAnUnknownLanguage()
	{
		Host.Fresh();
		GameObject go = Host.Make("label", typeof(TextMesh), typeof(LangLabel));
		LangLabel ll = go.GetComponent<LangLabel>();
		ll.EN = "Start";
		ll.RU = "Старт";
		Engine.Step();
		Assert.Equal("Start", go.GetComponent<TextMesh>().text);
		ObscuredPrefs.SetString("Lang", "RU");
		ll.UpdateText();
		Assert.Equal("Старт", go.GetComponent<TextMesh>().text);
		// A language with no text of its own leaves the last text in place.
		ObscuredPrefs.SetString("Lang", "DE");
		ll.UpdateText();
		Assert.Equal("Старт", go.GetComponent<TextMesh>().text);
	}
}
