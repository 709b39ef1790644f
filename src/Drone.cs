/*
 * Flight of a single drone spawned by DroneSystem. init sets a start point below the camera, the
 * tapped target and an end point far out. Update then moves the drone along a curve for duration
 * seconds, fires one TinyMissile partway and destroys the drone at the end. A static list holds
 * every enabled drone so other code can read their progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drone : MonoBehaviour
{
    public static List<Drone> list = new List<Drone>();

    public float duration = 3f;
    public float bombDuration = 0.8f;
    [Range(0,1)]
    public float shootTiming = 0.56f;
    public TinyMissile missileSource;

    public GameObject explosionSource;
    public float effectiveRadius = 10f;

    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 endPosition;
    private float timer;
    private bool didShoot;

    public DamageData damage;

    public void init(Transform cameraTransform, Vector3 target)
    {
        this.startPosition = cameraTransform.TransformPoint(new Vector3(Random.Range(-10f, 10f), -4f, 0f));
        this.targetPosition = target;
        // End point: the target's direction rotated three quarters of the way along the
        // start-to-target rotation, 150 units from the origin.
        this.endPosition = (Quaternion.Lerp(Quaternion.identity, Quaternion.FromToRotation(startPosition, target), 0.75f) * target.normalized) * 150f;
        transform.position = startPosition;
    }

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }

    void Update()
    {
        if (Time.timeScale == 0f)
        {
            return;
        }

        timer += Time.deltaTime;
        var t = Mathf.Clamp01(timer / duration);

        // Nested Lerp forms a quadratic curve with targetPosition as its control point, so the
        // drone passes near it, not through it; at t = 0.5 it sits at a quarter start, half target
        // and a quarter end.
        var position = Vector3.Lerp(Vector3.Lerp(startPosition, targetPosition, t), Vector3.Lerp(targetPosition, endPosition, t), t);

        transform.rotation = Quaternion.LookRotation(position - transform.position, targetPosition);
        transform.position = position;

        // shootTiming is a share of the flight, compared with the normalised time.
        if (t > shootTiming && !didShoot)
        {
            didShoot = true;
            var missile = Instantiate(missileSource);
            missile.init(transform.position, (transform.position + targetPosition) / 2, targetPosition, bombDuration);
            missile.damage = damage;
        }

        if (timer > duration)
        {
            Destroy(gameObject);
        }
    }

    public float getNormalizedTime()
    {
        return timer / duration;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(startPosition, 2f);
        Gizmos.DrawWireSphere(targetPosition, 4f);
        Gizmos.DrawWireSphere(endPosition, 2f);
    }
}
