/*
 * Each test writes a weapon loadout into prefs, loads the main scene and drives that weapon
 * through the drag area's pointer handlers. It then checks ball hp, the TempData records and the
 * weapon's getProgress cooldown. play stores the loadout, turns the tutorial off, keeps the
 * controller and the ball nearest the camera in fields, and returns the weapon component. at turns
 * a world point into a pointer event at its screen position, and ballCenter is four units up the
 * kept ball's own axis, so tap always aims at that ball. Time passes only through frames and
 * seconds.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// J58-J72: each weapon from its asset on the main scene, driven through the drag area's handlers.
public class WeaponTests : GameTest
{
	MainGameController game;
	CountryBall ball;

	// The loadout as the game reads it, then the main scene; ball is the one nearest the camera.
	T play<T>(string loadout) where T : PlayerWeapon
	{
		// Both prefs are written before init and the scene load, so the game reads them as it
		// starts.
		PlayerPrefs.SetInt("skipTutor", 1);
		// A comma-separated list: "tap,battery" gives two weapon buttons, with the battery second.
		ObscuredPrefs.SetString("selected_weapons", loadout);
		init();
		SceneManager.LoadScene("main");
		frames(2);
		game = find<MainGameController>();
		// Where(b => b) drops destroyed balls, which the list may still hold.
		ball = CountryBall.list.Where(b => b).OrderBy(b => Vector3.Distance(b.transform.position, Camera.main.transform.position)).First();
		return find<T>();
	}

	static PointerEventData at(Vector3 world)
	{
		Vector2 screen = Camera.main.WorldToScreenPoint(world);
		// Setting pressPosition equal to position makes the event a click with no movement.
		return new PointerEventData(null) { position = screen, pressPosition = screen };
	}

	Vector3 ballCenter => ball.transform.position + ball.transform.up * 4;

	void tap() => game.commonLibrary.dragArea.OnPointerClick(at(ballCenter));

	[Fact]
	public void tapHitsTheBallUnderTheFingerButNotADrag()
	{
		play<TapSystem>("tap");
		tap();
		// One tap takes 0.25 of hp, from 1 to 0.75.
		Assert.Equal(0.75f, ball.hp, 2);
		var drag = at(ballCenter);
		// A click flagged as dragging must not hit anything, so hp stays at 0.75.
		drag.dragging = true;
		game.commonLibrary.dragArea.OnPointerClick(drag);
		Assert.Equal(0.75f, ball.hp, 2);
		// The ground in front stops a tap aimed at the ball farthest behind the planet.
		var hidden = CountryBall.list.Where(b => b).OrderBy(b => Vector3.Distance(b.transform.position, Camera.main.transform.position)).Last();
		game.commonLibrary.dragArea.OnPointerClick(at(hidden.transform.position + hidden.transform.up * 4));
		Assert.Equal(1f, hidden.hp);
		// Only the first tap counts, since the drag and the blocked tap add nothing.
		Assert.Equal(1, TempData.current.tapRecord);
	}

	[Fact]
	public void droneStrikesTheTappedGroundAfterItsFlight()
	{
		var drone = play<DroneSystem>("drone");
		// The ball stands still on the tapped spot while the drone flies over it.
		ball.StopCoroutine(ball.currentCoroutine);
		tap();
		// The second tap falls during the flight and sends no new drone, so the record stays at 1.
		tap();
		Assert.Equal(1, TempData.current.droneRecord);
		Assert.True(drone.getProgress() < 0.1f);
		Assert.Equal(1f, ball.hp);
		// The strike lands within 3 s and the cooldown is over. One more second clears the drone.
		seconds(3);
		Assert.True(ball.hp < 0.1f);
		Assert.True(drone.getProgress() >= 1);
		seconds(1);
		Assert.Empty(Drone.list);
	}

	[Fact]
	public void minigunFiresWhileThePointerIsHeld()
	{
		play<MinigunSystem>("minigun");
		game.commonLibrary.dragArea.OnPointerDown(at(ballCenter));
		seconds(0.5f);
		game.commonLibrary.dragArea.OnPointerUp(at(ballCenter));
		int shots = TempData.current.minigunRecord;
		// Half a second of holding gives 4 or 5 shots, each taking more than 0.09.
		Assert.InRange(shots, 4, 5);
		Assert.True(ball.hp < 1 - shots * 0.09f);
		// After release no more shots are counted.
		seconds(0.5f);
		Assert.Equal(shots, TempData.current.minigunRecord);
	}

	[Fact]
	public void taserShocksBallsAroundTheSparkThenCoolsDown()
	{
		var taser = play<ElectricShock>("taser");
		tap();
		// One shock takes 0.2 of hp.
		Assert.Equal(0.8f, ball.hp, 2);
		Assert.Equal("doShock", ball.test);
		int hits = TempData.current.taserRecord;
		Assert.True(hits >= 1);
		// A tap during the cooldown shocks nothing. The cooldown ends within 2.1 s.
		tap();
		Assert.Equal(hits, TempData.current.taserRecord);
		Assert.True(taser.getProgress() < 1);
		seconds(2.1f);
		Assert.True(taser.getProgress() >= 1);
		// The voice lines, the avatar's own among them, come from the taser's pack (the round kept happy).
		var shown = new System.Collections.Generic.HashSet<string>();
		int common = TextManager.GetList("taser", "common").Count;
		for (int i = 0; i < 20; i++, seconds(2.1f))
		{
			// Happiness is reset to 1 before each tap, and taps are 2.1 s apart so that every one
			// fires.
			game.happiness = 1;
			tap();
			shown.Add(game.commonLibrary.upperTextBubble.text.text);
		}
		Assert.True(TempData.current.taserRecord >= hits + 20);
		Assert.Contains("Poland feels the spark.", shown);
		// Showing the avatar's line does not grow the shared common list.
		Assert.Equal(common, TextManager.GetList("taser", "common").Count);
	}

	[Fact]
	public void flamethrowerBurnsTheBallsItHitsForItsDuration()
	{
		var flamer = play<FlamethrowerSystem>("flamethrower");
		tap();
		// The second tap comes during the cooldown, so only one use is recorded.
		tap();
		Assert.Equal(1, TempData.current.flamethrowRecord);
		Assert.True(flamer.getProgress() < 1);
		Assert.NotNull(ball.GetComponentInChildren<FlameBurn>());
		seconds(3.5f);
		Assert.Null(ball.GetComponentInChildren<FlameBurn>());
		// Five ticks of 0.1 in 3 s, less what the ball regained.
		Assert.Equal(0.69f, ball.hp, 2);
	}

	[Fact]
	public void boomerangOrbitsWhileHeldHitsWhatItMeetsAndReturns()
	{
		var boomerang = play<BoomerangSystem>("boomerang");
		// Two pointers: the second one's down and up come while the first is still held.
		PointerEventData hold = at(ballCenter), second = at(ballCenter);
		game.commonLibrary.dragArea.OnPointerDown(hold);
		game.commonLibrary.dragArea.OnPointerDown(second);
		game.commonLibrary.dragArea.OnPointerUp(second);
		seconds(1.5f);
		// The boomerang orbits at planet radius + 5, checked to one decimal place.
		Assert.Equal(game.planet.radius + 5, boomerang.boomerang.position.magnitude, 1);
		// Swept round its ring, it hurts the balls it meets.
		float least = 1;
		// The lowest hp of any ball is tracked over 60 frames of the orbit.
		for (int i = 0; i < 60; i++, frames(1)) least = Mathf.Min(least, CountryBall.list.Min(b => b.hp));
		Assert.True(TempData.current.boomerangRecord > 0);
		Assert.True(least < 0.82f);
		game.commonLibrary.dragArea.OnPointerUp(hold);
		seconds(1.5f);
		// Once the held pointer is released, the boomerang is back within 5 units of the camera
		// after 1.5 s.
		Assert.True(Vector3.Distance(boomerang.boomerang.position, Camera.main.transform.position) < 5);
	}

	[Fact]
	public void fireworkKnocksBackTheBallsAroundAndCheersThePlanet()
	{
		var firework = play<FireworkSystem>("firework");
		game.happiness = 0.5f;
		tap();
		tap();
		// One burst raises happiness by 0.1, from 0.5 to 0.6, and takes 0.1 of the ball's hp.
		Assert.Equal(0.6f, game.happiness, 3);
		Assert.Equal(1, TempData.current.fireworkRecord);
		Assert.Equal(0.9f, ball.hp, 2);
		Assert.Equal("doBounceOut", ball.test);
		Assert.True(firework.getProgress() < 1);
	}

	[Fact]
	public void troopersLandOnTheTapAndShootACrisisInRange()
	{
		play<TroopersSystem>("troopers");
		// A Rioter component makes the ball a target the troopers shoot.
		ball.gameObject.AddComponent<Rioter>();
		tap();
		Assert.Equal(1, TempData.current.troopersRecord);
		var trooper = find<TrooperCountryBall>();
		Assert.True(Vector3.Distance(trooper.transform.position, ball.transform.position) < 5);
		seconds(1);
		Assert.True(ball.hp < 0.9f);
		// Past maxTroopers the longest-serving one walks to the tapped point.
		var point = Quaternion.Euler(0, 30, 0) * new Vector3(0, 0, -game.planet.radius);
		for (int i = 0; i < 3; i++) game.commonLibrary.dragArea.OnPointerClick(at(point));
		// Three more landings still leave three troopers.
		Assert.Equal(3, Object.FindObjectsOfType<TrooperCountryBall>().Length);
		seconds(2);
		Assert.True(Vector3.Distance(trooper.transform.position, point) < 1);
	}

	[Fact]
	public void batteryRaisesDamageWhileEnabledWithoutBeingSelected()
	{
		var battery = play<BatteryEmpowerSystem>("tap,battery");
		// Clicking the battery button, the second one, leaves the tap weapon active.
		game.commonLibrary.bottomWeaponPanel.getButtonList()[1].OnPointerClick(new PointerEventData(null));
		Assert.True(find<TapSystem>().isActiviated());
		tap();
		// With the battery enabled a tap takes 0.3 (1 - 0.3 = 0.7). Without it a tap takes 0.25
		// (0.7 - 0.25 = 0.45).
		Assert.Equal(0.7f, ball.hp, 2);
		battery.enabled = false;
		tap();
		Assert.Equal(0.45f, ball.hp, 2);
	}

	[Fact]
	public void magnetCollectsACoinInViewEveryFiveSeconds()
	{
		var magnet = play<Electromagnet>("tap,magnet");
		var source = Resources.Load<GameObject>("Prefabs/Coin");
		// Two coins are placed near the camera-facing side of the planet, within the magnet's
		// view.
		Object.Instantiate(source, new Vector3(0, 0, -62), Quaternion.identity);
		Object.Instantiate(source, new Vector3(3, 3, -61), Quaternion.identity);
		frames(1);
		// One coin is taken at once and the cooldown restarts. The second is only taken after five
		// seconds have passed.
		Assert.Equal(1, TempData.current.coinRecord);
		Assert.True(magnet.getProgress() < 0.1f);
		seconds(4.5f);
		Assert.Equal(1, TempData.current.coinRecord);
		seconds(1);
		Assert.Equal(2, TempData.current.coinRecord);
	}
}
