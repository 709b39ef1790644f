/*
 * An ending cutscene in which the camera glides from cameraPos1 to cameraPos2 over duration
 * seconds. A round vault door rolls in from a doorStartX offset and then slides back along z.
 * Script lines appear one at a time in textField, with evenly spaced gaps over the same duration.
 * A click skips the current gap, and after the last gap the controller shows the result.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VaultEnding : EndingBase
{
	public Camera camera;

	public Text textField;

	public CountryBallBackground player;

	public Vector3 cameraPos1;

	public Vector3 cameraPos2;

	public Transform door;

	public float doorStartX;

	public float duration = 10f;

	public float doorMoveTime = 1f;

	public float doorMoveDuration = 1f;

	public override void startAnimation(GameOverController controller)
	{
		base.startAnimation(controller);
		MusicSoundController.playMusic(controller.soundLibrary.music);
		StartCoroutine("doAnimation");
	}

	private IEnumerator doAnimation()
	{
		textField.text = string.Empty;
		yield return null;
		script = TextManager.endings.GetList(scriptKey).ToArray();
		setAvatar(player);
		camera.transform.position = cameraPos1;
		camera.transform.DOMove(cameraPos2, duration).SetEase(Ease.OutSine).OnComplete(delegate
		{
		});
		// The world-space bounds are captured before the door is moved or rolled.
		Bounds bounds = door.GetComponent<MeshRenderer>().bounds;
		Vector3 doorEndPosition = door.position;
		door.position = door.position + new Vector3(doorStartX, 0f, 0f);
		door.DOMove(doorEndPosition, doorMoveDuration).SetDelay(doorMoveTime).SetEase(Ease.OutSine);
		// The door turns like a wheel: distance divided by circumference, with half the bounds
		// height as radius. For example, doorStartX 10 and height 4 give −360·10/(2π·2) ≈ −286.5°,
		// which is tweened to 0 as the door arrives.
		float doorRoll = -360f * doorStartX / (bounds.size.y / 2f * Mathf.PI * 2f);
		DOTween.To(() => doorRoll, delegate(float x)
		{
			doorRoll = x;
			door.localEulerAngles = new Vector3(0f, 0f, doorRoll);
		}, 0f, doorMoveDuration).SetDelay(doorMoveTime).SetEase(Ease.OutSine)
			.OnComplete(delegate
			{
				// Once the roll ends, the door waits half a second and then slides by its bounds
				// depth along z over 3 seconds.
				door.DOMoveZ(door.position.z + bounds.size.z, 3f).SetDelay(0.5f).SetEase(Ease.OutSine);
			});
		yield return null;
		// The loop makes script.Length + 1 equal gaps. For example, 4 lines over 10 seconds give
		// five 2-second waits, and the last wait comes before showResult.
		for (int i = 0; i <= script.Length; i++)
		{
			float wait = duration / (script.Length + 1);
			while (wait > 0f && !Input.GetMouseButtonDown(0))
			{
				wait -= Time.deltaTime;
				yield return null;
			}
			if (i != script.Length)
			{
				textField.text = script[i];
				// The frame after a line is shown stops the same click from also ending the next
				// gap.
				yield return null;
			}
		}
		controller.showResult();
	}

	private void OnDrawGizmos()
	{
		// Nothing is drawn while the object is inactive.
		if (gameObject.activeSelf)
		{
			Gizmos.DrawLine(cameraPos1, cameraPos2);
			Gizmos.DrawLine(door.position, door.position + new Vector3(doorStartX, 0f, 0f));
		}
	}
}
