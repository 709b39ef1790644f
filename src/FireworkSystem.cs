/*
 * Tap weapon that launches a firework above the tapped ground point, damages every IHittable
 * within radius of it and raises happiness by joy. It uses the same drag, cooldown and fail-sound
 * checks as the other tap weapons, with progress reaching 1 once coolDown has run out.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireworkSystem : PlayerWeapon
{
    public float coolDownDuration = 1f;
    public float height = 10f;
    public float radius = 20f;
    public float joy = 0.1f;
    public ParticleSystem fireworkSource;

    public DamageData damage;
    public AudioClip sound;
    private float coolDown;

    public override void activite()
    {
        base.activite();
    }

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData e = (baseEvent as PointerEventData);
        if (e.dragging) {
            return;
        }
        if (getProgress() < 1) {
            MusicSoundController.playSound(GameController.instance.commonLibrary.globalSound.failTap);
            return;
        }
        RaycastHit hit;
        if (raycastGround(e.pressPosition, out hit))
        {
            TempData.current.fireworkRecord++;
            coolDown = coolDownDuration;
            var firework = Instantiate(fireworkSource);
            // Spawns the effect height units out along the surface normal, above the hit.
            firework.transform.position = hit.point + hit.normal * height;

            if (MusicSoundController.soundVolume > 0f)
            {
                MusicSoundController.playSound(sound);
            }            

            var colliders = Physics.OverlapSphere(hit.point, radius);
            foreach (var c in colliders)
            {
                var target = c.GetComponentInParent(typeof(IHittable)) as IHittable;
                if (target != null)
                {
                    var newDamage = damage.clone();
                    // Direction runs from the blast centre to each collider and is set before
                    // DoDamageModify, so modifiers see it.
                    newDamage.direction = c.transform.position - hit.point;
                    GameController.DoDamageModify(this, newDamage);
                    target.damage(newDamage);
                }
            }
            // Happiness rises once per launch that hits ground, however many targets were hit.
            GameController.instance.changeHappiness(joy);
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
