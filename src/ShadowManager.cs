/*
 * Draws a flat mesh for every enabled ShadowObject each frame with one instanced call. Each mesh
 * is placed on a sphere of radius ground, in the object's direction from the world origin. It
 * faces outward, and it shrinks as the object rises above the planet's radius.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ShadowManager : MonoBehaviour
{
    ParticleSystem particleSys;
    public Mesh starMesh;
    public Material starMaterial;
    Matrix4x4[] matrices = new Matrix4x4[0];
    public float ground = 68;

    public bool test = true;
    void Update()
    {
        // The matrix array is rebuilt only when the number of shadows changes, and is reused
        // otherwise.
        if (matrices.Length != ShadowObject.list.Count)
        {
            matrices = new Matrix4x4[ShadowObject.list.Count];
        }
        for (int i = 0; i < ShadowObject.list.Count; i++)
        {
            ShadowObject shadow = ShadowObject.list[i];
            var t = shadow.transform;
            // h is the height above the planet's surface, measured from the world origin.
            float h = t.position.magnitude - GameController.instance.planet.radius;
            if (test)
            {
                // The scale divides by 1 + 0.04*h, so a shadow 25 units up is half size.
                matrices[i] = Matrix4x4.TRS(t.position.normalized * ground, Quaternion.FromToRotation(Vector3.up, t.position), shadow.size * t.localScale / (1 + h * 0.04f));
            }
        }
        Graphics.DrawMeshInstanced(starMesh, 0, starMaterial, matrices, matrices.Length, null, ShadowCastingMode.Off, false, gameObject.layer);
    }
}
