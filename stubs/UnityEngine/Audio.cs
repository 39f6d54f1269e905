// Stand-in for UnityEngine (audio): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A sound with no samples; it "plays" for length seconds.</summary>
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    /// <summary>
    /// Nothing is heard: the source tracks what plays and for how long (unscaled time), and records each request
    /// in History ("Play:clip", "PlayOneShot:clip", "Stop").
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        [NonSerialized] public readonly List<string> History = new List<string>();
        [NonSerialized] bool mPlaying;
        [NonSerialized] float mStart, mOneShotEnd = float.NegativeInfinity;

        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                bool main = mPlaying && clip != null && (loop || now - mStart < clip.length);
                return main || now < mOneShotEnd;
            }
        }

        public void Play()
        {
            History.Add("Play:" + (clip == null ? "" : clip.name));
            mPlaying = clip != null;
            mStart = Time.unscaledTime;
        }

        public void Stop()
        {
            History.Add("Stop");
            mPlaying = false;
            mOneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            History.Add("PlayOneShot:" + (oneShot == null ? "" : oneShot.name));
            if (oneShot != null) mOneShotEnd = Math.Max(mOneShotEnd, Time.unscaledTime + oneShot.length);
        }

        internal override void OnSwitch(bool on)
        {
            if (on && playOnAwake && clip != null) Play();
            else if (!on && isPlaying) Stop();
        }
    }
}
