// Stands in for the Unity engine (UnityEngine): AudioClip and AudioSource (nothing is heard; playing is timed).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Length in seconds (settable here: there is no sound data to measure).</summary>
        public float length { get; set; } = 1f;

        public AudioClip() { }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        /// <summary>From Play until Stop, or until the clip's length (at this pitch, in real time) has passed unless looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (loop) return true;
                float speed = pitch < 0f ? -pitch : pitch;
                return speed > 0f && Time.unscaledTime - startTime < clip.length / speed;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = false; }

        void OnDisable() { playing = false; }
    }
}
