/*
 * Makes an outline pulse between two colours. Start replaces originalMaterial in this renderer's
 * slots with a private copy, and Update drives the copy's _OutlineColor back and forth. If there
 * is no renderer or no matching slot, the component removes itself.
 */
using UnityEngine;

public class FlashingOutline : MonoBehaviour
{
    public Material originalMaterial;
    private Material material;
    public Color color1 = Color.white;
    public Color color2 = Color.black;
    public float period = 1;
    void Start()
    {
        var r = GetComponent<Renderer>();
        if (r == null)
        {
            Destroy(this);
            return;
        }
        var materials = r.sharedMaterials;

        for (int i = 0; i < materials.Length; i++)
        {
            // Only the first matching slot is replaced, and the copy is private, so other
            // renderers that use originalMaterial keep their colour.
            if (materials[i] == originalMaterial)
            {
                materials[i] = material = Instantiate(originalMaterial);
                break;
            }
        }
        if (material == null)
        {
            // Destroy is deferred, so Update is switched off at once.
            enabled = false;
            Destroy(this);
        }
        r.sharedMaterials = materials;
    }

    void Update()
    {
        // PingPong goes from 0 to 1 over period seconds and back again, so one full colour cycle
        // takes 2*period.
        material.SetColor("_OutlineColor", Color.Lerp(color1, color2, Mathf.PingPong(Time.time / period, 1)));
    }
}
