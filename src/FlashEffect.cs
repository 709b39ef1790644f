/*
 * Adds a fading translucent overlay to an object's renderer by appending an extra material that
 * loses alpha as life counts down, then removes the component. create attaches the component, or,
 * if one is already there, resets its countdown. Start picks the renderer, preferring
 * CountryBallBase's own, and Update refreshes the tint every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlashEffect : MonoBehaviour
{
    private Renderer renderer;
    private Material material;
    public float lifespan;
    public float life;


    /// <summary>
    /// For a new component, life is set later from lifespan in Start. For an existing one, life is
    /// reset here, because Start does not run again.
    /// </summary>
    public static FlashEffect create(GameObject target, float lifespan = 0.5f)
    {
        var r = target.GetComponent<FlashEffect>();
        if (r)
        {
            r.life = lifespan;
        }
        else
            r = target.AddComponent<FlashEffect>();

        r.lifespan = lifespan;
        return r;
    }
    private void Start()
    {
        life = lifespan;
        var country = GetComponent<CountryBallBase>();
        if (country)
        {
            renderer = country.renderer;
        }
        else
            renderer = GetComponentInChildren<Renderer>();

        if (renderer == null)
        {
            // Destroy takes effect at frame end, so Update is switched off at once; Start still
            // runs on and creates the material.
            enabled = false;
            Destroy(this);
        }

        material = new Material(Shader.Find("Particles/Alpha Blended"));
    }

    private void Update()
    {
        life -= Time.deltaTime;
        if (renderer && life < 0)
        {
            Destroy(this);
        }

        // Alpha falls in a straight line from 0.5 at full life to 0 when life reaches 0; halfway
        // through it is 0.25.
        material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f * life / lifespan));
        var d = new List<Material>();
        d.AddRange(renderer.sharedMaterials);
        int count = 0;
        // Counts copies of the overlay already on the renderer. The next loop adds 1 - count
        // copies, so the overlay is appended on the first frame and not added again.
        for (int i = 0; i < d.Count; i++)
        {
            if (d[i] == material)
            {
                count++;
            }
        }
        for (int i = 1, k = 0; k < i - count; k++)
        {
            d.Add(material);
        }
        // sharedMaterials gives back a copy of the array, so the edited list has to be assigned
        // for the change to take effect.
        renderer.sharedMaterials = d.ToArray();
    }
}
