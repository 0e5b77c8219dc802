// Stands in for the Unity engine (UnityEngine): Animation/AnimationState/Animator (clip bookkeeping; nothing moves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable] // so that Instantiate gives a copy its own states
    public sealed class AnimationState
    {
        internal float startTime;
        internal bool playing;

        public string name { get; internal set; }
        public int layer { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();

        /// <summary>The state of the named clip, added the first time it is asked for.</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states)
                    if (s.name == name) return s;
                AnimationState n = new AnimationState { name = name };
                states.Add(n);
                return n;
            }
        }

        /// <summary>Plays the clip, stopping the others on its layer.</summary>
        public void Play(string animation)
        {
            AnimationState a = this[animation];
            foreach (AnimationState s in states)
                if (s.layer == a.layer) s.playing = false;
            a.playing = true;
            a.startTime = Time.time;
        }

        /// <summary>No blending here: the clip starts at once.</summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
    }

    public class Animator : Behaviour { }
}
