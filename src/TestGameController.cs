/*
 * Runs a sandbox scene for trying out crises. Start adds one button per CrisisData loaded from the
 * Resources folder "crisis", and each button spawns its crisis through setCrisis when clicked;
 * Start then creates countries and weapons as the main game does. Update applies the same threat
 * scan and happiness drain as the main controller but never ends the game, and it can instead
 * display the drain as a per-second rate. The learning offset is fixed at 1, so threats drain at
 * full strength.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestGameController : GameController {
    [System.Serializable]
    public class UILibrary {
        public Button crisisButton;

    }
    public UILibrary uiLibrary;
    public GameObject[] extraCrisis;
    private CrisisData[] crisisArray;
    public MainGameSetting gameSetting;
    public bool forceUseWeapons;
    public PlayerWeaponData[] forceUseWeaponList;
    /// <summary>
    /// When true, Update runs the measurement mode described there instead of the normal happiness
    /// rules.
    /// </summary>
    public bool happinessPerSecond = true;
    
    protected override void Start() {
        base.Start();
        crisisArray = Resources.LoadAll<CrisisData>("crisis");
        // The template button stays hidden; each clone is reparented beside it and has its scale
        // reset to one.
        uiLibrary.crisisButton.gameObject.SetActive(false);
        foreach (var crisis in crisisArray) {
            Button but = Instantiate(uiLibrary.crisisButton);
            but.gameObject.SetActive(true);
            but.transform.parent = uiLibrary.crisisButton.transform.parent;
            but.transform.localScale = Vector3.one;
            but.GetComponentInChildren<Text>().text = crisis.name;
            // The foreach variable is fresh on each iteration, so every listener captures its own
            // crisis.
            but.onClick.AddListener(() => {
                setCrisis(crisis);
            });
        }
        createCountrys(commonLibrary.countrySource, gameSetting.targetCountryNumber, Debug.isDebugBuild && testDecorationSpawn, Debug.isDebugBuild && testToolSpawn);
        // The forced weapon list is honoured only when running in the editor; outside it, the
        // selection in MainData is always used.
        if (forceUseWeapons && Application.isEditor) {
            availableWeapons = new PlayerWeapon[forceUseWeaponList.Length];
            for (var i = 0; i < forceUseWeaponList.Length; i++) {
                availableWeapons[i] = Instantiate<PlayerWeapon>(forceUseWeaponList[i].entity);
            }
        } else {
            availableWeapons = new PlayerWeapon[MainData.weaponSelectedList.Count];
            for (var i = 0; i < MainData.weaponSelectedList.Count; i++) {
                availableWeapons[i] = Instantiate<PlayerWeapon>(MainData.weaponSelectedList[i].entity);
            }
        }
        commonLibrary.bottomWeaponPanel.setWeapons(availableWeapons);
        score = 0;
        happiness = 1;
    }
    /// <summary>
    /// Unlike the main controller, this Update does not call base.Update.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            // With timeScale at 1 or 0, Space swaps between them, pausing and resuming play.
            Time.timeScale = 1 - Time.timeScale;
        }
        bool preventSpawning = false;
        bool bigBoss = false;
        float reducePerSecond = 0;
        foreach (var item in RepulsiveObject.list) {
            if (item.data.bigBoss) {
                bigBoss = true;
            }
            reducePerSecond = Mathf.Max(reducePerSecond, item.data.reducePerSecond);
            preventSpawning |= item.data.preventSpawning;
        }
        // With getLearningOffset fixed at 1, the lerp yields 1 and the strongest threat drains at
        // its full rate.
        happiness -= reducePerSecond * Time.deltaTime * Mathf.Lerp(0.5f, 1f, getLearningOffset());
        // Measurement mode: shows this frame's drain as a per-second rate and resets happiness, so
        // it never accumulates. For example, a 0.002 drop over 0.02 s gives 0.1/s, shown as 0.9. A
        // paused frame (deltaTime 0) keeps the bar as it was.
        if (happinessPerSecond) {
            if (Time.deltaTime > 0)
                upperPanel.happinessBar.value = 1 - (1 - happiness) / Time.deltaTime;
            happiness = 1;
        } else {
            upperPanel.happinessBar.reducing = reducePerSecond > 0;
            if (RepulsiveObject.list.Count == 0) {
                happiness += gameSetting.HappinessRecover * Time.deltaTime;
                worldPeaceTimer += Time.deltaTime;
            }
            happiness = Mathf.Clamp01(happiness);
            // Game-over conditions only print a message here, and play continues.
            if (happiness <= 0 || CountryBall.getInnocentList().Count < gameSetting.instantEndCountryNumber) {
                print("gameover");
            }
            upperPanel.happinessBar.value = happiness;
        }
    }
    /// <summary>
    /// A constant 1 makes every threat drain at full strength from the start.
    /// </summary>
    public override float getLearningOffset() {
        return 1;
    }
    /// <summary>
    /// Spawns like the main controller's setCrisis, but shows no instruction comic, returns nothing
    /// and does nothing for a null crisis.
    /// </summary>
    protected void setCrisis(CrisisData currentCrisis = null, CountryBall ball = null) {
        if (currentCrisis != null) {
            var itemList = TextManager.GetList(currentCrisis.name, "player", "common");
            commonLibrary.upperTextBubble.showText(itemList[Random.Range(0, itemList.Count)], false);
            if (currentCrisis.crisisType == CrisisData.CrisisType.Event) {
                GameObject source = currentCrisis.source as GameObject;
                var instance = Instantiate<GameObject>(source);
                instance.name = currentCrisis.name;
                var repulse = instance.AddComponent<RepulsiveObject>();
                repulse.data = currentCrisis;
                repulse.relative = currentCrisis.source;
            } else if (currentCrisis.crisisType == CrisisData.CrisisType.Character) {
                GameObject source = currentCrisis.source as GameObject;
                var instance = Instantiate<GameObject>(source);
                instance.name = currentCrisis.name;
                // As in the main game, characters land within 90 degrees of the planet point
                // opposite the camera.
                Quaternion rot =
                    Quaternion.FromToRotation(Vector3.up, -Camera.main.transform.position)
                    * Quaternion.Euler(
                        Random.Range(-90f, 90f),
                        Random.Range(-90f, 90f),
                        0
                    );
                Vector3 pos = rot * Vector3.up * GameController.instance.planet.radius;
                instance.transform.position = pos;
                instance.transform.up = pos.normalized;
                var repulse = instance.AddComponent<RepulsiveObject>();
                repulse.data = currentCrisis;
                repulse.relative = currentCrisis.source;
            } else if (currentCrisis.crisisType == CrisisData.CrisisType.CountryAction) {
                if (ball == null) {
                    var aList = CountryBall.getInnocentList();
                    if (aList.Count > 0) {
                        ball = aList[UnityEngine.Random.Range(0, aList.Count)];
                    }
                }
                // If no innocent ball exists, the CountryAction crisis is skipped without any
                // message.
                if (ball != null) {
                    ObjectData ctrl = currentCrisis.source as ObjectData;
                    ball.setObject(ctrl);
                    var repulse = ball.gameObject.AddComponent<RepulsiveObject>();
                    repulse.data = currentCrisis;
                    repulse.relative = currentCrisis.source;
                }
            }
        }
    }
}
