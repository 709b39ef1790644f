/*
 * A pickup coin that sits in a static list while enabled and shrinks away once its lifespan runs
 * out. When it is damaged with no sender, it adds coinEarn to the run's coin record and is
 * destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Coin : MonoBehaviour, IHittable
{
	public static List<Coin> list = new List<Coin>();

	private bool isGotten;

	public GameObject hitEffect;

	public float lifespan = 10f;

	public int coinEarn = 1;

	private void OnEnable()
	{
		list.Add(this);
	}

	private void OnDisable()
	{
		list.Remove(this);
	}

	private void Update()
	{
		// After lifespan reaches zero this check fails, so the shrink tween starts only once; a
		// lifespan set to 0 or less never expires.
		if (lifespan > 0f)
		{
			lifespan -= Time.deltaTime;
			if (lifespan <= 0f)
			{
				transform.DOScale(0f, 1f).OnComplete(delegate
				{
					Destroy(gameObject);
				});
			}
		}
	}

	public void damage(DamageData damageData)
	{
		if (damageData.sender == null)
		{
			// isGotten stops the reward being counted twice if a second hit arrives before the
			// object is gone.
			if (!isGotten)
			{
				TempData.current.coinRecord += coinEarn;
				isGotten = true;
				Instantiate(hitEffect, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
		}
	}

	public float getHealthRate()
	{
		return 1f;
	}
}
