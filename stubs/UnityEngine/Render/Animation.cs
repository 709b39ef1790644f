// Stand-in for the Unity engine (legacy UnityEngine.Animation and its clips), not the engine
// itself. Nothing is sampled: Play marks a state playing for its clip's length (0 for a blank
// clip or a name with no clip) on Time.time, scaled by the state's speed; no animation events.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{

    public class AnimationClip : Object
    {
        public float length;
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip;
        internal string name;
        float m_Speed = 1f, m_Time, since;
        bool enabled;

        float length => clip != null ? clip.length : 0f;

        public float time
        {
            get => enabled ? m_Time + (Time.time - since) * m_Speed : m_Time;
            set { m_Time = value; since = Time.time; }
        }

        public float speed
        {
            get => m_Speed;
            set { time = time; m_Speed = value; }
        }

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        internal bool running => enabled && time < length;

        // Playing a state that is already running keeps its time; a finished one starts over.
        internal void Play()
        {
            if (running) return;
            float t = enabled ? 0f : m_Time;
            enabled = true;
            time = t;
        }

        internal void Stop()
        {
            enabled = false;
            m_Time = 0f;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        List<AnimationState> states = new List<AnimationState>();

        // A name with no state gets an empty one (the scenes' clips are not shipped).
        public AnimationState this[string name] => State(name);

        AnimationState State(string name)
        {
            foreach (AnimationState s in states)
                if (s.name == name) return s;
            var state = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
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
            return new List<AnimationState>(states).GetEnumerator();
        }
    }
}
