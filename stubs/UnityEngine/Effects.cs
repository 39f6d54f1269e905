// Stand-in for UnityEngine (ParticleSystem, Animator): headless replacement written for this project, not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>No particles: a playing system is alive for duration seconds of scaled time (or until stopped when looping).</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool mPlaying;
        [NonSerialized] float mStart;

        public bool isPlaying => mPlaying && (loop || Time.time - mStart < duration);

        public void Play(bool withChildren = true)
        {
            mPlaying = true;
            mStart = Time.time;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public bool IsAlive(bool withChildren = true)
        {
            if (isPlaying) return true;
            bool alive = false;
            if (withChildren) ForChildren(p => alive |= p.isPlaying);
            return alive;
        }

        void ForChildren(Action<ParticleSystem> a)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(p, this)) a(p);
        }

        internal override void OnSwitch(bool on)
        {
            if (on && playOnAwake) Play(false);
            else if (!on) mPlaying = false;
        }
    }

    /// <summary>No animation: triggers are accepted and ignored.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }
}
