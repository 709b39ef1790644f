/*
 * Keeps a static registry of enabled Ally components; GetSpecific gathers each ally's component of
 * type T and skips allies where it is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ally : MonoBehaviour
{
	public static List<Ally> list = new List<Ally>();

	public static List<T> GetSpecific<T>()
	{
		List<T> list = new List<T>();
		foreach (Ally item in Ally.list)
		{
			T component = item.GetComponent<T>();
			if (component != null)
			{
				list.Add(component);
			}
		}
		return list;
	}

	private void OnEnable()
	{
		list.Add(this);
	}

	private void OnDisable()
	{
		list.Remove(this);
	}
}
