/*
 * Controls an immigrant country ball in the wall mode. While enabled, each instance sits in a
 * static list and is registered as a crisis. Its only AI choice is a walk across the planet toward
 * the pole at Vector3.up, which ends inside the controller's invadeAngle. A money carrier must get
 * within half that angle; on arrival it pays moneyScore and hands itself to richReach, which
 * destroys the ball. Any other immigrant switches to its attack animation and drains wall health
 * every frame. As a hit filter, it scales incoming damage by 1.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImmigrantBehaviour : AdditionalAI, IHitFilter
{
    public static List<ImmigrantBehaviour> list = new List<ImmigrantBehaviour>();
    WallGameController main;
    CountryBall ball;

    public int score;
    public int moneyScore;

    public float walkSpeed = 8f;
    public float damagePercentagePerSecond = 0.1f;
    public AnimationClip attackAnimation;

    public bool money;
    

    void OnEnable()
    {
        main = GameController.getInstance<WallGameController>();
        list.Add(this);
        GameController.registerCrisis(this);
    }

    void OnDisable()
    {
        list.Remove(this);
        GameController.unregisterCrisis(this);
    }

    private void Update()
    {
    }

    public override void addAnimation(CountryBall ball, List<AnimationClip> list)
    {
        list.Add(attackAnimation);
    }

    public override void decideAI(CountryBall ball, List<CountryBallBase.RandomChoice> list)
    {
        // The walk is offered only while the ball is alive.
        if (ball.hp > 0f) list.Add(new CountryBallBase.RandomChoice() { data = this, weight = 1f, permission = 1f });
    }

    public override Coroutine doAction(CountryBall ball)
    {
        // The coroutine runs on the ball, so it belongs to the ball's lifetime rather than this
        // component's.
        return ball.StartCoroutine(doGetClose(ball));
    }

    public IEnumerator doGetClose(CountryBall ball)
    {
        yield return null;
        Animation animation = ball.GetComponent<Animation>();
        animation.Play(ball.animations.walkAnimation.name);

        while (true)
        {
            // globe maps up to the ball's current position, and globe2 is the identity, meaning
            // the target is the pole at Vector3.up.
            Quaternion globe = Quaternion.FromToRotation(Vector3.up, ball.transform.position);
            Quaternion local = Quaternion.Inverse(globe) * ball.transform.rotation;
            Quaternion globe2 = Quaternion.FromToRotation(Vector3.up, Vector3.up);

            // The pole direction, expressed in the ball's local frame and flattened, gives the
            // heading local2 faces along.
            Vector3 temp = Quaternion.Inverse(globe) * globe2 * Vector3.up;
            temp.y = 0f;
            Quaternion local2 = Quaternion.FromToRotation(Vector3.forward, temp);

            Vector3 moveDir = Quaternion.RotateTowards(Quaternion.identity, Quaternion.FromToRotation(globe * Vector3.up, globe2 * Vector3.up), 1f) * ball.transform.position - ball.transform.position;

            // Each frame the ball's place on the globe turns at most walkSpeed degrees per second
            // toward the pole, and its heading at up to 180. With walkSpeed 8 and a spawn 148
            // degrees from the pole, reaching 25 degrees takes about 15 seconds.
            Quaternion globeCurrent = Quaternion.RotateTowards(globe, globe2, Time.deltaTime * walkSpeed);
            Quaternion localCurrent = Quaternion.RotateTowards(local, local2, Time.deltaTime * 180f);
            ball.transform.rotation = globeCurrent * localCurrent;
            ball.transform.position = globeCurrent * Vector3.up * GameController.instance.planet.radius;

            // Money carriers must get twice as close as attackers before they arrive.
            if (Vector3.Angle(Vector3.up, ball.transform.position) < (money ? main.invadeAngle * 0.5f : main.invadeAngle)) break;

            yield return null;
        }

        if (money)
        {
            main.score += moneyScore;
            // score is zeroed so that OnDestroy, triggered by richReach, adds only moneyScore to
            // the total.
            score = 0;
            TempData.current.coinRecord += 2;

            GameController.getInstance<WallGameController>().richReach(this);
            TempData.current.crisisFixedRecord++;
        }
        else
        {
            animation.Play(attackAnimation.name);

            // This loop never exits; it drains 0.1 hit points per second of the wall's default 50
            // until the ball is destroyed.
            while (true)
            {
                yield return null;
                main.changeHealth(-damagePercentagePerSecond * Time.deltaTime);

            }
        }
        yield return null;
    }

    void OnDestroy()
    {
        main.score += score;
    }

    public DamageData processDamage(DamageData damageData)
    {
        // The clone keeps the caller's DamageData unchanged; the copy deals 1.5 times the damage
        // with sin and depress cleared.
        damageData = damageData.clone();
        damageData.damage *= 1.5f;
        damageData.sin = 0f;
        damageData.depress = 0f;
        return damageData;
    }
}
