/*
 * A ScrollRect that defers content moves. Positions requested by the scroll logic are cached here
 * and applied in this component's Update.
 */
using UnityEngine;
using UnityEngine.UI;
 
[SelectionBase,ExecuteInEditMode]
public class CustomScrollRect : ScrollRect {
    Vector2 posCache;
    bool posUpdate;
    protected override void SetContentAnchoredPosition(Vector2 position)
    {
        this.posUpdate = true;
        this.posCache = position;
    }

    void Update()
    {
        if (this.posUpdate)
        {
            base.SetContentAnchoredPosition(this.posCache);
        }
    }
}
