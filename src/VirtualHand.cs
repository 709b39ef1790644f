/*
 * Draws editor gizmos for a hand marker while it is selected: a wire sphere of radius 2 plus two
 * local-space lines, mirrored by isRight.
 */
using UnityEngine;

public class VirtualHand : MonoBehaviour
{

	public bool isRight;

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, 2);

		float size = 0.4f;

		float height = 3.2f;
		// Each hand gets one straight line at x = ±0.4 and one slanted from x = ±2 at z = -3.2 to
		// the center at z = 3.2, on opposite sides for each hand.
		if (isRight)
		{
			Gizmos.DrawLine(transform.TransformPoint(new Vector3(size * 5, 0, -height)), transform.TransformPoint(new Vector3(0, 0, height)));
			Gizmos.DrawLine(transform.TransformPoint(new Vector3(-size, 0, -height)), transform.TransformPoint(new Vector3(-size, 0, height)));


		}
		else
		{
			Gizmos.DrawLine(transform.TransformPoint(new Vector3(size, 0, -height)), transform.TransformPoint(new Vector3(size, 0, height)));
			Gizmos.DrawLine(transform.TransformPoint(new Vector3(-size * 5, 0, -height)), transform.TransformPoint(new Vector3(0, 0, height)));

		}
	}
}
