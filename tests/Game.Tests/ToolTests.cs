using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J27 opening helper, J89 ending tester, J90 sandbox, J96 poster tool, J98 ad overlay, J101 language,
// J103 seasonal decorations, each in its scene.
public class ToolTests : GameTest
{
	[Fact]
	public void openingRenamesItsTargetThenPlays()
	{
		init();
		SceneManager.LoadScene("opening");
		frames(1);
		var opening = find<Opening>();
		Assert.NotEqual("usa", opening.forceName.name);
		frames(1);
		Assert.Equal("usa", opening.forceName.name);
		Assert.False(opening.animation.isPlaying);
		frames(1);
		Assert.True(opening.animation.isPlaying);
	}

	[Fact]
	public void launchingSetsTheLanguage()
	{
		LocalisationManager.Instance.SwitchLanguage("fr");
		SceneManager.LoadScene("launching");
		frames(1);
		Assert.Equal("en", LocalisationManager.Instance.language);
	}

	// Whether the menu's avatar ball wears the seasonal hat's model once the menu starts, with the
	// menu's window moved to these dates after its Awake.
	static bool decorate(DateTime start, DateTime end)
	{
		UnityAction<Scene, LoadSceneMode> window = null;
		window = (scene, mode) => {
			SceneManager.sceneLoaded -= window;
			var season = find<DateDecorateSystem>();
			season.startTime = start.ToString("MM-dd");
			season.endTime = end.ToString("MM-dd");
		};
		SceneManager.sceneLoaded += window;
		SceneManager.LoadScene("menu");
		frames(1);
		var ball = find<MainMenuController>().avatars[0];
		return Array.Exists(ball.GetComponentsInChildren<Transform>(), t => t.name == "model(Clone)");
	}

	[Fact]
	public void seasonalDecorationsFollowTheirWindowAcrossTheNewYear()
	{
		init();
		var today = DateTime.Now.Date;
		// Ends the day before it starts: the window crosses the new year and holds today on any date.
		Assert.True(decorate(today.AddDays(-1), today.AddDays(-2)));
		Assert.False(decorate(today.AddDays(1), today.AddDays(2)));
	}

	[Fact]
	public void endingTesterRunsTheEndingItFindsToItsEnd()
	{
		init();
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			SceneManager.LoadScene("ending_tester");
			seconds(40);
		}
		finally { Console.SetOut(console); }
		Assert.Contains("test end", log.ToString());
	}

	[Fact]
	public void posterToolHidesOneAmericaAndWritesItsPng()
	{
		init();
		var cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(saveDir);
		try
		{
			SceneManager.LoadScene("poster");
			seconds(8);
		}
		finally { Directory.SetCurrentDirectory(cwd); }

		var poster = find<WhereMerica>();
		var balls = poster.GetComponentsInChildren<CountryBallBackground>().Where(b => b.transform.parent == poster.transform && b != poster.countrySource).ToArray();
		Assert.Equal(poster.total, balls.Length);
		Assert.Single(balls, b => b.getCountry() == poster.america && b.name == "usa");
		var png = File.ReadAllBytes(Path.Combine(saveDir, "whereMerica.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.Equal(2048, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
	}

	[Fact]
	public void sandboxSpawnsTheCrisisOfEachButtonAndSpacePauses()
	{
		init();
		SceneManager.LoadScene("sandbox");
		frames(2);
		var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == "crisis button(Clone)").ToArray();
		Assert.Equal(Resources.LoadAll<CrisisData>("crisis").Select(c => c.name).OrderBy(n => n), buttons.Select(b => b.GetComponent<Text>().text).OrderBy(n => n));
		Assert.Empty(RepulsiveObject.list);
		buttons.First(b => b.GetComponent<Text>().text == "cyclone").onClick.Invoke();
		frames(1);
		Assert.Single(RepulsiveObject.list, r => r.data.name == "cyclone");

		EngineHost.keysDown.Add(KeyCode.Space);
		frames(1);
		Assert.Equal(0, Time.timeScale);
		EngineHost.keysDown.Add(KeyCode.Space);
		frames(1);
		Assert.Equal(1, Time.timeScale);

		// A pause asks for the banner, whose events the overlay shows.
		find<TestGameController>().onPauseTap();
		frames(1);
		Assert.Contains(EngineHost.labels, l => l.EndsWith("RequestBannerHandleAdLoaded event received.\n"));
	}
}
