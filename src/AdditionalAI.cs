/*
 * Base component whose addAnimation, decideAI and doAction hooks do nothing unless a subclass
 * overrides them; doAction returns no coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalAI : MonoBehaviour
{
	public virtual void addAnimation(CountryBall ball, List<AnimationClip> list)
	{
	}

	public virtual void decideAI(CountryBall ball, List<CountryBallBase.RandomChoice> list)
	{
	}

	public virtual Coroutine doAction(CountryBall ball)
	{
		return null;
	}
}
