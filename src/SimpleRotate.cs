using UnityEngine;

/// <summary>
/// Spins its object at a constant speed, in degrees per second about each axis.
/// </summary>
public class SimpleRotate : MonoBehaviour
{
	public Vector3 speed = new Vector3(0, 90, 0);

	void Update()
	{
		transform.localRotation *= Quaternion.Euler(speed * Time.deltaTime);
	}
}
