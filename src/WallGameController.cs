/*
 * Runs the wall defense mode. The wall has hit points that attacking immigrants drain and
 * money-carrying immigrants restore. Start sets up the chosen weapons and starts two coroutines:
 * doGameProcess, which shows the tutorial and then runs a weighted spawn loop, and clearCheat.
 * Update drives the destruction sound and dust, the wall shader, the UI bar, the UFO audio volume
 * and the game-over checks. Difficulty curves are evaluated at getLearningOffset, which grows with
 * gameTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WallGameController : GameController
{
    [System.Serializable]
    public class UILibrary
    {
        public UnityEngine.UI.Text scoreText;
        public WallBar wallBar;
    }

    /// <summary>
    /// Each curve is evaluated at getLearningOffset, where 0 is the start of play and 1 is
    /// learningCurveDuration seconds in.
    /// </summary>
    [System.Serializable]
    public class DifficultySetting
    {
        public AnimationCurve spawnTimeCurve;
        public AnimationCurve walkSpeedCurve;
        public AnimationCurve moneySpawnCurce;
        public AnimationCurve ufoSpawnCurce;
        public AnimationCurve cannonSpawnCurce;

        public float learningCurveDuration = 60f;
    }

    
    public UILibrary uiLibrary;
    public WalledUSABall us;
    public ObjectData[] cashEquips;
    public UnityEngine.Renderer wallRenderer;
    public float wallHpMax = 50f;
    public float wallHpAdd = 1f;
    /// <summary>
    /// wallHp runs from 0 to wallHpMax; only changeHealth and richReach change it after Start.
    /// </summary>
    float wallHp;

    public float invadeAngle = 25f;
    public float spawnAngle = 32f;
    /// <summary>
    /// Starting far in the past keeps the damage sound, dust and reducing flag off until the first
    /// hit.
    /// </summary>
    float lastDamageTime = -999f;
    int spawnNumber = 0;
    public SombreroUFO ufoSource;
    public MexicanCannon cannonSource;
    public DifficultySetting difficultySetting;
    public ImmigrantBehaviour immigrantSource;
    public GameObject moneyParticle;
    public ObjectData[] moneyEquips;

    public bool devSkipTutor;

    public CountryData[] highChanceCountrys;
    public CountryData[] exceptionsCountrys;
    public AudioSource destructionSound;
    public ParticleSystem destructionDustEffect;

    public AudioClip moneySound;
    public GameObject moneyEffect;

    public AudioSource ufoAudio;

    public float cheatClearRadius = 60f;

    float gameTime;

    protected override void Start()
    {
        base.Start();

        // This static flag stays set for the whole mode and is cleared again in OnDestroy.
        CountryBall.avoidCorpse = true;

        wallHp = wallHpMax;

        destructionSound.volume = MusicSoundController.soundVolume;

        //weapons
        availableWeapons = new PlayerWeapon[MainData.weaponSelectedList.Count];        
        // Each selected weapon's entity is instantiated, and a use_weapon analytics event records
        // the mode and weapon name.
        for (int i = 0; i < MainData.weaponSelectedList.Count; i++)
        {
            availableWeapons[i] = Instantiate(MainData.weaponSelectedList[i].entity);

            string eventName = "use_weapon";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("mode", gameID);
            param.Add("weapon", MainData.weaponSelectedList[i].name);
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, param);
        }
        commonLibrary.bottomWeaponPanel.setWeapons(availableWeapons);
        switchWeapon(0);

        // Starting by name lets StopCoroutine with the same string halt it.
        StartCoroutine("doGameProcess");

        if (MusicSoundController.soundVolume > 0f) ufoAudio.Play();

        StartCoroutine("clearCheat");
    }

    /// <summary>
    /// Once a second, every Ally with an IHittable within cheatClearRadius of the bottom pole,
    /// where enemies spawn, takes 0.5 damage. Only colliders on the Objects layer are tested.
    /// </summary>
    IEnumerator clearCheat()
    {
        DamageData dD = new DamageData();
        dD.damage = 0.5f;
        dD.sender = this;

        while (true)
        {
            yield return new WaitForSeconds(1f);
            Collider[] cs = Physics.OverlapSphere(Vector3.down * GameController.instance.planet.radius, cheatClearRadius, 1 << LayerMask.NameToLayer("Objects"));
            foreach (Collider c in cs)
            {
                IHittable h = c.GetComponentInParent(typeof(IHittable)) as IHittable;
                if (h != null && c.GetComponentInParent<Ally>())
                {
                    h.damage(dD);
                }
            }
        }
    }

    void Update()
    {
        if (isGameOver) return;
        base.Update();

        // For 2 seconds after the last damage the sound plays at Clamp01(2 minus elapsed) of the
        // volume. At 0.5 seconds elapsed it is still full, and at 1.5 seconds it is half.
        if ((Time.time - lastDamageTime) < 2f)
        {          
            if (MusicSoundController.soundVolume > 0f)
            {
                if (!destructionSound.isPlaying)
                {
                    destructionSound.Play();
                }
                destructionSound.volume = Mathf.Clamp01(2f - Time.time + lastDamageTime) * MusicSoundController.soundVolume;
            }
            // The dust is skipped when downgraded graphics are on.
            if (!destructionDustEffect.isPlaying && !MainData.settingData.downgradeGraphic)
            {
                destructionDustEffect.Play();
            }
        }
        else
        {
            if (MusicSoundController.soundVolume > 0f)
            {
                if (destructionSound.isPlaying)
                {
                    destructionSound.Stop();
                }
            }
            if (destructionDustEffect.isPlaying)
            {
                destructionDustEffect.Stop();
            }
        }
        // The shader value rises from 0 at full health to 1 at none; 20 of 50 gives 0.6.
        wallRenderer.material.SetFloat("_Destruction", 1f - wallHp / wallHpMax);

        // Keys A, D, S and F spawn a plain immigrant, a money immigrant, a UFO and a cannon on
        // demand.
        if (Input.GetKeyDown(KeyCode.A))
        {
            spawnCountry();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            spawnCountry(true);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            spawnUFO();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            spawnCannon();
        }

        uiLibrary.wallBar.value = wallHp / wallHpMax;
        // The bar shows its reducing state for half a second after each hit.
        uiLibrary.wallBar.reducing = Time.time - lastDamageTime < 0.5f;
        gameTime += Time.deltaTime;

        // The mode also ends when the protected US ball's health rate reaches zero.
        if (us.getHealthRate() <= 0f)
        {
            MainData.gameoverType = MainData.GameOverType.YouKillUS;
            goGameOver(string.Empty);
        }

        if (ufoAudio.isPlaying)
        {
            if (SombreroUFO.list.Count > 0)
            {
                float min = 180f;
                foreach (SombreroUFO u in SombreroUFO.list)
                {
                    // Both vectors are taken as directions from the planet center, so the angle
                    // measures how far round the globe the saucer is from the camera.
                    float angle = Vector3.Angle(u.transform.localPosition, Camera.main.transform.position);
                    if (angle < min) min = angle;
                }
                // Closest saucer angle from the camera direction: 30 degrees or less gives full
                // volume and 180 gives 0.3, both scaled by the sound volume. Below 30 the lerp
                // parameter is negative and clamps to 1.
                ufoAudio.volume = Mathf.Lerp(1f, 0.3f, (min - 30f) / 150f) * MusicSoundController.soundVolume;
            }
            else
            {
                ufoAudio.volume = 0f;
            }
        }
        upperPanel.score.text = score.ToString("000000");
    }


    void spawnCannon()
    {
        MexicanCannon mC = Instantiate(cannonSource);
        mC.transform.parent = transform;
        // The spawn sits spawnAngle degrees from the bottom pole at a random longitude, 0.9 of the
        // way to the surface, with up pointing away from the center.
        Vector3 dir = Quaternion.Euler(spawnAngle, Random.Range(0f, 360f), 0f) * Vector3.down;
        dir = dir.normalized * GameController.instance.planet.radius * 0.9f;
        mC.transform.position = dir;
        mC.transform.rotation = Quaternion.FromToRotation(Vector3.up, dir);
    }

    void spawnUFO()
    {
        SombreroUFO u = Instantiate(ufoSource);
        u.transform.parent = transform;
        Vector3 dir = Quaternion.Euler(spawnAngle, Random.Range(0f, 360f), 0f) * Vector3.down;
        dir = dir.normalized * GameController.instance.planet.radius * 0.9f;
        u.transform.position = dir;
        u.transform.rotation = Quaternion.FromToRotation(Vector3.up, dir);
    }

    

    void spawnCountry(bool withMoney=false)
    {
        CountryBall c = Instantiate(commonLibrary.countrySource);
        c.transform.parent = transform;

        // There is a 20 percent chance of using highChanceCountrys. Otherwise any country from
        // MainData.countryList is used, minus the exceptions, and at least one must remain.
        if (Random.value < 0.2f)
        {
            c.setCountry(highChanceCountrys[Random.Range(0, highChanceCountrys.Length)]);
        }
        else
        {
            List<CountryData> ls = new List<CountryData>();
            ls.AddRange(MainData.countryList);
            foreach (CountryData ex in exceptionsCountrys)
            {
                // List.Remove drops only the first match, so duplicate entries in the country list
                // survive once.
                ls.Remove(ex);
            }
            c.setCountry(ls[Random.Range(0, ls.Count)]);
        }
        c.name = c.getCountry().name;

        // The behaviour is parented at the ball's origin, so it is destroyed with the ball.
        ImmigrantBehaviour immigrantBehaviour = Instantiate(immigrantSource);
        immigrantBehaviour.transform.SetParent(c.transform);
        immigrantBehaviour.transform.localPosition = Vector3.zero;

        Vector3 dir = Quaternion.Euler(spawnAngle, Random.Range(0f, 360f), 0f) * Vector3.down;
        // Immigrants start on the surface ring at spawnAngle from the bottom pole, and walk toward
        // the top pole.
        dir = dir.normalized * GameController.instance.planet.radius;

        c.updateAnimation();
        c.transform.position = dir;
        c.transform.rotation = Quaternion.FromToRotation(Vector3.up, dir);

        if (withMoney)
        {
            // The money flag halves the arrival angle in ImmigrantBehaviour and turns arrival into
            // payment instead of attack; the particle rides 5 units above the ball.
            immigrantBehaviour.money = true;
            c.setObject(moneyEquips[Random.Range(0, moneyEquips.Length)]);
            GameObject moneyEffect = Instantiate(moneyParticle);
            moneyEffect.transform.parent = c.transform;
            moneyEffect.transform.localPosition = new Vector3(0f, 5f, 0f);
            moneyEffect.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
        }
    }

    /// <summary>
    /// After game over the call does nothing. Otherwise it destroys the whole ball, plays the money
    /// sound and effect, and heals the wall by wallHpAdd, capped at the maximum: 49.5 plus 1 gives
    /// 50.
    /// </summary>
    public void richReach(ImmigrantBehaviour immigrant)
    {
        if (isGameOver) return;
        Destroy(immigrant.GetComponentInParent<CountryBallBase>().gameObject);
        if (MusicSoundController.soundVolume > 0f)
            MusicSoundController.playSound(moneySound, 1f);
        Instantiate(moneyEffect, immigrant.transform.position, Quaternion.identity);
        wallHp = Mathf.Min(wallHp + wallHpAdd, wallHpMax);

        TempData.current.investmentRecord++;
    }

    /// <summary>
    /// In the editor this draws 24-segment rings at spawnAngle around the bottom pole and at
    /// invadeAngle around the top pole, plus the clearCheat sphere.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        int n = 24;
        for (int i = 0; i < n; i++)
        {
            Vector3 v0 = Quaternion.Euler(spawnAngle, 360 * i / n, 0f) * Vector3.down * GameController.instance.planet.radius;
            Vector3 v1 = Quaternion.Euler(spawnAngle, 360 * (i + 1)/ n, 0f) * Vector3.down * GameController.instance.planet.radius;
            Gizmos.DrawLine(v0, v1);

            Vector3 v2 = Quaternion.Euler(invadeAngle, 360 * i / n, 0f) * Vector3.up * GameController.instance.planet.radius;
            Vector3 v3 = Quaternion.Euler(invadeAngle, 360 * (i + 1) / n, 0f) * Vector3.up * GameController.instance.planet.radius;
            Gizmos.DrawLine(v2, v3);
        }
        
        Gizmos.DrawWireSphere(Vector3.down*GameController.instance.planet.radius, cheatClearRadius);
    }

    /// <summary>
    /// The argument is added to wallHp directly in hit points, despite its name. Negative values
    /// mark the damage time, the result is capped at wallHpMax, and reaching zero ends the game as
    /// WallDestroy. After game over the call does nothing.
    /// </summary>
    public void changeHealth(float percentage)
    {
        if (isGameOver) return;

        if (percentage < 0f)
        {
            lastDamageTime = Time.time;
        }

        wallHp += percentage;
        if (wallHp > wallHpMax) wallHp = wallHpMax;

        if (wallHp <= 0f)
        {
            MainData.gameoverType = MainData.GameOverType.WallDestroy;
            goGameOver(string.Empty);
        }
    }

    IEnumerator doGameProcess()
    {
        // The tutorial is skipped only when devSkipTutor is set and the game runs in the editor.
        if (!(devSkipTutor && Application.isEditor))
        {
            //tutor
            List<string> textList = TextManager.general.GetList("tutor_wall");
            // Each line shows for 6 seconds with 8 seconds between lines, and a 4 second pause
            // follows the last. With three lines, spawning begins 20 seconds in.
            for (int k=0; k < textList.Count; k++)
            {
                if (k < textList.Count-1)
                {
                    commonLibrary.upperTextBubble.showText(textList[k], false, 6f);
                    yield return new WaitForSeconds(8f);
                }
                else
                {
                    commonLibrary.upperTextBubble.showText(textList[k], false, 6f);
                }
            }
            yield return new WaitForSeconds(4f);
        }

        while (true)
        {
            // The weights are money immigrant, UFO, cannon and a fixed 1 for a plain immigrant.
            // With weights 0.5, 0.2, 0.3 and 1 and a roll of 1.1, the roll drops to 0.6 and then
            // 0.4, which picks the plain immigrant.
            float[] weights = new float[]
            {
                difficultySetting.moneySpawnCurce.Evaluate(getLearningOffset()),
                difficultySetting.ufoSpawnCurce.Evaluate(getLearningOffset()),
                difficultySetting.cannonSpawnCurce.Evaluate(getLearningOffset()),
                1f
            };
            float weightSum = 0f;

            for (int i=0; i < weights.Length; i++)
            {
                weightSum += weights[i];
            }

            float weightRnd = Random.Range(0f, weightSum);

            if (weightRnd < weights[0])
            {
                spawnCountry(true);
            }
            else
            {
                weightRnd -= weights[0];
                if (weightRnd < weights[1])
                {
                    spawnUFO();
                }
                else
                {
                    weightRnd -= weights[1];
                    if (weightRnd < weights[2])
                    {
                        spawnCannon();
                    } 
                    else
                    {
                        weightRnd -= weights[2];
                        spawnCountry();
                    }
                }
            }
            // The pause before the next spawn also comes from the learning offset.
            yield return new WaitForSeconds(difficultySetting.spawnTimeCurve.Evaluate(getLearningOffset()));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The static flag reset keeps other modes from inheriting corpse avoidance.
        CountryBall.avoidCorpse = false;
    }

    /// <summary>
    /// gameTime stops after game over because Update returns early, so the offset freezes there; it
    /// can exceed 1 on long runs.
    /// </summary>
    public virtual float getLearningOffset()
    {
        return gameTime / difficultySetting.learningCurveDuration;
    }
    
    
}
