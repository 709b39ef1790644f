/*
 * Gives a country ball a nuke-throwing action. While not thrown, the timer runs at the
 * learning-lerp rate. Shortly before the timer reaches waitDuration the ball speaks, and after
 * that decideAI offers the throw as a choice. doAction runs doWork, which plays the throw
 * animation, then clones this object and calls throwNuke on the clone. The clone flies an arc over
 * the planet for throwDuration. It then spawns the explosion, destroys itself, knocks back the
 * balls near the landing point and lowers happiness.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyNuke : AdditionalAI
{
    public CrisisData data;
    public float throwheight = 10f;
    public float throwDistance = 90f;
    public float throwDuration = 2f;
    public float waitDuration = 20f;
    public AnimationClip throwAnimation;

    public float effectiveRadius = 25f;
    public float bounce = 5f;
    public float damage = 5f;
    public float happiness = 0.05f;

    float timer;
    bool waitMessage;
    bool isThrown;
    bool spoken;
    float depress;

    public GameObject explosionSource;

    void Start()
    {
        GameController.registerCrisis(this);
    }

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }

    void Update()
    {
        if (GameController.instance == null) return;
        if (!isThrown)
        {
            // Once isThrown is set the timer stops, so a thrown copy's timer does not keep
            // advancing.
            timer += Time.deltaTime * GameController.instance.getLearningLerp(0.1f,1f);
        }

        // The speech comes 2 scaled seconds before the action becomes available, and spoken keeps
        // it to once.
        if (timer > waitDuration - 2f && !spoken)
        {
            CountryBall ball = GetComponentInParent<CountryBall>();

            GameController.instance.npcSpeak.talk(ball, data, "enemy");
            spoken = true;
        }
    }

    public override void addAnimation(CountryBall ball, List<AnimationClip> list)
    {
        list.Add(throwAnimation);
    }

    public override void decideAI(CountryBall ball, List<CountryBallBase.RandomChoice> list)
    {
        // The choice is offered only after the wait expires, with weight 1 and permission 1.
        if (timer > waitDuration)
        {
            list.Add(new CountryBallBase.RandomChoice() { data = this, weight = 1f, permission = 1f });
        }
    }

    public override Coroutine doAction(CountryBall ball)
    {
        return StartCoroutine(doWork(ball));
    }

    public IEnumerator doWork(CountryBall ball)
    {
        Animation animation = ball.GetComponent<Animation>();
        animation.Play(throwAnimation.name);
        waitMessage = true;
        // The wait ends at whichever comes first: the animation stopping or an animation event
        // calling animationMessage.
        while (waitMessage && animation.IsPlaying(throwAnimation.name))
        {
            yield return null;
        }

        // The clone starts at this object's position and rotation with unit scale, gets a 5-sized
        // shadow, and carries the flight from here on.
        EnemyNuke newNuke = Instantiate(this);
        ShadowObject shadow = newNuke.gameObject.AddComponent<ShadowObject>();
        shadow.size = 5f;
        newNuke.transform.position = transform.position;
        newNuke.transform.rotation = transform.rotation;
        newNuke.transform.localScale = Vector3.one;
        newNuke.throwNuke(ball);

        // The carrier drops its tool object and moves on to its next action once the clone is
        // launched.
        ball.removeObject(ObjectData.ObjectType.Tool);
        ball.doNextAction();
    }

    public void throwNuke(CountryBall ball)
    {
        isThrown = true;
        StartCoroutine(doThrow(ball));
    }

    public IEnumerator doThrow(CountryBall ball)
    {
        Vector3 startPosition = transform.position;
        // Rotating the position about the ball's right axis by half of throwDistance degrees gives
        // the midpoint, and rotating once more gives the landing point, so the default 90 lands 90
        // degrees around the planet. The midpoint is then pulled in to 0.8 of the planet radius
        // and the landing point is put on the surface.
        Vector3 movementCenter = Quaternion.AngleAxis(throwDistance / 2f, ball.transform.right) * transform.position;
        Vector3 endPosition = Quaternion.AngleAxis(throwDistance / 2f, ball.transform.right) * movementCenter;
        movementCenter = movementCenter.normalized * GameController.instance.planet.radius * 0.8f;
        endPosition = endPosition.normalized * GameController.instance.planet.radius;
        Vector3 spinAxis =  Random.rotation * Vector3.forward;

        float timer = 0f;
        while (timer < throwDuration)
        {
            timer += Time.deltaTime;
            // The swept angle is 360 minus the angle between the start and end offsets seen from
            // movementCenter. The axis is end cross start, so a positive rotation from start
            // reaches end the long way round, passing over movementCenter.
            float angle = 360f - Vector3.Angle(startPosition - movementCenter, endPosition - movementCenter);
            Vector3 normal = Vector3.Cross(endPosition - movementCenter, startPosition - movementCenter);

            transform.position = Quaternion.AngleAxis(angle * timer / throwDuration, normal) * (startPosition - movementCenter) + movementCenter;
            // The spin is one full turn per second about a random axis fixed for the whole flight.
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * 360f, spinAxis) * transform.rotation;
            yield return null;
        }

        GameObject effect = Instantiate(explosionSource);
        Transform t = effect.transform;
        Vector3 pos = transform.position;
        // The explosion's up axis points along the planet normal at the impact point.
        effect.transform.up = pos;
        t.position = pos;

        // Destroy takes effect at the end of the frame, so the damage loop below still runs and
        // transform is still readable.
        Destroy(gameObject);

        print("hey check the enemy nuke damage");
        foreach (CountryBall c in CountryBall.list)
        {
            // Range is measured from endPosition. The knockback points from the nuke's final
            // position toward each ball and is scaled by bounce.
            if (Vector3.Distance(c.transform.position, endPosition) < effectiveRadius)
            {
                c.damage(new DamageData() { damage = damage, sender = ball, type = DamageData.DamageType.Bounce, direction = (c.transform.position - transform.position).normalized * bounce, depress = depress });
            }
        }
        GameController.instance.changeHappiness(-happiness);
    }

    /// <summary>
    /// This is the animation event handler; any message releases the wait in doWork.
    /// </summary>
    public void animationMessage(string msg)
    {
        waitMessage = false;
    }
}
