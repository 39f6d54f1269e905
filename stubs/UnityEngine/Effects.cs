// Stand-in for UnityEngine (ParticleSystem, Animator): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;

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
        public bool isStopped => !isPlaying;

        public void Play(bool withChildren = true)
        {
            mPlaying = true;
            mStart = Time.time;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop(bool withChildren = true)
        {
            mPlaying = false;
            if (withChildren) ForChildren(p => p.Stop(false));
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

    /// <summary>No animation: parameters are kept and every request is recorded in Calls ("SetTrigger:Name", "Play:State", ...).</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] public readonly List<string> Calls = new List<string>();
        [NonSerialized] readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
        public float speed = 1f;

        public void SetTrigger(string name) { Calls.Add("SetTrigger:" + name); mParams[name] = true; }
        public void ResetTrigger(string name) { Calls.Add("ResetTrigger:" + name); mParams[name] = false; }
        public void SetBool(string name, bool v) { Calls.Add("SetBool:" + name + "=" + v); mParams[name] = v; }
        public bool GetBool(string name) => mParams.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float v) { Calls.Add("SetFloat:" + name + "=" + v); mParams[name] = v; }
        public float GetFloat(string name) => mParams.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int v) { Calls.Add("SetInteger:" + name + "=" + v); mParams[name] = v; }
        public int GetInteger(string name) => mParams.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Calls.Add("Play:" + stateName);
    }
}
