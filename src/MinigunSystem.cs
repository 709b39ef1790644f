/*
 * Hold weapon that fires while a pointer is down on the planet. Pointer start stores the event and
 * primes the timer, and pointer end or deactivation drops it. Update spends the accumulated timer
 * one shot at a time: each shot plays a sound and raycasts from the stored pointer's position, and
 * any hittable it hits takes a copy of damage adjusted by GameController.DoDamageModify.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hold weapon: while the pointer is down it fires frequency shots per second at the hittable under
/// the pointer.
/// </summary>
public class MinigunSystem : PlayerWeapon
{
    public GameObject hitEffect;
    public AudioClip shootSound;
    public float frequency = 8f;
    public DamageData damage;

    private PointerEventData pointer;
    private float gunTimer;

    public override void deactivite()
    {
        base.deactivite();
        pointer = null;
    }

    public override void onEarthPointerStart(BaseEventData baseEvent)
    {
        pointer = baseEvent as PointerEventData;
        // The first shot leaves at once.
        gunTimer = 1f;
    }

    public override void onEarthPointerEnd(BaseEventData baseEvent)
    {
        pointer = null;
    }

    void Update()
    {
        if (pointer == null)
        {
            return;
        }
        // Example: at frequency 8 a 0.05 s frame adds 0.4, so a long frame can fire several shots
        // in one Update.
        gunTimer += Time.deltaTime * frequency;
        while (gunTimer >= 1f)
        {
            gunTimer--;
            MusicSoundController.playSound(shootSound, 0.4f);
            RaycastHit hit;
            if (raycast(pointer.position, out hit))
            {
                createTapEffect(hitEffect, hit);
                var target = hit.collider.GetComponentInParent(typeof(IHittable)) as IHittable;
                if (target != null)
                {
                    TempData.current.minigunRecord++;
                    var newDamage = damage.clone();
                    GameController.DoDamageModify(this, newDamage);
                    target.damage(newDamage);
                }
            }
        }
    }
}
