using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tap weapon: drops a trooper on the tapped ground point, up to maxTroopers; after that the
/// longest-serving trooper walks there instead. Troopers then shoot crises in their range.
/// </summary>
public class TroopersSystem : PlayerWeapon
{
    public GameObject tapEffect;
    public TrooperCountryBall trooperSource;
    public int maxTroopers = 3;

    private List<TrooperCountryBall> troopers = new List<TrooperCountryBall>();

    public override void onEarthTap(BaseEventData baseEvent)
    {
        PointerEventData e = baseEvent as PointerEventData;
        if (e.dragging)
        {
            return;
        }
        RaycastHit hit;
        if (raycastGround(e.pressPosition, out hit))
        {
            TempData.current.troopersRecord++;
            createTapEffect(tapEffect, hit);

            // Troopers killed in action leave the squad.
            troopers.RemoveAll(t => t == null);
            TrooperCountryBall trooper;
            if (troopers.Count < maxTroopers)
            {
                trooper = Instantiate(trooperSource);
                trooper.transform.position = hit.point;
                trooper.transform.up = hit.normal;
            }
            else
            {
                trooper = troopers[0];
                troopers.RemoveAt(0);
                trooper.setTarget(hit.point);
            }
            troopers.Add(trooper);
            trooper.setWorking();
        }
    }
}
