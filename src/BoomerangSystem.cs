/*
 * Held-touch weapon that flies a boomerang in an orbit around the planet while any pointer is held
 * on the earth. Pointer start and end events maintain touchList. Update eases a progress value
 * toward 1 while the list has entries and back to 0 when it is empty, and that value blends the
 * boomerang between a point near the camera and its orbit. Each collision with an IHittable sends
 * a cloned damage through GameController.DoDamageModify before applying it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BoomerangSystem : PlayerWeapon {
    public float spinTime = 360f;
    public float rotateSpeed = 360f;
    public float throwTime = 1f;

    [Space(16)]
    public ParticleSystem particleVFX;
    public AudioClip swoshSound;
    public AudioClip hitSound;
    [Space(16)]

    public float targetAngle = 45f;
    public float radiusMin = 35f;
    public float radiusMax = 45f;

    public Transform boomerang;
    private float period;
    private float progress;

    public DamageData damage;
    private Vector3 velocity = Vector3.zero;
    private List<PointerEventData> touchList = new List<PointerEventData>();
    private float lastSound;

    public override void activite() {
        base.activite();
    }

    public override void deactivite() {
        base.deactivite();
        // Dropping held pointers here stops a touch that was down when the weapon was switched
        // from keeping the throw going on reactivation.
        touchList.Clear();
    }

    public override void onEarthPointerStart(BaseEventData baseEvent) {
        base.onEarthPointerStart(baseEvent);
        PointerEventData e = baseEvent as PointerEventData;
        touchList.Add(e);
    }

    public override void onEarthPointerEnd(BaseEventData baseEvent) {
        base.onEarthPointerEnd(baseEvent);
        PointerEventData e = baseEvent as PointerEventData;
        touchList.Remove(e);
    }

    #region Unity lifecycle

    private void Update() {
        // Rotation taking world up onto the direction opposite the camera's forward, tilted by
        // targetAngle about the camera's right axis; it sets the orbit's axis.
        var plane = Quaternion.FromToRotation(Vector3.up, (Quaternion.AngleAxis(targetAngle, Camera.main.transform.right)) * (-Camera.main.transform.forward));
        if (touchList.Count == 0) {
            // MoveTowards by deltaTime / throwTime covers the whole 0-to-1 range in throwTime
            // seconds, in either direction.
            progress = Mathf.MoveTowards(progress, 0, Time.deltaTime / throwTime);
        } else {
            // Limits the swoosh to one every 0.25 seconds while held.
            if (Time.time - lastSound > 0.25f) {
                MusicSoundController.playSound(swoshSound).pitch = Random.Range(0.9f, 1.1f);
                lastSound = Time.time;
            }
            progress = Mathf.MoveTowards(progress, 1, Time.deltaTime / throwTime);
        }

        var radius = GameController.instance.planet.radius;
        // Degrees of planet arc per world unit of surface distance, scaled by progress; with
        // radius 50 the circumference is about 314, so at full progress one unit is about 1.15
        // degrees.
        var angleDelta = (1 / (radius * 2 * Mathf.PI)) * 360 * progress;

        // Mathf.Lerp clamps its factor, so while the sine is negative the distance stays at
        // radiusMin; one full swing takes two seconds.
        var threshold = Mathf.Lerp(radiusMin, radiusMax, Mathf.Sin(Time.time * Mathf.PI * 1));

        // Tilts up by an arc of threshold units, spins that around the orbit axis by period, then
        // places it 5 units above the surface.
        var position = plane * Quaternion.Euler(0, period * 360, 0) * Quaternion.Euler(threshold * angleDelta, 0, 0) * Vector3.up * (radius + 5);
        position = Vector3.Lerp(Camera.main.transform.TransformPoint(new Vector3(0f, -3f, -3f)), position, progress);

        boomerang.position = position;

        period += Time.deltaTime / spinTime;
        boomerang.rotation = plane * Quaternion.Euler(0, -Time.time * rotateSpeed, 0) * Quaternion.Euler(0, 0, 90);
    }

    private void OnDrawGizmos() {
        var radius = GameController.instance.planet.radius;
        Vector3 direction = (Quaternion.AngleAxis(targetAngle, Camera.main.transform.right)) * (-Camera.main.transform.forward) * (radius + 5);
        Gizmos.DrawLine(Vector3.zero, direction);

        var angleDelta = (1 / (radius * 2 * Mathf.PI)) * 360;

        var plane = Quaternion.FromToRotation(Vector3.up, (Quaternion.AngleAxis(targetAngle, Camera.main.transform.right)) * (-Camera.main.transform.forward));

        // Draws two 18-segment circles on the surface at arc distances radiusMin and radiusMax,
        // the bounds of the orbit's swing.
        for (int i = 0; i < 18; i++) {
            var p1 = plane * Quaternion.Euler(0, (float)i / 18 * 360, 0) * Quaternion.Euler(radiusMin * angleDelta, 0, 0) * Vector3.up * radius;
            var p2 = plane * Quaternion.Euler(0, (float)(i + 1) / 18 * 360, 0) * Quaternion.Euler(radiusMin * angleDelta, 0, 0) * Vector3.up * radius;
            Gizmos.DrawLine(p1, p2);

            p1 = plane * Quaternion.Euler(0, (float)i / 18 * 360, 0) * Quaternion.Euler(radiusMax * angleDelta, 0, 0) * Vector3.up * radius;
            p2 = plane * Quaternion.Euler(0, (float)(i + 1) / 18 * 360, 0) * Quaternion.Euler(radiusMax * angleDelta, 0, 0) * Vector3.up * radius;
            Gizmos.DrawLine(p1, p2);
        }
    }

    public void OnCollisionEnter(Collision collision) {
        var hittable = collision.gameObject.GetComponentInParent<IHittable>();
        if (hittable != null) {
            TempData.current.boomerangRecord++;
            ParticleSystem.EmitParams emitOverrides = new ParticleSystem.EmitParams();
            emitOverrides.position = collision.contacts[0].point;
            particleVFX.Emit(emitOverrides, 1);

            MusicSoundController.playSound(hitSound).pitch = Random.Range(0.9f, 1.1f);

            var damageData = damage.clone();
            GameController.DoDamageModify(this, damageData);
            hittable.damage(damageData);
        }
    }

    #endregion
}
