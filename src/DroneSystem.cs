/*
 * Tap weapon that launches a Drone at the ground point under a tap, gated by a cooldown, and may
 * show a line of dialogue in the upper text bubble. Update runs the cooldown down and drives a
 * looping flight sound whose volume follows the last drone in Drone.list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DroneSystem : PlayerWeapon
{
    public GameObject tapEffect;
    public Drone droneSource;
    public AudioSource droneFlight;

    public float coolDownDuration = 1f;
    private float coolDown;

    public override void activite()
    {
        base.activite();

        GameController.instance.upperPanel.leftBall.doIdleAnimation();
        GameController.instance.upperPanel.rightBall.doRemotePickAnimation();
    }

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData e = baseEvent as PointerEventData;
        if (e.dragging)
        {
            return;
        }
        // With coolDownDuration 1 and 0.25 seconds left, progress is 0.75, so the tap is refused
        // with the fail sound.
        if (getProgress() < 1) {
            MusicSoundController.playSound(GameController.instance.commonLibrary.globalSound.failTap);
            return;
        }
        RaycastHit hit;
        if (raycastGround(e.pressPosition, out hit))
        {
            TempData.current.droneRecord++;
            coolDown = coolDownDuration;
            var drone = Instantiate(droneSource);
            drone.init(Camera.main.transform, hit.point);

            createTapEffect(tapEffect, hit);

            // Skips the dialogue when a bubble is already up, so the line on screen is not
            // replaced.
            if (GameController.instance.commonLibrary.upperTextBubble.isShowingText())
            {
                return;
            }

            if (UnityEngine.Random.value < 0.4f)
            {
                var talkList = TextManager.GetList(data.name, "united_state_america");
                GameController.instance.commonLibrary.upperTextBubble.showText(talkList[UnityEngine.Random.Range(0, talkList.Count)], false);
            }
            else
            {
                // Copies into a new list, so the country-specific lines are appended to that copy.
                var talkList = new List<string>(TextManager.GetList(data.name, "common"));
                var specialList = TextManager.GetList(data.name, MainData.avatarCountry.name);
                if (specialList != null)
                {
                    talkList.AddRange(specialList);
                }

                GameController.instance.commonLibrary.upperTextBubble.showText(talkList[UnityEngine.Random.Range(0, talkList.Count)], true);
            }
        }
    }

    public override float getProgress()
    {
        // Runs from 0 just after a launch to 1 when ready; coolDown can step a little below zero,
        // leaving progress slightly above 1.
        return 1 - coolDown / coolDownDuration;
    }

    void Update()
    {
        if (coolDown > 0)
        {
            coolDown -= Time.deltaTime;
        }

        if (MusicSoundController.soundVolume > 0)
        {
            if (Drone.list.Count > 0)
            {
                if (!droneFlight.isPlaying)
                {
                    droneFlight.Play();
                }
                // Volume fades with that drone's flight: halfway through its duration it plays at
                // half of soundVolume.
                var lastT = 1 - Drone.list[Drone.list.Count - 1].getNormalizedTime();
                droneFlight.volume = MusicSoundController.soundVolume * lastT;
            }
            else
            {
                if (droneFlight.isPlaying)
                {
                    droneFlight.Stop();
                }
            }
        }
    }
}
