/*
 * Exercises the main mode's crises end to end. Each test loads the main scene through
 * GameCoreTests.loadMain, spawns one crisis by name, then taps it with hit or calls damage on it,
 * letting frames or seconds of game time pass between steps. Results are read from shared static
 * lists (RepulsiveObject.list, CountryBall.list, GameController.getCrisisList) and from the
 * controller's score and happiness. Waiting loops are capped at a frame count, and most of them
 * set happiness back to 1 on every frame.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J37-J47: the main mode's crises, spawned by onTestSpawnEnemy in the "main" scene and hit with the tap.
public class CrisisTests : GameTest
{
	static CrisisData spawn(MainGameController m, string name)
	{
		// A name that is not in m.crisises gives -1, which is passed on as it is.
		int i = Array.FindIndex(m.crisises, c => c.name == name);
		m.onTestSpawnEnemy(i);
		return m.crisises[i];
	}

	// Turns the view onto the target's collider and taps it with the tap (slot 0).
	static void hit(Component target)
	{
		var at = target.GetComponentInChildren<Collider>().bounds.center;
		var cam = Camera.main.transform;
		// The camera sits 200 units out on the line from the world origin through the target and
		// looks back at the origin: a target at (0, 50, 0) puts it at (0, 200, 0), looking
		// straight down.
		cam.position = at.normalized * 200;
		cam.rotation = Quaternion.LookRotation(-cam.position);
		find<MainGameController>().commonLibrary.dragArea.OnPointerClick(GameCoreTests.pointer(at));
	}

	static int count(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

	[Theory]
	[InlineData("kaiju", true)]
	[InlineData("cyclone", true)]
	[InlineData("new_world_order", true)]
	[InlineData("fourth_reich", true)]
	[InlineData("bomb_vest", false)]
	[InlineData("enemy_nuke", false)]
	[InlineData("oil_spill", false)]
	[InlineData("rioter", false)]
	public void crisisDrainsHappinessUntilTappedToZeroThenPaysAndGoes(string name, bool healthBar)
	{
		var m = GameCoreTests.loadMain();
		var data = spawn(m, name);
		var ro = RepulsiveObject.list.Single();
		var target = (Component)ro.GetComponent(typeof(IHittable));
		seconds(2);
		Assert.True(m.happiness < 1);
		Assert.Single(GameController.getCrisisList());
		Assert.Equal(data.name, m.commonLibrary.crisisIcons.GetComponentInChildren<CrisisIcon>().name);

		hit(target);
		frames(1);
		var ui = UnityEngine.Object.FindObjectsOfType<HealthUI>().SingleOrDefault(h => h.target == target.transform);
		Assert.Equal(healthBar, ui != null);
		// A first tap takes 0.25 off the boss, and the bar shows the share left: with hp 2 that is
		// 1 - 0.125 = 0.875, compared to three decimals.
		if (healthBar) Assert.Equal(1 - 0.25f / data.hp, ui.bar.fillAmount, 3);
		float happiness = m.happiness;
		// Up to 100 taps until hp reaches 0; a crisis that never dies leaves the loop and then
		// fails on the score check.
		for (int i = 0; i < 100 && ro.hp > 0; i++) hit(target);
		// One more hit in the same frame, before the crisis goes, pays nothing more.
		hit(target);
		Assert.Equal(data.score, m.score);
		// Happiness is capped at 1: 0.7 plus an earn of 0.5 gives 1, not 1.2.
		Assert.Equal(Mathf.Min(1, happiness + data.happinessEarn), m.happiness, 4);
		seconds(10);
		Assert.Empty(RepulsiveObject.list);
		Assert.Empty(GameController.getCrisisList());
		Assert.Null(m.commonLibrary.crisisIcons.GetComponentInChildren<CrisisIcon>());
		// A destroyed Unity object tests false, so after ten seconds the bosses' hit objects are
		// gone while the others' remain.
		Assert.Equal(healthBar, !target);
		if (name == "fourth_reich") Assert.Contains(CountryBall.list, b => b.getCountry().name == "germany" && b.name.StartsWith("CountryBall"));
	}

	[Fact]
	public void kaijuBeamHitsTheBallsAheadBetweenItsClipEvents()
	{
		var m = GameCoreTests.loadMain();
		spawn(m, "kaiju");
		frames(1);
		var kaiju = find<Kaiju>();
		for (int i = 0; i < 1200 && !kaiju.blowParticle.isEmitting; i++, m.happiness = 1) frames(1);
		var ball = CountryBall.list[0];
		// Turning a position about an axis through the origin keeps its distance from the origin,
		// so the ball stays as far out as the kaiju and is moved 30° around it, into the beam's
		// path.
		ball.transform.position = Quaternion.AngleAxis(30, kaiju.transform.right) * kaiju.transform.position;
		frames(1);
		// One frame in the beam costs the ball exactly one damageShoot.damage off 1, to two
		// decimals.
		Assert.Equal(1 - kaiju.damageShoot.damage, ball.hp, 2);
		for (int i = 0; i < 40 && kaiju.blowParticle.isEmitting; i++, m.happiness = 1) frames(1);
		Assert.False(kaiju.blowParticle.isEmitting);
	}

	[Fact]
	public void kaijuTaseredEarlyInItsBlowClipKeepsItsBeamOffThroughTheStun()
	{
		// Stored before loadMain; the taserRecord check below shows that the hit counted as a
		// taser hit.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("selected_weapons", "taser");
		var m = GameCoreTests.loadMain();
		spawn(m, "kaiju");
		frames(1);
		var kaiju = find<Kaiju>();
		for (int i = 0; i < 1200 && !kaiju.animation.IsPlaying(kaiju.blowAnimation.name); i++, m.happiness = 1) frames(1);
		hit(kaiju);
		Assert.Equal(1, TempData.current.taserRecord);
		// The check runs before each of the 95 frames, the first right after the hit.
		for (int i = 0; i < 95; i++, m.happiness = 1, frames(1)) Assert.False(kaiju.blowParticle.isEmitting);
	}

	[Theory]
	[InlineData("kaiju")]
	[InlineData("fourth_reich")]
	public void bossStandsStillThroughAnElectricStun(string name)
	{
		var m = GameCoreTests.loadMain();
		spawn(m, name);
		var boss = (IHittable)RepulsiveObject.list.Single().GetComponent(typeof(IHittable));
		var at = ((Component)boss).transform;
		// Hits land at different points of its actions; the round is kept happy so it goes on.
		for (int round = 0; round < 20; round++)
		{
			m.happiness = 1;
			// Waits of 1 to 5 seconds in turn, so the shock lands at different points of the
			// boss's actions: round 7 waits 3.
			seconds(1 + round % 5);
			boss.damage(new DamageData { damage = 0.25f, type = DamageData.DamageType.Electric });
			var position = at.position;
			seconds(9);
			Assert.Equal(position, at.position);
		}
	}

	[Fact]
	public void newWorldOrderStunnedWhileDuckedStandsUpWithItsRocketOut()
	{
		var m = GameCoreTests.loadMain();
		spawn(m, "new_world_order");
		frames(1);
		var boss = find<NewWorldOrder>();
		float top = boss.upper.localPosition.y;
		// Waits until the upper part has sunk half a unit below where it started.
		for (int i = 0; i < 1200 && boss.upper.localPosition.y > top - 0.5f; i++, m.happiness = 1) frames(1);
		boss.damage(new DamageData { damage = 0.25f, type = DamageData.DamageType.Electric });
		for (int i = 0; i < 5; i++, m.happiness = 1) frames(1);
		Assert.Equal(top, boss.upper.localPosition.y, 3);
		Assert.False(boss.rocketFire.gameObject.activeSelf);
	}

	[Fact]
	public void zombiesSpreadByBitingTakeMoreDamageWithoutSinAndTheLastEndsIt()
	{
		var m = GameCoreTests.loadMain();
		var data = spawn(m, "zombie");
		frames(1);
		var first = find<ZombieBehaviour>().GetComponent<CountryBall>();
		var victim = CountryBall.getInnocentList().OrderBy(b => Vector3.Distance(b.transform.position, first.transform.position)).First();
		// The nearest innocent ball is put 8° from the first zombie, close enough to be bitten
		// within the eight seconds.
		victim.transform.position = Quaternion.AngleAxis(8, first.transform.right) * first.transform.position;
		seconds(8);
		var zombies = UnityEngine.Object.FindObjectsOfType<ZombieBehaviour>().Select(z => z.GetComponent<CountryBall>()).ToArray();
		Assert.True(zombies.Length > 1);
		Assert.All(zombies, z => Assert.False(z.isInnocent()));

		var zombie = zombies[0];
		float hp = zombie.hp, happiness = m.happiness;
		hit(zombie);
		// A tap on a zombie does 1.5 times its usual 0.25, that is 0.375.
		Assert.Equal(hp - 0.25f * 1.5f, zombie.hp, 4);
		// The last depress record holds 0 and the meter is unchanged, so hitting a zombie costs no
		// happiness.
		Assert.Equal(0, TempData.current.playerDepressRecord.Last().happiness);
		Assert.Equal(happiness, m.happiness);

		foreach (var z in zombies) z.damage(new DamageData { damage = 1 });
		happiness = m.happiness;
		frames(3);
		Assert.Empty(RepulsiveObject.list);
		Assert.Equal(zombies.Length * data.score, m.score);
		Assert.True(m.happiness >= Mathf.Min(1, happiness + data.happinessEarn) - 0.01f);
		Assert.Empty(GameController.getCrisisList());
	}

	[Fact]
	public void litteringClearsWhenItsLastRubbishIsHit()
	{
		var m = GameCoreTests.loadMain();
		var data = spawn(m, "littering");
		frames(1);
		var rubbish = find<Littering>().rubbishList;
		Assert.InRange(rubbish.Count, 4, 8);
		foreach (var r in rubbish.Skip(1)) r.damage(new DamageData());
		frames(2);
		Assert.Single(RepulsiveObject.list);
		Assert.Equal(0, m.score);
		hit(rubbish[0]);
		frames(2);
		Assert.Empty(RepulsiveObject.list);
		Assert.Equal(data.score, m.score);
		Assert.Equal(rubbish.Count, count("Smoke(Clone)"));
	}

	[Fact]
	public void bombGoesOffWhenItsTimerRunsOutAndHurtsItsNeighbours()
	{
		var m = GameCoreTests.loadMain();
		spawn(m, "bomb_vest");
		frames(1);
		var bomber = find<BombVest>().GetComponentInParent<CountryBall>();
		for (int i = 0; i < 400 && m.npcSpeak.GetComponentsInChildren<CountryOnEarthTextBubble>().Length == 0; i++) frames(1, 0.5f);
		Assert.Contains(m.npcSpeak.GetComponentInChildren<CountryOnEarthTextBubble>().leftText.text, TextManager.GetList("bomb_vest", "enemy"));
		var neighbour = CountryBall.getInnocentList()[0];
		neighbour.transform.position = Quaternion.AngleAxis(10, bomber.transform.right) * bomber.transform.position;
		float before = 0;
		// before holds the meter from just before the frame in which the bomb left the list, so
		// the difference below is what the blast cost.
		for (int i = 0; i < 100 && RepulsiveObject.list.Count > 0; i++)
		{
			before = m.happiness;
			frames(1);
		}
		Assert.InRange(before - m.happiness, 0.08f + 0.02f, 0.2f);
		frames(3);
		Assert.Equal(0, m.score);
		Assert.False(bomber);
		Assert.False(neighbour);
		Assert.Equal(1, count("explosionVF(Clone)"));
		Assert.Contains(m.commonLibrary.upperTextBubble.text.text, TextManager.GetList("bomb_vest", "player_fail", "common"));
	}

	[Fact]
	public void nukeIsThrownAlongAnArcAndCostsHappinessWhereItLands()
	{
		var m = GameCoreTests.loadMain();
		spawn(m, "enemy_nuke");
		frames(1);
		var thrower = find<EnemyNuke>().GetComponentInParent<CountryBall>();
		for (int i = 0; i < 400 && RepulsiveObject.list.Count > 0; i++) frames(1, 0.5f);
		var nuke = find<EnemyNuke>();
		Assert.Null(nuke.transform.parent);
		Assert.Null(thrower.GetComponentInChildren<EnemyNuke>());
		var start = nuke.transform.position;
		float before = 0, far = 0;
		Coroutine action = null;
		// Each frame until the nuke is gone records its farthest distance from where it started,
		// the meter and the thrower's coroutine, so before and action end with the values from
		// just before the landing frame.
		for (int i = 0; i < 50 && nuke; i++)
		{
			far = Mathf.Max(far, Vector3.Distance(start, nuke.transform.position));
			before = m.happiness;
			action = thrower.currentCoroutine;
			frames(1);
		}
		// The landing leaves the thrower's own action running.
		Assert.Same(action, thrower.currentCoroutine);
		Assert.True(far > 20);
		Assert.Equal(1, count("explosionSource(Clone)"));
		Assert.InRange(before - m.happiness, 0.045f, 0.05f);
		Assert.Equal(0, m.score);
	}

	[Fact]
	public void countryActionCrisisTakesThePlayersHitsAndEndsByRemovingItsObject()
	{
		var m = GameCoreTests.loadMain();
		var data = spawn(m, "warmonger");
		var ball = RepulsiveObject.list.Single().GetComponent<CountryBall>();
		frames(1);
		Assert.False(ball.isInnocent());
		Assert.Equal(1, count("model(Clone)"));
		// Three taps leave the ball at hp 1 and the crisis still listed; the fourth ends it and
		// removes the extra model.
		for (int i = 0; i < 3; i++) hit(ball);
		Assert.Equal(1, ball.hp);
		Assert.Single(RepulsiveObject.list);
		hit(ball);
		frames(2);
		Assert.Equal(data.score, m.score);
		Assert.Equal(0, count("model(Clone)"));
		Assert.True(ball.isInnocent());
		Assert.Empty(RepulsiveObject.list);
	}
}
