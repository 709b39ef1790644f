/*
 * Turns a wheel by how far its contact point moved since the last frame, so it appears to roll.
 * The contact point is referencePoint if set, otherwise the point radius below the centre.
 */
using UnityEngine;
 
public class SelfCareWheel : MonoBehaviour
{
    public float radius = 1f;
    public Vector3 axis = Vector3.right;
    public Transform referencePoint;
    Vector3 lastTouchPoint;
    int test;
    
   void OnEnable()
    {
        reset();
    }

    public void reset()
    {
        // Starts from the current contact, so the first frame after enabling adds no spin.
        lastTouchPoint = transform.position + Vector3.down*radius;    
    }
    
    void LateUpdate()
    {
        // The rolling direction is perpendicular to both the parent-rotated axle and straight
        // down.
        Vector3 direction = Vector3.Cross(transform.parent.rotation * axis, Vector3.down);
        Vector3 touchPoint = referencePoint ? referencePoint.position : transform.position + Vector3.down*radius;
        // Only the motion along direction decides the sign. The 3D distance sets the amount, so
        // sideways motion also turns the wheel.
        float sign = Mathf.Sign(Vector3.Dot(touchPoint - lastTouchPoint, direction));
        // Rolling: one turn covers 2 * pi * r; for r = 1 and distance pi the wheel turns 180 degrees.
        transform.localRotation = Quaternion.Euler(Vector3.Distance(touchPoint,lastTouchPoint)/2/Mathf.PI/radius * 360*sign,0,0) * transform.localRotation;
        if (test != Time.frameCount)
        {
            test = Time.frameCount;
        }
        lastTouchPoint =  touchPoint;
        
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position + Vector3.down*radius, Mathf.Max(0.1f,0.1f*radius));
        Gizmos.DrawWireSphere(transform.position, radius);
        Gizmos.DrawLine(transform.position, transform.position + transform.parent.rotation * axis * radius);
        Gizmos.color = Color.red;
        Vector3 direction = Vector3.Cross(transform.parent.rotation * axis, Vector3.down);
        Gizmos.DrawLine(transform.position, transform.position + direction);
    }
}
