/*
 * When it wakes, even in edit mode, this pushes the object onto the planet's surface along its
 * direction from the origin. If surfaceRotationOn is set, it also turns up outward and then
 * applies surfaceRotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EarthDecoration : MonoBehaviour
{
	public bool surfaceRotationOn;

	public Vector3 surfaceRotation;

	private void Awake()
	{
		setTransform();
	}

	private void setTransform()
	{
		transform.position = transform.position.normalized * GameController.instance.planet.radius;
		if (surfaceRotationOn)
		{
			transform.rotation = Quaternion.FromToRotation(Vector3.up, transform.position) * Quaternion.Euler(surfaceRotation);
		}
	}
}
