using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 0..1 bar (wall hp, happiness); the reducing mark shows while it is going down.
/// </summary>
public class WallBar : MonoBehaviour
{
    public Image fill;
    public Graphic reducingMark;
    public float value;
    public bool reducing;

    void LateUpdate()
    {
        fill.fillAmount = value;
        reducingMark.enabled = reducing;
    }
}
