/*
 * Tap weapon that shocks everything around the tapped point. After the drag and cooldown checks it
 * plays a sound, restarts the cooldown and shows a random line in the upper bubble. It then
 * damages every IHittable found within radius of the raycast hit. Cooldown and progress work as in
 * the other tap weapons, with progress reaching 1 once coolDown has run down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ElectricShock : PlayerWeapon
{
    public GameObject tapEffect;
    public AudioClip tapSound;

    public float coolDownDuration = 1f;
    public float radius = 10f;
    public float depress;

    public DamageData damage;
    private float coolDown;

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData e = baseEvent as PointerEventData;
        if (e.dragging)
        {
            return;
        }
        if (getProgress() < 1)
        {
            MusicSoundController.playSound(GameController.instance.commonLibrary.globalSound.failTap);
            return;
        }
        MusicSoundController.playSound(tapSound);
        coolDown = coolDownDuration;
       
        // The cooldown and dialogue come before the raycast, so a tap that hits nothing still uses
        // the charge and speaks.
        if (UnityEngine.Random.value < 0.4f)
        {
            var talkList = TextManager.GetList(data.name, "united_state_america");
            GameController.instance.commonLibrary.upperTextBubble.showText(talkList[UnityEngine.Random.Range(0, talkList.Count)],false);
        }
        else
        {
            var talkList = new List<string>(TextManager.GetList(data.name, "common"));
            var specialList = TextManager.GetList(data.name, MainData.avatarCountry.name);
            if (specialList != null)
            {
                talkList.AddRange(specialList);
            }

            GameController.instance.commonLibrary.upperTextBubble.showText(talkList[UnityEngine.Random.Range(0, talkList.Count)],true);
        }            


        RaycastHit hit;
        if (raycast(e.pressPosition, out hit))
        {
            createTapEffect(tapEffect,hit);

            foreach (var c in Physics.OverlapSphere(hit.point, radius))
            {
                // Searches parents, so a collider on a child part still reaches the IHittable.
                var hitTarget = c.GetComponentInParent(typeof(IHittable)) as IHittable;
                if (hitTarget != null)
                {
                    TempData.current.taserRecord++;

                    var newDamage = damage.clone();
                    GameController.DoDamageModify(this, newDamage);
                    hitTarget.damage(newDamage);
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

    private void OnDrawGizmos()
    {
        // Edit-mode aid: draws the shock radius around the placed tap effect while that effect is
        // active.
        if (!Application.isPlaying && tapEffect.activeSelf)
        {
            Gizmos.DrawWireSphere(tapEffect.transform.position, radius);
        }
    }
}
