/*
 * Each frame, sets the shader's _Pointer to a camera-rotated direction's angle from world up,
 * divided by 180.
 */
using UnityEngine;

public class SkyPaint : MonoBehaviour {
    public Vector3 rotation;

    void LateUpdate() {
        Vector3 dir = Camera.main.transform.rotation * (Quaternion.Euler(rotation) * Vector3.up);
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Pointer", Vector3.Angle(Vector3.up, dir) / 180);
    }
}
