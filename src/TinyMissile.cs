/*
 * Missile that flies a quadratic curve from a start point, bent by a control point, to an end
 * point. On arrival it spawns a hit effect, damages each hittable target within effectiveRadius
 * once, and destroys itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TinyMissile : MonoBehaviour
{
    public float effectiveRadius = 10;

    public Object sender;
    public DamageData damage;

    public GameObject hitEffectSource;

    public float depress;

    public TrailRenderer trail;

    private Vector3 startPosition;
    private Vector3 controlPosition;
    private Vector3 endPosition;

    public void init (Vector3 startPos, Vector3 controlPos, Vector3 endPos, float duration)
    {
        transform.position = startPos;

        float p = 0;

        // DOTween drives p from 0 to 1 at a linear pace over duration, and the nested lerps give
        // the curve point. For example, p = 0.5 lands at a quarter of start, plus half of control,
        // plus a quarter of end.
        DOTween.To (() => p, 
            (float pNewValue) =>
            {
                p = pNewValue;

                transform.position = Vector3.Lerp (
                    Vector3.Lerp (startPos, controlPos, p), 
                    Vector3.Lerp (controlPos, endPos, p), p);
            }, 1, duration)
            .SetEase(Ease.Linear)
            .OnComplete(delegate () {
                GameObject effect = Instantiate (hitEffectSource);
                var effectTransform = effect.transform;

                Vector3 position = endPos;

                effect.transform.position = position;
                                        
                // The effect's up axis points away from the world origin through the impact point.
                effectTransform.up = position;

                Collider[] cols = Physics.OverlapSphere (endPos, effectiveRadius);

                // Damage is applied from a clone tagged with the sender. Only missiles without a
                // sender pass through GameController.DoDamageModify.
                DamageData experiencedDamage = damage.clone();
                experiencedDamage.sender = sender;

                if (sender == null)
                {
                    GameController.DoDamageModify (this, experiencedDamage);
                }
                
                // A target with several colliders within the radius is hit once.
                var hitList = new HashSet<IHittable>();
                foreach (Collider item in cols)
                {
                    IHittable hittable = (IHittable)item.GetComponentInParent (typeof (IHittable));

                    if (hittable != null && hitList.Add(hittable))
                    {
                        hittable.damage (experiencedDamage);
                    }
                }

                Destroy (gameObject);
            });

        // The trail is cleared after the start position is set, so no streak is drawn from where
        // the missile was before.
        trail.Clear();
        trail.enabled = true;   // restarts trail rendering
    }
}
