/*
 * Runs the emu mode on top of the shared controller. Awake keeps three random farm areas and hides
 * the rest. Start builds the weapon set and the country balls, then launches doGameProcess, which
 * spawns emu nests in timed waves. Update reads the shared lists of emus, nests, emulks and farms
 * each frame: it accrues the emulk quota, updates emu AI in batches, prunes dead nests and old
 * kill records, derives happiness from farm hp, refreshes the HUD and plays emu sounds. The game
 * ends when total farm hp reaches zero or when the third innocent kill arrives through
 * OnCountryKill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class EmuGameController : GameController
{
    /// <summary>
    /// HUD references for the emu, nest and emulk counters; the cache fields hold the previous
    /// frame's counts so Update can pulse an icon only when its count has grown.
    /// </summary>
    [Serializable]
    public class UILibrary
    {
        public Transform emuIcon;
        public Transform nestIcon;
        public Transform emulkIcon;

        public Text emuNumber;
        public Text nestNumber;
        public Text emulkNumber;

        [NonSerialized]
        public int emuCache;
        [NonSerialized]
        public int nestCache;
        [NonSerialized]
        public int emulkCache;
    }

    [Serializable]
    public class Setting
    {
        public float coinTime = 20;
        /// <summary>
        /// Range clamps the inspector value to 0..1 so it can be used directly as a probability.
        /// </summary>
        [Range(0, 1)]
        public float piggyChance = 0.1f;
    }

    public UILibrary uiLibrary;

    public PlayerWeapon[] presetWeapons;
    public PlayerWeaponData[] prefabWeapons;
    public FarmArea[] availableFarms;
    public EmuNest emuNestSource;
    public ParticleSystem feather;

    public float spawnPeriodStart = 5f;
    public float spawnPeriodEnd = 2.5f;
    public float spawnRadius = 20f;
    public float learningMaxScore = 1000;
    public int countryNumber = 12;

    public float killRecordTime = 4;
    public float emulkStartScore = 250;
    public float emulkSpawnPeriod = 30;
    /// <summary>
    /// Random factor between 0.8 and 1.2, re-rolled after each emu sound, that stretches or shrinks
    /// the interval before the next one.
    /// </summary>
    float emulkTimerRnd = 1;

    private float spawnTimer;
    /// <summary>
    /// Counts kills whose damage had sin &gt; 0; each one lowers happiness by 0.25, and the third
    /// ends the game.
    /// </summary>
    public int innocentKill = 0;
    /// <summary>
    /// Recent deaths added by recordDie; Update drops any entry older than killRecordTime seconds.
    /// </summary>
    public List<KillMemory> kills = new List<KillMemory>();

    float emulkTimer;
    /// <summary>
    /// Emulk quota accumulated in Update once score passes emulkStartScore, and exposed through
    /// getEmulkQuota.
    /// </summary>
    [NonSerialized]
    public int emulkReady;

    /// <summary>
    /// Nests spawned by spawnNest; destroyed ones compare equal to null and are pruned in Update,
    /// and doGameProcess waits on this count.
    /// </summary>
    private List<EmuNest> nests = new List<EmuNest>();
    public Setting setting;

    public bool devSkipTutor;
    public bool debugUI;

    public AudioClip[] emuSound;
    float emuSoundTimer = 0;

    public Texture testTexutrel;

    private int wave;

    public bool skipFirstPattern = false;

    /// <summary>
    /// Removes three random entries from a copy of availableFarms and deactivates whatever is left,
    /// so exactly three farms stay active. With 5 farms, 3 are picked and the other 2 are hidden.
    /// At least three farms must be assigned, or RemoveAt runs on an empty list.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        var list = new List<FarmArea>();
        list.AddRange(availableFarms);
        for (int i = 0; i < 3; i++)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            list.RemoveAt(index);
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();
        createCountrys(commonLibrary.countrySource, countryNumber, false, false);

        // Instantiated prefab weapons come first and presets after, so index 0 is the first prefab
        // weapon if there is one. The bottom panel gets the same order, so panel slots and
        // switchWeapon indices match.
        var weaponPool = new List<PlayerWeapon>();
        foreach (var weaponData in prefabWeapons)
        {
            var weapon = Instantiate(weaponData.entity);
            weaponPool.Add(weapon);
        }
        weaponPool.AddRange(this.presetWeapons);
        this.availableWeapons = weaponPool.ToArray();
        switchWeapon(0);

        commonLibrary.bottomWeaponPanel.setWeapons(weaponPool.ToArray());

        uiLibrary.emuNumber.text = "0";
        uiLibrary.nestNumber.text = "0";
        StartCoroutine("doGameProcess");
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Returning before base.Update also stops gameTimer once the game is over.
        if (isGameOver) return;
        base.Update();

        // Debug keys: T makes a random nest spawn an emu, R triggers a test country speech.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (nests.Count > 0)
                nests[UnityEngine.Random.Range(0, nests.Count)].spawnEmu(true);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            GameController.instance.npcSpeak.countrySpeak(testTexutrel, "test " + Time.frameCount);
        }


        // After each emulkSpawnPeriod above the threshold, 1 or 2 emulks are added. Random.Range
        // with ints excludes its upper bound. At score 3450 the ratio is 3200/1600 = 2, so
        // Range(1,2) gives 1. The ratio needs about 2.5 or more to round to 3, so Range(1,3) can
        // give 2. Below that, Range(1,1) yields 1.
        if (score > emulkStartScore)
        {
            emulkTimer += Time.deltaTime;
            if (emulkTimer >= emulkSpawnPeriod)
            {
                // Subtracting rather than zeroing carries any overshoot into the next period.
                emulkTimer -= emulkSpawnPeriod;
                emulkReady += UnityEngine.Random.Range(1, Mathf.RoundToInt(Mathf.Clamp((score - emulkStartScore) / 1600f, 1, 3)));
            }
        }

        // Only one placement attempt per frame; tryCreateCountryOutOfView returns null when the
        // spot is crowded, so refilling may take several frames.
        if (CountryBall.list.Count < countryNumber) tryCreateCountryOutOfView(commonLibrary.countrySource);

        // USE AI CONTROL EMU
        for (int i = 0; i < EmuEntity.list.Count; i++)
        {
            if (i % 3 == Time.frameCount % 3)
            {
                EmuEntity.list[i].updateAI();
            }
        }
        // Decrementing i after RemoveAt keeps the element that shifted into slot i from being
        // skipped; the kill-record loop below does the same.
        for (int i = 0; i < nests.Count; i++)
        {
            if (nests[i] == null)
            {
                nests.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < kills.Count; i++)
        {
            if (Time.time - kills[i].time > killRecordTime)
            {
                kills.RemoveAt(i);
                i--;
            }
        }

        //计算人类幸福度
        float sum = 0;
        // Happiness is average farm hp minus innocentKill/4. Example: two farms at hp 0.6 and 0.8
        // with one innocent kill give 0.7 - 0.25 = 0.45. With no farms, sum is 0 and the game-over
        // branch fires.
        for (int i = 0; i < FarmArea.list.Count; i++)
        {
            var farm = FarmArea.list[i];
            sum += farm.hp;
        }

        happiness = sum / FarmArea.list.Count - innocentKill / 4f;
        // goGameOver ignores repeat calls, so hitting this on later frames is harmless.
        if (sum <= 0)
        {
            MainData.gameoverType = MainData.GameOverType.Emu;
            this.goGameOver();
        }


        // 檢查動畫
        if (uiLibrary.emuCache < EmuEntity.list.Count)
        {
            uiLibrary.emuIcon.localScale = Vector3.one * 1.5f;
            uiLibrary.emuIcon.DOScale(1, 1);
        }

        if (uiLibrary.nestCache < nests.Count)
        {
            uiLibrary.nestIcon.localScale = Vector3.one * 1.5f;
            uiLibrary.nestIcon.DOScale(1, 1);
        }

        // The icon and the music change only when emulk visibility flips, so the track is not
        // restarted every frame.
        if (uiLibrary.emulkIcon.gameObject.activeSelf != (Emulk.list.Count > 0))
        {
            uiLibrary.emulkIcon.gameObject.SetActive(Emulk.list.Count > 0);
            if (Emulk.list.Count > 0)
            {
                MusicSoundController.playMusic(commonLibrary.globalSound.musicUrgent, true);
            }
            else
            {
                MusicSoundController.playMusic(commonLibrary.globalSound.musicNormal, true);
            }
        }

        if (uiLibrary.emulkCache < Emulk.list.Count)
        {
            uiLibrary.emulkIcon.localScale = Vector3.one * 1.5f;
            uiLibrary.emulkIcon.DOScale(1, 1);
        }


        uiLibrary.emuNumber.text = EmuEntity.list.Count.ToString();
        uiLibrary.nestNumber.text = nests.Count.ToString();
        uiLibrary.emulkNumber.text = Emulk.list.Count.ToString();

        // The caches are written after all comparisons, so the next frame compares against this
        // frame's counts.
        uiLibrary.emuCache = EmuEntity.list.Count;
        uiLibrary.nestCache = nests.Count;
        uiLibrary.emulkCache = Emulk.list.Count;

        // Sound interval is rnd / (1 + 0.01 × emu count). Example: 100 emus with rnd 1 give one
        // sound every 0.5 s. emuSound must not be empty.
        emuSoundTimer += Time.deltaTime;
        if (EmuEntity.list.Count > 0 && emuSoundTimer > (1 / (1 + 0.01f * EmuEntity.list.Count) * emulkTimerRnd))
        {
            emulkTimerRnd = UnityEngine.Random.Range(0.8f, 1.2f);
            MusicSoundController.playSound(emuSound[UnityEngine.Random.Range(0, emuSound.Length)], 1);
            emuSoundTimer = 0;
        }
    }

    public float getEmuQuota()
    {
        return 1f;
    }

    public float getEmulkQuota()
    {
        return emulkReady;
    }

    /// <summary>
    /// Debug overlay drawn at double scale, shown only when debugUI is set in a debug build.
    /// </summary>
    void OnGUI()
    {
        if (this.debugUI && Debug.isDebugBuild)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * 2);

            GUI.Label(new Rect(0, Screen.height / 4, Screen.width / 2, Screen.height / 2),
                "wave: " + wave + "\ngetEmulkQuota(): " + getEmulkQuota()
                );
        }
    }

    /// <summary>
    /// Shows the tutorial lines unless devSkipTutor is set while running in the editor. Each line
    /// stays up 6 s, with 8 s between lines and no wait after the last. Then it runs scripted
    /// waves, or in debug builds with skipFirstPattern jumps to score 8000, and finally loops
    /// forever.
    /// </summary>
    IEnumerator doGameProcess()
    {
        if (!devSkipTutor || !Application.isEditor)
        {
            var textList = TextManager.general.GetList("tutor_emu");
            for (int i = 0; i < textList.Count; i++)
            {
                if (i < textList.Count - 1)
                {
                    commonLibrary.upperTextBubble.showText(textList[i], duration: 6);
                    yield return new WaitForSeconds(8);
                }
                else
                {
                    commonLibrary.upperTextBubble.showText(textList[i], duration: 6);
                }
            }
        }

        if (skipFirstPattern && Debug.isDebugBuild)
        {
            score = 8000;
        }
        else
        {
            wave = 0;
            // 第一波
            yield return new WaitForSeconds(4);
            nests = new List<EmuNest>();
            while (wave < 20)
            {
                // Lerp clamps its t, so wave 0 gets 1 to 1.6 nests (rounded to 1 or 2), and wave
                // 20 would reach 4. The gap between nests stays near 5 s up to wave 10, then falls
                // toward 0 by wave 20.
                float nestNum = Mathf.Lerp(1, 4, wave * 0.05f + UnityEngine.Random.value * 0.2f);
                for (int i = 0; i < Mathf.Round(nestNum); i++)
                {
                    spawnNest();
                    yield return new WaitForSeconds(Mathf.Lerp(5, 0, (wave - 10) * 0.1f + UnityEngine.Random.value * 0.2f));
                }
                // A wave ends only when every nest of it is gone; the rest before the next wave
                // shrinks from 8 s to about 1 s.
                while (nests.Count > 0)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(Mathf.Lerp(8, 1, wave / 20f));
                wave++;
            }
        }

        // Endless phase: while more nests exist than Lerp(3,6,wave/25), it waits. Otherwise it
        // adds one nest, then waits 10 s falling to 5 s by wave 40. Both limits stop changing
        // after wave 25 and 40.
        wave = 0;

        while (true)
        {
            while (nests.Count > Mathf.Lerp(3, 6, wave / 25f)) yield return null;
            spawnNest();
            yield return new WaitForSeconds(Mathf.Lerp(10, 5, wave / 40f));
            wave++;
        }
    }

    /// <summary>
    /// Tries up to 24 random points on the planet surface and keeps the first one farther than 1.5
    /// farm radii from every farm. Distance is arc length: angle/360 × circumference, so 18° on
    /// radius 50 gives about 15.7. If all tries fail, the last point is kept.
    /// </summary>
    void spawnNest()
    {
        var nest = Instantiate(emuNestSource);
        // 大致上去計算一個沒有在農場區的地點
        for (int i = 0; i < 24; i++)
        {
            nest.transform.rotation = UnityEngine.Random.rotation;
            nest.transform.position = nest.transform.rotation * Vector3.up * GameController.instance.planet.radius;
            bool able = true;
            for (int j = 0; j < FarmArea.list.Count; j++)
            {
                var farm = FarmArea.list[j];

                float distance = Vector3.Angle(nest.transform.position, farm.transform.position) / 360f * (GameController.instance.planet.radius * 2 * Mathf.PI);
                if (distance < farm.radius * 1.5f)
                {
                    able = false;
                    break;
                }
            }

            if (able)
            {
                break;
            }
        }
        nests.Add(nest);
    }


    /// <summary>
    /// Returns score / learningMaxScore without clamping, so 500 of 1000 gives 0.5 and higher
    /// scores exceed 1; the active controller must be an EmuGameController.
    /// </summary>
    public static float getLearningCurve()
    {
        var self = instance as EmuGameController;
        return self.score / self.learningMaxScore;
    }

    //用在角色死亡
    public override void OnCountryKill(CountryBall ball, DamageData damage)
    {
        // Only damage with sin > 0 counts as an innocent kill; the third such kill ends the game
        // as friendly fire.
        if (damage.sin > 0)
        {
            innocentKill++;
            commonLibrary.upperTextBubble.showText(TextManager.general.GetOne("emu_kill"), duration: 6);

            if (innocentKill >= 3)
            {
                MainData.gameoverType = MainData.GameOverType.PlayerDamageTooMuch;
                this.goGameOver();
            }
        }
    }

    public void recordDie(Vector3 position)
    {
        // Time.time stamps the record so Update can expire it after killRecordTime.
        kills.Add(new KillMemory { position = position, time = Time.time });
    }

    public struct KillMemory
    {
        public Vector3 position;
        public float time;
    }
}
