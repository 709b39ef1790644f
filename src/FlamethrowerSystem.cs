/*
 * Tap weapon that, once its cooldown is over, finds where a non-drag tap meets the planet's sphere
 * and sets a flame on each hittable within radius of that point, removing each flame after
 * burnDuration seconds. A tap during the cooldown only plays the fail sound. Update counts the
 * cooldown down, and getProgress turns it into the ready fraction this tap checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tap weapon: sets every hittable within radius of the tapped ground point burning for
/// burnDuration seconds, after cooldown.
/// </summary>
public class FlamethrowerSystem : PlayerWeapon
{
    public GameObject tapEffect;
    public AudioClip sound;
    public FlameBurn flameSource;

    public float coolDownDuration = 1f;
    public float radius = 10f;
    public float burnDuration = 3f;
    private float coolDown;

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData e = baseEvent as PointerEventData;
        if (e.dragging)
        {
            return;
        }
        // Example: coolDownDuration 1 with 0.25 s left gives progress 0.75, so the tap fails.
        if (getProgress() < 1)
        {
            MusicSoundController.playSound(GameController.instance.commonLibrary.globalSound.failTap);
            return;
        }
        RaycastHit hit;
        if (raycastGround(e.pressPosition, out hit))
        {
            TempData.current.flamethrowRecord++;
            // A tap that misses the sphere starts no cooldown.
            coolDown = coolDownDuration;
            createTapEffect(tapEffect, hit);
            MusicSoundController.playSound(sound);

            // A target with several colliders burns once.
            var burning = new HashSet<Component>();
            foreach (var c in Physics.OverlapSphere(hit.point, radius))
            {
                var target = c.GetComponentInParent(typeof(IHittable));
                if (target != null && burning.Add(target))
                {
                    var burn = Instantiate(flameSource);
                    // Parented to the target, the flame follows it and goes with it if the target
                    // is destroyed first.
                    burn.transform.parent = target.transform;
                    burn.transform.localPosition = Vector3.zero;
                    Destroy(burn.gameObject, burnDuration);
                }
            }
        }
    }

    public override float getProgress()
    {
        return 1 - coolDown / coolDownDuration;
    }

    void Update()
    {
        if (coolDown > 0)
        {
            coolDown -= Time.deltaTime;
        }
    }
}
