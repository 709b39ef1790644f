/*
 * Builds a col-by-row brick wall on this object's spawnArea rectangle and drops each brick into
 * place from above with a staggered DOTween move. Start makes two recoloured materials and turns
 * the rectangle's corners into world space. It then places every brick by bilinear interpolation
 * between those corners, shifting odd rows by half a column. OnDrawGizmos repeats the same
 * placement math to preview the slots as small cubes, so a change to one layout needs the same
 * change in the other.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BrickBuild : MonoBehaviour
{
    public Renderer brickSource;
    public Color mainColor = Color.white;
    public Color rareColor = Color.white;
    private Material mainMaterial;
    private Material rareMaterial;
    public Rect spawnArea;
    public int col = 5;
    public int row = 5;
    public float startHeight = 50;
    public float tweenDuration = 0.5f;
    public Vector2 timeDelay = new Vector2(0.1f,1);

    private IEnumerator Start()
    {
        // Each material is copied once and shared by every brick, so the colour change does not
        // touch brickSource's own material.
        mainMaterial = new Material(brickSource.material);
        rareMaterial = new Material(brickSource.material);
        mainMaterial.color = mainColor;
        rareMaterial.color = rareColor;
        yield return null;

        // The rectangle lies in the local XY plane at z = 0. pt1 to pt4 run around it in order, so
        // pt1-pt2 is the bottom edge and pt4-pt3 is the top edge.
        Vector3 pt1 = transform.TransformPoint(new Vector3(spawnArea.xMin, spawnArea.yMin));
        Vector3 pt2 = transform.TransformPoint(new Vector3(spawnArea.xMax, spawnArea.yMin));
        Vector3 pt3 = transform.TransformPoint(new Vector3(spawnArea.xMax, spawnArea.yMax));
        Vector3 pt4 = transform.TransformPoint(new Vector3(spawnArea.xMin, spawnArea.yMax));

        for (int x = 0; x < col; x++)
        {
            for (int y = 0; y < row; y++)
            {
                var n = Instantiate(brickSource);
                // About 80% of bricks get mainColor and the rest get rareColor, chosen
                // independently for each brick.
                n.sharedMaterial = Random.value<0.8f?mainMaterial:rareMaterial;
                // A single column or row stays on the first edge.
                float p1 = x / Mathf.Max(col - 1f, 1f);
                float p2 = y / Mathf.Max(row - 1f, 1f);
                // Odd rows move right by half a column spacing. For example, with col = 5 and a
                // bottom edge 4 units long, the spacing is 1 and the shift is 0.5. With col = 1
                // the shift is half the whole edge.
                var offset = (pt2 - pt1)*(1f/Mathf.Max(col-1, 1))*(y%2)/2f;
                var p = Vector3.Lerp(Vector3.Lerp(pt1, pt2, p1), Vector3.Lerp(pt4, pt3, p1), p2)+offset;
                n.transform.position = p + new Vector3(0, startHeight, 0);
                // Each brick starts startHeight above its slot. Its delay is x*timeDelay.x +
                // y*timeDelay.y + 1 seconds, so with the default (0.1, 1), the brick at x = 2, y =
                // 3 lands after a 4.2 s wait.
                n.transform.DOMove(p, tweenDuration).SetDelay(x * timeDelay.x + y * timeDelay.y + 1);
            }
        }
    }


    private void OnDrawGizmos()
    {
        Vector3 pt1 = transform.TransformPoint(new Vector3(spawnArea.xMin, spawnArea.yMin));
        Vector3 pt2 = transform.TransformPoint(new Vector3(spawnArea.xMax, spawnArea.yMin));
        Vector3 pt3 = transform.TransformPoint(new Vector3(spawnArea.xMax, spawnArea.yMax));
        Vector3 pt4 = transform.TransformPoint(new Vector3(spawnArea.xMin, spawnArea.yMax));

        Gizmos.DrawLine(pt1, pt2);
        Gizmos.DrawLine(pt2, pt3);
        Gizmos.DrawLine(pt3, pt4);
        Gizmos.DrawLine(pt4, pt1);

        for (int x = 0; x < col; x++)
        {
            for (int y = 0; y < row; y++)
            {
                float p1 = x / Mathf.Max(col - 1f, 1f);
                float p2 = y / Mathf.Max(row - 1f, 1f);
                var offset = (pt2 - pt1)*(1f/Mathf.Max(col-1, 1))*(y%2)/2f;
                var p = Vector3.Lerp(Vector3.Lerp(pt1, pt2, p1), Vector3.Lerp(pt4, pt3, p1), p2)+offset;
                Gizmos.DrawWireCube(p, Vector3.one * 0.1f);
            }
        }
    }
}
