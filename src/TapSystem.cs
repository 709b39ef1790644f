/*
 * Tap weapon that raycasts from where a tap was pressed and plays the effect at any hit. Only when
 * a hittable is hit does it count the tap, play the sound and deal a copy of damage adjusted by
 * GameController.DoDamageModify.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tap weapon: damages the hittable under the tap.
/// </summary>
public class TapSystem : PlayerWeapon
{
    public GameObject tapEffect;
    public AudioClip tapSound;
    public DamageData damage;

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData e = baseEvent as PointerEventData;
        // A tap that ends a drag is ignored.
        if (e.dragging)
        {
            return;
        }
        RaycastHit hit;
        if (raycast(e.pressPosition, out hit))
        {
            createTapEffect(tapEffect, hit);
            var target = hit.collider.GetComponentInParent(typeof(IHittable)) as IHittable;
            if (target != null)
            {
                TempData.current.tapRecord++;
                MusicSoundController.playSound(tapSound);

                var newDamage = damage.clone();
                GameController.DoDamageModify(this, newDamage);
                target.damage(newDamage);
            }
        }
    }
}
