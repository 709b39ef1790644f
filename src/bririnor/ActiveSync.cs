/*
 * When enabled, this sets each listed object active (inactive if positive is false); when
 * disabled, it does the opposite. A static list that is cleared whenever the frame changes lets
 * each instance act only once per frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace bririnor
{
	public class ActiveSync : MonoBehaviour
	{
		private static List<ActiveSync> gameobjects = new List<ActiveSync>();

		private static int frame;

		public GameObject[] list;

		public bool positive = true;

		private void OnEnable()
		{
			if (frame != Time.frameCount)
			{
				gameobjects.Clear();
				frame = Time.frameCount;
			}
			// A second enable or disable of this instance in the same frame is ignored, so the
			// first change stands.
			if (!gameobjects.Contains(this))
			{
				gameobjects.Add(this);
				foreach (GameObject gObj in list)
				{
					setActive(gObj, positive);
				}
			}
		}

		private void OnDisable()
		{
			if (frame != Time.frameCount)
			{
				gameobjects.Clear();
				frame = Time.frameCount;
			}
			if (!gameobjects.Contains(this))
			{
				gameobjects.Add(this);
				foreach (GameObject gObj in list)
				{
					setActive(gObj, !positive);
				}
			}
		}

		private static void setActive(GameObject gObj, bool value)
		{
			if (gObj != null)
			{
				if (value)
				{
					gObj.SetActive(true);
				}
				else
				{
					gObj.SetActive(false);
				}
			}
		}
	}
}
