/*
 * Recomputes a mesh's UVs every late frame by projecting its vertices onto a rectangle set by
 * offset, rotation and mappingSize, so the texture lies flat across the mesh. The work is done on
 * a private copy of the mesh, so the source asset stays unchanged.
 */
using UnityEngine;
 
[RequireComponent(typeof(MeshFilter))]
public class RealTimePlanarMapping : MonoBehaviour
{
 
    public Vector2 mappingSize = Vector2.one;
    public Vector3 rotation;
    public Vector3 offset;
    public Mesh originalMesh;
 
    private Mesh mesh;
 
    void Start()
    {
        var meshFilter = GetComponent<MeshFilter>();
        if (originalMesh == null)
        {
            originalMesh = meshFilter.sharedMesh;
        }
 
        // The copy is assigned back to the filter, and MarkDynamic hints that it will be rewritten
        // often.
        mesh = Instantiate(originalMesh);
        meshFilter.sharedMesh = mesh;
        mesh.MarkDynamic();
    }
 
    void LateUpdate()
    {
        var vertices = mesh.vertices;
        var uvs = mesh.uv;
        // The inverse rotation brings vertices into the rectangle's own frame.
        Quaternion rotationResolver = Quaternion.Inverse(Quaternion.Euler(rotation));
        for (int i=0;i<vertices.Length;i++)
        {
            Vector3 mappingVertex = rotationResolver * (vertices[i] - offset);
            // The rectangle's span from -size/2 to size/2 maps to 0..1. For example, mappingSize 2
            // and a vertex 1 unit along x from offset give u = 1.
            uvs[i] = new Vector2(mappingVertex.x/mappingSize.x + .5f, mappingVertex.y/mappingSize.y + .5f);
        }
        mesh.uv = uvs;
    }
 
    void OnDrawGizmosSelected()
    {
        // Draws, in world space, the rectangle whose corners map to UV 0 and 1.
        Vector3 center = transform.TransformPoint(offset);
        Vector3 p1 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3(-mappingSize.x/2,-mappingSize.y/2,0));
        Vector3 p2 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3( mappingSize.x/2,-mappingSize.y/2,0));
        Vector3 p3 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3( mappingSize.x/2, mappingSize.y/2,0));
        Vector3 p4 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3(-mappingSize.x/2, mappingSize.y/2,0));
        Gizmos.DrawLine(p1,p2);
        Gizmos.DrawLine(p2,p3);
        Gizmos.DrawLine(p3,p4);
        Gizmos.DrawLine(p4,p1);
    }
 
}
