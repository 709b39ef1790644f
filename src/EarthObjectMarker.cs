/*
 * Each LateUpdate places the marker at the target plus relativeOffset. Its up axis points along
 * the target's direction from the origin, and its forward is that direction reversed and turned
 * 90° about the camera's right axis.
 */
using UnityEngine;

public class EarthObjectMarker : MonoBehaviour
{
	public Transform target;

	public Vector3 relativeOffset;

	private void LateUpdate()
	{
		if (target)
		{
			transform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(90f, Camera.main.transform.right) * -target.position.normalized, target.position.normalized);
			transform.position = target.position + transform.rotation * relativeOffset;
		}
	}
}
