using System;
using UnityEngine;
using Xunit;

// J27 opening helper, J101 language, J103 seasonal decorations.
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
}
