/*
 * Runs the emu-area opening scene: it unlocks the emu content, fades in from black and pans three
 * cameras one after another. Alongside, it plays subtitled lines with random flashback pictures
 * before loading the main menu scene. Start drives the visuals on a fixed clock of 20 seconds per
 * camera. The speak coroutine it starts runs the dialogue on its own clock and alone decides when
 * the scene changes. speak in turn starts doFlashback on a [pic] line and stops it by name after
 * the last line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Emu開幕式
/// </summary>
public class EmuOpeningController : MonoBehaviour {
    /// <summary>
    /// 開幕フェードアウト用オブジェクト
    /// </summary>
    public Image color;
    /// <summary>
    /// BGM
    /// </summary>
    public AudioClip music;
    /// <summary>
    /// 実験画像1
    /// </summary>
    public Camera shot1;
    /// <summary>
    /// 実験画像1の最初の位置
    /// </summary>
    public Vector3 shot1Pos1;
    /// <summary>
    /// 実験画像1の最後の位置
    /// </summary>
    public Vector3 shot1Pos2;
    /// <summary>
    /// 実験画像2
    /// </summary>
    public Camera shot2;
    /// <summary>
    /// 実験画像2の最初の位置
    /// </summary>
    public Vector3 shot2Pos1;
    /// <summary>
    /// 実験画像2の最後の位置
    /// </summary>
    public Vector3 shot2Pos2;
    /// <summary>
    /// 実験画像3
    /// </summary>
    public Camera shot3;
    /// <summary>
    /// 実験画像3の最初の位置
    /// </summary>
    public Vector3 shot3Pos1;
    /// <summary>
    /// 実験画像3の最後の位置
    /// </summary>
    public Vector3 shot3Pos2;
    /// <summary>
    /// フラッシュバック中の黒塗り
    /// </summary>
    public Image flashback;
    /// <summary>
    /// 字幕
    /// </summary>
    public Text subtitle;
    /// <summary>
    /// フラッシュバック用画像
    /// </summary>
    public Sprite[] flashbackPic;
    /// <summary>
    /// EMU-AREA表示
    /// </summary>
    public GameObject logo;
    /// <summary>
    /// アンロック表示
    /// </summary>
    public GameObject unlockText;
    /// <summary>
    /// メインメニューシーン名
    /// </summary>
    public string mainScene;
    /// <summary>
    /// 台詞のID
    /// </summary>
    public string speakKey = "emu_opening";
    /// <summary>
    /// 開幕フェードイン、実験画像フェードインアウト、台詞管理、フラッシュバック命令、シーン移動
    /// </summary>
    private IEnumerator Start() {
        // EMUエリア台詞をプレイ出来るようにする
        MainData.unlockContent("emu");
        shot1.gameObject.SetActive(false);
        shot2.gameObject.SetActive(false);
        logo.SetActive(false);
        unlockText.SetActive(false);
        flashback.gameObject.SetActive(false);
        subtitle.text = string.Empty;
        // 開幕フェードイン
        color.gameObject.SetActive(true);
        // Music is silenced during the 2-second black hold; the track starts only as the overlay
        // begins fading out.
        MusicSoundController.playMusic(null, true);
        yield return new WaitForSeconds(2f);
        // From here the dialogue runs in parallel with the camera pans below.
        StartCoroutine("speak");
        color.CrossFadeAlpha(0f, 2f, false);
        // 音楽開幕
        MusicSoundController.playMusic(music, true);
        // 実験画像フェードイン、アウト
        shot1.gameObject.SetActive(true);
        shot1.transform.position = shot1Pos1;
        // Each shot camera is placed at its start point and moved linearly to its end point over
        // 20 seconds, matching the wait that follows; shot3 is left moving, as the scene change
        // comes from speak.
        shot1.transform.DOMove(shot1Pos2, 20f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(20f);
        shot1.gameObject.SetActive(false);
        shot2.gameObject.SetActive(true);
        shot2.transform.position = shot2Pos1;
        shot2.transform.DOMove(shot2Pos2, 20f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(20f);
        shot2.gameObject.SetActive(false);
        shot3.gameObject.SetActive(true);
        shot3.transform.position = shot3Pos1;
        shot3.transform.DOMove(shot3Pos2, 20f).SetEase(Ease.Linear);
    }
    /// <summary>
    /// 台詞管理
    /// </summary>
    private IEnumerator speak() {
        List<string> texts = TextManager.general.GetList(speakKey);
        foreach(string speak in texts) {
            //フラッシュバック命令
            if (speak == "[pic]") {
                // Started by name because StopCoroutine with a string only stops coroutines that
                // were started with a string.
                StartCoroutine("doFlashback");
                continue;
            }
            if (speak == "[black]") {
                flashback.gameObject.SetActive(false);
                // A zero duration snaps the opening overlay back to fully opaque.
                color.CrossFadeAlpha(1f, 0f, false);
                continue;
            }
            subtitle.text = speak;
            float timer = Time.realtimeSinceStartup;
            // Each subtitle stays for MainData.talkSpeed real-time seconds or until a left click;
            // the extra frame after the loop keeps that click from also skipping the next line.
            while (Time.realtimeSinceStartup - timer < MainData.talkSpeed && !Input.GetMouseButtonDown(0)) {
                yield return null;
            }
            yield return null;
        }
        StopCoroutine("doFlashback");
        flashback.gameObject.SetActive(false);
        subtitle.text = string.Empty;
        yield return null;
        //シーン移動
        logo.SetActive(true);
        yield return new WaitForSeconds(1f);
        unlockText.SetActive(true);
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(mainScene);
    }
    /// <summary>
    /// フラッシュバック画像をランダムに出す
    /// </summary>
    private IEnumerator doFlashback() {
        // リセット
        flashback.CrossFadeAlpha(0f, 0f, false);
        yield return null;
        flashback.gameObject.SetActive(true);
        // 3秒ごとに切り替える
        while (true) {
            // Integer Random.Range excludes the upper bound, so the index always falls inside
            // flashbackPic; each picture snaps to alpha 0.6 and fades to 0.2 over the 3 seconds it
            // stays.
            flashback.sprite = flashbackPic[Random.Range(0, flashbackPic.Length)];
            flashback.CrossFadeAlpha(0.6f, 0f, false);
            flashback.CrossFadeAlpha(0.2f, 3f, false);
            yield return new WaitForSeconds(3f);
        }
    }
    /// <summary>
    /// 始点と終点を結ぶ線を引く
    /// </summary>
    private void OnDrawGizmos() {
        // Only the path of the first shot camera is drawn.
        Gizmos.DrawLine(shot1Pos1, shot1Pos2);
    }
}
