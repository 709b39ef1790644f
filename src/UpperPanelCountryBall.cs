/*
 * Runs a repeating idle routine for a country ball and lets outside calls interrupt it with key
 * and remote animations. Enabling starts doWait, which pauses and calls doNextAction to start
 * doIdle or doWait, and doIdle loops back the same way. currentCoroutine holds the running routine
 * so each trigger can stop it first. The key and remote routines never call doNextAction, so
 * idling stays off until doIdleAnimation or re-enabling restarts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class UpperPanelCountryBall : CountryBallBase
{

	[System.Serializable]
	public class Animations
	{
		public AnimationClip[] idleAnimations;
		public AnimationClip keyUp;
		public AnimationClip keyDown;
		public AnimationClip remotePick;
		public AnimationClip remoteControl;
	}
	public UpperPanelCountryBall.Animations animations;
	public GameObject[] equipmentsForAnimation;
	Coroutine currentCoroutine = null;
	public bool isPlayer;
	protected override void Awake()
	{
		base.Awake();

	}
	void OnEnable()
	{
		doIdleAnimation();
	}

	void doNextAction()
	{
		resetPose();

		List<RandomChoice> choices = new List<RandomChoice>();

		choices.Add(new RandomChoice() { name = "doIdle", weight = 1 });
		choices.Add(new RandomChoice() { name = "doWait", weight = 0.5f });
		choices.Add(new RandomChoice() { name = "doRotate", weight = 0.8f });
		choices.Add(new RandomChoice() { name = "doWander", weight = 1 });

		float totalWeight = 0;
		foreach (RandomChoice c in choices)
		{
			totalWeight += c.weight;
		}
		// Weights sum to 3.3. For example, ra = 1.2 drops to 0.2 after doIdle and to -0.3 after
		// doWait, so doWait is picked. doIdle wins only when ra <= 1, about 30% of draws.
		float ra = Random.Range(0, totalWeight);

		RandomChoice r = null;
		foreach (RandomChoice c in choices)
		{
			ra -= c.weight;
			// Using <= lets ra equal to 0 or totalWeight still select a choice, so r is set after
			// the loop.
			if (ra <= 0)
			{
				r = c;
				break;
			}
		}
		// Any pick other than doIdle, including doRotate and doWander, starts doWait.
		if (r.name == "doIdle")
			currentCoroutine = StartCoroutine("doIdle");
		else
		{
			currentCoroutine = StartCoroutine("doWait");
		}

	}

	public override void updateDisplay()
	{
		base.updateDisplay();
		//move extras layer
		foreach (GameObject g in extras)
		{
			// GetComponentsInChildren includes g itself, so every extra and all its descendants
			// render on this ball's layer.
			Transform[] allChildren = g.GetComponentsInChildren<Transform>();
			foreach (Transform child in allChildren)
			{
				child.gameObject.layer = this.gameObject.layer;
			}
		}

	}

	IEnumerator doWait()
	{
		yield return new WaitForSeconds(Random.Range(0.5f, 1.2f));

		doNextAction();
	}

	IEnumerator doIdle()
	{
		GetComponent<Animation>().Play(animations.idleAnimations[Random.Range(0, animations.idleAnimations.Length)].name);
		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		yield return null;
		doNextAction();

	}
	IEnumerator doRemoteControl()
	{
		GetComponent<Animation>().Play(animations.remotePick.name);

		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
		// The routine ends right after starting the control clip, leaving the ball in that pose
		// until another trigger runs.
		GetComponent<Animation>().Play(animations.remoteControl.name);

	}
	IEnumerator doKeyUp()
	{

		GetComponent<Animation>().Play(animations.keyUp.name);

		yield return null;

	}
	IEnumerator doKeyDown()
	{

		GetComponent<Animation>().Play(animations.keyDown.name);

		yield return null;

	}
	public void doRemotePickAnimation()
	{

		foreach (var e in equipmentsForAnimation)
			e.SetActive(false);
		resetPose();
		if (currentCoroutine != null)
			StopCoroutine(currentCoroutine);
		currentCoroutine = StartCoroutine("doRemoteControl");

	}
	public void doKeyUpAnimation()
	{
		foreach (var e in equipmentsForAnimation)
			e.SetActive(false);
		resetPose();
		if (currentCoroutine != null)
			StopCoroutine(currentCoroutine);
		currentCoroutine = StartCoroutine("doKeyUp");
	
	}
	/// <summary>
	/// Unlike the other triggers, it leaves equipment and pose unchanged.
	/// </summary>
	public void doKeyDownAnimation()
	{
	
		if (currentCoroutine != null)
			StopCoroutine(currentCoroutine);
		currentCoroutine = StartCoroutine("doKeyDown");
	}
	public void doIdleAnimation()
	{
		foreach (var e in equipmentsForAnimation)
			e.SetActive(false);
		resetPose();
		if (currentCoroutine != null)
			StopCoroutine(currentCoroutine);
		currentCoroutine = StartCoroutine("doWait");
	}
}
