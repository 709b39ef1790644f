using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J27 opening helper, J89 ending tester, J90 sandbox, J96 poster tool, J101 language, J103 seasonal decorations.
public class ToolTests : GameTest
{
	[Fact]
	public void openingRenamesItsTargetThenPlays()
	{
		var opening = EngineHost.Build<Opening>("opening");
		opening.animation.clip = Scenes.blank<AnimationClip>("intro");
		opening.animation.clip.length = 5;
		frames(1);
		Assert.NotEqual("usa", opening.forceName.name);
		frames(1);
		Assert.Equal("usa", opening.forceName.name);
		Assert.False(opening.animation.isPlaying);
		frames(1);
		Assert.True(opening.animation.isPlaying);
	}

	[Fact]
	public void languageSwitchesInPlayUnlessEditorOnly()
	{
		EngineHost.Build<LocalisationBehaviour>("fr", l => l.Language = "fr");
		Assert.Equal("fr", LocalisationManager.Instance.language);
		EngineHost.Build<LocalisationBehaviour>("de", l => { l.Language = "de"; l.editorOnly = true; });
		Assert.Equal("fr", LocalisationManager.Instance.language);
	}

	// Whether the ball wears the seasonal hat's model after the system starts.
	static bool decorate(DateTime start, DateTime end)
	{
		var hat = Scenes.blank<ObjectData>("hat");
		hat.objectType = ObjectData.ObjectType.Decoration;
		hat.additions = new[] { new ObjectData.Addition { joint = CountryBallBase.Joint.Top, model = new GameObject("hat model") } };
		var ball = EngineHost.Build<CountryBallBackground>("ball");
		EngineHost.Build<DateDecorateSystem>("season", d => {
			d.startTime = start.ToString("MM-dd");
			d.endTime = end.ToString("MM-dd");
			d.list = new[] { new DateDecorateSystem.DecorateItem { decorate = hat, balls = new CountryBallBase[] { ball } } };
		});
		frames(1);
		return Array.Exists(ball.GetComponentsInChildren<Transform>(), t => t.name == "hat model(Clone)");
	}

	[Fact]
	public void seasonalDecorationsFollowTheirWindowAcrossTheNewYear()
	{
		var today = DateTime.Now.Date;
		// Ends the day before it starts: the window crosses the new year and holds today on any date.
		Assert.True(decorate(today.AddDays(-1), today.AddDays(-2)));
		Assert.False(decorate(today.AddDays(1), today.AddDays(2)));
	}

	[Fact]
	public void endingTesterRunsTheEndingItFindsToItsEnd()
	{
		init();
		var ending = UnityEngine.Object.Instantiate(Resources.Load<EndingBase>("gameover/vault"));
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			EngineHost.Build<EndingTester>("tester");
			seconds(40);
		}
		finally { Console.SetOut(console); }
		Assert.Contains("test end", log.ToString());
	}

	[Fact]
	public void posterToolHidesOneAmericaAndWritesItsPng()
	{
		init();
		var america = MainData.countrySearchList["united_state_america"];
		var poster = EngineHost.Build<WhereMerica>("poster", w => {
			w.total = 40;
			w.america = america;
			w.waldoHat = MainData.decorationList[0];
		});
		var cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(saveDir);
		try { seconds(8); }
		finally { Directory.SetCurrentDirectory(cwd); }

		var balls = poster.GetComponentsInChildren<CountryBallBackground>().Where(b => b.transform.parent == poster.transform && b != poster.countrySource).ToArray();
		Assert.Equal(40, balls.Length);
		Assert.Single(balls, b => b.getCountry() == america && b.name == "usa");
		var png = File.ReadAllBytes(Path.Combine(saveDir, "whereMerica.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.Equal(2048, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
	}

	[Fact]
	public void sandboxSpawnsTheCrisisOfEachButtonAndSpacePauses()
	{
		init();
		var cam = Scenes.camera(new Vector3(0, 0, -200));
		EngineHost.Build<TestGameController>("sandbox", t => {
			Scenes.game(t, "test", cam, 60);
			t.gameSetting = Resources.Load<MainGameSetting>("setting/main");
			t.upperPanel = Scenes.upperPanel();
			t.uiLibrary = new TestGameController.UILibrary { crisisButton = EngineHost.Build<Button>("crisis button", b => b.gameObject.AddComponent<Text>()) };
		});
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
	}
}
