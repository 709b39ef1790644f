/*
 * Provides the controller shared by the game modes. It offers a lazily found static instance, a
 * static registry of crisis objects, and an event through which damage can be altered. It spawns
 * country balls on the planet and routes drag, pointer and tap events from the drag area to the
 * active weapon. Subclasses override the Unity callbacks and call the base versions. goGameOver
 * starts the single game-over sequence; it preloads the gameover scene, stores the run's records,
 * freezes time, shows a reason, and then swaps scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Scene and prefab references assigned in the inspector and shared by all modes.
    /// </summary>
    [Serializable]
    public class CommonLibrary
    {
        public UpperPanelTextBubble upperTextBubble;
        public GridLayoutGroup crisisIcons;
        public InfoComicPanel InfoComicPanel;
        public PausePanel pausePanel;
        public Graphic losingAlertRed;
        public EventTrigger dragArea;
        public GameOverScreen gameOver;
        public BottomWeaponPanel bottomWeaponPanel;
        public HealthUI healthEnemy;
        public HealthUI healthFriend;
        public CountryBall countrySource;
        public GameObject coinSource;
        public GameObject piggySource;
        public GlobalSoundData globalSound;

        public AudioSource losingAlert;
    }

    protected static GameController _instance;

    /// <summary>
    /// The first read searches the scene and caches the result. A destroyed instance tests false,
    /// so the next read searches again.
    /// </summary>
    public static GameController instance
    {
        get
        {
            if (_instance)
            {
                return _instance;
            }

            _instance = FindObjectOfType<GameController>();
            return _instance;
        }
    }

    /// <summary>
    /// The direct cast throws if the active controller is not a T.
    /// </summary>
    public static T getInstance<T>() where T : GameController
    {
        return (T)instance;
    }

    public event Action<object, DamageData> onDamageModify;
    /// <summary>
    /// Reads the cached _instance field, which is only set after instance has been read at least
    /// once. It passes the weapon and data to every subscriber, which may change the data in place.
    /// </summary>
    public static void DoDamageModify(object weapon, DamageData data)
    {
        if (_instance.onDamageModify != null)
        {
            _instance.onDamageModify(weapon, data);
        }
    }

    #region REGISTERLIST
    /// <summary>
    /// Static, so entries persist across scene loads until removed; getCrisisList first drops
    /// destroyed objects, then returns a copy.
    /// </summary>
    static List<MonoBehaviour> crisisRegisterList = new List<MonoBehaviour>();
    public static void registerCrisis(MonoBehaviour target)
    {
        crisisRegisterList.Add(target);
    }

    public static void unregisterCrisis(MonoBehaviour target)
    {
        crisisRegisterList.Remove(target);
    }

    public static MonoBehaviour[] getCrisisList()
    {
        crisisRegisterList.RemoveAll(item => item == null);
        return crisisRegisterList.ToArray();
    }
    #endregion

    // Common data across the two different game mode
    public enum GameMode { Ready, Gaming, Pause, End };
    protected GameMode gameMode = GameMode.Ready;

    public string gameID;

    public CommonLibrary commonLibrary;

    public Planet planet;

    /// <summary>
    /// gameTimer advances in Update until game over; these timers, together with score, go into
    /// TempData when the game ends.
    /// </summary>
    protected float gameTimer;
    protected float worldPeaceTimer;
    protected float regenerateTimer;
    protected float coinTimer;

    /// <summary>
    /// Set once by goGameOver; Update, pausing and focus loss all check it.
    /// </summary>
    protected bool isGameOver;

    [Header("DEV DISPLAY")]
    public int score;
    [Range(0, 1)]
    public float happiness;

    public bool testDecorationSpawn;
    public bool testToolSpawn;

    public CameraController camera;
    public UpperPanel upperPanel;
    public NpcSpeakSystem npcSpeak;

    protected PlayerWeapon[] availableWeapons = null;
    /// <summary>
    /// -1 means no weapon is active; every input handler checks for it before forwarding.
    /// </summary>
    protected int currentWeaponIndex = -1;

    protected virtual void Awake()
    {
        TempData.startNew();
        // Starts the normal track looping; EmuGameController switches between this and the urgent
        // track.
        MusicSoundController.playMusic(commonLibrary.globalSound.musicNormal, true);
    }

    // Use this for initialization
    protected virtual void Start()
    {
        if (MainData.settingData.everyPlayEnabled)
        {

        }
        // The analytics event is sent only when an avatar country is chosen; a missing decoration
        // is reported as an empty string.
        if (MainData.avatarCountry != null)
        {
            Analytics.CustomEvent("start_game", new Dictionary<string, object>()
            {
                {"mode",gameID },
                {"avatar", MainData.avatarCountry.name },
                {"decoration",MainData.avatarDecoration ? MainData.avatarDecoration.name : string.Empty},
                {"controlType",MainData.settingData.controlType.ToString()},
            });
        }

        // Adds trigger entries to dragArea for begin drag, end drag, pointer down, pointer up and
        // click, each wired to the matching OnEarth handler.
        EventTrigger.TriggerEvent startC = new EventTrigger.TriggerEvent();
        startC.AddListener(OnEarthDragStart);
        commonLibrary.dragArea.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.BeginDrag, callback = startC });
        EventTrigger.TriggerEvent endC = new EventTrigger.TriggerEvent();
        endC.AddListener(OnEarthDragEnd);
        commonLibrary.dragArea.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.EndDrag, callback = endC });

        EventTrigger.TriggerEvent pointerStartC = new EventTrigger.TriggerEvent();
        pointerStartC.AddListener(OnEarthPointerStart);
        commonLibrary.dragArea.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown, callback = pointerStartC });
        EventTrigger.TriggerEvent pointerEndC = new EventTrigger.TriggerEvent();
        pointerEndC.AddListener(OnEarthPointerEnd);
        commonLibrary.dragArea.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerUp, callback = pointerEndC });

        EventTrigger.TriggerEvent tapC = new EventTrigger.TriggerEvent();
        tapC.AddListener(OnEarthTap);
        commonLibrary.dragArea.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerClick, callback = tapC });

        // The red losing alert starts hidden and the game clock starts from zero.
        commonLibrary.losingAlertRed.enabled = false;
        gameTimer = 0;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (isGameOver) return;
        gameTimer += Time.deltaTime;
    }
    /// <summary>
    /// Places each ball by rejection sampling: a random rotation sets its position on the sphere of
    /// the planet's radius, and it retries until the spot is at least 10 units from every other
    /// ball. The ball itself is skipped in that check. Each ball gets a random country and is named
    /// after it.
    /// </summary>
    public List<CountryBall> createCountrys(CountryBall source, int number, bool withHat = false, bool withTool = false)
    {
        List<CountryBall> result = new List<CountryBall>();

        for (int i = 0; i < number; i++)
        {
            var ball = GameObject.Instantiate(commonLibrary.countrySource) as CountryBall;
            ball.transform.parent = this.transform;

            bool isOkay = true;
            do
            {
                isOkay = true;
                ball.transform.rotation = UnityEngine.Random.rotation;
                ball.transform.position = ball.transform.rotation * Vector3.up * GameController.instance.planet.radius;

                // Make sure no isolating position
                foreach (var otherBall in CountryBall.list)
                {
                    if (otherBall != ball)
                    {
                        if (Vector3.Distance(otherBall.transform.position, ball.transform.position) < 10)
                        {
                            isOkay = false;
                            break;
                        }
                    }
                }
            }
            while (!isOkay);



            ball.setCountry(MainData.countryList[UnityEngine.Random.Range(0, MainData.countryList.Count)]);
            ball.name = ball.getCountry().name;

            // Hat and tool are always applied when requested here, unlike the 80% chance in
            // tryCreateCountryOutOfView.
            if (withHat)
            {
                MainData.setRandomDecorationOnCountry(ball);
            }
            if (withTool)
            {
                MainData.setRandomEquipmentOnCountry(ball);
            }

            result.Add(ball);
        }

        return result;
    }
    /// <summary>
    /// Makes one attempt to place a ball on the planet away from the camera. The base rotation
    /// turns up toward the negated camera position, then it tilts up to about 90° on two axes; the
    /// int overload gives -90 to 89. It returns null without creating anything if any ball is
    /// within 10 units.
    /// </summary>
    public CountryBall tryCreateCountryOutOfView(CountryBall source, bool withHat = false, bool withTool = false)
    {
        var rotation = Quaternion.FromToRotation(Vector3.up, -Camera.main.transform.position) * Quaternion.Euler(UnityEngine.Random.Range(-90, 90), UnityEngine.Random.Range(-90, 90), 0);
        var position = rotation * Vector3.up * GameController.instance.planet.radius;

        // Make sure no isolating position
        foreach (var otherBall in CountryBall.list)
        {
            if (Vector3.Distance(otherBall.transform.position, position) < 10)
            {
                return null;
            }
        }
        var ball = GameObject.Instantiate(commonLibrary.countrySource) as CountryBall;
        ball.transform.parent = this.transform;
        ball.transform.rotation = rotation;
        ball.transform.position = position;
        ball.setCountry(MainData.countryList[UnityEngine.Random.Range(0, MainData.countryList.Count)]);
        ball.name = ball.getCountry().name;

        if (withHat)
        {
            if (UnityEngine.Random.value < 0.8f) MainData.setRandomDecorationOnCountry(ball);
        }
        if (withTool)
        {
            if (UnityEngine.Random.value < 0.8f) MainData.setRandomEquipmentOnCountry(ball);
        }

        return ball;
    }


    /// <summary>
    /// Only the first call starts the sequence; later calls, such as farm hp staying at zero,
    /// return at once.
    /// </summary>
    public void goGameOver(string message = "")
    {
        if (isGameOver) return;
        isGameOver = true;
        StartCoroutine(doGameOver(message));
    }

    /// <summary>
    /// The gameover scene loads in the background but stays inactive. Time.timeScale is 0, so the
    /// waits use realtimeSinceStartup: 1 real second before the panel and 3 more for the message.
    /// After one extra frame the scene is activated and the old one unloaded. An explicit message
    /// wins; otherwise MainData.gameoverType picks the text.
    /// </summary>
    public IEnumerator doGameOver(string message = "")
    {
        var currentScene = SceneManager.GetActiveScene();
        var asyO = SceneManager.LoadSceneAsync("gameover");
        asyO.allowSceneActivation = false;

        Analytics.CustomEvent("game_over", new Dictionary<string, object>()
        {
            {"mode",gameID },
            {"happiness",happiness },
            {"score",score },
            {"timer",gameTimer },
        });

        TempData.current.scoreRecord = score;
        TempData.current.timeRecord = gameTimer;
        TempData.current.worldPeaceTimeRecord = worldPeaceTimer;

        float time = Time.realtimeSinceStartup;
        Time.timeScale = 0;

        while (Time.realtimeSinceStartup - time < 1)
        {
            yield return null;
        }
        commonLibrary.gameOver.gameObject.SetActive(true);
        commonLibrary.gameOver.message.text = string.Empty;


        time = Time.realtimeSinceStartup;
        if (!string.IsNullOrEmpty(message))
        {
            commonLibrary.gameOver.message.text = message;
        }
        else if (MainData.gameoverType == MainData.GameOverType.NotEnoughPopulation)
        {
            commonLibrary.gameOver.message.text = "Not Enough Population";
        }
        else if (MainData.gameoverType == MainData.GameOverType.PlayerDamageTooMuch)
        {
            commonLibrary.gameOver.message.text = "Too Much Friendly Fire";
        }
        else if (MainData.gameoverType == MainData.GameOverType.TooDepressive)
        {
            commonLibrary.gameOver.message.text = "Too Much Depression";
        }
        else if (MainData.gameoverType == MainData.GameOverType.Obesity)
        {
            commonLibrary.gameOver.message.text = "Heart Attack";
        }
        else if (MainData.gameoverType == MainData.GameOverType.Emu)
        {
            commonLibrary.gameOver.message.text = "All Farms Destroyed";
        }
        else if (MainData.gameoverType == MainData.GameOverType.WallDestroy)
        {
            commonLibrary.gameOver.message.text = "Wall Destroyed";
        }
        else if (MainData.gameoverType == MainData.GameOverType.YouKillUS)
        {
            commonLibrary.gameOver.message.text = "You Killed US";
        }
        else
        {
            // An unlisted gameoverType leaves the message empty and only logs an error.
            Debug.LogError("No Correct Game Over");
        }


        while (Time.realtimeSinceStartup - time < 3)
        {
            yield return null;
        }

        yield return null;
        asyO.allowSceneActivation = true;
        SceneManager.UnloadSceneAsync(currentScene);
    }
    /// <summary>
    /// The base offset is 1, so getLearningLerp returns b unless a mode overrides
    /// getLearningOffset. getLearningLerp calls through instance, not this.
    /// </summary>
    public virtual float getLearningOffset()
    {
        return 1;
    }
    public virtual float getLearningLerp(float a, float b)
    {
        return Mathf.Lerp(a, b, instance.getLearningOffset());
    }
    public float getTimer()
    {
        return gameTimer;
    }

    /// <summary>
    /// Caps happiness at 1 only; negative values pass through.
    /// </summary>
    public virtual void changeHappiness(float value)
    {
        happiness += value;
        if (happiness > 1) happiness = 1;
    }

    public virtual void setHealthUI(Transform target, float radius = 10, bool isFriendly = false)
    {
        // isFriendly picks the friend or enemy prefab; the target and radius must be set before
        // init.
        var prefab = isFriendly ? commonLibrary.healthFriend : commonLibrary.healthEnemy;
        var ui = GameObject.Instantiate(prefab);
        ui.target = target;
        ui.radius = radius;
        ui.init();
    }

    /// <summary>
    /// When not instant, gives up and returns false if a line is already showing. Otherwise it
    /// picks a random line, half the time from the united_state_america list and otherwise from
    /// common plus any list keyed by this object's name and the avatar country. The chosen list
    /// must not be empty.
    /// </summary>
    public virtual bool doControlTalk(string listName, bool instant)
    {
        if (!instant)
        {
            if (commonLibrary.upperTextBubble.isShowingText()) return false;
        }
        if (UnityEngine.Random.value < 0.5f)
        {
            var textList = TextManager.GetList(listName, "united_state_america");
            commonLibrary.upperTextBubble.showText(textList[UnityEngine.Random.Range(0, textList.Count)]);
        }
        else
        {
            var textList = new List<string>(TextManager.GetList(listName, "common"));
            var textList2 = MainData.avatarCountry ? TextManager.GetList(this.name, MainData.avatarCountry.name) : null;
            if (textList2 != null)
                textList.AddRange(textList2);
            commonLibrary.upperTextBubble.showText(textList[UnityEngine.Random.Range(0, textList.Count)], english: true);
        }

        return true;
    }

    #region Command

    public void switchWeapon(PlayerWeapon weapon)
    {
        // IndexOf returns -1 for an unknown weapon, which deactivates the current one and leaves
        // none active.
        switchWeapon(Array.IndexOf(availableWeapons, weapon));
    }
    public void switchWeapon(int index)
    {
        // The old weapon is deactivated before the index changes, so choosing the same index
        // deactivates and then reactivates it.
        if (currentWeaponIndex != -1) availableWeapons[currentWeaponIndex].deactivite();
        currentWeaponIndex = index;
        if (currentWeaponIndex != -1) availableWeapons[currentWeaponIndex].activite();
    }

    public void OnEarthDragStart(BaseEventData baseEvent)
    {
        if (currentWeaponIndex >= 0) availableWeapons[currentWeaponIndex].onEarthDragStart(baseEvent);
    }
    public void OnEarthDrag(BaseEventData baseEvent)
    {
        if (currentWeaponIndex >= 0) availableWeapons[currentWeaponIndex].onEarthDrag(baseEvent);
    }
    public void OnEarthDragEnd(BaseEventData baseEvent)
    {
        if (currentWeaponIndex >= 0) availableWeapons[currentWeaponIndex].onEarthDragEnd(baseEvent);
    }

    public void OnEarthPointerStart(BaseEventData baseEvent)
    {
        if (currentWeaponIndex >= 0) availableWeapons[currentWeaponIndex].onEarthPointerStart(baseEvent);
    }
    public void OnEarthPointerEnd(BaseEventData baseEvent)
    {
        if (currentWeaponIndex >= 0) availableWeapons[currentWeaponIndex].onEarthPointerEnd(baseEvent);
    }

    public void OnEarthTap(BaseEventData baseEvent)
    {
        if (currentWeaponIndex >= 0) availableWeapons[currentWeaponIndex].onEarthTap(baseEvent);
    }
    /// <summary>
    /// Losing focus mid-game opens the pause panel through onPauseTap.
    /// </summary>
    protected virtual void OnApplicationFocus(bool value)
    {
        if (isGameOver) return;
        if (!value)
        {
            this.onPauseTap();
        }
    }
    public virtual void onPauseTap()
    {
        if (isGameOver) return;
        // The pause panel requests a banner ad; onResumeTap and OnDestroy clear it.
        commonLibrary.pausePanel.gameObject.SetActive(true);
        AdManager.RequestBanner();
    }
    public virtual void onResumeTap()
    {
        AdManager.clearAdRequest();
    }
    protected virtual void OnDestroy()
    {
        AdManager.clearAdRequest();
        // Restores normal time, because doGameOver leaves timeScale at 0 when the scene is
        // unloaded.
        Time.timeScale = 1;
    }
    /// <summary>
    /// Empty by default; modes override it to react when a country ball dies.
    /// </summary>
    public virtual void OnCountryKill(CountryBall ball, DamageData damage)
    {

    }
    #endregion
}
