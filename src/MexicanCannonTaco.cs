/*
 * A thrown projectile: shootTo stores the aim point and target, randomizes spin and arc height and
 * runs doShoot, which waits for the inherited doThrow arc, then damages each hittable with a
 * collider within 20 units of the landing point and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MexicanCannonTaco : Projectile {
    [System.NonSerialized]
    public Ally target;
    [System.NonSerialized]
    public Vector3 targetPosition;
    public AudioClip hitSFX;
    public GameObject hitVFX;
    private Vector3 targetPos;
    public DamageData damage;
    public ParticleSystem particle;
    public float range = 5;

    public MexicanCannon sender;
    public void shootTo(Vector3 targetPos,Ally target) {
        this.targetPos = targetPos;
        this.target = target;

        transform.rotation = Random.rotation;
        // A throwHeight of 10 becomes anywhere from 9 to 11.
        throwHeight *= Random.Range(0.9f,1.1f);

        StartCoroutine("doShoot");
    }
    IEnumerator doShoot() {
        yield return StartCoroutine(doThrow(targetPos));
        particle.Stop();
        // Unparenting lets the trail's live particles finish; it is removed after the longer of
        // its constant or maximum start lifetime.
        particle.transform.parent = null;
        Destroy(particle.gameObject,Mathf.Max(particle.main.startLifetime.constant,particle.main.startLifetime.constantMax));

        MusicSoundController.playSound(hitSFX,1);

        WallGameController wallMain = GameController.getInstance<WallGameController>();
        // A target with several colliders within the blast is hit once.
        var hitList = new HashSet<IHittable>();
        foreach (Collider col in Physics.OverlapSphere(transform.position,20)) {
            var hittable = (IHittable)col.GetComponentInParent(typeof(IHittable));
            if (hittable != null && hitList.Add(hittable)) {
                MonoBehaviour mono = (MonoBehaviour)hittable;
                // The wall player's own object loses wall health through changeHealth instead of
                // receiving DamageData.
                if (wallMain && wallMain.us.gameObject == mono.gameObject) {
                    wallMain.changeHealth(-damage.damage);
                }
                else {
                    // Each victim gets a clone tagged with this taco as sender.
                    DamageData receiveDamage = this.damage.clone();
                    receiveDamage.sender = this;
                    hittable.damage(receiveDamage);
                }
            }
        }

        GameObject vfx = Instantiate(this.hitVFX);
        vfx.transform.position = transform.position;
        vfx.transform.forward = transform.position;
        Destroy(gameObject);
    }
}
