// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip), not the engine itself.
// No sound is played: Play and Stop only set isPlaying.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
