using UnityEngine;

public static class SphereDetect
{
	/// <summary>
	/// Nearest hit of the ray on the sphere, ahead of its origin: hit.origin is the point and
	/// hit.direction the outward normal. False when the ray misses.
	/// </summary>
	public static bool raycast(Ray ray, Vector3 center, float radius, out Ray hit)
	{
		hit = new Ray();
		Vector3 d = ray.direction.normalized;
		Vector3 oc = ray.origin - center;
		float b = Vector3.Dot(oc, d);
		float c = oc.sqrMagnitude - radius * radius;
		float disc = b * b - c;
		if (disc < 0) return false;
		float sqrt = Mathf.Sqrt(disc);
		// The near root, or the far one when the origin is inside the sphere.
		float t = -b - sqrt;
		if (t < 0) t = -b + sqrt;
		if (t < 0) return false;
		Vector3 point = ray.origin + d * t;
		hit = new Ray(point, point - center);
		return true;
	}
}
