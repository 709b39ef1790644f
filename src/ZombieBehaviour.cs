/*
 * Zombie AI attached to a country ball. It first plays a transform animation, then on each action
 * either idles or chases an innocent ball, and a ball reached during the chase is bitten and
 * spreads the outbreak through ZombieApocalypse.createZombie. Its coroutines run on the ball and
 * end by calling ball.doNextAction. As a hit filter, it also makes the zombie take more damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieBehaviour : AdditionalAI, IHitFilter
{
    public ZombieApocalypse apocalypse;

    public void Start()
    {
        CountryBall ball = GetComponentInParent<CountryBall>();

        // Any running action of the ball is stopped so the transformation takes over at once, and
        // the new handle is stored in the same field.
        if (ball.currentCoroutine != null)
            ball.StopCoroutine(ball.currentCoroutine);

        ball.currentCoroutine = ball.StartCoroutine(doTransform(ball));

        GameController.registerCrisis(this);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    /// <summary>
    /// The clips come from the shared ZombieApocalypse, so apocalypse must be set before the ball's
    /// animations are updated.
    /// </summary>
    public override void addAnimation(CountryBall ball, List<AnimationClip> list)
    {
        list.Add(apocalypse.transformAnimation);
        list.Add(apocalypse.idleAnimation);
        list.Add(apocalypse.walkAnimation);
        list.Add(apocalypse.biteAnimation);
    }

    public override void decideAI(CountryBall ball, List<CountryBallBase.RandomChoice> list)
    {
        // Offers this AI as a single weighted choice whose data points back to this component.
        list.Add(new CountryBallBase.RandomChoice() { data = this, weight = 1.0f, permission=1 });
    }

    public override Coroutine doAction(CountryBall ball)
    {
        ball.setFace(apocalypse.zombieLook, true);

        List<CountryBall> innocentList = CountryBall.getInnocentList();

        // Mathf.Lerp clamps its factor, so the chase chance stays between 40% and 65%. At a
        // learning offset of 0.5 it is 52.5%.
        if (innocentList.Count > 0 && UnityEngine.Random.value < Mathf.Lerp(0.4f, 0.65f, GameController.instance.getLearningOffset()))
        {
            // Each entry pairs an innocent ball with its distance from this zombie, for the sort
            // below.
            List<object[]> list = new List<object[]>();

            foreach (var item in innocentList)
            {
                list.Add(new object[] { item, Vector3.Distance(item.transform.position, ball.transform.position) });
            }

            list.Sort(
                    delegate (object[] x, object[] y) {
                        return ((float)y[1]).CompareTo((float)x[1]);
                    }
                );

            return ball.StartCoroutine(doChase(ball, (CountryBall)list[0][0]));
        }

        return ball.StartCoroutine(doIdle(ball));
    }

    public System.Collections.IEnumerator doTransform(CountryBall ball)
    {
        ball.resetPose();
        // actionLock is held while the transformation plays and released before the next action is
        // requested.
        ball.actionLock = true;

        Animation animation = ball.GetComponent<Animation>();

        animation.Play(apocalypse.transformAnimation.name);

        while (animation.IsPlaying(apocalypse.transformAnimation.name))
        {
            yield return null;
        }

        ball.actionLock = false;
        ball.doNextAction();
    }

    public System.Collections.IEnumerator doIdle(CountryBall ball)
    {
        Animation animation = ball.GetComponent<Animation>();

        if (!animation.IsPlaying(apocalypse.idleAnimation.name))
        {
            animation.Play(apocalypse.idleAnimation.name);
            // Starting idle at a random phase keeps several zombies' idle animations out of sync.
            animation[apocalypse.idleAnimation.name].normalizedTime = UnityEngine.Random.value;
        }

        yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 3.0f));

        ball.doNextAction();
    }

    public System.Collections.IEnumerator doChase(CountryBall ball, CountryBall target)
    {
        Animation animation = ball.GetComponent<Animation>();

        animation.Play(apocalypse.walkAnimation.name);

        yield return null;

        float duration = 4;

        float timer = 0;

        CountryBall victom = null;

        // The chase lasts at most 4 seconds and ends early if the target is destroyed, the way is
        // blocked, or a victim is found.
        while (timer < duration)
        {
            if (target == null) //ow, shoot...
                break;

            // globe turns world up onto the direction of the ball's position, which gives the
            // ball's place on the planet. local is the ball's facing within that surface frame.
            Quaternion globe = Quaternion.FromToRotation(Vector3.up, ball.transform.position);
            Quaternion local = Quaternion.Inverse(globe) * ball.transform.rotation;

            Quaternion globe2 = Quaternion.FromToRotation(Vector3.up, target.transform.position);
            // The target's position seen in the ball's surface frame and flattened onto the
            // tangent plane gives local2, the heading toward it.
            Vector3 temp = Quaternion.Inverse(globe) * globe2 * Vector3.up;
            temp.y = 0;

            Quaternion local2 = Quaternion.FromToRotation(Vector3.forward, temp);

            // moveDir is the step the ball would take if rotated one degree about the origin
            // toward the target.
            Vector3 moveDir = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(globe * Vector3.up, globe2 * Vector3.up), 1) * transform.position - transform.position;

            //block checking
            bool blocked = false;

            foreach (var item in CountryBall.list)
            {
                if (item == ball)
                    continue;

                // Any other ball within 12 units ends the chase. An innocent one becomes the
                // victim wherever it is; any other ball blocks only if it lies ahead, with a dot
                // product above 0.2, about 78 degrees off the move direction at most.
                if (Vector3.Distance(item.transform.position, transform.position) < 12)
                {
                    if (item.isInnocent())
                    {
                        victom = item;
                        break;
                    }

                    if (Vector3.Dot((item.transform.position - transform.position).normalized, moveDir.normalized) > 0.2f)
                    {
                        blocked = true;
                        break;
                    }
                }
            }

            if (victom)
                break;

            if (blocked)
                break;

            

            timer += Time.deltaTime;

            // The ball travels 8 degrees of arc per second over the planet, turns at up to 180
            // degrees per second, and stays at planet radius.
            Quaternion globeCurrent = Quaternion.RotateTowards(globe, globe2, Time.deltaTime * 8.0f);
            Quaternion localCurrent = Quaternion.RotateTowards(local, local2, Time.deltaTime * 180.0f);
            
            ball.transform.rotation = globeCurrent * localCurrent;
            ball.transform.position = globeCurrent * Vector3.up * GameController.instance.planet.radius;

            yield return null;
        }

        if (victom)
        {
            // Stands the zombie upright at its spot and turns it to face the victim.
            transform.rotation = Quaternion.FromToRotation(Vector3.up, ball.transform.position) * CountryBall.faceTo(transform, victom.transform);
            animation.Play(apocalypse.biteAnimation.name);

            MusicSoundController.playSound(apocalypse.attackSFX, 1);

            // The bite lands 0.3 seconds into the animation; the victim may have been destroyed,
            // or bitten by another zombie, during that wait.
            yield return new WaitForSeconds(0.3f);

            if (victom != null && victom.isInnocent())
            {
                apocalypse.createZombie(victom);
            }

            // Waits for the bite animation to finish before asking for the next action.
            while (GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }
        }

        ball.doNextAction();
    }

    public DamageData processDamage(DamageData damageData)
    {
        // Returns a modified clone: damage is raised by half, so 10 becomes 15, and sin and
        // depress are cleared.
        damageData = damageData.clone();
        damageData.damage *= 1.5f;
        damageData.sin = 0;
        damageData.depress = 0;

        return damageData;
    }
}
