/*
 * Drives a giant enemy that walks over the planet, switching at random between wandering and a
 * shooting animation each time one ends. While blowParticle emits, switched by onBlowStart and
 * onBlowEnd, Update sweeps a sphere ahead of beamPoint and damages every CountryBall it touches;
 * balls within 12 units are pushed every frame in any state. Health lives in a child
 * RepulsiveObject: a non-fatal electric hit runs a ten-second shake, and reaching zero hp sets
 * dead and plays the death sequence before the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kaiju : MonoBehaviour, IHittable
{
    /// <summary>
    /// Bones moved by code; each cache field holds a bone's starting local rotation, taken in
    /// Awake, and doWander multiplies its swings onto those so they do not accumulate.
    /// </summary>
    [Serializable]
    public class Parts
    {
        public Transform rightHand;
        public Transform leftHand;
        public Transform rightFoot;
        public Transform leftFoot;
        public Transform rightEye;
        public Transform leftEye;
        public Transform beamPoint;

        public Transform joint1;
        public Transform joint2;
        public Transform joint3;

        [NonSerialized]
        public Quaternion rightHandCache;
        [NonSerialized]
        public Quaternion leftHandCache;
        [NonSerialized]
        public Quaternion rightEyeCache;
        [NonSerialized]
        public Quaternion leftEyeCache;
        [NonSerialized]
        public Quaternion joint1Cache;
        [NonSerialized]
        public Quaternion joint2Cache;
        [NonSerialized]
        public Quaternion joint3Cache;
    }
    public Parts parts;
    [NonSerialized]
    public Coroutine currentCoroutine;

    public DamageData damagePush;
    public DamageData damageShoot;

    public float walkDamage = 2;
    public float blowDamage = 6;
    public float footSwingMultiply = 3.0f;
    public float speed = 20; //meter per sec
    /// <summary>
    /// Turn rate in degrees per second, applied with sign -1, 0 or 1 in doWander.
    /// </summary>
    public float rotate = 10;
    /// <summary>
    /// Scales time in the Perlin noise that picks the turn direction; smaller values change
    /// direction less often.
    /// </summary>
    public float randomMultiply = 0.2f;
    /// <summary>
    /// Sphere radius of the beam sweep in Update; blowDistance is how far it sweeps.
    /// </summary>
    public float blowRadius = 25;
    public float blowDistance = 50;
    public float pushBounce = 1;
    public float shootBounce = 1;

    /// <summary>
    /// Ground speed measured from the position change per frame; it sets the foot swing amplitude.
    /// </summary>
    float movePerSecond = 0;
    Vector3 lastPosition;

    public Animation animation;
    public ParticleSystem blowParticle;
    public AnimationClip blowAnimation;
    public AnimationClip dieAnimation;

    /// <summary>
    /// Set by goDie; stops further damage and the beam sweep.
    /// </summary>
    bool dead = false;
    private void Awake()
    {
        blowParticle.Stop();
        GameController.instance.setHealthUI(transform,25, false);

        parts.leftHandCache = parts.leftHand.localRotation;
        parts.rightHandCache = parts.rightHand.localRotation;
        parts.rightEyeCache = parts.rightEye.localRotation;
        parts.leftEyeCache = parts.leftEye.localRotation;
        parts.joint1Cache = parts.joint1.localRotation;
        parts.joint2Cache = parts.joint2.localRotation;
        parts.joint3Cache = parts.joint3.localRotation;
    }
    void OnEnable()
    {
        // Resetting the tracker keeps the first frame from measuring distance from a stale
        // position.
        lastPosition = transform.position;
        movePerSecond = 0;

        doNextAction();
    }
    void Start()
    {
        GameController.registerCrisis(this);
    }

    private void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    public void doNextAction()
    {
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);

        // 40% chance to shoot, otherwise wander.
        if (UnityEngine.Random.value < 0.4f)
        {
            currentCoroutine = StartCoroutine("doShoot");
        }
        else
        {
            currentCoroutine = StartCoroutine("doWander");
        }
    }

    IEnumerator doShoot()
    {
        // Plays the component's default clip, skips a frame, then waits until it stops.
        animation.Play();
        yield return null;
        while (animation.isPlaying)
        {
            yield return null;
        }
        doNextAction();
    }


    IEnumerator doWander()
    {
        // Random.Range with int arguments gives a whole number of seconds from 5 to 11.
        float time = UnityEngine.Random.Range(5, 12);

        while (time > 0)
        {
            // Degrees of arc per second for the given surface speed: with radius 100 the
            // circumference is about 628.3, so speed 20 gives about 11.5 degrees.
            float r = speed / (GameController.instance.planet.radius * Mathf.PI * 2) * 360;

            // Perlin noise keyed by instance ID is stretched to about [-5, 5], rounded and
            // clamped, so the turn is full left, none or full right, and each Kaiju follows its
            // own noise.
            float rnd = Mathf.Clamp(Mathf.Round((Mathf.PerlinNoise(this.gameObject.GetInstanceID(), Time.time * randomMultiply) * 2 - 1) * 5), -1, 1);

            transform.rotation = transform.rotation * Quaternion.Euler(0, Time.deltaTime * rotate * rnd, 0);

            // Pitching about the local right axis rolls the body forward over the sphere; setting
            // position to up times radius then keeps it on the surface around the world origin.
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * r, transform.right) * transform.rotation;

            transform.position = transform.up * GameController.instance.planet.radius;

            // A paused frame (deltaTime 0) keeps the last speed.
            if (Time.deltaTime > 0)
                movePerSecond = Vector3.Distance(lastPosition, transform.position) / Time.deltaTime;

            lastPosition = transform.position;

            // Hands swing ±20 degrees in opposite phase with a 2 second period; the feet use the
            // same wave scaled by movePerSecond times footSwingMultiply, so they stay still when
            // the body does.
            parts.rightHand.localRotation = parts.rightHandCache * Quaternion.Euler(Mathf.Sin(Time.time * Mathf.PI) * 20, 0, 0);
            parts.leftHand.localRotation = parts.leftHandCache * Quaternion.Euler(Mathf.Sin(Time.time * Mathf.PI+ Mathf.PI) * 20, 0, 0);
            parts.rightFoot.localEulerAngles = new Vector3(Mathf.Sin(Time.time * Mathf.PI) * movePerSecond * footSwingMultiply, 0, 0);
            parts.leftFoot.localEulerAngles = new Vector3(Mathf.Sin(Time.time * Mathf.PI + Mathf.PI) * movePerSecond * footSwingMultiply, 0, 0);

            // Eyes drift up to 90 degrees on two axes, each on its own Perlin offset.
            parts.rightEye.localRotation = parts.rightEyeCache * Quaternion.Euler(Mathf.PerlinNoise(0, Time.time*4)*90, Mathf.PerlinNoise(10, Time.time*4)*90, 0);
            parts.leftEye.localRotation = parts.leftEyeCache * Quaternion.Euler(Mathf.PerlinNoise(20, Time.time * 4) * 90, Mathf.PerlinNoise(30, Time.time * 4) * 90, 0);

            time -= Time.deltaTime;
            yield return null;
        }
        doNextAction();
    }

    IEnumerator doShock()
    {
        // Ten seconds of random yaw within ±10 degrees around the rotation saved at the start,
        // then a new action.
        float time = 10;

        Quaternion rotCache = transform.rotation;

        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return null;
            transform.rotation = rotCache * Quaternion.Euler(0, UnityEngine.Random.Range(-10f, 10f), 0);
        }
        yield return null;
        doNextAction();
    }


    private void Update()
    {
        // The push runs before the dead check, so balls are still shoved during the death
        // sequence.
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

        if (dead) return;

        if (blowParticle.isEmitting)
        {
            // The sphere starts blowRadius ahead of beamPoint and sweeps blowDistance along its
            // forward; each hit collider under a CountryBall yields one damage call with
            // damageShoot aimed away from the Kaiju.
            foreach (RaycastHit hit in Physics.SphereCastAll(parts.beamPoint.position + parts.beamPoint.forward * blowRadius, blowRadius, parts.beamPoint.forward, blowDistance))
            {
                CountryBall country = hit.collider.GetComponentInParent<CountryBall>();
                if (country)
                {
                    DamageData damageData = damageShoot.clone();
                    damageData.sender = this;
                    damageData.direction = (country.transform.position-transform.position).normalized * shootBounce;
                    country.damage(damageData);
                }
            }
        }
    }


    IEnumerator goDie()
    {
        // Set first so damage and the beam stop at once.
        dead = true;

        animation.Play(dieAnimation.name);
        blowParticle.Stop();
        yield return null;
        while (animation.isPlaying)
        {
            yield return null;
        }
        // After the die clip, waits 2 seconds, spawns smoke 4 units up and destroys itself.
        yield return new WaitForSeconds(2);
        Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up * 4, Quaternion.identity);
        Destroy(gameObject);
    }

    public void damage(DamageData damageData)
    {
        // Once dead, hits are ignored.
        if (dead) return;

        RepulsiveObject cattle = GetComponentInChildren<RepulsiveObject>();

        if (cattle && cattle.hp > 0)
        {
            cattle.damage(damageData.damage);

            // A fatal hit stops the running action and starts goDie; only a non-fatal electric hit
            // stops the beam and animation and starts doShock.
            if (cattle.hp <= 0)
            {
                if (currentCoroutine != null)
                    StopCoroutine(currentCoroutine);
                StartCoroutine("goDie");
            }
            else if (damageData.type == DamageData.DamageType.Electric)
            {
                blowParticle.Stop();
                animation.Stop();

                if (currentCoroutine != null)
                    StopCoroutine(currentCoroutine);
                currentCoroutine = StartCoroutine("doShock");
            }

            FlashEffect.create(gameObject);

        }
    }

    /// <summary>
    /// Returns hp over cattle.data.hp, or 0 without a child RepulsiveObject.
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

    /// <summary>
    /// Turns the beam on; Update damages only while the particle emits.
    /// </summary>
    public void onBlowStart()
    {
        blowParticle.Play();
    }
    public void onBlowEnd()
    {
        blowParticle.Stop();
    }

    /// <summary>
    /// Editor view of the beam: a sphere at beamPoint and one blowDistance ahead.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(parts.beamPoint.position, blowRadius);
        Gizmos.DrawWireSphere(parts.beamPoint.position + parts.beamPoint.forward * blowDistance, blowRadius);
    }
}
