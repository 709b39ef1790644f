/*
 * Deals its damage every period seconds to the IHittable in its parents, hitting several times in
 * one frame to catch up when needed; a period of zero or less stops it.
 */
using UnityEngine;

public class FlameBurn : MonoBehaviour
{
    public DamageData damage;
    float timer;
    IHittable target;

    public float period = 1f;

    void Start()
    {
        target = GetComponentInParent<IHittable>();
    }

    void Update()
    {
        if(period > 0)
        {
            timer += Time.deltaTime;
            while (timer > period)
            {
                var newDamage = damage.clone();
                GameController.DoDamageModify(this, newDamage);
                target.damage(newDamage);
                timer -= period;
            }
        }
    }
}
