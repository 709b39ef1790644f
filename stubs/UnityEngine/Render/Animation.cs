// Stand-in for the Unity engine (legacy UnityEngine.Animation and its clips), not the engine
// itself. Nothing is sampled but the time: Play marks a state playing for its clip's length (0 for
// a blank clip or a name with no clip) on Time.time, scaled by the state's speed, or until stopped
// for a looping clip. Once a frame, after the coroutines, each playing state sends every event of
// its clip whose time it passed to the scripts on its GameObject, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip;
        internal string name;
        internal Animation owner;
        float m_Speed = 1f, m_Time, since, sampled;
        bool enabled, fresh;

        float length => clip != null ? clip.length : 0f;
        bool loops => clip != null && clip.wrapMode == WrapMode.Loop && clip.length > 0f;

        public float time
        {
            get => enabled ? m_Time + (Time.time - since) * m_Speed : m_Time;
            set { SetTime(value); sampled = value; fresh = true; }
        }

        void SetTime(float value) { m_Time = value; since = Time.time; }

        public float speed
        {
            get => m_Speed;
            set { SetTime(time); m_Speed = value; }
        }

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        internal bool running => enabled && (loops || time < length);

        // Playing a state that is already running keeps its time; a finished one starts over.
        internal void Play()
        {
            if (running) return;
            if (enabled) Sample();
            float t = enabled ? 0f : m_Time;
            enabled = true;
            time = t;
            Animation.playing.Add(this);
        }

        internal void Stop()
        {
            enabled = false;
            m_Time = 0f;
        }

        // Sends the events between the last sample and now: one pass a cycle for a looping clip.
        internal void Sample()
        {
            if (!enabled || clip == null || owner.destroyed)
            {
                Animation.playing.Remove(this);
                return;
            }
            if (!owner.enabled || !owner.gameObject.activeInHierarchy) return;
            float from = sampled, to = loops ? time : Math.Min(time, length);
            int first = loops ? (int)Math.Floor(from / length) : 0, last = loops ? (int)Math.Floor(to / length) : 0;
            for (int cycle = first; cycle <= last; cycle++)
                foreach (AnimationEvent e in clip.events)
                {
                    float at = cycle * length + e.time;
                    if ((at > from || (fresh && at == from)) && at <= to) owner.Send(e);
                }
            sampled = to;
            fresh = false;
            if (!running) Animation.playing.Remove(this);
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal static readonly List<AnimationState> playing = new List<AnimationState>();

        public AnimationClip clip;
        // The clips that the component holds (its inspector list); a state takes the clip of its name.
        [SerializeField] AnimationClip[] animations = new AnimationClip[0];
        List<AnimationState> states = new List<AnimationState>();

        // A name with no state gets an empty one (the scenes' clips are not shipped).
        public AnimationState this[string name] => State(name);

        AnimationState State(string name)
        {
            foreach (AnimationState s in states)
                if (s.name == name) return s;
            var state = new AnimationState { name = name, owner = this, clip = clip != null && clip.name == name ? clip : Array.Find(animations, c => c != null && c.name == name) };
            states.Add(state);
            return state;
        }

        public bool isPlaying => states.Exists(s => s.running);

        public bool IsPlaying(string name) => states.Exists(s => s.name == name && s.running);

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            foreach (AnimationState s in states)
                if (s != state) s.Stop();
            state.Play();
            return state.clip != null;
        }

        public void Stop()
        {
            foreach (AnimationState s in states) s.Stop();
        }

        public void AddClip(AnimationClip clip, string newName) => State(newName).clip = clip;

        public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);

        public IEnumerator GetEnumerator()
        {
            if (clip != null) State(clip.name);
            foreach (AnimationClip c in animations)
                if (c != null) State(c.name);
            return new List<AnimationState>(states).GetEnumerator();
        }

        internal static void SampleAll()
        {
            foreach (AnimationState s in playing.ToArray()) s.Sample();
        }

        // An event calls its function on every script of the object, with the parameter of the
        // kind that the function takes.
        internal void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.components.ToArray())
            {
                var m = c is MonoBehaviour mb && !mb.destroyed ? MonoBehaviour.FindMethod(mb.GetType(), e.functionName) : null;
                if (m == null) continue;
                var p = m.GetParameters();
                Type kind = p.Length == 0 ? null : p[0].ParameterType;
                object arg = kind == typeof(string) ? e.stringParameter : kind == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                ((MonoBehaviour)c).Call(e.functionName, arg);
                received = true;
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on " + name + " has no receiver");
        }
    }
}
