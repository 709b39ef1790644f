/*
 * Plays a short ending in which the avatar ball, drawn once more with an extra material, talks
 * through a two-speaker script and then hands control back to the game-over screen. startAnimation
 * starts the music and the doAnimation coroutine. doAnimation loads the script lines and shows
 * each tagged line in one of two speech bubbles. It also runs a fade command and finally calls
 * controller.showResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// エミューエンディング、イギリスエンド用
/// いやミュエンド用に倒されたUSAが燃えてるだけのエンディング
/// </summary>
public class BurnEnding : EndingBase {
    public Camera camera;
    public Image fade;
    public GameObject textBubble1;
    public GameObject textBubble2;
    public CountryBallBackground player;
    public Material knotMaterial;
    /// <summary>
    /// Applies the avatar's country and decoration to the player ball as soon as this object first
    /// becomes active, which base.startAnimation can trigger.
    /// </summary>
    private void Awake() {
        setAvatar(player);
    }
    public override void startAnimation(GameOverController controller) {
        base.startAnimation(controller);
        // 音再生
        MusicSoundController.playMusic(controller.soundLibrary.music, true);
        StartCoroutine("doAnimation");
    }
    private IEnumerator doAnimation() {
        // 会話 
        textBubble1.SetActive(false);
        textBubble2.SetActive(false);
        yield return null;
        // A list under scriptKey with the _ios suffix is used when it exists; otherwise the plain
        // scriptKey list is used.
        if (TextManager.endings.HasList(scriptKey + "_ios")) {
            script = TextManager.endings.GetList(scriptKey + "_ios").ToArray();
        } else {
            script = TextManager.endings.GetList(scriptKey).ToArray();
        }

        // The country is overridden only when MainData.avatarCountry is set.
        if (MainData.avatarCountry) {
            player.setCountry(MainData.avatarCountry);
        }
        yield return null;
        // ノットマテリアル追加
        {
            List<Material> matList = new List<Material>();
            // Appending knotMaterial after the existing materials adds one more material slot, and
            // Unity draws the last submesh again with each extra material, so the ball is rendered
            // once more with it.
            matList.AddRange(player.renderer.sharedMaterials);
            matList.Add(knotMaterial);
            player.renderer.sharedMaterials = matList.ToArray();
        }
        yield return new WaitForSeconds(1);
        // Lines starting with [a] or [b] go to bubble 1 or bubble 2, and [fade] fades the overlay
        // out; a line with none of these tags is skipped with no wait.
        foreach (string str in script) {

            if (str.StartsWith("[a]")) {
                MusicSoundController.playSound(controller.soundLibrary.talk, 1f);
                textBubble1.SetActive(true);
                textBubble2.SetActive(false);
                // Replace strips every occurrence of the tag, not only the leading one.
                textBubble1.GetComponentInChildren<Text>().text = str.Replace("[a]", string.Empty);
                float timer = Time.realtimeSinceStartup;
                // Waits up to 4 real-time seconds and ends early on a left click; the extra frame
                // after the loop keeps that same click from also ending the next line's wait.
                while (Time.realtimeSinceStartup - timer < 4f && !Input.GetMouseButtonDown(0)) {
                    yield return null;
                }
                yield return null;
            }
            if (str.StartsWith("[b]")) {
                MusicSoundController.playSound(controller.soundLibrary.talk, 1f);
                textBubble1.SetActive(false);
                textBubble2.SetActive(true);
                textBubble2.GetComponentInChildren<Text>().text = str.Replace("[b]", string.Empty);
                float timer = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - timer < 4f && !Input.GetMouseButtonDown(0)) {
                    yield return null;
                }
                yield return null;
            }
            if (str.StartsWith("[fade]")) {
                textBubble1.SetActive(false);
                textBubble2.SetActive(false);
                // Fades the overlay to transparent over 2 seconds and waits for it, then
                // deactivates it and pauses another second.
                fade.CrossFadeAlpha(0, 2, true);
                yield return new WaitForSeconds(2);
                fade.gameObject.SetActive(false);
                yield return new WaitForSeconds(1);
            }
        }
        // 会話終了


        textBubble1.SetActive(false);
        textBubble2.SetActive(false);
        controller.showResult();

    }
}
