/*
 * Tests of the main game mode. A whole round goes from spawning balls to the depressed ending, and
 * the ending rule is checked for two causes. Further tests cover the step-by-step first-play
 * tutorial, how crises wait for the wave budget and the crisis comic shown on first sighting.
 * loadMain, pointer and tap come from the core tests through a static import, and warmonger finds
 * a crisis's index so that it can be spawned on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameCoreTests;

// J34 a main round, J35 its first-play tutorial, J36 a crisis comic on first sighting.
public class MainModeTests : GameTest
{
	/// <summary>
	/// Returns -1 if the scene has no crisis named "warmonger".
	/// </summary>
	static int warmonger(MainGameController m) => Array.FindIndex(m.crisises, c => c.name == "warmonger");

	[Fact]
	public void roundSpawnsDrainsWhileACrisisStandsAndEndsDepressed()
	{
		init();
		MainData.settingData.skipTutor = true;
		SceneManager.LoadScene("menu");
		frames(1);
		find<MainMenuController>().onModeTap("main");
		frames(1);
		var m = find<MainGameController>();
		// A round starts with 72 balls and three weapon buttons.
		Assert.Equal(72, CountryBall.list.Count);
		Assert.Equal(3, find<BottomWeaponPanel>().getButtonList().Count);
		seconds(2);
		// Two seconds pass before the crisis is spawned, and those seconds are the peace time
		// checked at the end.
		m.onTestSpawnEnemy(warmonger(m));
		Assert.Single(RepulsiveObject.list);
		// The crisis turns one of the 72 balls, leaving 71 innocent ones.
		Assert.Equal(71, CountryBall.getInnocentList().Count);
		seconds(3);
		Assert.InRange(m.happiness, 0.9f, 0.99f);
		// A knock throws each ball along a 1 s arc: every one is back on the ground when it ends.
		foreach (var ball in CountryBall.list) ball.damage(new DamageData { type = DamageData.DamageType.Bounce, direction = ball.transform.forward * 4, sender = m });
		seconds(1.1f);
		// Each ball must be back on the planet's surface, at a distance from the origin equal to
		// the radius, to two decimal places.
		Assert.All(CountryBall.list, b => Assert.Equal(m.planet.radius, b.transform.position.magnitude, 2));

		m.happiness = 0.001f;
		seconds(5);
		Assert.Equal(MainData.GameOverType.TooDepressive, MainData.gameoverType);
		Assert.Equal("gameover", activeScene);
		// The range brackets the 2 s run before the crisis was spawned.
		Assert.InRange(TempData.current.worldPeaceTimeRecord, 1.9f, 2.2f);
	}

	[Theory]
	[InlineData(MainData.GameOverType.NotEnoughPopulation)]
	[InlineData(MainData.GameOverType.PlayerDamageTooMuch)]
	public void endingRulePicksTheCause(MainData.GameOverType expected)
	{
		var m = loadMain();
		MainData.gameoverType = MainData.GameOverType.Unknown;
		if (expected == MainData.GameOverType.NotEnoughPopulation)
			foreach (var ball in CountryBall.list.Skip(19).ToArray()) ball.gameObject.SetActive(false);
		else
		{
			// Hurting 21 balls and driving happiness below zero must lead to the player-damage
			// ending instead.
			foreach (var ball in CountryBall.list.Take(21).ToArray()) ball.damage(new DamageData());
			m.happiness = -1;
		}
		frames(1);
		Assert.Equal(expected, MainData.gameoverType);
	}

	[Fact]
	public void tutorialRunsItsStepsInOrderAndMarksSkipTutor()
	{
		var m = loadMain(false);
		var shown = new List<string>();
		Action run = () => {
			var line = m.commonLibrary.upperTextBubble.text.text;
			// Only changes of text are recorded, so a line shown for many frames counts once.
			if (shown.LastOrDefault() != line) shown.Add(line);
			frames(1);
		};
		var buttons = find<BottomWeaponPanel>().getButtonList();
		for (int i = 0; i < 150; i++) run();
		buttons[0].OnPointerClick(null);
		// At this point in the tutorial, no weapon button may be left selected.
		Assert.Equal(-1, Array.FindIndex(buttons.ToArray(), b => b.target.isActiviated()));

		var dragArea = m.commonLibrary.dragArea;
		for (int i = 0; i < 12; i++)
		{
			// Each drag moves 100 px sideways. Twelve of them carry out the tutorial's step that
			// asks the player to turn the view.
			dragArea.OnDrag(pointer(new Vector3(0, 0, -60), new Vector2(100, 0)));
			run();
		}
		for (int i = 0; i < 100 && RepulsiveObject.list.Count == 0; i++) run();
		var ball = RepulsiveObject.list.Single().GetComponent<CountryBall>();
		// The player turns the view until its probe ray meets the troubled ball.
		Ray probe;
		var cam = Camera.main.transform;
		// A ray through the point at 40% of the screen height hits the sphere of radius 68. The
		// camera is then turned so that this hit point moves onto the troubled ball.
		SphereDetect.raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.4f)), Vector3.zero, 68, out probe);
		var turn = Quaternion.FromToRotation(probe.origin, ball.transform.position);
		cam.position = turn * cam.position;
		cam.rotation = turn * cam.rotation;
		for (int i = 0; i < 80; i++) run();
		buttons[1].OnPointerClick(null);
		run();
		buttons[0].OnPointerClick(null);
		run();
		// Four taps on the ball solve the crisis.
		for (int i = 0; i < 4; i++) tap(ball);
		for (int i = 0; i < 100; i++) run();

		var tutor = new[] { "tutor_1", "tutor_2", "tutor_3", "tutor_4b", "tutor_4a", "tutor_5a" }.SelectMany(k => TextManager.general.GetList(k));
		// Only tutorial lines are kept from what was shown. They must match the keys' order, with
		// step 4b before 4a.
		Assert.Equal(tutor, shown.Where(tutor.Contains));
		Assert.True(MainData.settingData.skipTutor);
		// The taps earn a score of 10.
		Assert.Equal(10, m.score);
	}

	[Fact]
	public void waveBudgetBelowEveryCrisisLevelSpawnsOnceItHasGrown()
	{
		// A main scene with only the crises of level 2 and up, above the first waves' budgets.
		var main = EngineHost.scenes["main"];
		// The builder is wrapped so that the normal scene is built first and its crisis list is
		// cut down afterwards.
		EngineHost.scenes["main"] = () => {
			main();
			var g = find<MainGameController>();
			g.crisises = g.crisises.Where(c => c.level >= 2).ToArray();
		};
		loadMain();
		// After 25 s the grown budget must have let exactly one crisis spawn.
		seconds(25);
		Assert.Single(RepulsiveObject.list);
	}

	[Fact]
	public void crisisComicOpensOnItsFirstSightingOnly()
	{
		var m = loadMain();
		var comic = m.commonLibrary.InfoComicPanel;
		m.onTestSpawnEnemy(warmonger(m));
		Assert.True(comic.gameObject.activeSelf);
		Assert.Equal("Warmonger", comic.title.text);
		comic.onNextTap();
		// One step forward shows the comic's second page.
		Assert.Equal("warmonger_2", comic.image.sprite.name);
		comic.onCloseTap();
		// Closing the comic is what records that the tutor was shown.
		Assert.True(MainData.didShowTutor("warmonger"));

		m.onTestSpawnEnemy(warmonger(m));
		// A second sighting spawns the crisis without opening the comic, so two crises are
		// standing.
		Assert.False(comic.gameObject.activeSelf);
		Assert.Equal(2, RepulsiveObject.list.Count);
	}
}
