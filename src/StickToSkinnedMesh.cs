/*
 * Snaps this object onto the nearest surface point of the parent country ball's skinned mesh and
 * reparents it to a bone there, so it follows the deformation. It removes itself when there is no
 * such parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class StickToSkinnedMesh : MonoBehaviour
{
    BaryCentricDistance.Result result;
    /// <summary>
    /// Static, so every instance shares one scratch mesh, which is cleared after each use.
    /// </summary>
    public static Mesh mesh;
    SkinnedMeshRenderer renderer;
    Vector3[] test;
 
	// Use this for initialization
	void Start () {
        var parentBall = GetComponentInParent<CountryBallBase>();
        if (parentBall == null)
        {
            Destroy(this);
            return;
        }
        StartCoroutine("doThing");
    }

    IEnumerator doThing()
    {
        yield return null;
        var ball = GetComponentInParent<CountryBallBase>();
        renderer = ball.renderer;
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        renderer.BakeMesh(mesh);
        BaryCentricDistance closestPointCalculator = new BaryCentricDistance(mesh);
        result = closestPointCalculator.GetClosestTriangleAndPoint(renderer.transform.InverseTransformPoint(transform.position));
        
        // result.triangle * 3 is that triangle's first entry in the triangle list, which gives one
        // of its vertex indices.
        int index = mesh.triangles[result.triangle*3];

        transform.position = renderer.transform.TransformPoint(result.closestPoint);
        test = mesh.vertices;
        // That vertex's first bone influence chooses the bone to follow.
        transform.parent = renderer.bones[ball.renderer.sharedMesh.boneWeights[index].boneIndex0];
        mesh.Clear();
    }
}
