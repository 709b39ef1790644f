/*
 * Drives an enemy that roams the planet's surface, picking a random behaviour each time the
 * previous one ends and pushing away any CountryBall that gets close. doNextAction is the hub:
 * every behaviour coroutine calls it when done, and it stops whatever currentCoroutine holds
 * before starting the next. Health lives in a child RepulsiveObject; damage through IHittable
 * lowers it, can force a ten-second shake, and raises ready2escape so the next pick strongly
 * favours a big jump. At zero hp, goDie swaps the enemy for a CountryBall built from germany.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FouthReich : CountryBallBase, IHittable
{
    public AudioClip step;
    public AudioClip landing;
    [NonSerialized]
    public Coroutine currentCoroutine;
    /// <summary>
    /// Clips registered by updateAnimation and played by name in the behaviour coroutines.
    /// </summary>
    public Animations animations;
    public float walkSpeed = 20;
    public float jumpSpeed = 30;
    public float jumpHeight = 15;
    /// <summary>
    /// Radius around the landing point within which balls take damageJump.
    /// </summary>
    public float jumpHitRange = 30;
    /// <summary>
    /// Length of the direction vector sent with each contact push from Update.
    /// </summary>
    public float pushBounce = 1;
    /// <summary>
    /// Length of the direction vector sent with landing damage from doBigJump.
    /// </summary>
    public float JumpBounce = 5;
    bool onGround = false;

    public CountryData germany;

    /// <summary>
    /// Set by damage and read by the next doNextAction, which then weights doBigJump at 6 instead
    /// of 0.5 and clears it.
    /// </summary>
    bool ready2escape;

    public GameObject groundEffect;
    
    public Texture talkIcon;
    [Serializable]
    public class Animations
    {
        public AnimationClip[] idleAnimations;
        public AnimationClip walkAnimation;
        public AnimationClip jumpAnimation;
        public AnimationClip dieAnimation;
    }

    public DamageData damagePush;
    public DamageData damageJump;
    protected override void Awake()
    {
        base.Awake();

        // Clips have to be added before any behaviour plays them by name.
        updateAnimation();

        GameController.instance.setHealthUI(transform,25, false);
    }

    void Start()
    {
        GameController.registerCrisis(this);
    }

    private void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    void OnEnable()
    {
        // The first behaviour is a wait; when it ends it calls doNextAction, which starts the
        // decision cycle.
        currentCoroutine = StartCoroutine("doWait");

        GameController.instance.npcSpeak.talk(talkIcon, "Guten Tag");
    }

    public void updateAnimation()
    {
        // Gathers every idle clip plus walk, jump and die and adds each to the Animation component
        // under the clip's own name, the key the coroutines pass to Play.
        List<AnimationClip> anims = new List<AnimationClip>();
        anims.AddRange(animations.idleAnimations);
        anims.Add(animations.walkAnimation);
        anims.Add(animations.jumpAnimation);
        anims.Add(animations.dieAnimation);

        Animation ani = GetComponent<Animation>();

        foreach (AnimationClip clip in anims)
        {
            ani.AddClip(clip, clip.name);
        }

        // Walk and jump play at half speed; the indexer finds them by the names just registered.
        ani[animations.walkAnimation.name].speed = 0.5f;
        ani[animations.jumpAnimation.name].speed = 0.5f;
    }

    void Update()
    {
        // Every frame, each ball closer than 12 units gets damagePush with sender set and a
        // direction from this enemy to the ball, scaled by pushBounce; this repeats every frame
        // the ball stays in range.
        foreach (CountryBall ball in CountryBall.list)
        {
            if (Vector3.Distance(ball.transform.position, transform.position) < 12)
            {
                Vector3 dir = ball.transform.position - transform.position;
                DamageData damageData = damagePush.clone();
                damageData.sender = this;
                damageData.direction = (ball.transform.position - transform.position).normalized * pushBounce;
                ball.damage(damageData);
            }
        }
    }

    public void doNextAction()
    {
        // Stopping the running behaviour first means a call from damage or from a finishing
        // coroutine never leaves two behaviours running.
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);

        onGround = true;

        resetPose();

        List<RandomChoice> choices = new List<RandomChoice>();

        // Weighted choices; the idle and wait weights come from getLearningLerp, the rest are
        // fixed.
        choices.Add(new RandomChoice
        {
            name = "doIdle",
            weight = GameController.instance.getLearningLerp(2, 1)
        });
        // After a hit the escape jump weighs 6 and the flag is cleared, so only the first decision
        // after damage gets the boost.
        if (ready2escape)
        {
            choices.Add(new RandomChoice
            {
                name = "doBigJump",
                weight = 6
            });
            ready2escape = false;
        }
        else
        {
            choices.Add(new RandomChoice
            {
                name = "doBigJump",
                weight = 0.5f
            });
        }
        choices.Add(new RandomChoice
        {
            name = "doWait",
            weight = GameController.instance.getLearningLerp(1, 0.5f)
        }); 
        choices.Add(new RandomChoice
        {
            name = "doRotate",
            weight = 0.8f
        });
        choices.Add(new RandomChoice
        {
            name = "doWander",
            weight = 1.0f
        });

        // Keeps only the choices with the highest permission; none of the choices built here sets
        // permission.
        float maxSkillPermission = 0;

        foreach (RandomChoice choice in choices)
        {
            if (choice.permission > maxSkillPermission)
            {
                maxSkillPermission = choice.permission;
            }
        }

        for (int i = 0; i < choices.Count; i++)
        {
            // Decrementing i after RemoveAt makes the loop check the element that slid into the
            // freed slot.
            if (choices[i].permission != maxSkillPermission)
            {
                choices.RemoveAt(i);
                i--;
            }
        }

        float totalWeight = 0;
        foreach (RandomChoice choice in choices)
        {
            totalWeight += choice.weight;
        }

        // Roulette pick: the roll lies in [0, totalWeight] and weights are subtracted in order
        // until it reaches zero. With idle 2, jump 0.5, wait 1, rotate 0.8 and wander 1 the total
        // is 5.3; a roll of 2.3 falls to 0.3 after idle and to -0.2 after jump, so doBigJump wins.
        float dice = UnityEngine.Random.Range(0, totalWeight);

        RandomChoice chosen = null;

        foreach (RandomChoice choice in choices)
        {
            dice -= choice.weight;
            if (dice <= 0)
            {
                chosen = choice;
                break;
            }
        }

        // Each name maps to its coroutine; any other name falls back to doWait.
        if (chosen.name == "doIdle")
            currentCoroutine = StartCoroutine("doIdle");
        else if (chosen.name == "doBigJump")
            currentCoroutine = StartCoroutine("doBigJump");
        else if (chosen.name == "doRotate")
            currentCoroutine = StartCoroutine("doRotate");
        else if (chosen.name == "doWander")
            currentCoroutine = StartCoroutine("doWander");
        else
            currentCoroutine = StartCoroutine("doWait");
    }
    IEnumerator doWait()
    {
        // Waits 0.5 to 1.2 seconds, stretched by a factor lerped from 3 down to 1 by
        // getLearningOffset.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.2f) * Mathf.Lerp(3,1, GameController.instance.getLearningOffset()));
        doNextAction();
    }

    IEnumerator doIdle()
    {
        // Plays a random idle clip, waits for it to finish plus one frame, then decides again.
        GetComponent<Animation>().Play(animations.idleAnimations[UnityEngine.Random.Range(0, animations.idleAnimations.Length)].name);
        while (GetComponent<Animation>().isPlaying)
        { yield return null; }
        yield return null;
        doNextAction();
    }

    IEnumerator doBigJump()
    {
        GetComponent<Animation>().Stop();
        float time = animations.jumpAnimation.length;
        onGround = false;

        // globe turns world up onto the direction from the world origin to this enemy, the frame
        // all positions below are built from; local is the current facing inside that frame.
        Quaternion globe = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion local = Quaternion.Inverse(globe) * transform.rotation;

        // A random tilt of up to 90 degrees on x and z picks the landing point; local2 faces the
        // tilt's horizontal part, so the enemy turns toward where it is heading.
        Quaternion rnd = Quaternion.Euler(UnityEngine.Random.Range(-90f, 90f), 0, UnityEngine.Random.Range(-90f, 90f));

        Quaternion globe2 = globe * rnd;
        Vector3 temp = rnd * Vector3.up;
        temp.y = 0;
        Quaternion local2 = Quaternion.FromToRotation(Vector3.forward, temp);

        // Flight time is the arc angle over jumpSpeed and height grows with it: a 60 degree arc at
        // speed 30 lasts 2 seconds and, with jumpHeight 15, peaks 30 units above the radius.
        float duration = Quaternion.Angle(Quaternion.identity, rnd) / jumpSpeed;

        float timer = 0;

        bool goBreak = false;

        float height = duration * jumpHeight;

        while (timer < duration)
        {
            Vector3 moveDir = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(globe * Vector3.up, globe2 * Vector3.up), 1) * transform.position - transform.position;

            timer += Time.deltaTime;

            // The frame slides from globe to globe2 over the whole flight, while the facing
            // finishes turning within the first half second because Lerp clamps its t at 1.
            Quaternion globeCurrent = Quaternion.Lerp(globe, globe2, timer / duration);
            Quaternion localCurrent = Quaternion.Lerp(local, local2, timer / 0.5f);

            transform.rotation = globeCurrent * localCurrent;

            // Altitude follows half a sine wave: zero at take-off and landing, full height at the
            // midpoint.
            transform.position = globeCurrent * Vector3.up * (GameController.instance.planet.radius + Mathf.Sin(Mathf.PI * timer / duration) * height);

            yield return null;
        }

        MusicSoundController.playSound(landing);

        // On landing each ball within jumpHitRange gets damageJump aimed away from the landing
        // point, scaled by JumpBounce; groundEffect is then spawned at the landing pose.
        foreach (CountryBall ball in CountryBall.list)
        {
            if (Vector3.Distance(ball.transform.position, transform.position) < jumpHitRange)
            {
                Vector3 dir = ball.transform.position - transform.position;
                DamageData damageData = damageJump.clone();
                damageData.sender = this;
                damageData.direction = (ball.transform.position - transform.position).normalized * JumpBounce;
                ball.damage(damageData);
            }
        }

        GameObject gObj = Instantiate(groundEffect);
        gObj.transform.position = transform.position;
        gObj.transform.rotation = transform.rotation;

        yield return null;
        onGround = true;
        doNextAction();
    }
    IEnumerator doRotate()
    {
        GetComponent<Animation>().Play(animations.jumpAnimation.name);
        float time = animations.jumpAnimation.length;

        // Target is a random yaw of 0 to 360 degrees about the enemy's own up axis; speed holds
        // the full angle to cover.
        Quaternion target = transform.rotation * Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);

        float speed = Quaternion.Angle(target, transform.rotation);

        while (time > 0)
        {
            time -= Time.deltaTime;
            // Step is angle over time left, which spreads the turn evenly across the jump clip; the
            // last frame, past the clip's end, takes the whole rest.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target, speed / Mathf.Max(time, Time.deltaTime) * Time.deltaTime);
            yield return null;
        }
        // After the turn, waits for the jump clip to stop before deciding again.
        while (GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }
        doNextAction();
    }
    IEnumerator doWander()
    {
        // Waits one frame before starting the walk clip.
        yield return null;

        GetComponent<Animation>().Play(animations.walkAnimation.name);
        float time = animations.walkAnimation.length;

        Quaternion globe = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion local = Quaternion.Inverse(globe) * transform.rotation;

        Quaternion rnd = Quaternion.Euler(UnityEngine.Random.Range(-90f, 90f), 0, UnityEngine.Random.Range(-90f, 90f));

        Quaternion globe2 = globe * rnd;
        Vector3 temp = rnd * Vector3.up;
        temp.y = 0;
        Quaternion local2 = Quaternion.FromToRotation(Vector3.forward, temp);

        // Same arc as doBigJump but held on the surface and timed by walkSpeed: a 60 degree arc at
        // 20 takes 3 seconds.
        float duration = Quaternion.Angle(Quaternion.identity, rnd) / walkSpeed;

        float timer = 0;

        bool goBreak = false;

        while (timer < duration)
        {
            Vector3 moveDir = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(globe * Vector3.up, globe2 * Vector3.up), 1) * transform.position - transform.position;

            timer += Time.deltaTime;

            Quaternion globeCurrent = Quaternion.Lerp(globe, globe2, timer / duration);
            Quaternion localCurrent = Quaternion.Lerp(local, local2, timer / 0.5f);

            transform.rotation = globeCurrent * localCurrent;

            transform.position = globeCurrent * Vector3.up * GameController.instance.planet.radius;

            yield return null;
        }
        doNextAction();
    }
    IEnumerator doShock()
    {
        // Shakes for 10 seconds with a random yaw within ±10 degrees, always applied to the
        // rotation saved at the start, so the jitter never builds up.
        float time = 10;

        Quaternion rotCache = transform.rotation;

        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
            transform.rotation = rotCache * Quaternion.Euler(0, UnityEngine.Random.Range(-10f, 10f),0);
        }
        yield return null;
        doNextAction();
    }
    public void damage(DamageData damageData)
    {
        // Damage applies only while the child RepulsiveObject exists and still has hp.
        RepulsiveObject cattle = GetComponentInChildren<RepulsiveObject>();

        if (cattle && cattle.hp > 0)
        {
            cattle.damage(damageData.damage);

            // An electric hit stops the animation and the current behaviour and starts doShock in
            // their place.
            if (damageData.type == DamageData.DamageType.Electric)
            {
                Animation animation = GetComponent<Animation>();

                animation.Stop();

                if (currentCoroutine != null)
                    StopCoroutine(currentCoroutine);
                currentCoroutine = StartCoroutine(doShock());
            }

            FlashEffect.create(gameObject);

            // goDie is started by name and not stored in currentCoroutine, so a later doNextAction
            // does not stop it; goDie itself stops the current behaviour.
            if (cattle.hp <= 0)
            {
                StartCoroutine("goDie");
            }

            // Every hit that lands, the fatal one included, primes the escape jump.
            ready2escape = true;
        }
    }
    IEnumerator goDie()
    {
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);
        GetComponent<Animation>().Play(animations.dieAnimation.name);
        // Waits for the die clip, then one second, then places smoke 4 units above along the local
        // up.
        while (GetComponent<Animation>().isPlaying)
            yield return null;
        yield return new WaitForSeconds(1);
        Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up * 4, Quaternion.identity);
        // The replacement ball takes germany's data, sits on the surface at this position and
        // rotation, is parented under GameController and gets shadow size 12 before this enemy is
        // destroyed.
        CountryBall ball = Instantiate(Resources.Load<CountryBall>("Prefabs/CountryBall"));
        ball.setCountry(germany);
        ball.transform.position = transform.position.normalized * GameController.instance.planet.radius;
        ball.transform.rotation = transform.rotation;
        ball.transform.SetParent(GameController.instance.transform);
        ball.GetComponent<ShadowObject>().size = 12;
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the child RepulsiveObject's hp over cattle.data.hp, or 0 when there is no child
    /// RepulsiveObject.
    /// </summary>
    public float getHealthRate()
    {
        RepulsiveObject cattle = GetComponentInChildren<RepulsiveObject>();

        if (cattle == null)
        {
            return 0;
        }

        return cattle.hp / cattle.data.hp;
    }
}
