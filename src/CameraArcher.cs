/*
 * Pins this object to a fixed viewport position of a camera, also in edit mode. It keeps the
 * object's current depth and moves only the enabled axes.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class CameraArcher : MonoBehaviour {
    public bool horizontal;
    public float horizontalValue;
    public bool vertical;
    public float verticalValue;
    public Camera camera;
 
    void Update()
    {
        // Falls back to Camera.main and skips the frame when neither camera exists.
        var main = camera;
        if (main == null)
        {
            main = Camera.main;
        }
        if (main == null)
        {
            return;
        }
        var viewPort = main.WorldToViewportPoint(transform.position);
        // Viewport coordinates run from 0 to 1, so a horizontalValue of 0.5 centres the object and
        // 1 puts it on the right edge.
        var wPos = main.ViewportToWorldPoint(new Vector3(horizontalValue, verticalValue, viewPort.z));
        if (!horizontal)
        {
            wPos.x = transform.position.x;
        }
        if (!vertical)
        {
            wPos.y = transform.position.y;
        }
        transform.position = wPos;
    }

    void OnDrawGizmos()
    {
        // Draws a two-unit cross along the world axes at the anchor.
        Gizmos.DrawLine(transform.position + new Vector3(1, 0, 0), transform.position - new Vector3(1, 0, 0));
        Gizmos.DrawLine(transform.position + new Vector3(0, 1, 0), transform.position - new Vector3(0, 1, 0));
        Gizmos.DrawLine(transform.position + new Vector3(0, 0, 1), transform.position - new Vector3(0, 0, 1));
    }
}
