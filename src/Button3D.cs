/*
 * Holds outline colours, an outline material index and a press scale for a 3D object, and
 * implements the pointer click, down and up handlers with empty bodies.
 */
using UnityEngine;
using UnityEngine.EventSystems;
 
public class Button3D : MonoBehaviour, 
    IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {
 
    public int outlineMaterialIndex;
    public Color outlineColor1;
    public Color outlineColor2;
    public float pressScale = 0.9f;
    /// <summary>
    /// -1 marks the scale as not yet recorded.
    /// </summary>
    float originalScale = -1;

    void OnEnabled()
    {
        if (originalScale == -1)
        {
            originalScale = transform.localScale.x;
        }
    }

    void Update () {
	}

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
