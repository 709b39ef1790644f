/*
 * An ending cutscene in two camera shots, each with one text bubble. doAnimation resets both shots
 * and loads the script, then shows lines in the first bubble until a [camera] line switches camera
 * and bubble; all later lines go to the second bubble. Each line plays the talk sound and waits up
 * to 4 seconds or for a click, and at the end the controller shows the result.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SanctionEnding : EndingBase
{
	public Camera camera1;

	public Camera camera2;

	public GameObject textBubble1;

	public GameObject textBubble2;

	public CountryBallBackground player;

	private void Awake()
	{
		setAvatar(player);
	}

	public override void startAnimation(GameOverController controller)
	{
		base.startAnimation(controller);
		MusicSoundController.playMusic(controller.soundLibrary.music);
		StartCoroutine("doAnimation");
	}

	private IEnumerator doAnimation()
	{
		textBubble1.SetActive(false);
		textBubble2.SetActive(false);
		camera1.gameObject.SetActive(true);
		camera2.gameObject.SetActive(false);
		yield return null;
		script = TextManager.endings.GetList(scriptKey).ToArray();
		// The player's country is replaced only when MainData.avatarCountry is set.
		if (MainData.avatarCountry)
		{
			player.country = MainData.avatarCountry;
		}
		yield return new WaitForSeconds(1f);
		textBubble1.SetActive(true);
		int step = 0;
		foreach (string str in script)
		{
			if (step == 0)
			{
				// [camera] is matched only as a whole line and only in step 0; in step 1 the same
				// text would be shown as dialogue.
				if (str == "[camera]")
				{
					textBubble1.SetActive(false);
					textBubble2.SetActive(true);
					camera1.gameObject.SetActive(false);
					camera2.gameObject.SetActive(true);
					step = 1;
					continue;
				}
				MusicSoundController.playSound(controller.soundLibrary.talk);
				textBubble1.GetComponentInChildren<Text>().text = str;
				float timer = Time.realtimeSinceStartup;
				while (Time.realtimeSinceStartup - timer < 4f && !Input.GetMouseButtonDown(0))
				{
					yield return null;
				}
				// The extra frame keeps the click that ended this wait from also ending the next
				// one.
				yield return null;
				continue;
			}
			MusicSoundController.playSound(controller.soundLibrary.talk);
			textBubble2.GetComponentInChildren<Text>().text = str;
			float timer2 = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - timer2 < 4f && !Input.GetMouseButtonDown(0))
			{
				yield return null;
			}
			yield return null;
		}
		controller.showResult();
	}
}
