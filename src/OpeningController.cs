/*
 * Plays the opening scene only once. It unlocks "opening", silences music and blanks the camera,
 * and if the opening was already played it loads nextScene at once. Otherwise it marks the opening
 * as played, plays a spotlight sound as the view appears, spins the chair, and starts the music.
 * It then shows each line from the localized list until talkSpeed seconds pass or the player
 * clicks. Finally it either unloads the scene and runs the game-over preview fallback or loads
 * nextScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class OpeningController : MonoBehaviour
{
	public CountryBallBackground usa;
	public Transform chair;
	
	public Camera mainCamera;
	public string nextScene;

	public Text speakText;
	public GameObject speakRoot;

	public string speakKey = "opening";
	public string speakIosKey = "opening_ios";

	[System.Serializable]
	public class SoundLibrary
	{
		public AudioClip music;
		public AudioClip spotlight;
		public AudioClip chairSpin;
		public AudioClip chatBubble;
	}
	public SoundLibrary soundLibrary;
	public GameObject cigar;
	
	IEnumerator Start()
	{
		MainData.unlockContent("opening");
		MusicSoundController.playMusic(null);
		
		speakRoot.SetActive(false);
		// The original mask is kept so the view can be restored just after the spotlight sound;
		// mask 0 renders nothing in the meantime.
		int culling = mainCamera.cullingMask;
		mainCamera.cullingMask = 0;
		
		if (MainData.settingData.openingPlayed)
		{
			Application.LoadLevel(nextScene);

			yield break;
		}
		
		MainData.settingData.openingPlayed = true;
		
		yield return new WaitForSeconds(1);

		MusicSoundController.playSound(soundLibrary.spotlight);

		yield return new WaitForSeconds(0.1f);

		mainCamera.cullingMask = culling;

		yield return new WaitForSeconds(2);

		MusicSoundController.playSound(soundLibrary.chairSpin);

		chair.DORotate(new Vector3(0, 180, 0), 2);

		yield return new WaitForSeconds(1);

		MusicSoundController.playMusic(soundLibrary.music);
		speakRoot.SetActive(true);

		// Talk
		List<string> ts = TextManager.general.GetList(speakKey);
		foreach (var speak in ts)
		{
			MusicSoundController.playSound(soundLibrary.chatBubble);
			speakRoot.transform.localScale = Vector3.zero;
			speakRoot.transform.DOScale(1, 0.5f).SetEase(DG.Tweening.Ease.OutBack);

			speakText.text = speak;

			float timer = Time.realtimeSinceStartup;
			// Real time ignores timeScale; a click ends the current line early.
			while (Time.realtimeSinceStartup - timer < MainData.talkSpeed && !Input.GetMouseButtonDown(0))
			{
				yield return null;
			}

			// The extra frame lets the click that ended one line expire, since GetMouseButtonDown
			// stays true for that whole frame and would otherwise skip the next line at once.
			yield return null;
		}
		
		if (MainData.gameoverPreview)
		{
			Application.UnloadLevel("opening");
			MainData.gameoverPreview = false;
			MainData.gameoverPreviewFallback();
		}
		else
		{
			Application.LoadLevel(nextScene);
		}
	}

	void Update()
	{

	}
}
