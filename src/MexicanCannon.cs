/*
 * A hostile cannon that, while not locked, keeps or picks an ally target within range and swivels
 * toward it, and otherwise crawls over the planet toward its top. It is registered as a crisis
 * with GameController only while enabled. Damage either destroys it, counting a fixed crisis, or
 * starts a 10-second electric shock that sets locked and freezes Update. onShoot throws a
 * MexicanCannonTaco at the current target.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MexicanCannon : MonoBehaviour, IHittable {
    private float hp;
    private bool locked;
    public AudioClip shotSFX;
    public AudioClip dieSFX;
    public GameObject dieEffect;
    public ParticleSystem shootParticle;
    private Animation animation;
    private float period;
    private float timer;
    private Ally target;
    public float moveSpeed;

    public MexicanCannonTaco tacoSource;
    public Transform shootPoint;

    public float hpMax = 5;
    public float hitRange = 16;

    #region MonoBehaviour Callbacks
    void Start() {
        animation = GetComponent<Animation>();
        GameController.instance.setHealthUI(transform, 16, false);
        hp = hpMax;
    }

    void OnEnable() {
        GameController.registerCrisis(this);
    }
    void OnDisable() {
        GameController.unregisterCrisis(this);
    }

    void Update() {
        if (!locked) {      
            // A target is dropped only beyond hitRange + 1, but a new one must be inside hitRange,
            // so with hitRange 16 a target at 16.5 is kept but would not be picked.
            if (target && Vector3.Distance(target.transform.position, transform.position) > hitRange + 1) {
                target = null;
            }
            if (target == null) {
                float minAngle = float.MaxValue;
                // Picks the in-range ally at the smallest angle seen from the world origin, which
                // is the planet's center because the cannon's position is always radius times a
                // direction.
                for (int i = 0; i < Ally.list.Count; i++) {
                    var ally = Ally.list[i];
                    float angle = Vector3.Angle(ally.transform.position,transform.position);
                    if (angle < minAngle && Vector3.Distance(ally.transform.position, transform.position) < hitRange) {
                        target = ally;
                        minAngle = angle;
                    }
                }
            }
            if (target) {
                animation.Play();
                // The aim point is the cannon's position turned 10% of the way toward the
                // target's, viewed with the outward position as up, then tilted 90 degrees about
                // local X.
                Quaternion rot = Quaternion.FromToRotation(transform.position,target.transform.position);
                transform.rotation = Quaternion.LookRotation(Quaternion.Lerp(Quaternion.identity,rot,0.1f) * transform.position,transform.position);
                transform.rotation *= Quaternion.Euler(90,0,0);
            }
            else {
                // rootRot carries world up to the surface normal; dividing it out leaves the
                // heading in that local frame, and rotateToUp is the identity, so the walk heads
                // for the planet's top.
                Quaternion rootRot = Quaternion.FromToRotation(Vector3.up,transform.position);
                Quaternion rotation = Quaternion.Inverse(rootRot) * transform.rotation;

                Quaternion rotateToUp = Quaternion.FromToRotation(Vector3.up,Vector3.up);

                Vector3 newForward = Quaternion.Inverse(rootRot) * rotateToUp * Vector3.up;
                newForward.y = 0;
                Quaternion rotateForward = Quaternion.FromToRotation(Vector3.forward,newForward);

                Vector3 tangentCorrect = Quaternion.RotateTowards(Quaternion.identity,Quaternion.FromToRotation(rootRot * Vector3.up,rotateToUp * Vector3.up),1) * transform.position - transform.position;

                // Position moves at moveSpeed degrees per second and heading turns at up to 180;
                // rebuilding position from newRootRot keeps the cannon exactly on the sphere.
                Quaternion newRootRot = Quaternion.RotateTowards(rootRot,rotateToUp,Time.deltaTime * moveSpeed);
                Quaternion newRotation = Quaternion.RotateTowards(rotation,rotateForward,Time.deltaTime * 180);

                transform.rotation = newRootRot * newRotation;
                transform.position = newRootRot * Vector3.up * GameController.instance.planet.radius;
            }
        }
    }
    #endregion

    #region IHittable Impl
    public void damage(DamageData damageData) {
        // Hits after death are ignored, so the crisis is counted once.
        if (hp <= 0)
            return;

        FlashEffect.create(gameObject,0.5f);
        hp -= damageData.damage;

        if (hp <= 0) {
            TempData.current.crisisFixedRecord += 1;
            MusicSoundController.playSound(dieSFX,1);
            GameObject go = Instantiate(dieEffect);
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            Destroy(gameObject);
        }
        else if (damageData.type == DamageData.DamageType.Electric) {
            // Stopping by name first restarts a fresh 10 seconds instead of running two shakes.
            StopCoroutine("doShock");
            StartCoroutine("doShock");
        }
    }

    public float getHealthRate() {
        // For example 2.5 hp of 5 gives 0.5.
        return hp / hpMax;
    }
    #endregion

    /// <summary>
    /// Jitters around the pose held when the shock began, then clears locked.
    /// </summary>
    IEnumerator doShock() {
        locked = true;
        float time = 10;
        var rotCache = transform.rotation;
        while (time > 0) {
            time -= Time.deltaTime;
            yield return null;
            transform.rotation = rotCache * Quaternion.Euler(Random.Range(-5f,5f),Random.Range(-10f,10f),Random.Range(-5f,5f));
        }
        locked = false;
        yield return null;
    }
    public void onShoot() {
        // The target may have died or left range while the shoot clip played.
        if (!target) return;
        MusicSoundController.playSound(shotSFX,1);
        shootParticle.Play();
        MexicanCannonTaco taco = Instantiate(tacoSource);
        taco.transform.position = shootPoint.position;
        // A tiny random rotation (0.2% toward a random one) scatters the aim point.
        taco.shootTo(Quaternion.Lerp(Quaternion.identity,Random.rotation,0.002f) * target.transform.position,target);
    }
}
