/*
 * Plays the wall mode's scenes with key presses, taps and direct damage calls, then checks the
 * wall health bar, the game-over type, scores and records. openWall loads the wall scene and keeps
 * its controller, and bar reads the wall slider, so wall health is compared as a fraction of
 * wallHpMax. In these tests, A spawns a walker, D a money carrier, S a UFO and F a cannon, each
 * sent through EngineHost.keysDown. tap first turns the camera toward a world point and then
 * clicks the drag area there, because the point may lie behind the planet from the current view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J26 wall opening, J52 wall round, J53 walker, J54 money carrier, J55 UFO, J56 cannon, J57 US turret.
public class WallTests : GameTest
{
	WallGameController wall;
	/// <summary>
	/// For example, after changeHealth(-5) a full wall reads 1 - 5 / wallHpMax.
	/// </summary>
	float bar => wall.uiLibrary.wallBar.value;

	void openWall()
	{
		init();
		SceneManager.LoadScene("wall");
		frames(1);
		wall = find<WallGameController>();
	}

	static void press(KeyCode key)
	{
		EngineHost.keysDown.Add(key);
		// Two frames let the key be read and the spawned object appear before a test looks for it.
		frames(2);
	}

	CountryBall walker()
	{
		press(KeyCode.A);
		// Reads the first entry, so it relies on no walker having been spawned before.
		return ImmigrantBehaviour.list[0].GetComponentInParent<CountryBall>();
	}

	// The view turns onto a point (the walkers come from behind the planet) and taps it.
	void tap(Vector3 at)
	{
		// The camera stands 200 units out along the point's direction and looks back toward the
		// origin, so the point faces it.
		Camera.main.transform.position = at.normalized * 200;
		Camera.main.transform.rotation = Quaternion.LookRotation(-at);
		wall.commonLibrary.dragArea.OnPointerClick(GameCoreTests.pointer(at));
	}

	[Fact]
	public void openingTellsItsLinesUnlocksWallAndEndsInTheMenu()
	{
		init();
		SceneManager.LoadScene("wall_opening");
		frames(1);
		var opening = find<WallOpeningController>();
		// The lines carry speaker tags such as [us] and [mx], which are stripped before the text
		// is compared.
		var lines = TextManager.general.GetList("wall_opening");
		Assert.Equal(MainData.avatarCountry, opening.avatar.getCountry());
		Assert.Contains("wall", MainData.contentUnlockedList);
		seconds(3.5f);
		Assert.Equal(lines[0].Replace("[us]", ""), opening.talkUS.GetComponentInChildren<Text>().text);
		// A press of mouse button 0 moves the dialog on from the US line to Mexico's.
		EngineHost.mouseDown.Add(0);
		frames(3);
		Assert.False(opening.talkUS.gameObject.activeSelf);
		Assert.Equal(lines[1].Replace("[mx]", ""), opening.talkMexico.GetComponentInChildren<Text>().text);
		// Waits at most 600 frames for the opening to hand over to the menu.
		for (int i = 0; i < 600 && activeScene != "menu"; i++) frames(1);
		Assert.Equal("menu", activeScene);
	}

	[Fact]
	public void walkerAtTheWallLowersItsHpAndTheRoundEndsWithTheWallOrTheUsBall()
	{
		openWall();
		Assert.Equal(TextManager.general.GetList("tutor_wall")[0], wall.commonLibrary.upperTextBubble.text.text);
		wall.us.attackRange = 0; // the turret looks away, so the walker reaches the wall
		walker();
		seconds(15);
		// After 15 s the walker has not yet hurt the wall. By 19 s the bar has dropped but is
		// still above 0.9.
		Assert.Equal(1f, bar);
		seconds(4);
		Assert.InRange(bar, 0.9f, 0.999f);
		Assert.True(wall.uiLibrary.wallBar.reducing);
		seconds(2);
		// By now the round has spawned more than the one walker.
		Assert.True(CountryBall.list.Count + SombreroUFO.list.Count + Object.FindObjectsOfType<MexicanCannon>().Length > 1);

		wall.changeHealth(-wall.wallHpMax);
		var screen = wall.commonLibrary.gameOver;
		seconds(1.5f);
		Assert.Equal(MainData.GameOverType.WallDestroy, MainData.gameoverType);
		Assert.Equal("Wall Destroyed", screen.message.text);
		seconds(4);
		// The game over moves to the gameover scene within four more seconds.
		Assert.Equal("gameover", activeScene);

		openWall();
		wall.us.damage(new DamageData { damage = wall.us.hpMax });
		frames(1);
		Assert.Equal(MainData.GameOverType.YouKillUS, MainData.gameoverType);
	}

	[Fact]
	public void alliesAtTheSpawnPoleAreHurtEverySecond()
	{
		openWall();
		CountryBall ball(bool ally)
		{
			// The ball is placed at Vector3.down * 60, the spawn pole, and on the Objects layer.
			// Only the one given an Ally component should be hurt.
			var b = Object.Instantiate(wall.commonLibrary.countrySource, Vector3.down * 60, Quaternion.identity);
			b.gameObject.layer = LayerMask.NameToLayer("Objects");
			if (ally) b.gameObject.AddComponent<Ally>();
			return b;
		}
		var friend = ball(true);
		var enemy = ball(false);
		seconds(1.05f);
		// After one second the ally has lost half its hp, going from 1 to 0.5, while the enemy is
		// untouched.
		Assert.InRange(friend.hp, 0.5f, 0.51f);
		Assert.Equal(1f, enemy.hp);
	}

	[Fact]
	public void tappedWalkerTakesOneAndAHalfTimesTheDamageAndItsKillScores()
	{
		openWall();
		var ball = walker();
		// Four units up the ball's own axis is its centre, the same offset that WeaponTests uses.
		var at = ball.transform.TransformPoint(new Vector3(0, 4, 0));
		tap(at);
		// A tap of 0.25 scaled by 1.5 gives 1 - 0.375 = 0.625. Three more taps of 0.375 push hp
		// below zero.
		Assert.Equal(1f - 0.25f * 1.5f, ball.hp, 4);
		for (int i = 0; i < 3; i++) tap(at);
		frames(3);
		Assert.False(ball);
		Assert.Equal(wall.immigrantSource.score, wall.score);
		// The score is shown zero-padded to six digits.
		Assert.Equal(wall.immigrantSource.score.ToString("000000"), wall.upperPanel.score.text);
	}

	[Fact]
	public void moneyCarrierArrivingRepairsTheWallAndPays()
	{
		openWall();
		wall.changeHealth(-5);
		press(KeyCode.D);
		Assert.True(ImmigrantBehaviour.list[0].money);
		seconds(19);
		Assert.Empty(ImmigrantBehaviour.list);
		// The carrier's arrival adds wallHpAdd to the wall after the 5 lost: (max - 5 + add) /
		// max.
		Assert.Equal((wall.wallHpMax - 5 + wall.wallHpAdd) / wall.wallHpMax, bar, 4);
		Assert.Equal(2, TempData.current.coinRecord);
		Assert.Equal(1, TempData.current.investmentRecord);
		Assert.Equal(wall.immigrantSource.moneyScore, wall.score);
	}

	[Fact]
	public void everyUfoOnTheRingFiresAtTheUsBallAndTapsOnItsSaucerBringItDown()
	{
		openWall();
		for (int i = 0; i < 3; i++) press(KeyCode.S);
		var ufos = SombreroUFO.list.ToArray();
		// One frame after the first death ray turns on, the bar shows exactly one shot of
		// shootDamage.
		for (int i = 0; i < 600 && !ufos.Any(u => u.deathRay.enabled); i++) frames(1);
		frames(1);
		Assert.Equal(1f - ufos[0].shootDamage / wall.wallHpMax, bar, 4);
		for (int i = 0; i < 600 && !ufos.All(u => u.deathRay.enabled); i++) frames(1);
		Assert.All(ufos, u => Assert.True(u.deathRay.enabled));
		foreach (var ufo in ufos)
			for (int i = 0; i < 20 && ufo.getHealthRate() > 0; i++) tap(ufo.entity.position);
		Assert.Equal(3, TempData.current.crisisFixedRecord);
		seconds(2.5f);
		Assert.Empty(SombreroUFO.list);
	}

	[Fact]
	public void ufoBroughtDownWhileChargingNeverFires()
	{
		openWall();
		press(KeyCode.S);
		var ufo = SombreroUFO.list[0];
		// It starts to charge in the frame that brings the US ball into its range.
		for (int i = 0; i < 600 && Vector3.Distance(ufo.transform.position, wall.us.transform.position) >= ufo.hitRange; i++) frames(1);
		// These taps land in that same frame, while the UFO is still charging.
		for (int i = 0; i < 20 && ufo.getHealthRate() > 0; i++) tap(ufo.entity.position);
		Assert.True(ufo.getHealthRate() <= 0);
		seconds(3);
		// The bar is still full, so no shot landed.
		Assert.Equal(1f, bar);
		Assert.False(ufo);
	}

	[Fact]
	public void cannonStopsInRangeOfTheUsBallAndItsTacoHurtsTheWallButNotItself()
	{
		openWall();
		press(KeyCode.F);
		var cannon = find<MexicanCannon>();
		// Waits for the first taco to lower the bar, then checks that exactly one taco's damage
		// was taken.
		for (int i = 0; i < 600 && bar == 1f; i++) frames(1);
		Assert.Equal(1f - cannon.tacoSource.damage.damage / wall.wallHpMax, bar, 4);
		Assert.Equal(1f, cannon.getHealthRate());
		// The cannon halts at least 25 units and at most hitRange from the US ball.
		Assert.InRange(Vector3.Distance(cannon.transform.position, wall.us.transform.position), 20 + 5, cannon.hitRange);
	}

	[Fact]
	public void cannonWhoseTargetLeavesRangeDuringItsShotFiresNothing()
	{
		openWall();
		press(KeyCode.F);
		var cannon = find<MexicanCannon>();
		// At 25° from the up pole and radius 60, the cannon is placed where it starts its shot
		// animation.
		cannon.transform.position = Quaternion.Euler(25, 0, 0) * Vector3.up * 60;
		var clip = cannon.GetComponent<Animation>();
		for (int i = 0; i < 100 && !clip.isPlaying; i++) frames(1);
		Assert.True(clip.isPlaying);
		// Mid-shot the cannon is moved to the opposite pole, out of the US ball's range.
		cannon.transform.position = Vector3.down * 60;
		seconds(3);
		// A taco that was never thrown has no target.
		Assert.DoesNotContain(Object.FindObjectsOfType<MexicanCannonTaco>(), taco => taco.target == null);
	}

	[Fact]
	public void usBallShootsAWalkerInRangeOnItsShootEvent()
	{
		openWall();
		var ball = walker();
		// At 20° from the up pole the walker is within the turret's range, and a shot deals
		// gunDamage × 1.5.
		ball.transform.position = Quaternion.Euler(20, 0, 0) * Vector3.up * 60;
		frames(3);
		Assert.Equal(1f - wall.us.gunDamage.damage * 1.5f, ball.hp, 4);
	}
}
