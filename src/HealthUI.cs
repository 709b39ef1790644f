using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bar that floats radius above its target on the planet and shows the target's health;
/// it goes when the target does.
/// </summary>
public class HealthUI : MonoBehaviour
{
    public Transform target;
    public float radius;
    public Image bar;
    private IHittable hittable;

    public void init()
    {
        hittable = target.GetComponentInParent(typeof(IHittable)) as IHittable;
        LateUpdate();
    }

    void LateUpdate()
    {
        // The prefab itself is never initialised and stays.
        if (hittable == null) return;
        if (!target)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = target.position + target.position.normalized * radius;
        transform.rotation = Camera.main.transform.rotation;
        bar.fillAmount = hittable.getHealthRate();
    }
}
