/*
 * Adds one animation clip to a country ball's AI by registering the clip and offering itself as a
 * weighted random action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyAnimationBehaviour : AdditionalAI
{
	public AnimationClip animation;
	public float weight = 1;

	public override void addAnimation(CountryBall ball, List<AnimationClip> list)
	{
		list.Add(animation);
	}

	public override void decideAI(CountryBall ball, List<CountryBallBase.RandomChoice> list)
	{
		list.Add(new CountryBallBase.RandomChoice() { data = this, weight = weight });
	}

	public IEnumerator doWork(CountryBall ball)
	{
		ball.GetComponent<Animation>().Play(animation.name);

		while (ball.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
	}
	/// <summary>
	/// The coroutine runs on this component and finishes once the ball's Animation stops playing.
	/// </summary>
	public override Coroutine doAction(CountryBall ball)
	{
		return StartCoroutine(doWork(ball));

	}

}
