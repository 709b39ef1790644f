/*
 * A boss on the planet surface runs an endless chain of actions. doNextAction makes a weighted
 * random pick, starts the chosen coroutine by name and stores its handle in currentCoroutine, and
 * each chosen action calls doNextAction again when it ends. Hits go through damage, which passes
 * them to a RepulsiveObject child holding the health, sets ready2escape to bias the next pick,
 * starts doShock on electric damage and starts goDie once that child's hp reaches zero. Every
 * frame, Update damages CountryBalls that come too close and scrolls the sunglasses texture. The
 * boss registers with GameController as a crisis in Start and unregisters in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NewWorldOrder : MonoBehaviour, IHittable
{
    [System.Serializable]
    public class Animations
    {
        public AnimationClip idleAnimation;
        public AnimationClip shiftAnimation;
        public AnimationClip rocketAnimation;
        public AnimationClip rushAnimation;
        public AnimationClip dieAnimation;
    }

    [System.Serializable]
    public class SoundLibrary
    {
        public AudioSource minigun;
        public AudioSource shift;
        public AudioClip rush;
        public AudioClip[] missile;
        public AudioClip rotate;
    }

    [System.Serializable]
    public class DifficultySetting
    {
        public float walkDamage = 1f;
        public float rushDamage = 3f;
        public float dieDamage = 5f;
        /// <summary>
        /// Distance from the boss within which goDie's final blast reaches a CountryBall.
        /// </summary>
        public float dieRadius = 20f;
    }

    public Animations animations;
    public SoundLibrary soundLibrary;
    public DifficultySetting difficultySetting;

    /// <summary>
    /// Handle of the running action. doNextAction, damage and goDie stop it through this handle, so
    /// a new action replaces the old one instead of running beside it.
    /// </summary>
    [System.NonSerialized]
    public Coroutine currentCoroutine;

    /// <summary>
    /// Set by damage while the health child still has hp. The next doNextAction adds doShift at
    /// weight 20 and doRush at 2, then clears the flag, so one hit tilts only one pick.
    /// </summary>
    bool ready2escape = false;

    public RealTimePlanarMapping bottomMapping;
    public Renderer sunglasses;
    public Transform upper;
    public Transform minigunBox;
    public Transform minigun;
    public Transform[] missileHoles;
    public ParticleSystem missileParticle;
    public Transform leftLever;
    public Transform rightLever;
    public Transform rocketFire;
    Quaternion leftLeverOriRot;
    Quaternion rightLeverOriRot;
    /// <summary>
    /// Resting local position of upper. doShock moves upper back to this height because an
    /// interrupted doIdle or doRush can leave it lowered by 0.6.
    /// </summary>
    Vector3 upperOriPos;

    public TinyMissile missileSource;
    public GameObject[] minigunHitEffect;
    public Texture talkIcon;

    public GameObject[] flashingGameObject;
    public GameObject dieExplosionSource; 

    bool isRushing;

    /// <summary>
    /// Push and die damage are cloned per target before sender and direction are set. Minigun and
    /// missile damage have sender written on the one stored instance.
    /// </summary>
    public DamageData damagePush;
    public DamageData damageMinigun;
    public DamageData damageMissile;
    public DamageData damageDie;

    /// <summary>
    /// Length of the direction vector sent with push and die damage: the unit vector from the boss
    /// to the ball, scaled by this.
    /// </summary>
    public float pushBounce = 1f;
    public float dieBounce = 2f;

    private void Awake()
    {
        soundLibrary.minigun.volume = MusicSoundController.soundVolume;
        // 刷新动画
        updateAnimation();

        GameController.instance.setHealthUI(transform, 30f, false);
    }

    private void Start()
    {
        GameController.registerCrisis(this);
    }

    private void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    private void OnDrawGizmos()
    {
        foreach (Transform hole in missileHoles)
        {
            Gizmos.DrawWireSphere(hole.position, 0.5f);
        }
    }

    /// <summary>
    /// Lever rotations and the upper body's position are cached here rather than in Awake, so they
    /// are taken again each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        // The rocket flame starts hidden; only doRush shows it.
        rocketFire.gameObject.SetActive(false);
        leftLeverOriRot = leftLever.localRotation;
        rightLeverOriRot = rightLever.localRotation;
        upperOriPos = upper.localPosition;

        // Starts the action chain. Each action calls doNextAction when it finishes, so this single
        // call keeps the boss acting.
        doNextAction();

        // Shows a dialogue line with talkIcon through GameController's npcSpeak.
        GameController.instance.npcSpeak.talk(talkIcon,
            "The Goyim Know.");
    }

    public void updateAnimation()
    {
        List<AnimationClip> aniShouldAdd = new List<AnimationClip>();
    }

    public void doNextAction()
    {
        // Stops the running action first. When an action calls this as its last step, it stops
        // itself, and nothing follows that call.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        List<CountryBallBase.RandomChoice> choices = new List<CountryBallBase.RandomChoice>();
        // Idle and rotate weights come from getLearningLerp(2f, 1f); the two attacks have a fixed
        // weight of 1.
        choices.Add(new CountryBallBase.RandomChoice() { name = "doIdle", weight = GameController.instance.getLearningLerp(2f, 1f) });
        choices.Add(new CountryBallBase.RandomChoice() { name = "doRotate", weight = GameController.instance.getLearningLerp(2f, 1f) });
        choices.Add(new CountryBallBase.RandomChoice() { name = "doMinigun", weight = 1 });
        choices.Add(new CountryBallBase.RandomChoice() { name = "doMissile", weight = 1 });

        // Example: if getLearningLerp returns 2, a hit makes the total 2+2+1+1+20+2 = 28, so
        // doShift is picked 20 times in 28.
        if (ready2escape)
        {
            choices.Add(new CountryBallBase.RandomChoice() { name = "doShift", weight = 20 });
            choices.Add(new CountryBallBase.RandomChoice() { name = "doRush", weight = 2 });
            ready2escape = false;
        }
        else
        {
            choices.Add(new CountryBallBase.RandomChoice() { name = "doRush", weight = 1 });
        }

        // Only the choices with the highest permission stay in the draw. After RemoveAt, i steps
        // back so the element shifted into slot i is still checked.
        float maxPermission = 0;
        foreach (var unit in choices)
        {
            if (unit.permission > maxPermission)
                maxPermission = unit.permission;
        }
        for (int i = 0; i < choices.Count; i++)
        {
            if (choices[i].permission != maxPermission)
            {
                choices.RemoveAt(i);
                i--;
            }
        }

        float total = 0;
        foreach (var unit in choices)
        {
            total += unit.weight;
        }

        // Roulette draw: r is uniform in [0, total], and each weight is subtracted in list order
        // until r is zero or below. Example: weights 2, 2, 1, 1, 1 (total 7) with r = 4.5 leave
        // 2.5, 0.5 and then −0.5, so the third entry, doMinigun, is chosen.
        float r = Random.Range(0f, total);
        CountryBallBase.RandomChoice performChoice = null;
        foreach (var unit in choices)
        {
            r -= unit.weight;
            if (r <= 0f)
            {
                performChoice = unit;
                break;
            }
        }

        // Actions are started by string, so each name must match a coroutine method in this class
        // exactly.
        if (performChoice.name == "doIdle")
        {
            currentCoroutine = StartCoroutine("doIdle");
        }
        if (performChoice.name == "doMissile")
        {
            currentCoroutine = StartCoroutine("doMissile");
        }
        if (performChoice.name == "doRotate")
        {
            currentCoroutine = StartCoroutine("doRotate");
        }
        if (performChoice.name == "doMinigun")
        {
            currentCoroutine = StartCoroutine("doMinigun");
        }
        if (performChoice.name == "doShift")
        {
            currentCoroutine = StartCoroutine("doShift");
        }
        if (performChoice.name == "doRush")
        {
            currentCoroutine = StartCoroutine("doRush");
        }
    }

    IEnumerator doIdle()
    {
        // Lowers upper by 0.6 in 0.2 s and holds for getLearningLerp(2f, 0.8f) seconds. It then
        // raises upper back and waits another 0.5 to 1 s before the next pick.
        Vector3 pos = upper.transform.localPosition;
        upper.transform.DOLocalMoveY(pos.y - 0.6f, 0.2f);
        yield return new WaitForSeconds(GameController.instance.getLearningLerp(2f, 0.8f));
        upper.transform.DOLocalMoveY(pos.y, 0.2f);
        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
        doNextAction();
    }

    IEnumerator doRotate()
    {
        MusicSoundController.playSound(soundLibrary.rotate, 1f);

        // Turns a random 0–360° about local y. Quaternion.Angle gives at most 180°, so a 270° pick
        // becomes a 90° turn the short way.
        Quaternion target = transform.rotation * Quaternion.Euler(0, Random.Range(0f, 360f), 0f);
        float speed = Quaternion.Angle(target, transform.rotation);
        float time = 1f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            // Dividing by the remaining time makes later steps larger. On the last frame, time
            // falls to dt or below and the step equals the whole angle, so RotateTowards, which
            // never overshoots, ends exactly on target. Example: 90° total, 0.5 s left and dt 0.02
            // give a 3.6° step.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target, speed / Mathf.Max(time, Time.deltaTime) * Time.deltaTime);
            yield return null;
        }

        doNextAction();
    }

    IEnumerator doMissile()
    {
        // Tilts upper back 12°, then fires 12 missiles 0.15 s apart, cycling through the holes
        // with i % missileHoles.Length, and finally levels upper again.
        upper.DOLocalRotate(new Vector3(-12, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 12; i++)
        {
            Vector3 startPos = missileHoles[i % missileHoles.Length].position;
            // The landing point is the hole position turned a random 50–85° about the boss's right
            // axis and ±30° about its up axis. It is then scaled onto the planet surface. The
            // turns are about the world origin, as is the boss's own placement at transform.up *
            // radius.
            Vector3 endPos = Quaternion.AngleAxis(Random.Range(-30f, 30f), transform.up) * Quaternion.AngleAxis(Random.Range(50f, 85f), transform.right) * startPos;
            endPos = endPos.normalized * GameController.instance.planet.radius;
            Vector3 controlPos = Quaternion.Lerp(Quaternion.LookRotation(startPos), Quaternion.LookRotation(endPos), .5f) * startPos;
            controlPos = (startPos + endPos) / 2f;
            // The curve's control point sits above the midpoint of start and end, at 1.72 times
            // the planet radius, which lifts the flight path well above the surface.
            controlPos = controlPos.normalized * GameController.instance.planet.radius * 1.72f;

            MusicSoundController.playSound(soundLibrary.missile[Random.Range(0, soundLibrary.missile.Length)], 1f);
            TinyMissile missile = Instantiate<TinyMissile>(missileSource);
            missile.init(startPos, controlPos, endPos, 1f);
            damageMissile.sender = this;
            missile.damage = damageMissile;
            missile.sender = this;

            ParticleSystem.EmitParams p = new ParticleSystem.EmitParams();
            // One particle per missile leaves the hole along upper's forward at the system's start
            // speed.
            p.velocity = upper.forward * missileParticle.startSpeed;
            p.position = startPos;
            missileParticle.Emit(p, 1);

            yield return new WaitForSeconds(0.15f);
        }

        upper.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);

        doNextAction();
    }

    IEnumerator doMinigun()
    {
        // Tilts the box down 32° while the barrels spin 360°/s about local z for 0.5 s of spin-up
        // before any ray is cast.
        minigunBox.DOLocalRotate(new Vector3(32, 0, 0), 0.5f);
        float timer = 0f;
        while (timer < 0.5f)
        {
            minigun.localRotation = Quaternion.Euler(0, 0, Time.deltaTime * 360f) * minigun.localRotation;
            yield return null;
            timer += Time.deltaTime;
        }

        // For the 2 s of firing, the whole boss turns 180°/s about its up axis in a random
        // direction, about one full circle, and casts a ray from the barrel each frame.
        bool isRight = UnityEngine.Random.value < 0.5f;
        timer = 0f;
        soundLibrary.minigun.Play();
        while (timer < 2f)
        {
            minigun.localRotation = Quaternion.Euler(0, 0, Time.deltaTime * 360f) * minigun.localRotation;
            transform.RotateAround(transform.position, transform.up, (isRight ? 180 : -180) * Time.deltaTime);
            yield return null;
            timer += Time.deltaTime;

            Ray tRay = new Ray(minigun.position, minigun.forward);
            RaycastHit tHit;
            // The ray can hit the BG or Objects layer. Only Objects hits are searched upward for
            // an IHittable to damage, but both layers get the spark effects.
            if (Physics.Raycast(tRay, out tHit, 9999f,
                (1 << LayerMask.NameToLayer("BG")) |
                (1 << LayerMask.NameToLayer("Objects"))))
            {
                if (tHit.collider.gameObject.layer == LayerMask.NameToLayer("Objects"))
                {
                    IHittable hittable = (IHittable)tHit.collider.gameObject.GetComponentInParent(typeof(IHittable));
                    if (hittable != null)
                    {
                        damageMinigun.sender = this;
                        hittable.damage(damageMinigun);
                    }
                }

                for (int i = 0; i < 3; i++)
                {
                    // Each spark faces into the surface (−normal), tilted up to 60° on each axis,
                    // and is scaled 1–2×. It flies 8–16 units back out and shrinks to nothing in
                    // 0.4 s, when it is destroyed.
                    GameObject gObj = Instantiate<GameObject>(minigunHitEffect[Random.Range(0, minigunHitEffect.Length)]);
                    gObj.transform.position = tHit.point;
                    float diffAngle = 60f;
                    gObj.transform.forward = Quaternion.Euler(Random.Range(-diffAngle, diffAngle), Random.Range(-diffAngle, diffAngle), Random.Range(-diffAngle, diffAngle)) * (-tHit.normal);
                    gObj.transform.localScale *= Random.Range(1f, 2f);
                    gObj.transform.DOMove(gObj.transform.position - gObj.transform.forward * Random.Range(8f, 16f), 0.4f);
                    gObj.transform.DOScale(0f, 0.4f);
                    Destroy(gObj, 0.4f);
                }
            }
        }
        soundLibrary.minigun.Stop();

        minigunBox.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);

        doNextAction();
    }

    IEnumerator doShift()
    {
        bool isRight = UnityEngine.Random.value < 0.5f;
        isRushing = true;
        upper.DOLocalRotate(new Vector3(0f, 0f, isRight ? 10 : -10), 0.2f);
        float timer = 0f;
        soundLibrary.shift.Play();
        while (timer < 2f)
        {
            // For 2 s the bottom mapping spins 180°/s about z while the body rolls 45°/s about its
            // forward axis, 90° in all, sliding sideways over the planet.
            bottomMapping.rotation = (Quaternion.Euler(0, 0, (isRight ? 180 : -180) * Time.deltaTime) * Quaternion.Euler(bottomMapping.rotation)).eulerAngles;
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * (isRight ? 45 : -45), transform.forward) * transform.rotation;
            // Resetting the position to up × radius each frame keeps the body on the surface as
            // its up axis turns.
            transform.position = transform.up * GameController.instance.planet.radius;
            yield return null;
            timer += Time.deltaTime;
        }
        soundLibrary.shift.Stop();
        upper.DOLocalRotate(new Vector3(0, 0, 0), 0.2f);
        isRushing = false;
        yield return new WaitForSeconds(0.2f);

        doNextAction();
    }

    IEnumerator doRush()
    {
        isRushing = true;
        rocketFire.gameObject.SetActive(true);
        // The flame starts at half length on z and stretches to 2 after the 0.5 s crouch.
        rocketFire.localScale = new Vector3(1f, 1f, 0.5f);
        Vector3 pos = upper.transform.localPosition;
        upper.transform.DOLocalMoveY(pos.y - 0.6f, 0.2f);
        yield return new WaitForSeconds(0.5f);
        rocketFire.transform.DOScale(new Vector3(1f, 1f, 2f), 0.2f);
        float timer = 0f;

        MusicSoundController.playSound(soundLibrary.rush, 1f);
        while (timer < 2f)
        {
            // For 2 s the body pitches 80°/s about its right axis, 160° in all. Together with the
            // repositioning below, this carries it forward over the planet while the bottom
            // mapping rolls 180°/s about x.
            bottomMapping.rotation = (Quaternion.Euler(180f * Time.deltaTime, 0, 0) * Quaternion.Euler(bottomMapping.rotation)).eulerAngles;
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * 80f, transform.right) * transform.rotation;
            transform.position = transform.up * GameController.instance.planet.radius;
            yield return null;
            timer += Time.deltaTime;
        }
        upper.transform.DOLocalMoveY(pos.y, 0.2f);
        // The flame shrinks and upper rises over 0.2 s, and the flame object is hidden only after
        // that wait, so the shrink is seen.
        rocketFire.transform.DOScale(new Vector3(1f, 1f, 0.5f), 0.2f);
        isRushing = false;
        yield return new WaitForSeconds(0.2f);
        rocketFire.gameObject.SetActive(false);

        doNextAction();
    }

    /// <summary>
    /// Stun: the boss jitters within ±10 degrees of its cached rotation for 10 s. Then it resumes
    /// the action chain. Looping sounds are stopped, the upper body raised and the rocket flame put
    /// out, because the interrupted action never reaches its own Stop calls.
    /// </summary>
    IEnumerator doShock()
    {
        float time = 10f;

        soundLibrary.minigun.Stop();
        soundLibrary.shift.Stop();
        upper.DOLocalMoveY(upperOriPos.y, 0.2f);
        rocketFire.gameObject.SetActive(false);

        Quaternion rotCache = transform.rotation;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
            // Each frame draws a new offset from rotCache instead of adding to the last one, so
            // the jitter never builds up.
            transform.rotation = rotCache * Quaternion.Euler(0, Random.Range(-10f, 10f), 0);
        }
        yield return null;
        doNextAction();
    }

    IEnumerator goDie()
    {
        isRushing = false;
        soundLibrary.minigun.Stop();
        soundLibrary.shift.Stop();

        // Stops the running action so the boss does not move or act in its final frame.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        // Each CountryBall inside dieRadius gets its own clone of damageDie, pointed straight away
        // from the boss with length dieBounce.
        foreach (CountryBall cb in CountryBall.list)
        {
            if (Vector3.Distance(this.transform.position, cb.transform.position) < difficultySetting.dieRadius)
            {
                DamageData damageData = damageDie.clone();
                damageData.sender = this;
                damageData.direction = (cb.transform.position - transform.position).normalized * dieBounce;
                cb.damage(damageData);
            }
        }

        Instantiate(dieExplosionSource, transform.position, transform.rotation);

        yield return null;
        // The object is destroyed one frame after the explosion is spawned.
        Destroy(this.gameObject);
    }
    private void Update()
    {
        // Triangle wave: t = Time.time·0.6 mod 2 rises from 0 to 1 and falls back, then 0.5 is
        // subtracted. The x offset therefore sweeps −0.5 to 0.5 and back every 2/0.6 ≈ 3.3 s.
        // Example: Time.time 2.5 gives 1.5, folded to 0.5, minus 0.5 = 0.
        sunglasses.material.mainTextureOffset = new Vector2((Time.time * 0.6f % 2) < 1f ? (Time.time * 0.6f % 2) : 2f - (Time.time * 0.6f % 2), sunglasses.material.mainTextureOffset.y) - new Vector2(0.5f, 0f);
        // 碰撞判定
        foreach (CountryBall cb in CountryBall.list)
        {
            // Each CountryBall within 12 units takes a fresh clone of damagePush every frame,
            // directed away from the boss with length pushBounce.
            if (Vector3.Distance(cb.transform.position, transform.position) < 12f)
            {
                Vector3 diff = cb.transform.position - transform.position;
                DamageData damageData = damagePush.clone();
                damageData.sender = this;
                damageData.direction = (cb.transform.position - transform.position).normalized * pushBounce;
                cb.damage(damageData);
            }
        }
    }

    public virtual void damage(DamageData damageData)
    {
        // Health lives on a RepulsiveObject child. With no child, or with its hp already at zero,
        // the hit is ignored.
        RepulsiveObject repulsiveObj = GetComponentInChildren<RepulsiveObject>();

        if (repulsiveObj && repulsiveObj.hp > 0f)
        {
            ready2escape = true;
            repulsiveObj.damage(damageData.damage);
            // Electric damage stops the Animation component and the running action, then starts
            // doShock. Its handle replaces currentCoroutine, so a later hit or doNextAction can
            // stop it.
            if (damageData.type == DamageData.DamageType.Electric)
            {
                Animation animation = GetComponent<Animation>();

                animation.Stop();

                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }

                currentCoroutine = StartCoroutine(doShock());
                isRushing = false;
            }
            foreach (GameObject flashingObj in flashingGameObject)
            {
                FlashEffect.create(flashingObj, 0.5f);
            }

            // goDie starts only on the hit that takes hp to zero or below. While hp stays there,
            // later hits fail the hp > 0 check above.
            if (repulsiveObj.hp <= 0f)
            {
                StartCoroutine("goDie");
            }
        }
    }

    public float getHealthRate()
    {
        RepulsiveObject repulsiveObj = GetComponentInChildren<RepulsiveObject>();
        if (repulsiveObj == null)
            return 0f;
        // Current hp over data.hp; for example, 15 of 30 gives 0.5.
        return repulsiveObj.hp / repulsiveObj.data.hp;
    }
}
