/*
 * Finds the point on a mesh's surface nearest a given point, in mesh-local space, by testing every
 * triangle and keeping the nearest. The constructor reads the vertex and index arrays once, so
 * later edits to the mesh aren't seen. A query starts at infinite distance, so the first triangle
 * is always taken. A mesh without triangles returns triangle 0, a zero point and infinite
 * distance.
 */
using UnityEngine;

/// <summary>
/// Closest point of a mesh to a point, triangle by triangle (mesh-local space).
/// </summary>
public class BaryCentricDistance {
	public struct Result {
		public int triangle;
		public Vector3 closestPoint;
		public float distance;
	}

	Vector3[] vertices;
	int[] triangles;

	public BaryCentricDistance(Mesh mesh) {
		vertices = mesh.vertices;
		triangles = mesh.triangles;
	}

	public Result GetClosestTriangleAndPoint(Vector3 point) {
		Result result = new Result { distance = float.PositiveInfinity };
		for (int i = 0; i < triangles.Length / 3; i++) {
			// Triangle i uses the indices 3i, 3i+1 and 3i+2.
			Vector3 p = closestPointOnTriangle(point, vertices[triangles[i * 3]], vertices[triangles[i * 3 + 1]], vertices[triangles[i * 3 + 2]]);
			float d = Vector3.Distance(p, point);
			if (d < result.distance) {
				result.triangle = i;
				result.closestPoint = p;
				result.distance = d;
			}
		}
		return result;
	}

	// Finds the region of the triangle (vertex, edge or face) the point projects to, from its
	// barycentric coordinates.
	static Vector3 closestPointOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c) {
		Vector3 ab = b - a, ac = c - a, ap = p - a;
		float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
		if (d1 <= 0 && d2 <= 0) return a;
		Vector3 bp = p - b;
		float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
		if (d3 >= 0 && d4 <= d3) return b;
		float vc = d1 * d4 - d3 * d2;
		if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
		Vector3 cp = p - c;
		float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
		if (d6 >= 0 && d5 <= d6) return c;
		float vb = d5 * d2 - d1 * d6;
		if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
		float va = d3 * d6 - d5 * d4;
		if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
		// Only a point over the face reaches here; the weights vb and vc give its position along
		// ab and ac.
		float denom = 1 / (va + vb + vc);
		return a + ab * (vb * denom) + ac * (vc * denom);
	}
}
