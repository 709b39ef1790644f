// Stand-in for UnityEngine's Vector4 (a plain .NET re-implementation), not the Unity library.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }
}
