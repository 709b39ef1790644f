/*
 * Runs the main game mode. Start spawns countries and instantiates each selected weapon with an
 * analytics event. It then starts either the tutorial or the wave coroutine, depending on whether
 * the tutorial is marked skipped, and the tutorial itself ends by starting the waves. Waves spend
 * a power budget on random crises through setCrisis, which spawns or attaches RepulsiveObject
 * threats, and each new wave waits until RepulsiveObject.list is empty. Each frame, Update reads
 * that same list to drain or recover happiness, choose music and block country regeneration, then
 * shows alarms and decides game over and its reason.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MainGameController : GameController {
    [Serializable]
    public class TestPanel {
        [InspectorButton("testReduceHappiness")]
        public bool reduceHappiness;
        [InspectorButton("testEndLearningCurve")]
        public bool endLearningCurve;
    }
    [Serializable]
    public class TutorLibrary {
        public LeadingPath leadingPath;
        public CrisisData tutorCrisis;
        public Graphic blackBlock1;
        public EarthObjectMarker arrow;
        public GameObject ring;
        public CrisisData tutorCrisisIOS;
    }
    [Serializable]
    public class GameValue {
        public string name;
        public float value;
        public string comment;
    }
    public TestPanel testPanel;
    public TutorLibrary tutorLibrary;
    public MainGameSetting gameSetting;
    public CrisisData[] crisises;
    /// <summary>
    /// Counts completed waves; it drives the difficulty curves and unlocks decoration and gadget
    /// country spawns once past their thresholds.
    /// </summary>
    public int solvedSpawns = 0;
    /// <summary>
    /// The power budget each wave may spend; it is set from startSpawnPower after the first
    /// 5-second wait and raised after every cleared wave.
    /// </summary>
    public float spawnPowerMax = 0;
    protected void testEndLearningCurve() {
        // Puts the timer at the curve's full duration, so getLearningOffset evaluates the curve at
        // 1.
        gameTimer = gameSetting.learningCurveDuration;
    }
    protected override void Start() {
        base.Start();
        createCountrys(commonLibrary.countrySource, gameSetting.targetCountryNumber, Debug.isDebugBuild && testDecorationSpawn, Debug.isDebugBuild && testToolSpawn);
        if (commonLibrary.InfoComicPanel.gameObject.activeSelf) {
            commonLibrary.InfoComicPanel.gameObject.SetActive(false);
        }
        score = 0;
        happiness = 1;

        availableWeapons = new PlayerWeapon[MainData.weaponSelectedList.Count];
        for (var i = 0; i < MainData.weaponSelectedList.Count; i++) {
            availableWeapons[i] = Instantiate<PlayerWeapon>(MainData.weaponSelectedList[i].entity);
            UnityEngine.Analytics.Analytics.CustomEvent("use_weapon", new Dictionary<string, object> {
                {"mode", gameID},
                {"weapon", MainData.weaponSelectedList[i].name}
            });
        }
        commonLibrary.bottomWeaponPanel.setWeapons(availableWeapons);
        switchWeapon(0);

        // Tutorial objects are hidden up front, so only startTutor shows them again.
        tutorLibrary.blackBlock1.gameObject.SetActive(false);
        tutorLibrary.leadingPath.gameObject.SetActive(false);
        tutorLibrary.ring.SetActive(false);
        // Both coroutines are started by name, which lets onTestSpawnEnemy stop spawnEnemies with
        // StopCoroutine and the same string.
        if (MainData.settingData.skipTutor) {
            StartCoroutine("spawnEnemies");
        } else {
            StartCoroutine("startTutor");
        }
    }

    /// <summary>
    /// Shows every line of a text list in turn, timePerLine seconds each. The last line is shown
    /// with no duration, so for the bubble's default duration, and is not waited on. An empty list
    /// shows nothing.
    /// </summary>
    IEnumerator startTutorSpeak(string key, float timePerLine = 7) {
        var textList = TextManager.general.GetList(key);
        for (var index = 0; index < textList.Count; index++) {
            if (index < textList.Count - 1) {
                commonLibrary.upperTextBubble.showText(textList[index], false, timePerLine);
                yield return new WaitForSeconds(timePerLine);
            } else {
                commonLibrary.upperTextBubble.showText(textList[index], false);
            }
        }
    }

    IEnumerator startTutor() {
        switchWeapon(-1);
        commonLibrary.bottomWeaponPanel.setEnable(false);
        tutorLibrary.blackBlock1.gameObject.SetActive(true);
        // A zero-length fade first snaps the overlay to transparent, so the next call fades it in
        // to 70% over one second.
        tutorLibrary.blackBlock1.CrossFadeAlpha(0, 0f, false);
        tutorLibrary.blackBlock1.CrossFadeAlpha(0.7f, 1f, false);
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(startTutorSpeak("tutor_1"));
        tutorLibrary.blackBlock1.CrossFadeAlpha(0, 0.5f, false);
        yield return new WaitForSeconds(0.5f);
        tutorLibrary.blackBlock1.gameObject.SetActive(false);
        Quaternion rot = Camera.main.transform.rotation;
        float drag = 0;
        // Sums the camera's per-frame rotation; the loop ends only after 90 degrees of dragging in
        // total and once no finger is touching.
        while (drag < 90 || Input.touchCount != 0) {
            drag += Quaternion.Angle(rot, Camera.main.transform.rotation);
            rot = Camera.main.transform.rotation;
            yield return null;
        }
        yield return StartCoroutine(startTutorSpeak("tutor_2"));

        var balls = CountryBall.getInnocentList();
        var ball = balls[UnityEngine.Random.Range(0, balls.Count)];
        var generalTarget = ball.gameObject;
        setCrisis(tutorLibrary.tutorCrisis, ball);
        yield return new WaitForSeconds(0.01f);
        tutorLibrary.leadingPath.gameObject.SetActive(true);
        tutorLibrary.arrow.gameObject.SetActive(true);
        tutorLibrary.arrow.target = generalTarget.transform;
        while (true) {
            Quaternion rotation = Quaternion.identity;
            Ray hit;
            // The view ray through viewport point (0.5, 0.4) goes to SphereDetect.raycast with the
            // origin and 68. On a hit, the returned ray's origin starts the path and the target's
            // up vector ends it, and this step finishes once that point lies within 10 degrees of
            // the target.
            if (SphereDetect.raycast(Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.4f)), Vector3.zero, 68, out hit)) {
                tutorLibrary.leadingPath.updateMesh(hit.origin, generalTarget.transform.up);
                if (Vector3.Angle(hit.origin, generalTarget.transform.position) < 10) {
                    break;
                }
            }
            yield return null;
        }

        tutorLibrary.leadingPath.gameObject.SetActive(false);
        yield return StartCoroutine(startTutorSpeak("tutor_3"));
        tutorLibrary.ring.SetActive(true);

        {
            Vector3[] worldCorners = new Vector3[4];
            commonLibrary.bottomWeaponPanel.getButtonList()[0].GetComponent<RectTransform>().GetWorldCorners(worldCorners);
            // Centres the ring on the first weapon button by averaging its four world-space
            // corners.
            tutorLibrary.ring.transform.position = (worldCorners[0] + worldCorners[1] + worldCorners[2] + worldCorners[3]) / 4;
        }
        commonLibrary.bottomWeaponPanel.setEnable(true);
        // Waits until the player picks any weapon, since switchWeapon(-1) left none selected.
        while (currentWeaponIndex == -1) {
            yield return null;
        }
        // Remembers the last weapon seen, so the hint text and ring change only when the selection
        // changes, not every frame.
        int aType = -1;
        while (!ball.isInnocent()) {
            if (aType != currentWeaponIndex) {
                aType = currentWeaponIndex;
                if (currentWeaponIndex == 0) {
                    tutorLibrary.ring.SetActive(false);
                    commonLibrary.upperTextBubble.showText(TextManager.general.GetOne("tutor_4a"), false, -1);
                } else {
                    tutorLibrary.ring.SetActive(true);
                    commonLibrary.upperTextBubble.showText(TextManager.general.GetOne("tutor_4b"), false, -1);
                }
            }
            // Happiness is floored at 0.6 while the tutorial crisis is active, so it cannot run
            // out during it.
            if (happiness < 0.6f) {
                happiness = 0.6f;
            }
            yield return null;
        }
        tutorLibrary.arrow.gameObject.SetActive(false);
        tutorLibrary.leadingPath.gameObject.SetActive(false);
        tutorLibrary.ring.SetActive(false);
        if (currentWeaponIndex == 0) {
            yield return StartCoroutine(startTutorSpeak("tutor_5a"));
        } else {
            yield return StartCoroutine(startTutorSpeak("tutor_5b"));
        }
        // The tutorial is marked done before waves start, so later games go straight to
        // spawnEnemies.
        MainData.settingData.skipTutor = true;
        happiness = 1;
        StartCoroutine("spawnEnemies");
    }
    public override float getLearningOffset() {
        // Example: with a 300-second duration and gameTimer at 150, the curve is read at 0.5.
        return gameSetting.learningCurve.Evaluate(gameTimer / gameSetting.learningCurveDuration);
    }
    protected GameObject setCrisis(CrisisData currentCrisis, CountryBall ball = null) {
        if (currentCrisis != null) {
            // The instruction comic appears only the first time a crisis of this name is set, as
            // recorded in MainData.
            if (!MainData.didShowTutor(currentCrisis.name)) {
                commonLibrary.InfoComicPanel.show(currentCrisis.instructionData);
                MainData.markShownTutor(currentCrisis.name);
            }

            var itemList = TextManager.GetList(currentCrisis.name, "player", "common");
            commonLibrary.upperTextBubble.showText(itemList[UnityEngine.Random.Range(0, itemList.Count)], false);
            // Event crises spawn at the prefab's own placement, Character crises are placed on the
            // planet surface, and CountryAction crises are attached to a country ball.
            if (currentCrisis.crisisType == CrisisData.CrisisType.Event) {
                GameObject source = currentCrisis.source as GameObject;
                var instance = Instantiate<GameObject>(source);
                instance.name = currentCrisis.name;
                var repulse = instance.AddComponent<RepulsiveObject>();
                repulse.data = currentCrisis;
                repulse.relative = currentCrisis.source;
                return instance;
            } else if (currentCrisis.crisisType == CrisisData.CrisisType.Character) {
                GameObject source = currentCrisis.source as GameObject;
                var instance = Instantiate<GameObject>(source);
                instance.name = currentCrisis.name;
                // The base rotation points up at the side of the planet opposite the camera, then
                // tilts by up to 90 degrees, so the character lands on the hemisphere facing away
                // from the view.
                Quaternion rot =
                    Quaternion.FromToRotation(Vector3.up, -Camera.main.transform.position)
                    * Quaternion.Euler(
                        UnityEngine.Random.Range(-90f, 90f),
                        UnityEngine.Random.Range(-90f, 90f),
                        0
                    );
                Vector3 pos = rot * Vector3.up * GameController.instance.planet.radius;
                instance.transform.position = pos;
                instance.transform.up = pos.normalized;
                var repulse = instance.AddComponent<RepulsiveObject>();
                repulse.data = currentCrisis;
                repulse.relative = currentCrisis.source;
                return instance;
            } else if (currentCrisis.crisisType == CrisisData.CrisisType.CountryAction) {
                // Without a given ball, an innocent one is picked at random; if none exist,
                // nothing is spawned and null is returned.
                if (ball == null) {
                    var aList = CountryBall.getInnocentList();
                    if (aList.Count > 0) {
                        ball = aList[UnityEngine.Random.Range(0, aList.Count)];
                    }
                }
                if (ball != null) {
                    ObjectData ctrl = currentCrisis.source as ObjectData;
                    ball.setObject(ctrl);
                    // The component goes on the ball itself, so its OnDestroy removes the object
                    // from the ball because relative is ObjectData.
                    var repulse = ball.gameObject.AddComponent<RepulsiveObject>();
                    repulse.data = currentCrisis;
                    repulse.relative = currentCrisis.source;
                    return ball.gameObject;
                }
            }
        }
        return null;
    }
    public void onTestSpawnEnemy(int num) {
        setCrisis(crisises[num]);
        StopCoroutine("spawnEnemies");
    }
    protected override void Update() {
        // Once the game is over nothing runs, not even base.Update.
        if (isGameOver) {
            return;
        }
        base.Update();
        bool preventSpawning = false;
        bool bigBoss = false;
        float reducePerSecond = 0;
        // Threats combine as follows: any big boss switches the music, the strongest drain wins
        // rather than adding up, and any one that blocks spawning blocks it.
        foreach (var item in RepulsiveObject.list) {
            if (item.data.bigBoss) {
                bigBoss = true;
            }
            reducePerSecond = Mathf.Max(reducePerSecond, item.data.reducePerSecond);
            preventSpawning |= item.data.preventSpawning;
        }
        // Early in the learning curve the drain is halved: reducePerSecond 0.1 with offset 0
        // removes 0.05 per second, and with offset 1 the full 0.1.
        happiness -= reducePerSecond * Time.deltaTime * Mathf.Lerp(0.5f, 1f, getLearningOffset());
        upperPanel.happinessBar.reducing = reducePerSecond > 0;
        // Recovery and the peace timer only advance while no threat exists.
        if (RepulsiveObject.list.Count == 0) {
            happiness += gameSetting.HappinessRecover * Time.deltaTime;
            worldPeaceTimer += Time.deltaTime;
        }
        happiness = Mathf.Clamp01(happiness);
        MusicSoundController.playMusic(bigBoss ? commonLibrary.globalSound.musicUrgent : commonLibrary.globalSound.musicNormal, true);

        if (CountryBall.list.Count < gameSetting.targetCountryNumber && !preventSpawning) {
            regenerateTimer += Time.deltaTime;
            if (regenerateTimer > gameSetting.regenerateTimer) {
                // Because && binds tighter than ||, either the debug flag or enough solved waves
                // enables decorations; gadgets work the same way.
                var e = tryCreateCountryOutOfView(commonLibrary.countrySource,
                    Debug.isDebugBuild && testDecorationSpawn || solvedSpawns > gameSetting.spawnDecoration, 
                    Debug.isDebugBuild && testToolSpawn || solvedSpawns > gameSetting.spawnGadget);
                // The interval is subtracted only when a country was created, so a failed attempt
                // retries on the next frame with the timer still over.
                if (e) {
                    regenerateTimer -= gameSetting.regenerateTimer;
                }
            }
        }

        // This sum is not used; the game-over branch recomputes it.
        float realTimePlayerHurt = 0;
        foreach (var item in TempData.current.playerDepressRecord) {
            if (Time.time - item.time < 30) {
                realTimePlayerHurt += item.happiness;
            }
        }
        if (happiness < 0.2f) {
            if (!commonLibrary.losingAlert.isPlaying) {
                commonLibrary.losingAlert.Play();
            }
            Color c = commonLibrary.losingAlertRed.color;
            if (!commonLibrary.losingAlertRed.enabled) {
                commonLibrary.losingAlertRed.enabled = true;
                c.a = 0;
            }
            // The alarm alpha follows the alert clip: PingPong over twice the normalized play time
            // gives one rise to 0.6 and one fall per clip length.
            c.a = Mathf.PingPong(commonLibrary.losingAlert.time / commonLibrary.losingAlert.clip.length / 0.5f, 1) * 0.6f;
            commonLibrary.losingAlertRed.color = c;
        } else {
            if (commonLibrary.losingAlert.isPlaying) {
                commonLibrary.losingAlert.Stop();
            }
            if (commonLibrary.losingAlertRed.enabled) {
                Color c = commonLibrary.losingAlertRed.color;
                // Fades at 1.2 per second, so the 0.6 peak clears in 0.5 seconds before the
                // overlay is disabled.
                c.a = Mathf.MoveTowards(c.a, 0, Time.deltaTime * 0.6f / 0.5f);
                commonLibrary.losingAlertRed.color = c;
                if (c.a == 0) {
                    commonLibrary.losingAlertRed.enabled = false;
                }
            }
        }

        // Game over fires when happiness is empty or when innocent countries drop below
        // instantEndCountryNumber.
        if (happiness <= 0 || CountryBall.getInnocentList().Count < gameSetting.instantEndCountryNumber) {
            float actulHurt = 0;
            foreach (var item in TempData.current.playerDepressRecord) {
                if (Time.time - item.time < 30) {
                    actulHurt += item.happiness;
                }
            }

            // The reason is chosen in order: more than 0.4 happiness in playerDepressRecord
            // entries from the last 30 seconds, then too few innocent countries, otherwise general
            // depression.
            if(actulHurt > 0.4f) {
                MainData.gameoverType = MainData.GameOverType.PlayerDamageTooMuch;
            } else if (CountryBall.getInnocentList().Count < gameSetting.lowEndingCountryNumber) {
                MainData.gameoverType = MainData.GameOverType.NotEnoughPopulation;
            } else {
                MainData.gameoverType = MainData.GameOverType.TooDepressive;
            }
            goGameOver(string.Empty);
        }
        // Zero-padded to six digits, so 1234 shows as 001234.
        upperPanel.score.text = score.ToString("000000");
        upperPanel.happinessBar.value = happiness;
    }
    public void setSolvedSpawnsForTest(float value) {
        solvedSpawns = Mathf.RoundToInt(value);
    }

    IEnumerator spawnEnemies() {
        var passCrisis = new List<CrisisData>();
        // A working copy of the crisis list, used as the candidate pool.
        foreach (var item in crisises) {
            passCrisis.Add(item);
        }
        yield return new WaitForSeconds(5);
        spawnPowerMax = gameSetting.startSpawnPower;
        while (true) {
            //当前攻击点数
            float spawnPower = spawnPowerMax;
            //攻击点数有剩余且能攻击
            while (spawnPower >= 1 && passCrisis.Count > 0) {
                //循环每一个灾难
                List<int[]> cList = new List<int[]>();
                for (int i = 0; i < passCrisis.Count; i++) {
                    //如果攻击点数够一波攻击则可以加入候选列表
                    if (passCrisis[i].level <= spawnPower) {
                        cList.Add(new int[] { i, 0 });
                    }
                    // Each affordable crisis is listed once at its level, and again if it is also
                    // affordable at level times instantSpawnPowerMultiply, so the random pick
                    // favours crises affordable both ways.
                    if (passCrisis[i].level * gameSetting.instantSpawnPowerMultiply <= spawnPower) {
                        cList.Add(new int[] { i, 1 });
                    }
                }
                // A leftover below every crisis level ends the wave.
                if (cList.Count == 0) break;

                //任选一波攻击
                int[] selected = cList[UnityEngine.Random.Range(0, cList.Count)];
                CrisisData currentCrisis = passCrisis[selected[0]];
                setCrisis(currentCrisis);
                //如果需要倍率则等待
                if (selected[1] == 0) {
                    // A plain pick costs the level and spawns the next pick in the same frame,
                    // without waiting.
                    spawnPower -= currentCrisis.level;
                } else {
                    // Example: with power 5, multiplier 2 and only a level-2 crisis in the pool,
                    // picking this way leaves 1 and waits the spawnTimeCurve delay; 1 affords
                    // nothing, so the wave ends.
                    spawnPower -= currentCrisis.level * gameSetting.instantSpawnPowerMultiply;
                    yield return new WaitForSeconds(gameSetting.spawnTimeCurve.Evaluate((float)solvedSpawns / gameSetting.curveWaves));
                }
            }
            // The next wave starts only after every threat is cleared, plus one second.
            while (RepulsiveObject.list.Count > 0) {
                yield return null;
            }
            yield return new WaitForSeconds(1);

            // The curves are read at solvedSpawns / curveWaves: before the counter increments for
            // the growth, and after it for the rest time.
            spawnPowerMax += gameSetting.powerGrowCurce.Evaluate((float)solvedSpawns / gameSetting.curveWaves);
            TempData.current.crisisFixedRecord++;
            solvedSpawns++;
            print("round" + solvedSpawns + " finish ," + solvedSpawns);
            yield return new WaitForSeconds(gameSetting.restTimeCurve.Evaluate((float)solvedSpawns / gameSetting.curveWaves));
        }
    }
}
