// Stand-in for the Spine runtime (namespace Spine: AnimationState, TrackEntry, Event, Skeleton): headless stand-in written for this project, not Esoteric Software's code.
using System;
using System.Collections.Generic;
using Spine.Unity;

namespace Spine
{
    public class EventData
    {
        public string Name { get; private set; }

        public EventData(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    /// <summary>A clip: its name, its length in seconds and its events sorted by time.</summary>
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }
        internal readonly Event[] events;

        public Animation(string name, Event[] events, float duration)
        {
            Name = name;
            Duration = duration;
            this.events = (Event[])events.Clone();
            Array.Sort(this.events, (a, b) => a.Time.CompareTo(b.Time));
        }
    }

    /// <summary>The skeleton data: here only the animations, read from the component's clip list when asked.</summary>
    public class SkeletonData
    {
        readonly Func<SpineClip[]> clips;

        public SkeletonData(Func<SpineClip[]> clips)
        {
            this.clips = clips;
        }

        public Animation FindAnimation(string animationName)
        {
            foreach (var c in clips() ?? new SpineClip[0])
            {
                if (c != null && c.name == animationName)
                {
                    var events = new List<Event>();
                    foreach (var e in c.events ?? new SpineClipEvent[0])
                    {
                        events.Add(new Event(e.time, new EventData(e.name)));
                    }
                    return new Animation(c.name, events.ToArray(), c.duration);
                }
            }
            return null;
        }
    }

    public class Skeleton
    {
    }

    public class TrackEntry
    {
        internal float animationLast = -1;
        internal bool completed;

        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public override string ToString()
        {
            return Animation.Name;
        }
    }

    /// <summary>
    /// Plays one clip per track. Update(delta) advances every track by delta and raises,
    /// for each entry, its events whose time passed (in (last, now], so an event at 0 fires on the first update),
    /// then Complete when the clip end is passed; a looping clip wraps and raises its events and Complete again.
    /// A non-looping clip stays current after Complete until replaced or cleared. SetAnimation raises Start for
    /// the new entry before it returns. Callbacks raised while callbacks run are queued
    /// and run after the current one, as Spine's event queue does.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start, Complete;
        public event TrackEntryEventDelegate Event;

        public SkeletonData Data { get; private set; }

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<Action> queue = new List<Action>();
        bool draining;

        public AnimationState(SkeletonData data)
        {
            Data = data;
        }

        /// <summary>Plays the named clip on the track; a name missing from the clip list plays a 1 s clip with no events.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = Data.FindAnimation(animationName) ?? new Animation(animationName ?? "", new Event[0], 1f);
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            var entry = new TrackEntry(animation, loop);
            tracks[trackIndex] = entry;
            queue.Add(() => Start?.Invoke(entry));
            Drain();
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                tracks[i] = null;
            }
        }

        public void Update(float delta)
        {
            foreach (var e in tracks.ToArray())
            {
                if (e == null)
                {
                    continue;
                }
                float from = e.TrackTime;
                e.TrackTime += delta;
                QueueEvents(e, from, e.TrackTime);
            }
            Drain();
        }

        void QueueEvents(TrackEntry e, float from, float to)
        {
            float d = e.Animation.Duration;
            if (!e.Loop || d <= 0)
            {
                float now = Math.Min(to, d);
                QueueWindow(e, e.animationLast, now);
                if (!e.completed && to >= d)
                {
                    e.completed = !e.Loop;
                    queue.Add(() => Complete?.Invoke(e));
                }
                e.animationLast = e.Loop ? -1 : now;
                return;
            }
            int k0 = (int)Math.Floor(from / d), k1 = (int)Math.Floor(to / d);
            for (int k = Math.Max(k0, k1 - 100); k <= k1; k++)
            {
                QueueWindow(e, k == k0 ? e.animationLast : -1, Math.Min(to - k * d, d));
                if (to >= (k + 1) * d)
                {
                    queue.Add(() => Complete?.Invoke(e));
                }
            }
            e.animationLast = to - k1 * d;
        }

        void QueueWindow(TrackEntry e, float after, float upTo)
        {
            foreach (var ev in e.Animation.events)
            {
                if (ev.Time > after && ev.Time <= upTo)
                {
                    queue.Add(() => Event?.Invoke(e, ev));
                }
            }
        }

        void Drain()
        {
            if (draining)
            {
                return;
            }
            draining = true;
            try
            {
                for (int i = 0; i < queue.Count; i++)
                {
                    queue[i]();
                }
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }
    }
}
