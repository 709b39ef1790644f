using UnityEngine;

/// <summary>
/// Directions on the planet's surface; the planet is a sphere at the origin.
/// </summary>
public static class MathUtil
{
	/// <summary>
	/// dir projected onto the tangent plane at the surface point normal; not normalised.
	/// </summary>
	public static Vector3 direction2Tangent(Vector3 dir, Vector3 normal)
	{
		normal = normal.normalized;
		return dir - normal * Vector3.Dot(dir, normal);
	}

	/// <summary>
	/// Looks along dir on the tangent plane with up along the surface normal.
	/// </summary>
	public static Quaternion direction2Rotation(Vector3 dir, Vector3 up)
	{
		return Quaternion.LookRotation(direction2Tangent(dir, up), up);
	}
}
