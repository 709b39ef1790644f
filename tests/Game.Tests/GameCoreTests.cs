/*
 * Tests of the shared game-scene core, played in the "main" scene. They cover camera drags for
 * each control type, weapon selection, pause, coins and the game-over hand-off. loadMain boots the
 * save and loads the scene, and pointer turns a world point into a screen-space pointer event.
 * Other test classes import these helpers statically.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// J28-J33: the game scenes' shared core, driven in the "main" scene (a tap on a ball, J30, is
// WeaponTests.tapHitsTheBallUnderTheFingerButNotADrag).
public class GameCoreTests : GameTest
{
	/// <summary>
	/// Setting skipTutor before the load decides whether the scene starts its tutorial.
	/// </summary>
	public static MainGameController loadMain(bool skipTutor = true)
	{
		init();
		MainData.settingData.skipTutor = skipTutor;
		UnityEngine.SceneManagement.SceneManager.LoadScene("main");
		frames(1);
		return find<MainGameController>();
	}

	public static PointerEventData pointer(Vector3 world, Vector2 delta = default)
	{
		// The world point is projected through the main camera, so the event lands where that
		// point appears on screen.
		Vector2 p = Camera.main.WorldToScreenPoint(world);
		return new PointerEventData(null) { position = p, pressPosition = p, delta = delta };
	}

	// Taps the ball's middle through the drag area, as a finger would.
	public static void tap(Component target)
	{
		find<MainGameController>().commonLibrary.dragArea.OnPointerClick(pointer(target.transform.position + target.transform.up * 4));
	}

	/// <summary>
	/// Picks the ball with the lowest z position, which is the one nearest a camera placed on the
	/// negative z side.
	/// </summary>
	public static CountryBall frontBall() => CountryBall.list.OrderBy(b => b.transform.position.z).First();

	static Vector3 ground(Vector2 screen)
	{
		Ray hit;
		// Casts against a sphere of radius 60 at the origin and returns the point hit, failing the
		// test if the ray misses.
		Assert.True(SphereDetect.raycast(Camera.main.ScreenPointToRay(screen), Vector3.zero, 60, out hit));
		return hit.origin;
	}

	[Fact]
	public void dragTurnsTheCameraAsTheControlTypeSays()
	{
		var m = loadMain();
		var cam = Camera.main.transform;
		foreach (SettingData.ControlType type in Enum.GetValues(typeof(SettingData.ControlType)))
		{
			MainData.settingData.controlType = type;
			// The camera is reset before each control type, so every type starts from the same
			// view.
			cam.position = new Vector3(0, 0, -200);
			cam.rotation = Quaternion.LookRotation(-cam.position);
			var e = pointer(new Vector3(10, 10, -60), new Vector2(60, 40));
			// This is the ground point that was under the finger before the drag, found from the
			// press position minus the drag delta.
			var before = ground(e.position - e.delta);
			m.commonLibrary.dragArea.OnDrag(e);
			Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.forward), cam.rotation) > 5, type.ToString());
			// In point-based control the grabbed ground point must stay under the finger within
			// 0.1. Fixed-axis control must keep the camera's height at zero, and the other type
			// must move it, because the delta has a vertical part of 40.
			if (type == SettingData.ControlType.PointBased) Assert.True(Vector3.Distance(before, ground(e.position)) < 0.1f);
			else Assert.Equal(type == SettingData.ControlType.FixedAxis, Mathf.Abs(cam.position.y) < 0.01f);
		}
	}

	[Fact]
	public void weaponButtonSelectsItsWeaponButNotAPassiveOne()
	{
		loadMain();
		var buttons = find<BottomWeaponPanel>().getButtonList();
		Assert.Equal(new[] { "tap", "drone", "minigun" }, buttons.Select(b => b.target.data.name));
		Assert.True(buttons[0].target.isActiviated());
		buttons[1].OnPointerClick(null);
		Assert.False(buttons[0].target.isActiviated());
		Assert.True(buttons[1].target.isActiviated());

		// An Electromagnet is put in the third slot to test a passive weapon. Clicking it must not
		// select it and must leave the drone selected.
		buttons[2].target = EngineHost.Build<Electromagnet>("magnet");
		buttons[2].OnPointerClick(null);
		Assert.False(buttons[2].target.isActiviated());
		Assert.True(buttons[1].target.isActiviated());
	}

	[Fact]
	public void pauseShowsThePanelAndABannerThatResumeClears()
	{
		var m = loadMain();
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try
		{
			// Pausing sets the time scale to zero, and resuming sets it back to one.
			m.onPauseTap();
			Assert.True(m.commonLibrary.pausePanel.gameObject.activeSelf);
			Assert.Equal(0, Time.timeScale);
			m.commonLibrary.pausePanel.onResumeTap();
			Assert.False(m.commonLibrary.pausePanel.gameObject.activeSelf);
			Assert.Equal(1, Time.timeScale);
			m.onPauseTap();
		}
		finally { Console.SetOut(console); }
		// A banner still held would only be shown again; a cleared one is loaded anew.
		Assert.Equal(3, log.ToString().Split(" loaded").Length);
	}

	[Fact]
	public void aCoinPaysThePlayerOnceAndAnEnemyNothing()
	{
		loadMain();
		var coins = find<CoinSpawnModule>();
		// A zero piggy chance makes sure that the spawn gives a plain coin.
		coins.piggyChance = 0;
		coins.spawn(coins.coinSource, coins.piggySource);
		var coin = Coin.list.Single();
		// Damage sent by the coin itself must not pay the player.
		coin.damage(new DamageData { sender = coin });
		Assert.Equal(0, TempData.current.coinRecord);
		coin.damage(new DamageData());
		// Two hits pay only once, and the coin is removed from the list within a frame.
		coin.damage(new DamageData());
		frames(1);
		Assert.Equal(1, TempData.current.coinRecord);
		Assert.Empty(Coin.list);
	}

	[Fact]
	public void gameOverShowsTheMessageThenLoadsGameover()
	{
		var m = loadMain();
		MainData.gameoverType = MainData.GameOverType.Obesity;
		m.goGameOver();
		// The message must be up after 1.5 s while the scene is still "main". The scene only
		// changes after about 3 s more.
		seconds(1.5f);
		Assert.Equal("Heart Attack", m.commonLibrary.gameOver.message.text);
		Assert.Equal("main", activeScene);
		seconds(3);
		Assert.Equal("gameover", activeScene);
	}
}
