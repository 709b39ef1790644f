using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Spawns coins or rare big pickups over the planet on a timer, swapping prefabs while a date range
/// is active.
/// </summary>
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

	private GameObject source1;

	private GameObject source2;

	private void Start()
	{
		source1 = coinSource;
		source2 = piggySource;
		DateSet[] array = dateSets;
		foreach (DateSet dateSet in array)
		{
			// Dates are parsed to full DateTimes, so the year written in startTime/endTime
			// matters.
			DateTime dateTime = DateTime.Now;
			DateTime dateTime2;
			DateTime dateTime3;
			if (dateSet.specialTag == "ChineseNewYear")
			{
				dateTime2 = DateTime.Parse(dateSet.startTime, CultureInfo.InvariantCulture);
				// The end date is extended to its last second, e.g. an end of Feb 10 runs to Feb
				// 10 23:59:59.
				dateTime3 = DateTime.Parse(dateSet.endTime, CultureInfo.InvariantCulture).AddDays(1.0).AddSeconds(-1.0);
			}
			else
			{
				dateTime2 = DateTime.Parse(dateSet.startTime, CultureInfo.InvariantCulture);
				dateTime3 = DateTime.Parse(dateSet.endTime, CultureInfo.InvariantCulture).AddDays(1.0).AddSeconds(-1.0);
			}
			// An end earlier than its start is treated as wrapping into the next year.
			if (dateTime3 < dateTime2)
			{
				dateTime3 = dateTime3.AddYears(1);
			}
			bool flag = false;
			if (dateTime2 < dateTime && dateTime < dateTime3)
			{
				flag = true;
			}
			else
			{
				// Also tries now plus one year, which matches a range whose dates lie a year ahead
				// of the clock.
				dateTime = dateTime.AddYears(1);
				if (dateTime2 < dateTime && dateTime < dateTime3)
				{
					flag = true;
				}
			}
			// Later matching sets override earlier ones.
			if (flag)
			{
				source1 = dateSet.coinSource;
				source2 = dateSet.piggySource;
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
				// Subtracting keeps the overshoot, so the rate stays steady; at most one spawn per
				// frame.
				coinTimer -= coinTime;
				spawn(source1, source2);
			}
		}
	}

	public void spawn(GameObject coinSrc, GameObject bigSrc)
	{
		if (UnityEngine.Random.value < piggyChance)
		{
			GameObject obj = UnityEngine.Object.Instantiate(bigSrc);
			obj.transform.rotation = UnityEngine.Random.rotation;
			// Random rotation picks a random direction; the object is placed 3 units above the
			// surface along its own up.
			obj.transform.position = obj.transform.up * (GameController.instance.planet.radius + 3f);
		}
		else
		{
			GameObject obj2 = UnityEngine.Object.Instantiate(coinSrc);
			obj2.transform.rotation = UnityEngine.Random.rotation;
			obj2.transform.position = obj2.transform.up * (GameController.instance.planet.radius + 3f);
		}
	}
}
