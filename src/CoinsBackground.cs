/*
 * Spawns coins continuously at random points on a rectangle in this object's local XZ plane. Each
 * coin moves straight up to local height distance over lifespan seconds and is then destroyed.
 * Update turns spawnPerSecond into whole spawns through a fractional accumulator, and OnDrawGizmos
 * outlines the spawn rectangle.
 */
using DG.Tweening;
using UnityEngine;

public class CoinsBackground : MonoBehaviour
{
    public Vector2 spawnArea = new Vector2(5, 5);
    public float lifespan = 3;
    public float distance = 5;
    public float spawnPerSecond = 30;
    public GameObject coinSource;
    private float timer = 0;

    public bool adjustRotation;
    public Vector3 rotation;
    private void Start()
    {
    }

    private void Update()
    {
        // Counts spawns owed. At 30 per second and 60 frames per second, 0.5 is added each frame,
        // so a coin appears every second frame. A long frame that pushes timer to 2.3 spawns two
        // coins and leaves 0.3.
        timer += Time.deltaTime * spawnPerSecond;
        while (timer > 1)
        {
            timer--;

            var g = Instantiate(coinSource);
            Vector3 pos = new Vector3();
            pos.x = Mathf.Lerp(-spawnArea.x / 2, spawnArea.x / 2, Random.value);
            pos.z = Mathf.Lerp(-spawnArea.y / 2, spawnArea.y / 2, Random.value);
            g.transform.position = transform.TransformPoint(pos);
            // Only y changes, so the coin rises straight up from its random x and z.
            pos.y = distance;
            g.transform.DOMove(transform.TransformPoint(pos), lifespan).SetEase(Ease.Linear);

            if (adjustRotation)
            {
                // The rotation is set only when adjustRotation is on: this object's rotation
                // followed by the extra Euler offset.
                g.transform.rotation = transform.rotation*Quaternion.Euler(rotation);
            }
            
            // The destroy delay equals the tween length, so each coin is removed as it reaches the
            // top.
            Destroy(g, lifespan);
        }
    }

    private void OnDrawGizmos()
    {
        // The four lines trace the edges of the spawnArea rectangle, centred on this object's
        // origin.
        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-spawnArea.x, 0, spawnArea.y) / 2),
            transform.TransformPoint(new Vector3(spawnArea.x, 0, spawnArea.y) / 2));

        Gizmos.DrawLine(transform.TransformPoint(new Vector3(spawnArea.x, 0, spawnArea.y) / 2),
            transform.TransformPoint(new Vector3(spawnArea.x, 0, -spawnArea.y) / 2));

        Gizmos.DrawLine(transform.TransformPoint(new Vector3(spawnArea.x, 0, -spawnArea.y) / 2),
            transform.TransformPoint(new Vector3(-spawnArea.x, 0, -spawnArea.y) / 2));

        Gizmos.DrawLine(transform.TransformPoint(new Vector3(-spawnArea.x, 0, -spawnArea.y) / 2),
            transform.TransformPoint(new Vector3(-spawnArea.x, 0, spawnArea.y) / 2));
    }
}
