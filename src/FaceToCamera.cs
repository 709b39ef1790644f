/*
 * Each LateUpdate this copies the camera's rotation, using the main camera when none is assigned,
 * and then applies the rotation offset.
 */
using UnityEngine;

public class FaceToCamera : MonoBehaviour
{
	public Camera camera;

	public Vector3 rotation;

	private void LateUpdate()
	{
		Camera camera = this.camera;
		if (camera == null)
		{
			camera = Camera.main;
		}
		transform.rotation = camera.transform.rotation * Quaternion.Euler(rotation);
	}
}
