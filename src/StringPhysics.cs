/*
 * Makes a chain of joints trail behind their parents like a loose string. Each joint is held at
 * its rest distance from its parent, on the side where it was last frame, then eased back toward
 * its rest pose at a rate set by damping.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class StringPhysics : MonoBehaviour
{
    public class JointData
    {
        public Vector3 originalPosition;
        public float originalDistance;
        public Quaternion originalRotation;
        public Vector3 lastPosition;
        public Quaternion lastRotation;
    }
    public Transform[] joints;
    public Dictionary<Transform, JointData> jointsData;
    bool firstFrame;
 
    [Range(0f,5f)]
    public float damping = 0.5f;
 
    void Awake()
    {
        jointsData = new Dictionary<Transform,JointData>();
        foreach (Transform t in joints)
        {
            JointData data = new JointData();
            data.originalPosition = t.localPosition;
            data.originalRotation = t.localRotation;
            data.originalDistance = Vector3.Distance(t.position, t.parent.position);
            jointsData.Add(t, data);
        }
    }
 
    void OnEnable()
    {
        // Makes Update capture the current pose, so positions from before disabling cause no jump.
        firstFrame = true;
    }
 
    // Update is called once per frame
    void Update()
    {
        if (firstFrame)
        {
            foreach (var kvp in jointsData)
            {
                Transform t = kvp.Key;
                JointData data = kvp.Value;
                data.lastPosition = t.position;
                data.lastRotation = t.rotation;
            }
            firstFrame = false;
        }
    }
 
    void LateUpdate()
    {
        if (!firstFrame)
        {
            // Each frame keeps (0.1^damping)^deltaTime of the gap, so over one second the kept
            // share is 0.1^damping whatever the frame rate. Damping 1 at 60 fps gives lerp ≈
            // 0.038, and damping 0 gives 0, so the joints only trail.
            float lerp = 1-Mathf.Pow(Mathf.Pow(0.1f,damping), Time.deltaTime);
            foreach (var kvp in jointsData)
            {
                Transform t = kvp.Key;
                JointData data = kvp.Value;
 
                // Puts the joint at most originalDistance from its parent, toward where it was
                // last frame.
                t.position = Vector3.MoveTowards(t.parent.position, data.lastPosition, data.originalDistance);
                t.localPosition = Vector3.Lerp(t.localPosition, data.originalPosition, lerp);
                t.rotation = Quaternion.Lerp(data.lastRotation, t.parent.rotation * data.originalRotation, lerp);
                data.lastPosition = t.position;
                data.lastRotation = t.rotation;
            }
        }
    }
}
