// Stand-in for the Unity engine (UnityEngine.ParticleSystem), not the engine itself. Nothing is
// simulated: Play and Stop set isPlaying, the modules hold their values, Emit does nothing.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartRotationX, m_StartRotationY, m_StartRotationZ;

        public int maxParticles = 1000;
        public bool isPlaying { get; private set; }
        public bool isEmitting => isPlaying;
        public float startSpeed => m_StartSpeed.constant;
        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Emit(EmitParams emitParams, int count) { }

        /// <summary>
        /// The particles passed in are ignored, whereas Unity replaces the system's live particles
        /// with them.
        /// </summary>
        public void SetParticles(Particle[] particles, int size) { }

        // Like Unity's, a view of its system: what is set on a copy changes the system.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve startLifetime { get => system.m_StartLifetime; set => system.m_StartLifetime = value; }
            public MinMaxCurve startSpeed { get => system.m_StartSpeed; set => system.m_StartSpeed = value; }
            public MinMaxCurve startRotationX { get => system.m_StartRotationX; set => system.m_StartRotationX = value; }
            public MinMaxCurve startRotationY { get => system.m_StartRotationY; set => system.m_StartRotationY = value; }
            public MinMaxCurve startRotationZ { get => system.m_StartRotationZ; set => system.m_StartRotationZ = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMax;

            public float constant { get => constantMax; set => constantMax = value; }

            /// <summary>
            /// Only constant mode exists here, so the time is ignored and the constant is returned.
            /// Unity evaluates curves and random ranges at the given time.
            /// </summary>
            public float Evaluate(float time) => constantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constantMax = constant };
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }
    }
}
