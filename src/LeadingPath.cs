/*
 * Builds a ribbon mesh that arcs around the origin from one direction to another, and scrolls its
 * texture. updateMesh rebuilds the geometry for new end directions and reuses one Mesh after its
 * first call, while Update moves the material's texture offset over time.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class LeadingPath : MonoBehaviour {
    private Mesh mesh;
    public float angle = 5;
    public float startRadius = 70;
    public float endRadius = 60;
    public float width = 4;
    public Vector2 textureOffset;
    public float textureScaleMultiply = -0.1f;
    float timer;
    public void updateMesh(Vector3 startNormal, Vector3 endNormal) {
        // The mesh is created once and shared with the filter; later calls Clear it first so that
        // arrays of a new size replace the old data.
        if (mesh == null) {
            mesh = new Mesh();
            GetComponent<MeshFilter>().sharedMesh = mesh;
        } else {
            mesh.Clear();
        }
        // Example: normals 47 degrees apart with angle 5 give ceil(9.4) = 10 segments, so 22
        // vertices and 60 indices; equal normals give no triangles.
        int triCount = Mathf.CeilToInt(Vector3.Angle(startNormal, endNormal) / angle);
        Quaternion qs = Quaternion.FromToRotation(Vector3.up, startNormal);
        Quaternion qe = Quaternion.FromToRotation(Vector3.up, endNormal);
        Vector3[] vertices = new Vector3[(triCount + 1) * 2];
        Vector2[] uv = new Vector2[(triCount + 1) * 2];
        int[] indexes = new int[triCount * 6];
        for (var i = 0; i < triCount; i++) {
            Quaternion q1 = Quaternion.Lerp(qs, qe, (float)i / triCount);
            Quaternion q2 = Quaternion.Lerp(qs, qe, (float)(i + 1) / triCount);
            Vector3 v1 = q1 * Vector3.up;
            Vector3 v2 = q2 * Vector3.up;
            // A half-width offset perpendicular to both the segment and its midpoint direction,
            // which keeps the strip flat across the sphere's surface.
            Vector3 dif = Vector3.Cross((v2 - v1).normalized, ((v1 + v2) / 2).normalized).normalized * width / 2f;
            // Degrees left to the end rotation, scaled into the V coordinate, so V reaches 0 at
            // the end of the path.
            float t1 = Quaternion.Angle(q1, qe);
            float t2 = Quaternion.Angle(q2, qe);
            float r2 = Mathf.Lerp(startRadius, endRadius, (float)(i + 1) / triCount);
            if (i == 0) {
                float r1 = Mathf.Lerp(startRadius, endRadius, (float)i / triCount);
                vertices[0] = v1 * r1 + dif;
                vertices[1] = v1 * r1 - dif;
                uv[0] = new Vector2(0, t1 * textureScaleMultiply);
                uv[1] = new Vector2(1, t1 * textureScaleMultiply);
            }
            vertices[i * 2 + 2] = v2 * r2 + dif;
            vertices[i * 2 + 3] = v2 * r2 - dif;
            uv[i * 2 + 2] = new Vector2(0, t2 * textureScaleMultiply);
            uv[i * 2 + 3] = new Vector2(1, t2 * textureScaleMultiply);
            indexes[i * 6] = i * 2;
            indexes[i * 6 + 1] = i * 2 + 2;
            indexes[i * 6 + 2] = i * 2 + 3;

            indexes[i * 6 + 3] = i * 2;
            indexes[i * 6 + 4] = i * 2 + 3;
            indexes[i * 6 + 5] = i * 2 + 1;
        }
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = indexes;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    void Update() {
        timer += Time.deltaTime;
        // The offset grows with elapsed time, so textureOffset acts as a scroll speed per second.
        GetComponent<Renderer>().material.mainTextureOffset = textureOffset * timer;
    }
}
