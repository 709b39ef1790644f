/*
 * An ending cutscene with the US, Swiss and avatar balls across two camera shots. Awake shows the
 * first shot with every bubble hidden and gives the avatar a sad face. startAnimation starts the
 * music and doAnimation, which plays the tagged script one bubble at a time and waits up to 4
 * seconds or for a click after each spoken line. The [camera] tag cuts to the second shot and
 * switches to a worried face. Finally it shows the black overlay and asks the controller for the
 * result. Meanwhile Update keeps the heartbeat textures scrolling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObesityEnding : EndingBase
{
	public CountryBallBackground countryUS;

	public CountryBallBackground countrySwiss;

	public CountryBallBackground countryAvatar;

	public Camera camera1;

	public Canvas canvas1;

	public GameObject text1BubbleUS;

	public GameObject text1BubbleSwiss;

	public GameObject text1BubbleAvatar;

	public Camera camera2;

	public Canvas canvas2;

	public GameObject text2BubbleSwiss;

	public GameObject text2BubbleAvatar;

	public Texture2D faceSad;

	public Texture2D faceWorry;

	public Renderer[] heartBeat;

	public GameObject black;

	private void Awake()
	{
		setAvatar(countryAvatar);
		camera1.gameObject.SetActive(true);
		canvas1.gameObject.SetActive(true);
		text1BubbleUS.gameObject.SetActive(false);
		text1BubbleSwiss.gameObject.SetActive(false);
		text1BubbleAvatar.gameObject.SetActive(false);
		camera2.gameObject.SetActive(false);
		canvas2.gameObject.SetActive(false);
		text2BubbleSwiss.gameObject.SetActive(false);
		text2BubbleAvatar.gameObject.SetActive(false);
		countryAvatar.setFace(faceSad);
		countryAvatar.setDefaultFace(faceSad);
		black.SetActive(false);
	}

	public override void startAnimation(GameOverController controller)
	{
		base.startAnimation(controller);
		MusicSoundController.playMusic(controller.soundLibrary.music);
		StartCoroutine("doAnimation");
	}

	private IEnumerator doAnimation()
	{
		yield return null;
		script = TextManager.endings.GetList(scriptKey).ToArray();
		yield return new WaitForSeconds(2f);
		int shot = 0;
		foreach (string str in script)
		{
			// All five bubbles are hidden before each line, so at most one is visible at a time.
			bool talk = false;
			text1BubbleUS.gameObject.SetActive(false);
			text1BubbleSwiss.gameObject.SetActive(false);
			text1BubbleAvatar.gameObject.SetActive(false);
			text2BubbleSwiss.gameObject.SetActive(false);
			text2BubbleAvatar.gameObject.SetActive(false);
			if (str.StartsWith("[av]"))
			{
				MusicSoundController.playSound(controller.soundLibrary.talk);
				string text = str.Replace("[av]", string.Empty);
				// shot is 0 before [camera] and 1 after, which selects the bubble for the current
				// shot.
				GameObject bubble = ((shot != 0) ? text2BubbleAvatar : text1BubbleAvatar);
				bubble.SetActive(true);
				bubble.GetComponentInChildren<Text>().text = text;
				talk = true;
			}
			else if (str.StartsWith("[us]"))
			{
				MusicSoundController.playSound(controller.soundLibrary.talk);
				string text = str.Replace("[us]", string.Empty);
				// The US has only a first-shot bubble, and this line always uses it whatever the
				// shot is.
				text1BubbleUS.SetActive(true);
				text1BubbleUS.GetComponentInChildren<Text>().text = text;
				talk = true;
			}
			else if (str.StartsWith("[sw]"))
			{
				MusicSoundController.playSound(controller.soundLibrary.talk);
				string text = str.Replace("[sw]", string.Empty);
				GameObject bubble = ((shot != 0) ? text2BubbleSwiss : text1BubbleSwiss);
				bubble.SetActive(true);
				bubble.GetComponentInChildren<Text>().text = text;
				talk = true;
			}
			else if (str.StartsWith("[camera]"))
			{
				camera1.gameObject.SetActive(false);
				canvas1.gameObject.SetActive(false);
				camera2.gameObject.SetActive(true);
				canvas2.gameObject.SetActive(true);
				shot = 1;
				// The face changes to worried one second after the cut, and one more second passes
				// before the next line.
				yield return new WaitForSeconds(1f);
				countryAvatar.setFace(faceWorry);
				countryAvatar.setDefaultFace(faceWorry);
				yield return new WaitForSeconds(1f);
			}
			if (talk)
			{
				// Real time is used, so Time.timeScale does not affect the 4-second limit; a click
				// ends the wait early.
				float timer = Time.realtimeSinceStartup;
				while (Time.realtimeSinceStartup - timer < 4f && !Input.GetMouseButtonDown(0))
				{
					yield return null;
				}
			}
			// This frame stops the click that ended one wait from also skipping the next line.
			yield return null;
		}
		// Only the second-shot bubbles are hidden here. Without a [camera] line, the last
		// first-shot bubble stays shown.
		text2BubbleSwiss.gameObject.SetActive(false);
		text2BubbleAvatar.gameObject.SetActive(false);
		black.SetActive(true);
		controller.showResult();
	}

	private void Update()
	{
		foreach (Renderer renderer in heartBeat)
		{
			// renderer.material gives each renderer its own material instance. The x offset grows
			// by elapsed seconds, so the texture scrolls one texture width per second.
			Vector2 mainTextureOffset = renderer.material.mainTextureOffset;
			mainTextureOffset.x += Time.deltaTime;
			renderer.material.mainTextureOffset = mainTextureOffset;
		}
	}
}
