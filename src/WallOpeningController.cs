/*
 * Plays the wall-opening cutscene as one Start coroutine and then loads mainScene. A car drives in
 * first. Each line of the general pack under speakKey is then handled by its prefix: "[us]" and
 * "[mx]" switch to that side's camera and bubble and wait, and "[us_turn]" turns the avatar and
 * the usa ball. Afterwards the end page, logo and unlock text appear before the scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using bririnor;
using DG.Tweening;

public class WallOpeningController : MonoBehaviour
{
    public GameObject logo;
    public GameObject unlockText;

    public Camera cameraUS;
    public Camera cameraMexico;

    public Transform car;

    public CountryBallBackground avatar;
    public CountryBallBackground usa;
    public CountryBallBackground mexico;

    public Canvas talkUS;
    public Canvas talkMexico;

    public AudioClip talkSound;

    public GameObject endPage;

    public string mainScene;
    public AudioClip driveSound;

    public string speakKey = "wall_opening";

    IEnumerator Start()
    {
        logo.SetActive(false);
        unlockText.SetActive(false);

        avatar.setCountry(MainData.avatarCountry);

        MusicSoundController.playMusic();
        talkUS.gameObject.SetActive(false);
        talkMexico.gameObject.SetActive(false);
        cameraUS.gameObject.SetActive(true);
        cameraMexico.gameObject.SetActive(false);

        var speakList = TextManager.general.GetList(speakKey);

        // Unlocks the content as soon as the cutscene starts, before any of it plays.
        MainData.unlockContent("wall");

        Vector3 carOriPos = car.position;
        // Moves the car 72 units back along its facing, so the 2-second DOMove drives it forward
        // to where it was placed.
        car.position = carOriPos - car.forward * 72f;
        yield return null;
        MusicSoundController.playSound(driveSound);
        yield return new WaitForSeconds(1);
        car.DOMove(carOriPos, 2f);
        yield return new WaitForSeconds(2f);

        // Tracks which camera is showing, so cameras and bubbles are swapped only when the speaker
        // changes.
        bool camUS = true;
        print(speakList.Count);
        avatar.transform.DOLocalRotate(new Vector3(0, -20, 0), 0.5f);
        foreach(string speak in speakList)
        {
            bool speakWait = false;
            if (speak.StartsWith("[us]"))
            {
                speakWait = true;
                if (!camUS)
                {
                    talkUS.gameObject.SetActive(false);
                    talkMexico.gameObject.SetActive(false);
                    cameraUS.gameObject.SetActive(true);
                    cameraMexico.gameObject.SetActive(false);
                    camUS = true;
                }

                MusicSoundController.playSound(talkSound);
                var printText = speak.Replace("[us]", string.Empty);
                talkUS.gameObject.SetActive(true);
                talkUS.GetComponentInChildren<Text>().text = printText;
                speakWait = true;
            }
            else if (speak.StartsWith("[mx]"))
            {
                speakWait = true;
                if (camUS)
                {
                    talkUS.gameObject.SetActive(false);
                    talkMexico.gameObject.SetActive(false);
                    cameraUS.gameObject.SetActive(false);
                    cameraMexico.gameObject.SetActive(true);
                    camUS = false;
                }

                MusicSoundController.playSound(talkSound);
                var printText = speak.Replace("[mx]", string.Empty);
                talkMexico.gameObject.SetActive(true);
                talkMexico.GetComponentInChildren<Text>().text = printText;
            }
            else if (speak.StartsWith("[us_turn]"))
            {
                if (!camUS)
                {
                    talkUS.gameObject.SetActive(false);
                    talkMexico.gameObject.SetActive(false);
                    cameraUS.gameObject.SetActive(true);
                    cameraMexico.gameObject.SetActive(false);
                    camUS = true;
                }
                avatar.transform.DOLocalRotate(new Vector3(0, -40, 0), 0.5f);
                usa.transform.DOLocalRotate(new Vector3(0, -60, 0), 0.5f);
                // Waits out the 0.5-second turn before the next line.
                yield return new WaitForSeconds(0.5f);
            }

            if (speakWait)
            {
                // Real time ignores timeScale, so the 4-second limit holds even while the game is
                // paused.
                float timer = Time.realtimeSinceStartup;
                while (speakWait && Time.realtimeSinceStartup - timer < 4 && !Input.GetMouseButtonDown(0))
                {
                    yield return null;
                }
                // The extra frame stops the click that ended this wait from also ending the next
                // line's wait in the same frame.
                yield return null;
            }            
        }
        // Clears both bubbles and cameras before the end page appears.
        talkUS.gameObject.SetActive(false);
        talkMexico.gameObject.SetActive(false);
        cameraUS.gameObject.SetActive(false);
        cameraMexico.gameObject.SetActive(false);

        endPage.SetActive(true);
        yield return null;

        logo.SetActive(true);
        yield return new WaitForSeconds(1f);
        unlockText.SetActive(true);

        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(mainScene);
    }

    void Update()
    {

    }
}
