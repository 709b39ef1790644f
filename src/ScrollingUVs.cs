/*
 * Scrolls the main texture offset of every shared material on this renderer, which also affects
 * other objects that use those materials.
 */
using UnityEngine;
 
[AddComponentMenu("Extensions/Generics/ScrollingUVs")]
public class ScrollingUVs : MonoBehaviour
{
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
 
    void LateUpdate()
    {
        Material[] materials = GetComponent<Renderer>().sharedMaterials;
 
        for( var i = 0; i < materials.Length; i++ )
        {
            var mat = materials[i];
            var scale = mat.mainTextureScale;
            // Scale 2 with rate 1 moves the offset by 2 per second. % scale wraps it, and a
            // negative rate keeps it in the negative range.
            Vector2 uvOffset = scale*Time.deltaTime;
            uvOffset.x *= uvAnimationRate.x;
            uvOffset.y *= uvAnimationRate.y;
            uvOffset += mat.mainTextureOffset;
            uvOffset.x %= scale.x;
            uvOffset.y %= scale.y;
            mat.mainTextureOffset = uvOffset;
        }
 
        GetComponent<Renderer>().sharedMaterials = materials;
    }
}
