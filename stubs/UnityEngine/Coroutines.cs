// Stand-in for UnityEngine (MonoBehaviour, coroutines and yield instructions): headless replacement written for this project, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Script base. The host sends Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy and the
    /// application messages to methods of those names (any access) found on the script's class or its bases.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted;

        /// <summary>Runs the routine up to its first yield now; it then resumes from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.IsLive || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.sCoroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Host.sCoroutines)
                if (c.mOwner == this && c.mRoot == routine) c.mDone = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.mOwner == this) routine.mDone = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Host.sCoroutines)
                if (c.mOwner == this) c.mDone = true;
        }

        internal override void OnSwitch(bool on) => Host.Send(this, on ? Host.Msg.OnEnable : Host.Msg.OnDisable);
    }

    public class YieldInstruction { }

    /// <summary>
    /// A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoot;
        readonly List<IEnumerator> mStack = new List<IEnumerator>();
        object mWait;
        int mWaitFrame;
        bool mWaitInEndOfFrame;
        float mResumeTime;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoot = routine;
            mStack.Add(routine);
        }

        /// <summary>Whether the routine may go on now (endOfFrame: the WaitForEndOfFrame point of the frame).</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (mWait is WaitForEndOfFrame)
                return endOfFrame && !(mWaitFrame == Time.frameCount && mWaitInEndOfFrame);
            if (endOfFrame || Time.frameCount <= mWaitFrame) return false;
            if (mWait is WaitForSeconds) return Time.time >= mResumeTime;
            if (mWait is Coroutine c) return c.mDone;
            return true;
        }

        internal void Step()
        {
            while (!mDone)
            {
                var top = mStack[mStack.Count - 1];
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    mDone = true;
                    Debug.LogException(e);
                    return;
                }
                if (mDone) return;
                if (!more)
                {
                    mStack.RemoveAt(mStack.Count - 1);
                    if (mStack.Count > 0) continue;
                    mDone = true;
                    foreach (var waiter in Host.sCoroutines.ToArray())
                        if (waiter.mWait == this && !waiter.mDone) waiter.Step();
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    mStack.Add(nested);
                    continue;
                }
                mWait = y;
                mWaitFrame = Time.frameCount;
                mWaitInEndOfFrame = Host.sInEndOfFrame;
                if (y is WaitForSeconds w) mResumeTime = Time.time + w.mSeconds;
                return;
            }
        }
    }

    /// <summary>Waits the given seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Yielded as a nested routine: it is polled once when yielded and then once per frame until keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting => !mPredicate();
    }
}
