/*
 * Passive weapon that, whenever its cooldown is over, collects one coin on screen and plays a coin
 * icon flying into the HUD. Update scans Coin.list and takes the first coin inside the central
 * viewport area on the camera's side of the planet. It calls that coin's damage to collect it,
 * restarts the cooldown and starts the getCoin animation. It also jitters the magnet image every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Electromagnet : PlayerWeapon {
    public float coolDownDuration = 5f;

    public AudioClip collectSound;
    private float coolDown;

    public Transform magnet;
    public Image coin;
    private Vector3 magnetOriPos;
    private Vector3 coinOriPos;

    public Sprite[] coinFrames;
    private bool coinFlipping;

    void Start() {
        coin.gameObject.SetActive(false);
        magnetOriPos = magnet.transform.localPosition;
        coinOriPos = coin.transform.localPosition;
    }

    void Update() {
        if (coolDown > 0) {
            coolDown -= Time.deltaTime;
        }

        if (getProgress() >= 1) {
            foreach (var coin in Coin.list) {
                var viewportpos = Camera.main.WorldToViewportPoint(coin.transform.position);

                // Viewport box from 0.1 to 0.9 across and 0.2 to 0.8 up; Rect.Contains reads only
                // x and y.
                if (new Rect(0.1f, 0.2f, 0.8f, 0.6f).Contains(viewportpos)) {
                    // A negative dot means the coin's direction from the origin points back
                    // against the camera's view, which leaves out coins on the far side.
                    if (Vector3.Dot(Camera.main.transform.forward, coin.transform.position.normalized) < 0) {
                        coin.damage(new DamageData());
                        coolDown = coolDownDuration;
                        StartCoroutine(getCoin(Camera.main.WorldToScreenPoint(coin.transform.position)));
                        break;
                    }
                }
            }
        }


        magnet.transform.localPosition = magnetOriPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * 1f;

        if (coinFlipping) {
            // Cycles frames at 12 per second; at time 2.5 it shows frame 30 modulo the frame
            // count.
            coin.sprite = coinFrames[(Mathf.FloorToInt(Time.time * 12) % coinFrames.Length)];
        }
    }

    IEnumerator getCoin(Vector3 screenPoint) {
        coinFlipping = true;

        coin.gameObject.SetActive(true);
        coin.transform.position = new Vector3(screenPoint.x, screenPoint.y, 0f);
        coin.transform.localScale = Vector3.one * 0.4f;
        coin.transform.DOLocalMove(coinOriPos, 0.4f);
        coin.transform.DOScale(1f, 0.4f);
        yield return new WaitForSeconds(0.4f);
        coinFlipping = false;
        coin.sprite = coinFrames[0];
        MusicSoundController.playSound(collectSound);

        yield return new WaitForSeconds(0.4f);

        coin.gameObject.SetActive(false);
    }

    public override float getProgress() {
        return 1 - coolDown / coolDownDuration;
    }

    public override bool isPassive() {
        return true;
    }
}
