using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the player's weapons. GameController forwards the drag area's input to the current
/// weapon; passive weapons work from their own Update/OnEnable and are never made current.
/// </summary>
public class PlayerWeapon : MonoBehaviour
{
    public PlayerWeaponData data;
    public Sprite icon;
    private bool activiated;

    protected virtual void Awake()
    {
        if (icon == null) icon = data.icon;
    }

    public virtual void activite()
    {
        activiated = true;
    }

    public virtual void deactivite()
    {
        activiated = false;
    }

    public bool isActiviated()
    {
        return activiated;
    }

    public virtual void onEarthTap(BaseEventData baseEvent) { }
    public virtual void onEarthPointerStart(BaseEventData baseEvent) { }
    public virtual void onEarthPointerEnd(BaseEventData baseEvent) { }
    public virtual void onEarthDragStart(BaseEventData baseEvent) { }
    public virtual void onEarthDrag(BaseEventData baseEvent) { }
    public virtual void onEarthDragEnd(BaseEventData baseEvent) { }

    /// <summary>
    /// Cooldown progress, 1 = ready.
    /// </summary>
    public virtual float getProgress()
    {
        return 1;
    }

    public virtual bool isPassive()
    {
        return false;
    }

    protected bool raycast(Vector2 screenPos, out RaycastHit hit)
    {
        return Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit);
    }

    /// <summary>
    /// Hits the planet's ground, a sphere of planet.radius at the origin.
    /// </summary>
    protected bool raycastGround(Vector2 screenPos, out RaycastHit hit)
    {
        hit = new RaycastHit();
        Ray ground;
        if (!SphereDetect.raycast(Camera.main.ScreenPointToRay(screenPos), Vector3.zero, GameController.instance.planet.radius, out ground))
        {
            return false;
        }
        hit.point = ground.origin;
        hit.normal = ground.origin.normalized;
        return true;
    }

    protected GameObject createTapEffect(GameObject prefab, RaycastHit hit)
    {
        if (prefab == null) return null;
        return Instantiate(prefab, hit.point, Quaternion.LookRotation(hit.normal));
    }
}
