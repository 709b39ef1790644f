/*
 * Every coinTime seconds this spawns a coin, or with chance piggyChance a piggy, at a random point
 * at planet radius + 3 from the world origin. Start chooses which prefabs to use: the defaults, or
 * the sources of a DateSet whose date window contains today. If several sets match, the last one
 * in the array wins.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CoinSpawnModule : MonoBehaviour
{
	[Serializable]
	public class DateSet
	{
		public string name;

		public string specialTag;

		public string startTime;

		public string endTime;

		public GameObject coinSource;

		public GameObject piggySource;
	}

	public GameObject coinSource;

	public GameObject piggySource;

	public GameObject chinaCoinSource;

	public GameObject syceeSource;

	public DateSet[] dateSets;

	protected float coinTimer;

	public float coinTime = 1f;

	[Range(0f, 1f)]
	public float piggyChance = 0.08f;

	private GameObject currentCoinSource;

	private GameObject currentPiggySource;

	private void Start()
	{
		currentCoinSource = coinSource;
		currentPiggySource = piggySource;
		foreach (DateSet dateSet in dateSets)
		{
			DateTime now = DateTime.Now;
			DateTime start;
			DateTime end;
			// Both branches parse the same way. end is moved to the last second of its day, so the
			// end date counts as inside the window.
			if (dateSet.specialTag == "ChineseNewYear")
			{
				start = DateTime.Parse(dateSet.startTime, CultureInfo.InvariantCulture);
				end = DateTime.Parse(dateSet.endTime, CultureInfo.InvariantCulture).AddDays(1.0).AddSeconds(-1.0);
			}
			else
			{
				start = DateTime.Parse(dateSet.startTime, CultureInfo.InvariantCulture);
				end = DateTime.Parse(dateSet.endTime, CultureInfo.InvariantCulture).AddDays(1.0).AddSeconds(-1.0);
			}
			// An end before start is read as a window crossing the new year. For example, Dec 20
			// to Jan 5 of the same year becomes Dec 20 to Jan 5 of the following year.
			if (end < start)
			{
				end = end.AddYears(1);
			}
			bool inRange = false;
			if (start < now && now < end)
			{
				inRange = true;
			}
			else
			{
				// Shifting now a year ahead catches the start of the new year in a wrapped window.
				// For example, Jan 2 becomes Jan 2 of the next year, which falls between Dec 20
				// and that Jan 5.
				now = now.AddYears(1);
				if (start < now && now < end)
				{
					inRange = true;
				}
			}
			if (inRange)
			{
				currentCoinSource = dateSet.coinSource;
				currentPiggySource = dateSet.piggySource;
			}
		}
	}

	private void Update()
	{
		if (coinTime > 0f)
		{
			coinTimer += Time.deltaTime;
			if (coinTimer > coinTime)
			{
				// Subtracting coinTime instead of zeroing keeps the leftover time, so the average
				// rate holds; at most one spawn happens per frame.
				coinTimer -= coinTime;
				spawn(currentCoinSource, currentPiggySource);
			}
		}
	}

	public void spawn(GameObject coinSrc, GameObject bigSrc)
	{
		if (UnityEngine.Random.value < piggyChance)
		{
			GameObject big = Instantiate(bigSrc);
			big.transform.rotation = UnityEngine.Random.rotation;
			// The object's up axis after the random rotation gives a random direction from the
			// origin, scaled to radius + 3.
			big.transform.position = big.transform.up * (GameController.instance.planet.radius + 3f);
		}
		else
		{
			GameObject coin = Instantiate(coinSrc);
			coin.transform.rotation = UnityEngine.Random.rotation;
			coin.transform.position = coin.transform.up * (GameController.instance.planet.radius + 3f);
		}
	}
}
