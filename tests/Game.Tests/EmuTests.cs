/*
 * Plays the emu mode through its scenes. Tests open the emu scene with openEmu or reach it from
 * the menu, then let frames or seconds pass and read the game's lists, panels and records. waitFor
 * and waitUntil poll once a frame for up to 1200 frames and fail if the condition still does not
 * hold; tapUntil aims the main camera at a target and taps it through OnEarthTap up to 100 times.
 * arc turns the angle between two positions, seen from the world origin, into a distance along the
 * planet's surface.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J25 emu opening, J48 emu round, J49 emu, J50 nest, J51 Emulk.
public class EmuTests : GameTest
{
	EmuGameController game;

	void openEmu()
	{
		init();
		SceneManager.LoadScene("emu");
		frames(1);
		game = find<EmuGameController>();
	}

	static T waitFor<T>(System.Func<T> get) where T : Object
	{
		for (int i = 0; i < 1200 && !get(); i++) frames(1);
		Assert.True(get());
		return get();
	}

	static void waitUntil(System.Func<bool> done)
	{
		for (int i = 0; i < 1200 && !done(); i++) frames(1);
		Assert.True(done());
	}

	static float arc(Component a, Component b)
	{
		// The angle's share of a full turn times the circumference: with radius 50, 36° gives 0.1
		// × 314.16 ≈ 31.4.
		return Vector3.Angle(a.transform.position, b.transform.position) / 360f * (GameController.instance.planet.radius * 2 * Mathf.PI);
	}

	// The camera looks down on the target and the player taps it, a frame apart, while done() is false.
	void tapUntil(Component target, System.Func<bool> done)
	{
		var cam = Camera.main.transform;
		for (int i = 0; i < 100 && !done(); i++)
		{
			cam.position = target.transform.position.normalized * 200;
			cam.rotation = Quaternion.LookRotation(-cam.position);
			// The tap aims 3 units above the target along its up, turned into a screen point for
			// pressPosition.
			var point = Camera.main.WorldToScreenPoint(target.transform.position + target.transform.up * 3);
			game.OnEarthTap(new PointerEventData(null) { pressPosition = point });
			frames(1);
		}
		Assert.True(done());
	}

	[Fact]
	public void hubPlaysTheOpeningOnceItUnlocksEmuAndEndsInTheMenuThenTheRound()
	{
		init();
		SceneManager.LoadScene("menu");
		frames(1);
		find<MainMenuController>().onModeTap("emu");
		frames(1);
		Assert.Equal("emu_opening", activeScene);
		var opening = find<EmuOpeningController>();
		Assert.Contains("emu", MainData.contentUnlockedList);
		var shown = new System.Collections.Generic.List<string>();
		bool flashback = false;
		for (int i = 0; i < 1200 && activeScene == "emu_opening"; i++)
		{
			// Each new non-empty subtitle is kept once, in the order shown, however many frames it
			// stays up.
			if (opening.subtitle.text != "" && shown.LastOrDefault() != opening.subtitle.text) shown.Add(opening.subtitle.text);
			flashback |= opening.flashback.gameObject.activeSelf;
			frames(1);
		}
		// Lines marked [pic] or [black] put up no subtitle, so they are left out of the expected
		// order.
		Assert.Equal(TextManager.general.GetList("emu_opening").Where(l => l != "[pic]" && l != "[black]"), shown);
		Assert.True(flashback);
		Assert.Equal("menu", activeScene);

		// The second time, the mode tap goes straight to the emu scene.
		find<MainMenuController>().onModeTap("emu");
		frames(1);
		Assert.Equal("emu", activeScene);
	}

	[Fact]
	public void roundSpawnsNestsAwayFromTheFarmsAndEndsWhenTheFarmsAreEatenOrAfterThreeInnocentKills()
	{
		openEmu();
		Assert.Equal(3, game.availableFarms.Count(f => f.gameObject.activeSelf));
		Assert.Equal(12, CountryBall.list.Count);
		Assert.Equal(TextManager.general.GetList("tutor_emu")[0], game.commonLibrary.upperTextBubble.text.text);
		var nest = waitFor(find<EmuNest>);
		// Every farm lies at least 1.5 times its radius from the nest, measured along the surface.
		Assert.All(FarmArea.list, f => Assert.True(arc(nest, f) >= f.radius * 1.5f));

		var panel = (EmuUpperPanel)game.upperPanel;
		FarmArea.list[0].eat(1);
		FarmArea.list[1].eat(0.5f);
		frames(1);
		// The bars show what is left of each farm: eaten 1, 0.5 and 0 give 0, 0.5 and 1.
		Assert.Equal(new[] { 0f, 0.5f, 1f }, panel.wheatBars.Select(b => b.barFront.localScale.x));
		Assert.Equal(Color.black, panel.wheatBars[0].icon.color);
		// The meter is the share left across the farms: 1.5 of 3 is 0.5.
		Assert.Equal(0.5f, game.happiness);
		FarmArea.list[1].eat(0.5f);
		FarmArea.list[2].eat(1);
		frames(1);
		Assert.Equal(MainData.GameOverType.Emu, MainData.gameoverType);
		seconds(1.5f);
		Assert.Equal("All Farms Destroyed", game.commonLibrary.gameOver.message.text);
		seconds(4);
		Assert.Equal("gameover", activeScene);

		openEmu();
		var balls = CountryBall.list.Take(3).ToArray();
		balls[0].damage(new DamageData { damage = 2 });
		balls[1].damage(new DamageData { damage = 2 });
		frames(1);
		Assert.Equal(2, ((EmuUpperPanel)game.upperPanel).crosses.Count(c => c.enabled));
		Assert.Contains(game.commonLibrary.upperTextBubble.text.text, TextManager.general.GetList("emu_kill"));
		Assert.NotEqual("gameover", activeScene);
		balls[2].damage(new DamageData { damage = 2 });
		// The third kill sets the game-over type at once, before any frame passes.
		Assert.Equal(MainData.GameOverType.PlayerDamageTooMuch, MainData.gameoverType);
		seconds(1.5f);
		Assert.Equal("Too Much Friendly Fire", game.commonLibrary.gameOver.message.text);
	}

	[Fact]
	public void emuEatsTheFarmItReachesAndItsKillCounts()
	{
		openEmu();
		var emu = waitFor(() => EmuEntity.list.FirstOrDefault());
		waitUntil(() => emu.action == EmuEntity.Action.Eat);
		var farm = FarmArea.list.OrderBy(f => arc(f, emu)).First();
		Assert.True(arc(farm, emu) < farm.radius * 1.2f);
		float hp = farm.hp;
		frames(3);
		Assert.True(farm.hp < hp);

		int score = game.score;
		tapUntil(emu, () => !emu);
		// A destroyed component's fields can still be read, so emu.score is the dead emu's value.
		Assert.Equal(score + emu.score, game.score);
		Assert.Equal(1, (int)TempData.current.emuKillRecord);
		Assert.Equal(1, (int)TempData.current.crisisFixedRecord);
		Assert.Single(game.kills);
	}

	[Fact]
	public void nestSpawnsBirdsOnItsScheduleReleasesThreeAtItsEndAndFallsToHits()
	{
		openEmu();
		var nest = waitFor(find<EmuNest>);
		// The first bird comes between 4.9 and 5.2 seconds after the nest is found.
		seconds(4.9f);
		Assert.Empty(EmuEntity.list);
		seconds(0.3f);
		var emu = Assert.Single(EmuEntity.list);
		Assert.InRange(arc(nest, emu), nest.radius - 5, nest.radius + 5);
		int before = 0;
		for (int i = 0; i < 800 && nest; i++)
		{
			before = EmuEntity.list.Count;
			frames(1);
		}
		Assert.False(nest);
		// before is the count from just before the frame the nest went, so the release at its end
		// adds exactly spawnWhenEnd birds.
		Assert.Equal(before + nest.spawnWhenEnd, EmuEntity.list.Count);

		nest = waitFor(find<EmuNest>);
		int score = game.score;
		tapUntil(nest, () => !nest);
		Assert.Equal(score + nest.score, game.score);
		Assert.Equal(1, (int)TempData.current.crisisFixedRecord);
	}

	[Fact]
	public void emulkComesOnceTheScoreAllowsHuntsATrooperElseAFarmAndScoresOnItsDeath()
	{
		openEmu();
		// A score of 300 is enough for the Emulk to come, and emulkReady is back at 0 once it has.
		game.score = 300;
		var emulk = waitFor(() => Emulk.list.FirstOrDefault());
		Assert.Equal(0, game.emulkReady);
		Assert.Equal(emulk.speak, find<CountryOnEarthTextBubble>().GetComponentInChildren<Text>().text);

		// The player drops a trooper in front of it with the troopers (slot 3).
		find<BottomWeaponPanel>().getButtonList()[3].OnPointerClick(null);
		var cam = Camera.main.transform;
		cam.position = emulk.transform.position.normalized * 200;
		cam.rotation = Quaternion.LookRotation(-cam.position);
		// A ground point 20° from the Emulk about its right axis, at its distance from the origin.
		var ground = Quaternion.AngleAxis(20, emulk.transform.right) * emulk.transform.position;
		game.OnEarthTap(new PointerEventData(null) { pressPosition = Camera.main.WorldToScreenPoint(ground) });
		var trooper = find<TrooperCountryBall>();
		waitUntil(() => emulk.action == Emulk.Action.Attack);
		waitUntil(() => trooper.hp < trooper.hpMax);
		// After its hit clip the trooper fires back.
		float emulkHealth = emulk.getHealthRate();
		seconds(0.9f);
		Assert.True(emulk.getHealthRate() < emulkHealth);

		Object.Destroy(trooper.gameObject);
		waitUntil(() => emulk.action == Emulk.Action.Eat);
		// Without a trooper it turns to a farm and comes within 12 units of one, along the
		// surface.
		Assert.True(FarmArea.list.Min(f => arc(f, emulk)) < 12);

		int score = game.score;
		find<BottomWeaponPanel>().getButtonList()[0].OnPointerClick(null);
		tapUntil(emulk, () => emulk.action == Emulk.Action.Die);
		Assert.Equal(1, (int)TempData.current.emuKillRecord);
		// Nothing is scored while it dies; its score is paid once it is gone two seconds later,
		// and the icon shows only in between.
		Assert.Equal(score, game.score);
		Assert.True(game.uiLibrary.emulkIcon.gameObject.activeSelf);
		seconds(2);
		Assert.False(emulk);
		Assert.Equal(score + emulk.score, game.score);
		Assert.Empty(Emulk.list);
		Assert.False(game.uiLibrary.emulkIcon.gameObject.activeSelf);
	}
}
