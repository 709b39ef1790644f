/*
 * Scatters copies of one emu renderer over a rectangle and makes them bob. Start clones the source
 * number times as children, at positions drawn from a System.Random seeded with seed. Update
 * resets each clone every frame to its stored base plus a random height. OnDrawGizmos replays the
 * same seeded draws, so the editor preview matches the layout.
 */
using System;
using UnityEngine;

public class EmuGroup : MonoBehaviour {
    public Renderer emuSource;
    public Rect spawnRect;
    public int seed=1234;
    public int number = 100;
    private System.Random random;
    private Transform[] emuList;
    private Vector3[] posList;
    private void Start() {
        Bounds sourceBounds = emuSource.bounds;
        sourceBounds.center -= emuSource.transform.position;

        random = new System.Random(seed);
        emuList = new Transform[number];
        posList = new Vector3[number];
        for (int i = 0; i < number; i++) {
            Transform t = Instantiate(emuSource).transform;
            t.parent = transform;
            Vector3 pos;
            // Rect x maps to local x and rect y to local z, at height 0; the position is local to
            // this object because the clone is parented first.
            posList[i]=pos= new Vector3(Mathf.Lerp(spawnRect.xMin, spawnRect.xMax, (float)random.NextDouble()), 0, Mathf.Lerp(spawnRect.yMin, spawnRect.yMax, (float)random.NextDouble()));
            t.localPosition = pos;
            t.transform.localRotation = emuSource.transform.localRotation;
            emuList[i] = t;
        }

    }
    private void Update() {
        for (int i = 0; i < number; i++) {
            // Adding the jitter to the stored base rather than the current position keeps each emu
            // between 0 and 1 unit above its base instead of drifting.
            emuList[i].localPosition=posList[i] + new Vector3(0, UnityEngine.Random.value,0);
        }
    }
    private void OnDrawGizmos() {
        Vector3 a=transform.TransformPoint(new Vector3(spawnRect.xMin, 0, spawnRect.yMin));
        Vector3 b=transform.TransformPoint(new Vector3(spawnRect.xMax, 0, spawnRect.yMin));
        Vector3 c=transform.TransformPoint(new Vector3(spawnRect.xMax, 0, spawnRect.yMax));
        Vector3 d=transform.TransformPoint(new Vector3(spawnRect.xMin, 0, spawnRect.yMax));
        Gizmos.DrawLine(a,b);
        Gizmos.DrawLine(b,c);
        Gizmos.DrawLine(c,d);
        Gizmos.DrawLine(d,a);

        if (emuSource) {
            // Reseeding repeats the exact sequence Start draws, so the boxes sit where the clones
            // spawn.
            random = new System.Random(seed);
            Bounds sourceBounds = emuSource.bounds;
            // Subtracting the source position leaves the bounds centre as an offset from the
            // source's pivot, which is then moved to each spawn point.
            sourceBounds.center -= emuSource.transform.position;
            for (int i = 0; i < number; i++) {
                Vector3 pos = new Vector3(Mathf.Lerp(spawnRect.xMin, spawnRect.xMax, (float)random.NextDouble()), 0, Mathf.Lerp(spawnRect.yMin, spawnRect.yMax, (float)random.NextDouble()));
                Bounds b2=sourceBounds;
                b2.center += pos;
                var m=Matrix4x4.TRS(transform.TransformPoint(b2.center),transform.rotation,transform.lossyScale);
                Gizmos.matrix=m;
                Gizmos.DrawWireCube(Vector3.zero, b2.size);
            }
        }
    }
}
