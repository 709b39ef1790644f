/*
 * A soldier ball that walks on the planet and shoots threats. Update regenerates hp every frame.
 * While no special move runs, and once setWorking has been called, Update picks the nearest
 * registered crisis within attackRadius of arc distance, aims the right hand at it and fires
 * frequency shots per second. setTarget starts doMove and a survived hit starts doHit, each stored
 * in specialMove, which pauses targeting and shooting until the coroutine clears it. Damage is
 * ignored until setWorking; when hp drops below zero, the trooper is replaced by smoke and a
 * corpse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrooperCountryBall : CountryBallBase, IHittable
{
    public AnimationClip[] idleAnimations;
    public AnimationClip walkAnimation;
    public AnimationClip hitAnimation;
    public Vector3 gunRotation;

    public float moveSpeed = 25f;

    bool goTarget;
    Vector3 targetPosition;
    /// <summary>
    /// False until setWorking. While false, the trooper neither looks for targets nor takes damage.
    /// </summary>
    bool working;
    public float attackRadius;
    /// <summary>
    /// Kept across frames. It is cleared when its object is destroyed or leaves attackRadius, and
    /// it is replaced by the sender of any damage taken.
    /// </summary>
    IHittable currentTarget;
    /// <summary>
    /// Accumulates frequency × dt; each whole unit fired is one shot.
    /// </summary>
    float gunTimer;
    public AudioClip shootSound;
    public float shootDamage = 0.6f;
    public float frequency = 6f;

    public GameObject[] hitEffect;
    [System.NonSerialized]
    public float hp;
    public float hpMax = 10f;
    public float hpRecover = 1f;

    /// <summary>
    /// Non-null while doMove or doHit runs; Update skips all targeting and shooting then.
    /// </summary>
    Coroutine specialMove;

    /// <summary>
    /// Recoil amount: set to 1 on each shot and eased back to 0 at 2 per second. It pulls the hand
    /// in by up to 2 units.
    /// </summary>
    float reflex = 0f;

    /// <summary>
    /// Marks that resetPose has already run since the last target was lost, so the pose is not
    /// reset every frame.
    /// </summary>
    bool idle = false;

    public SingletonGunFire gunFire;
    SingletonGunFire _gunFire;
    public DamageData damageShoot;
    private void OnEnable()
    {
        // hp refills each time the object is enabled.
        hp = hpMax;
        GameController.instance.setHealthUI(transform, 16f, true);

        _gunFire = gunFire.GetOrCreate();
    }

    public void setTarget(Vector3 target)
    {
        // A new move replaces any running move or hit reaction.
        if (specialMove != null)
        {
            StopCoroutine(specialMove);
        }
        specialMove = StartCoroutine(doMove(target));
    }

    public void setWorking()
    {
        working = true;
    }

    private void Update()
    {
        if (hp < hpMax)
        {
            // Regeneration also runs during moves and can overshoot hpMax by one frame's gain.
            hp += Time.deltaTime * hpRecover;
        }

        if (specialMove != null)
            return;

        MonoBehaviour[] crisisList = GameController.getCrisisList();
        // An object held only through the interface skips Unity's destroyed-object null check, so
        // it is cast to MonoBehaviour to detect a destroyed target.
        if (currentTarget != null && (currentTarget as MonoBehaviour) == null)
        {
            currentTarget = null;
        }
        if (working)
        {
            if (currentTarget == null || (currentTarget as MonoBehaviour) == null)
            {
                float distance = float.MaxValue;
                foreach (MonoBehaviour crisis in crisisList)
                {
                    // A crisis supplies IHittables from its parents, or from its children when the
                    // parents have none.
                    var crisises = crisis.GetComponentsInParent(typeof(IHittable));
                    if (crisises.Length == 0)
                        crisises = crisis.GetComponentsInChildren(typeof(IHittable));

                    foreach (var c in crisises)
                    {
                        // Arc distance: the angle between the two position vectors as a fraction
                        // of 360°, times the circumference 2πR. Example: R 100 and 18° give 18/360
                        // × 628.3 ≈ 31.4.
                        float d = Vector3.Angle(c.transform.position, transform.position);
                        d = d / 360f * (GameController.instance.planet.radius * 2f * 3.1415926f);
                        if (d < attackRadius && d < distance)
                        {
                            currentTarget = c as IHittable;
                            distance = d;
                        }
                    }
                }
            }
            else
            {
                float distance = Vector3.Angle((currentTarget as MonoBehaviour).transform.position, transform.position);
                distance = distance / 360f * (GameController.instance.planet.radius * 2f * 3.1415926f);
                if (distance > attackRadius)
                {
                    currentTarget = null;
                }
            }
        }

        reflex = Mathf.MoveTowards(reflex, 0, Time.deltaTime / 0.5f);

        if (currentTarget != null)
        {
            Transform targetTrans = (currentTarget as MonoBehaviour).transform;
            Collider targetCollider = targetTrans.GetComponentInChildren<Collider>();

            Vector3 direction = MathUtil.direction2Tangent(targetTrans.position - transform.position, transform.position);
            transform.rotation = Quaternion.LookRotation(direction, transform.position);

            Transform hand = getJoint(Joint.HandRight);
            Transform center = getJoint(Joint.Center);
            Vector3 dir2Target = targetTrans.position - center.position;
            // The aim lies halfway between the unit direction to the target and the body's
            // forward, so the gun leans toward the target from the facing. The hand sits 10 units
            // out along it, or 8 at full recoil.
            dir2Target = (dir2Target.normalized + transform.forward) / 2f;
            Quaternion aim = Quaternion.LookRotation(dir2Target, transform.position);
            hand.rotation = aim * Quaternion.Euler(gunRotation);
            hand.position = center.position + aim * new Vector3(0, 0, 10f - reflex * 2f);

            if (frequency > 0f)
            {
                // Example: frequency 6 at 60 fps adds 0.1 per frame, one shot about every 10
                // frames. A long frame can fire several shots in the loop below.
                gunTimer += Time.deltaTime * frequency;
            }

            while (gunTimer > 1f)
            {
                reflex = 1f;
                gunTimer--;

                GetComponentInChildren<GunFire>().shoot();
                MusicSoundController.playSound(shootSound, 0.4f);

                if (targetCollider == null)
                {
                    Debug.Log("no collider!");
                }
                else
                {
                    // The ray starts at the collider's centre, pointing from the target toward
                    // this trooper (up turned by up to 90° toward it). It is then moved out by the
                    // bounds' squared size and reversed, so the cast comes in from outside onto
                    // the near face. Only the sparks depend on it.
                    Ray ray = new Ray(targetCollider.bounds.center, Vector3.RotateTowards(targetTrans.up, transform.position - targetTrans.position, Mathf.PI / 2, 0f));
                    ray = new Ray(ray.GetPoint(targetCollider.bounds.size.sqrMagnitude), -ray.direction);
                    RaycastHit hit;
                    if (targetCollider.Raycast(ray, out hit, float.MaxValue))
                    {
                        for (int i = 0; i < 5; i++)
                            _gunFire.Emit(hit.point, hit.normal, 60);
                    }
                    else
                    {
                        Debug.Log("miss collider!");
                    }
                }
                // Damage is applied on every shot, whether or not the spark ray hit.
                currentTarget.damage(damageShoot);
            }

            idle = false;
        }
        else
        {
            if (!idle)
            {
                resetPose();
            }
            // Zeroed so a new target does not start with a backlog of shots.
            gunTimer = 0f;
            idle = true;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Quaternion globe = Quaternion.FromToRotation(Vector3.up, transform.position);
        int segment = 12;
        // Draws attackRadius as a 12-segment ring: the arc's angle, attackRadius × 360/(2πr) with
        // r the distance from the origin, is tipped away from the trooper's up and swept around
        // it.
        Quaternion diff = Quaternion.Euler(attackRadius * 360f / (transform.position.magnitude * 2f * 3.1415926f), 0f, 0f);
        for (int i = 0; i < segment; i++)
        {
            Vector3 a = globe * Quaternion.Euler(0f, 360f * i / segment, 0) * diff * new Vector3(0, transform.position.magnitude, 0);
            Vector3 b = globe * Quaternion.Euler(0f, 360f * (i + 1) / segment, 0) * diff * new Vector3(0, transform.position.magnitude, 0);
            Gizmos.DrawLine(a, b);
        }
    }

    public float getHealthRate()
    {
        return hp / hpMax;
    }

    public void damage(DamageData damageData)
    {
        if (!working)
            return;

        hp -= damageData.damage;
        // Retaliation: the sender's IHittable child becomes the current target.
        if (damageData.sender != null)
        {
            IHittable hittable = (damageData.sender as MonoBehaviour).GetComponentInChildren<IHittable>();
            if (hittable != null)
                currentTarget = hittable;
        }
        // The check is < 0, so a hit leaving exactly 0 only triggers doHit.
        if (hp < 0)
        {
            Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + transform.up * 4f, Quaternion.identity);
            Corpse corpse = Instantiate(Resources.Load<Corpse>("Prefabs/Corpse"));
            print(corpse);
            corpse.transform.position = transform.position.normalized * GameController.instance.planet.radius;
            corpse.transform.rotation = transform.rotation;

            Destroy(gameObject);
        }
        else
        {
            // The hit reaction replaces a running move, so a walking trooper that is hit stops
            // where it is.
            if (specialMove != null)
            {
                StopCoroutine(specialMove);
            }
            specialMove = StartCoroutine(doHit());
        }
    }

    IEnumerator doMove(Vector3 target)
    {
        resetPose();
        Animation animation = GetComponent<Animation>();
        animation.Play(walkAnimation.name);
        animation[walkAnimation.name].speed = 2f;
        yield return null;

        // Movement blends two planet-frame rotations: globe takes world up to the current
        // position, globe2 takes it to the target.
        Quaternion globe = Quaternion.FromToRotation(Vector3.up, transform.position);
        Quaternion globe2 = Quaternion.FromToRotation(Vector3.up, target);

        Quaternion local = Quaternion.Inverse(globe) * this.transform.rotation;

        Vector3 temp = target;
        temp.y = 0;
        Quaternion local2 = Quaternion.FromToRotation(Vector3.forward, temp);
        float speed = moveSpeed / (GameController.instance.planet.radius * 2f * 3.1415926f) * 360f;
        // Duration is the angle to cover divided by the angular speed moveSpeed/(2πR) × 360 in
        // degrees per second. Example: R 100 and moveSpeed 25 give about 14.3°/s, so a 45° walk
        // lasts about 3.1 s.
        float duration = Vector3.Angle(transform.position, target) / speed;
        float timer = 0f;

        bool goBreak = false;
        while (timer < duration)
        {
            // moveDir is the step from the current position after turning it at most 1° along the
            // start-to-target rotation. The body faces that way, with its position as up.
            Vector3 moveDir = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(globe * Vector3.up, globe2 * Vector3.up), 1.0f) 
                * transform.position - this.transform.position;
            timer += Time.deltaTime;
            Quaternion globeCurrent = Quaternion.Lerp(globe, globe2, timer / duration);
            Quaternion localCurrent = Quaternion.Lerp(local, local2, timer / 0.5f);
            this.transform.rotation = MathUtil.direction2Rotation(moveDir, this.transform.position);
            // Position follows the blend at timer/duration, kept on the sphere of radius R.
            transform.position = globeCurrent * Vector3.up * GameController.instance.planet.radius;
            yield return null;
        }

        animation.Stop();
        resetPose();
        // Clearing specialMove hands control back to Update's targeting.
        specialMove = null;
    }

    IEnumerator doHit()
    {
        resetPose();
        Animation animation = GetComponent<Animation>();
        animation.Play(hitAnimation.name);

        // Waits until the hit clip stops, then clears specialMove; until then Update neither aims
        // nor shoots.
        while (animation.IsPlaying(hitAnimation.name))
        {
            yield return null;
        }
        specialMove = null;
    }
}
