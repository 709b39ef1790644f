// Stand-in for the Unity engine (UnityEngine.Camera), not the engine itself. Nothing is drawn;
// the projections are a real perspective over Screen.width x Screen.height, from the camera's
// transform (Unity's left-handed frame: the camera looks along transform.forward).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        float tanHalf => (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
        float aspect => Screen.width / (float)Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(0.5f + p.x / (p.z * tanHalf * aspect) * 0.5f, 0.5f + p.y / (p.z * tanHalf) * 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var p = new Vector3((position.x - 0.5f) * 2f * tanHalf * aspect * position.z, (position.y - 0.5f) * 2f * tanHalf * position.z, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // The ray starts on the near plane and points away from the camera's position.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(p, p - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
    }
}
