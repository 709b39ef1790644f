/*
 * Base projectile whose doThrow coroutine arcs the object from its current position to a target
 * around the world origin. Along the way it can spin at random or face along its path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public enum RotationType
	{
		None,
		Random,
		Forward,
	}

	public RotationType rotationType;

	public float throwHeight = 10.0f;

	public float throwDuration = 2.0f;

	protected virtual IEnumerator doThrow (Vector3 endPosition)
	{
		Vector3 startPosition = transform.position;

		float timer = 0;

		Vector3 spinAxis = Random.rotation * Vector3.forward;
		
		// When throwDuration is zero or less, the loop never runs and the object doesn't move.
		while (timer < throwDuration)
		{
			Vector3 last = transform.position;

			// Clamped, so the last frame lands on the end position with the bump back at zero.
			timer = Mathf.Min(timer + Time.deltaTime, throwDuration);

			Quaternion rot = Quaternion.Lerp(
				Quaternion.LookRotation(startPosition),
				Quaternion.LookRotation(endPosition),
				timer / throwDuration);

			// Direction is blended from start to end, and distance from the origin is blended
			// between their lengths plus a sine bump. Halfway through, the object sits throwHeight
			// above the blended distance, which is 10 by default.
			transform.position = rot * Vector3.forward * (
				Mathf.Lerp(startPosition.magnitude, endPosition.magnitude, timer / throwDuration) + 
				Mathf.Sin(Mathf.PI * timer / throwDuration) * throwHeight);

			if (rotationType == RotationType.Random)
			{
				transform.rotation = Quaternion.AngleAxis(Time.deltaTime * 360.0f, spinAxis) * transform.rotation;
			}
			else if (rotationType == RotationType.Forward)
			{
				// Faces the step just taken, with up pointing outward from the origin through the
				// midpoint of that step.
				transform.rotation = Quaternion.LookRotation(
                    (transform.position - last),
					(transform.position + last) / 2);
                    	
			}

			yield return null;
		}
	}
}
