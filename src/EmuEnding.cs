/*
 * Plays the emu ending: two ball characters fire guns in endless bursts while subtitled lines
 * alternate with camera cuts between player-side and emu-side views. Afterwards a final camera
 * glides to a last view and the result screen appears. startAnimation silences the music, sets up
 * the avatar ball and starts three coroutines: doAnimation for the sequence and one doShooting per
 * shooter. doAnimation owns the timeline and uses the handles kept in shooting1 and shooting2 to
 * stop both shooting coroutines before it restores the music and calls controller.showResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// エミューエンディング
/// </summary>
public class EmuEnding : EndingBase {
    /// <summary>
    /// 歩く音
    /// </summary>
    public AudioSource stepSound;
    /// <summary>
    /// 銃音
    /// </summary>
    public AudioClip shootSound;
    /// <summary>
    /// 鳴き声
    /// </summary>
    public AudioClip[] emuSound;
    /// <summary>
    /// プレイヤーカメラ
    /// </summary>
    public Camera[] playerCameras;
    /// <summary>
    /// エミューカメラ
    /// </summary>
    public Camera[] emuCameras;
    /// <summary>
    /// 最終カメラ
    /// </summary>
    public Camera finalCamera;
    /// <summary>
    /// 最終カメラ位置
    /// </summary>
    public Transform finalCameraDst;
    /// <summary>
    /// 鳥
    /// </summary>
    public Transform birds;
    /// <summary>
    /// 鳥の最終地点
    /// </summary>
    public Vector3 birdsFinalPos;
    /// <summary>
    /// オーストラリア
    /// </summary>
    public CountryBallBackground australiaBall;
    /// <summary>
    /// アバター
    /// </summary>
    public CountryBallBackground avatarBall;
    /// <summary>
    /// Shows the current script line; it is cleared before the sequence starts and again after the
    /// last line.
    /// </summary>
    public Text subtitle;
    /// <summary>
    /// 地面
    /// </summary>
    public GameObject ground;
    /// <summary>
    /// Handles of the two endless doShooting coroutines, kept so doAnimation can stop them at the
    /// end.
    /// </summary>
    private Coroutine shooting1, shooting2;
    public override void startAnimation(GameOverController controller) {
        //背景の音消す
        MusicSoundController.playMusic(null, true);
        //字幕消す
        subtitle.text = string.Empty;
        //アバター
        avatarBall.setCountry(MainData.avatarCountry);
        // The base call activates this object before any coroutine is started, since Unity cannot
        // start a coroutine on an inactive GameObject.
        base.startAnimation(controller);
        //アニメーション
        StartCoroutine("doAnimation");
        //銃マン
        shooting1 = StartCoroutine(doShooting(australiaBall.transform));
        shooting2 = StartCoroutine(doShooting(avatarBall.transform));
    }
    /// <summary>
    /// アニメーション
    /// </summary>
    private IEnumerator doAnimation() {
        //カメラ初期化
        for (int i = 0; i < playerCameras.Length; i++) {
            playerCameras[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < emuCameras.Length; i++) {
            emuCameras[i].gameObject.SetActive(false);
        }
        //足音
        if (MusicSoundController.soundVolume > 0) {
            stepSound.volume = MusicSoundController.soundVolume;
            stepSound.Play();
        }
        yield return new WaitForSeconds(1);
        //テキスト
        script = TextManager.endings.GetList(scriptKey).ToArray();
        // Each line waits up to 2 real-time seconds or a click, cuts the camera, then waits up to
        // 2 more seconds.
        for (int line = 0; line < script.Length; line++) {
            //字幕表示
            subtitle.text = script[line].Replace("[a]", string.Empty);
            float timer = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - timer < 2f && !Input.GetMouseButtonDown(0)) {
                yield return null;
            }
            // One frame on, so the same click does not end the second half too.
            yield return null;
            //カメラ切り替え
            if (line % 2 == 0) {
                for (int i = 0; i < playerCameras.Length; i++) {
                    playerCameras[i].gameObject.SetActive((line / 2) % playerCameras.Length == i);
                }
            } else {
                for (int i = 0; i < emuCameras.Length; i++) {
                    emuCameras[i].gameObject.SetActive((line / 2) % emuCameras.Length == i);
                }
            }
            timer = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - timer < 2f && !Input.GetMouseButtonDown(0)) {
                yield return null;
            }
            yield return null;
        }
        //カメラ初期化
        for (int i = 0; i < playerCameras.Length; i++) {
            playerCameras[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < emuCameras.Length; i++) {
            emuCameras[i].gameObject.SetActive(false);
        }
        //字幕消す
        subtitle.text = string.Empty;
        //地面を消して、最終地点を見せる
        ground.SetActive(false);
        // With the ground hidden, the final camera and the birds move linearly to their end points
        // over the same 3 seconds.
        finalCamera.gameObject.SetActive(true);
        finalCamera.transform.DOMove(finalCameraDst.position, 3).SetEase(Ease.Linear);
        birds.DOMove(birdsFinalPos, 3).SetEase(Ease.Linear);
        yield return new WaitForSeconds(3);
        finalCamera.gameObject.SetActive(false);
        stepSound.Stop();
        // The shooting loops never end on their own, so they are stopped here once the final shot
        // is over.
        StopCoroutine(shooting1);
        StopCoroutine(shooting2);
        yield return new WaitForSeconds(1);
        //音楽流して終わり
        MusicSoundController.playMusic(controller.soundLibrary.music, true);
        controller.showResult();
    }
    /// <summary>
    /// 銃マン
    /// </summary>
    private IEnumerator doShooting(Transform ball) {
        // The starting rotation and gun position are captured once, so each sway and each
        // knockback is relative to them and does not build up over bursts.
        Quaternion ori = ball.localRotation;
        GunFire gun = ball.GetComponentInChildren<GunFire>();
        Vector3 gunPos = gun.transform.localPosition;
        //とりあえず待つ
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        //無限ループ
        while (true) {
            //撃つ前に身体逸らす
            ball.DOLocalRotateQuaternion(ori * Quaternion.Euler(0, Random.Range(-25f, 25f), 0), Random.Range(0.2f, 0.4f)).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.3f);
            //ランダムに数発
            int len = Random.Range(5, 12);
            for (int i = 0; i < len; i++) {
                //煙が出る
                gun.shoot();
                //音出す
                MusicSoundController.playSound(shootSound, 0.5f);
                yield return new WaitForSeconds(0.2f);
                //ノックバック
                gun.transform.localPosition = gunPos + new Vector3(0, 0, -1);
                gun.transform.DOLocalMove(gunPos, 0.2f);
            }
        }
    }
}
