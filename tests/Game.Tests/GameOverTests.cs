/*
 * Tests of the "gameover" scene: rewards, previews, the share image, the movie button, the way
 * back to the menu and the ending test in the settings. gameOver starts a new round record and
 * loads the scene, and the test fills in that record before the first frame. playToResult steps
 * frames until the result panel shows, collecting each text the ending objects displayed and each
 * sound played. init is called again where a test must read back what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J73 results and rewards, J74-J80 the endings, J81 share, J82 movie button, J83/J99 back to the menu
// through the transition, J84 the settings' ending test.
public class GameOverTests : GameTest
{
	// A round as the game scenes leave it, then "gameover" as goGameOver loads it.
	static TempData gameOver(MainData.GameOverType type, LoadSceneMode mode = LoadSceneMode.Single)
	{
		// A new TempData is the round record, and the test then fills it in before the scene's
		// first frame reads it.
		TempData.startNew();
		MainData.gameoverType = type;
		SceneManager.LoadScene("gameover", mode);
		return TempData.current;
	}

	// Frames until the ending calls showResult; returns every text its objects showed on the way,
	// and adds each sound played to sounds.
	static HashSet<string> playToResult(HashSet<AudioClip> sounds = null)
	{
		var shown = new HashSet<string>();
		var result = find<GameOverController>().resultPanel.root;
		// The loop runs at most 600 frames of 0.1 s each, which is 60 s of game time. The
		// assertion that follows fails if the result never appears.
		for (int i = 0; i < 600 && !result.activeSelf; i++)
		{
			EngineHost.Frame(0.1f);
			foreach (var ending in UnityEngine.Object.FindObjectsOfType<EndingBase>())
				foreach (var text in ending.GetComponentsInChildren<Text>(true)) shown.Add(text.text);
			foreach (var sound in MusicSoundController.instance.GetComponents<AudioSource>()) sounds?.Add(sound.clip);
		}
		Assert.True(result.activeSelf);
		return shown;
	}

	[Fact]
	public void gameOverPaysTheRoundOnceAndShowsItsResult()
	{
		init();
		var round = gameOver(MainData.GameOverType.NotEnoughPopulation);
		round.coinRecord = 10;
		round.scoreRecord = 1250;
		round.timeRecord = 61.4f;
		round.crisisFixedRecord = 3;
		round.tapRecord = 7;
		frames(1);
		playToResult();
		// The extra wait lets the result panel finish filling in and paying out.
		seconds(2);

		var panel = find<GameOverController>().resultPanel;
		// The timer shows whole seconds, so 61.4 is shown as "61sec".
		Assert.Equal(new[] { "1250", "61sec", "3", "10", "+20 for playing, +12 for the score" },
			new[] { panel.score.text, panel.timer.text, panel.solved.text, panel.coin.text, panel.extraCoin.text });
		Assert.True(panel.movieButton.interactable);
		// Booting the save again reads back what the scene stored.
		init();
		// 300 starting coins, plus the 10 collected, plus 20 for playing, plus 12 for the score of
		// 1250, gives 342.
		Assert.Equal(342, (int)MainData.coins);
		Assert.Equal(7, ObscuredPrefs.GetInt("tapUse"));
		Assert.Equal(3, MainData.problemSolves);
		Assert.Equal(61.4f, MainData.gameTime, 3);
		Assert.Contains("NotEnoughPopulation", MainData.contentUnlockedList);
	}

	[Fact]
	public void previewPaysNothingAndHandsBackToTheGallery()
	{
		init();
		bool back = false;
		MainData.gameoverPreview = true;
		MainData.gameoverPreviewFallback = () => back = true;
		// It is loaded additively because a preview plays on top of the gallery's menu.
		gameOver(MainData.GameOverType.TooDepressive, LoadSceneMode.Additive).coinRecord = 10;
		frames(1);
		Assert.False(find<GameOverController>().resultPanel.movieButton.interactable);
		// Waits up to 600 frames for the preview to call the fallback it was handed.
		for (int i = 0; i < 600 && !back; i++) frames(1);
		frames(1);
		Assert.True(back);
		Assert.Null(find<GameOverController>());
		Assert.Null(find<EndingBase>());
		// The 10 collected coins are not paid, so the balance stays at the default 300, but the
		// ending is still unlocked.
		Assert.Equal(300, (int)MainData.coins);
		Assert.Contains("TooDepressive", MainData.contentUnlockedList);
	}

	[Fact]
	public void movieButtonIsOffWhenEveryplayIsOff()
	{
		init();
		MainData.settingData.everyPlayEnabled = false;
		gameOver(MainData.GameOverType.Emu);
		frames(1);
		Assert.False(find<GameOverController>().resultPanel.movieButton.interactable);
	}

	[Fact]
	public void shareRendersTheScoreImageAndHandsItToTheShareSheet()
	{
		init();
		gameOver(MainData.GameOverType.WallDestroy).scoreRecord = 1250;
		frames(1);
		var log = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			find<GameOverController>().onShareButtonTap();
			frames(3);
		}
		finally { Console.SetOut(stdout); }
		Assert.Equal("1250", find<GameOverController>().shareSetUp.text.text);
		// The share output is read from the console: some text, a hashtag, and the size of the
		// rendered image.
		Assert.Matches(@"Share: .* #\w+ \(image 1024x512\)", log.ToString());
	}

	[Fact]
	public void escapeGoesBackToTheMenuThroughTheTransitionWhichThenLeaves()
	{
		init();
		gameOver(MainData.GameOverType.YouKillUS);
		// Waiting 3 s lets the scene settle before the back key is pressed.
		seconds(3);
		EngineHost.keysDown.Add(KeyCode.Escape);
		frames(1);
		var transition = find<SceneTransition>();
		// The transition object exists while "gameover" is still the active scene.
		Assert.True(transition);
		Assert.Equal("gameover", activeScene);
		seconds(1.5f);
		Assert.Equal("menu", activeScene);
		// The transition lives on through the scene load. It only counts as false once Unity has
		// destroyed it, about 2 s later.
		Assert.True(transition);
		Assert.Null(find<GameOverController>());
		seconds(2);
		Assert.False(transition);
	}

	[Theory]
	[InlineData(MainData.GameOverType.NotEnoughPopulation, typeof(VaultEnding))]
	[InlineData(MainData.GameOverType.PlayerDamageTooMuch, typeof(SanctionEnding))]
	[InlineData(MainData.GameOverType.TooDepressive, typeof(BurnEnding))]
	[InlineData(MainData.GameOverType.Obesity, typeof(ObesityEnding))]
	[InlineData(MainData.GameOverType.Emu, typeof(EmuEnding))]
	[InlineData(MainData.GameOverType.WallDestroy, typeof(NoWallEnding))]
	[InlineData(MainData.GameOverType.YouKillUS, typeof(KillUsaEnding))]
	public void endingTestOnAFreshStartPlaysEachEndingsScriptToTheResult(MainData.GameOverType type, Type endingClass)
	{
		init();
		// Clearing the round record makes sure the ending test works on a fresh start with no
		// round played.
		TempData.clear();
		SceneManager.LoadScene("menu");
		frames(1);
		find<MainMenuController>().onSettingsTap();
		find<MenuController>().onEndingTest((int)type);
		frames(1);
		Assert.Equal("gameover", activeScene);
		var ending = find<EndingBase>();
		Assert.IsType(endingClass, ending);
		// These are the ending's script lines. Each one may start with a bracketed tag made of
		// word characters.
		var script = TextManager.endings.GetList(ending.scriptKey);
		var sounds = new HashSet<AudioClip>();
		var shown = playToResult(sounds);
		// The US clips' messages play the no-wall ending's gun sounds.
		if (ending is NoWallEnding noWall) Assert.Subset(sounds, new HashSet<AudioClip> { noWall.pickSound, noWall.reloadSound });

		Assert.NotEmpty(script);
		foreach (var line in script)
		{
			// The leading tag is removed, and lines that were only a tag are skipped. Every other
			// line must have been shown.
			var speech = Regex.Replace(line, @"^\[\w+\]", "");
			if (speech != "") Assert.Contains(speech, shown);
		}
		// The ending test shows a fixed score of 9999 instead of a real round's score.
		Assert.Equal("9999", find<GameOverController>().resultPanel.score.text);
	}

	[Fact]
	public void endingTestOfATypeWithNoEndingShowsTheResultAtOnce()
	{
		init();
		SceneManager.LoadScene("menu");
		frames(1);
		find<MainMenuController>().onSettingsTap();
		find<MenuController>().onEndingTest((int)MainData.GameOverType.Normal);
		frames(1);
		// The Normal type has no ending object, so the result panel must already be showing after
		// one frame.
		Assert.Null(find<EndingBase>());
		Assert.True(find<GameOverController>().resultPanel.root.activeSelf);
		Assert.Equal("9999", find<GameOverController>().resultPanel.score.text);
	}
}
