/*
 * An ending cutscene that scatters random country balls over two areas and then plays a tagged
 * script across two camera shots. Start places the balls and pushes apart any that are closer than
 * 16 units. doAnimation shows the player or USA speech canvas for the current shot and triggers
 * the rotate, gun and camera actions. After each spoken line it waits up to 4 seconds or for a
 * click. When the script ends, it hides the canvases, switches music and asks the controller to
 * show the result. OnUSAnimationMessage plays the pick and reload sounds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoWallEnding : EndingBase
{
	public Camera camera1;

	public Camera camera2;

	public Transform camera2Spot2;

	public CountryBallBackground player;

	public CountryBallBackground america;

	public CountryBallBackground countrySource;

	public Animation americaAnimation;

	public Transform spawnFrontRef;

	public Transform spawnBackRef;

	public int countryFrontNum;

	public int countryBackNum;

	public Canvas canvas1player;

	public Canvas canvas1usa;

	public Canvas canvas2player;

	public Canvas canvas2usa;

	public AudioClip pickSound;

	public AudioClip reloadSound;

	public AudioClip music;

	private List<CountryBallBackground> frontBalls = new List<CountryBallBackground>();

	private List<CountryBallBackground> backBalls = new List<CountryBallBackground>();

	private void Start()
	{
		MusicSoundController.playMusic();
		camera1.gameObject.SetActive(true);
		camera2.gameObject.SetActive(false);
		setAvatar(player);
		canvas1player.gameObject.SetActive(false);
		canvas1usa.gameObject.SetActive(false);
		canvas2player.gameObject.SetActive(false);
		canvas2usa.gameObject.SetActive(false);
		// The first countryFrontNum balls go in the front area and the rest in the back. Each gets
		// a random country from MainData.countryList, so that list must not be empty.
		for (int i = 0; i < countryFrontNum + countryBackNum; i++)
		{
			CountryBallBackground ball = Instantiate(countrySource);
			ball.setCountry(MainData.countryList[Random.Range(0, MainData.countryList.Count)]);
			bool front = i < countryFrontNum;
			Transform spawnRef = front ? spawnFrontRef : spawnBackRef;
			// The corners are spawnRef's local unit square on its XZ plane, so the area's size,
			// shape and angle come from that transform.
			Vector3 corner00 = spawnRef.TransformPoint(new Vector3(0f, 0f, 0f));
			Vector3 corner10 = spawnRef.TransformPoint(new Vector3(1f, 0f, 0f));
			Vector3 corner11 = spawnRef.TransformPoint(new Vector3(1f, 0f, 1f));
			Vector3 corner01 = spawnRef.TransformPoint(new Vector3(0f, 0f, 1f));
			// This is bilinear sampling: t picks matching points on the 00–10 and 01–11 edges, and
			// a second random value blends between them. For example, t = 0.5 and 0.25 gives the
			// midpoint across, a quarter of the way toward the far edge.
			float t = Random.value;
			Vector3 position = Vector3.Lerp(Vector3.Lerp(corner00, corner10, t), Vector3.Lerp(corner01, corner11, t), Random.value);
			ball.transform.position = position;
			ball.transform.localEulerAngles = new Vector3(0f, Random.Range(-45f, 45f));
			// Parenting after placement keeps the world position that was just set.
			ball.transform.parent = transform;
			if (front)
			{
				frontBalls.Add(ball);
			}
			else
			{
				backBalls.Add(ball);
			}
		}
		// Three relaxation passes push apart any pair in the same group that is closer than 16
		// units. Front and back balls are never compared. One push can create a new overlap, so
		// some pairs may still be close afterwards.
		for (int j = 0; j < 3; j++)
		{
			for (int k = 0; k < frontBalls.Count; k++)
			{
				for (int l = k + 1; l < frontBalls.Count; l++)
				{
					Vector3 offset = frontBalls[k].transform.position - frontBalls[l].transform.position;
					if (offset.magnitude < 16f)
					{
						// Each ball moves half the shortfall. For example, two balls 10 apart each
						// move 3 units and end up 16 apart. Balls at the same spot get a zero
						// offset and stay where they are.
						offset = offset.normalized * (16f - offset.magnitude);
						frontBalls[k].transform.position += offset / 2f;
						frontBalls[l].transform.position -= offset / 2f;
					}
				}
			}
			for (int m = 0; m < backBalls.Count; m++)
			{
				for (int n = m + 1; n < backBalls.Count; n++)
				{
					Vector3 offset = backBalls[m].transform.position - backBalls[n].transform.position;
					if (offset.magnitude < 16f)
					{
						offset = offset.normalized * (16f - offset.magnitude);
						backBalls[m].transform.position += offset / 2f;
						backBalls[n].transform.position -= offset / 2f;
					}
				}
			}
		}
	}

	public override void startAnimation(GameOverController controller)
	{
		base.startAnimation(controller);
		StartCoroutine("doAnimation");
	}

	private IEnumerator doAnimation()
	{
		// Lines come from the endings text table under scriptKey; each line's leading tag decides
		// what happens.
		script = TextManager.endings.GetList(scriptKey).ToArray();
		yield return new WaitForSeconds(1f);
		canvas1usa.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		// shot is 0 for the first camera's canvases; the [camera] tag sets it to 1, so later lines
		// use the second shot's canvases.
		int shot = 0;
		foreach (string str in script)
		{
			// canvas1usa is not hidden here, so the USA's first-shot bubble stays up across lines
			// until [camera] turns it off.
			canvas1player.gameObject.SetActive(false);
			canvas2player.gameObject.SetActive(false);
			canvas2usa.gameObject.SetActive(false);
			// Only the spoken tags set speakWait; the action tags wait their own fixed second
			// instead.
			bool speakWait = false;
			if (str.StartsWith("[av]"))
			{
				MusicSoundController.playSound(controller.soundLibrary.talk);
				// Replace removes the tag wherever it appears in the line, not only at the start.
				string text = str.Replace("[av]", string.Empty);
				Canvas canvas = ((shot != 0) ? canvas2player : canvas1player);
				canvas.gameObject.SetActive(true);
				canvas.GetComponentInChildren<Text>().text = text;
				speakWait = true;
			}
			else if (str.StartsWith("[av_rotate]"))
			{
				player.transform.DORotate(new Vector3(0f, 45f, 0f), 0.5f).SetEase(Ease.OutSine);
				yield return new WaitForSeconds(1f);
			}
			else if (str.StartsWith("[us]"))
			{
				MusicSoundController.playSound(controller.soundLibrary.talk);
				string text = str.Replace("[us]", string.Empty);
				Canvas canvas = ((shot != 0) ? canvas2usa : canvas1usa);
				canvas.gameObject.SetActive(true);
				canvas.GetComponentInChildren<Text>().text = text;
				speakWait = true;
			}
			else if (str.StartsWith("[us_gun]"))
			{
				camera2.transform.DOMove(camera2Spot2.position, 0.5f).SetEase(Ease.OutSine);
				americaAnimation.Play("usa_pullGun");
				yield return new WaitForSeconds(1f);
			}
			else if (str.StartsWith("[us_up]"))
			{
				america.resetPose();
				america.idleAnimations = new AnimationClip[0];
				americaAnimation.Play("Idle02");
			}
			else if (str.StartsWith("[camera]"))
			{
				canvas1usa.gameObject.SetActive(false);
				camera1.gameObject.SetActive(false);
				camera2.gameObject.SetActive(true);
				shot = 1;
				yield return new WaitForSeconds(1f);
			}
			float timer = Time.realtimeSinceStartup;
			// Real time is used, so Time.timeScale does not stretch the wait, and a click in any
			// frame ends it early. When speakWait is false the loop is skipped.
			while (speakWait && Time.realtimeSinceStartup - timer < 4f && !Input.GetMouseButtonDown(0))
			{
				yield return null;
			}
			// The extra frame keeps the click that ended one wait from also ending the next one,
			// because GetMouseButtonDown stays true for that whole frame.
			yield return null;
		}
		// canvas1usa is included here because it is still visible if the script had no [camera]
		// tag.
		canvas1player.gameObject.SetActive(false);
		canvas1usa.gameObject.SetActive(false);
		canvas2player.gameObject.SetActive(false);
		canvas2usa.gameObject.SetActive(false);
		MusicSoundController.playMusic(music);
		controller.showResult();
	}

	/// <summary>
	/// Outlines both spawn areas in the editor, using the same corners that Start uses.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		foreach (Transform spawnRef in new Transform[] { spawnFrontRef, spawnBackRef })
		{
			if (spawnRef != null)
			{
				Vector3 corner00 = spawnRef.TransformPoint(new Vector3(0f, 0f, 0f));
				Vector3 corner10 = spawnRef.TransformPoint(new Vector3(1f, 0f, 0f));
				Vector3 corner11 = spawnRef.TransformPoint(new Vector3(1f, 0f, 1f));
				Vector3 corner01 = spawnRef.TransformPoint(new Vector3(0f, 0f, 1f));
				Gizmos.DrawLine(corner00, corner10);
				Gizmos.DrawLine(corner10, corner11);
				Gizmos.DrawLine(corner11, corner01);
				Gizmos.DrawLine(corner01, corner00);
			}
		}
	}

	/// <summary>
	/// Values other than pick and reload are ignored.
	/// </summary>
	public void OnUSAnimationMessage(string value)
	{
		if (value == "pick")
		{
			MusicSoundController.playSound(pickSound);
		}
		else if (value == "reload")
		{
			MusicSoundController.playSound(reloadSound);
		}
	}
}
