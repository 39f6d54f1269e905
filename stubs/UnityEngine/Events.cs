// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A listener stored with the object (set up by the prefab loader): a method on a target, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public int argumentKind;   // 0 string, 1 float, 2 int, 3 bool

        internal object Argument => argumentKind == 1 ? floatArgument : argumentKind == 2 ? intArgument : argumentKind == 3 ? (object)boolArgument : stringArgument;

        /// <summary>Calls the method (any access, on the target's class or its bases) taking the fixed argument, the event's argument, or nothing.</summary>
        internal void Invoke(object[] eventArgs)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    object[] args = null;
                    if (hasArgument)
                    {
                        if (ps.Length != 1) continue;
                        var a = Argument;
                        if (ps[0].ParameterType.IsInstanceOfType(a)) args = new[] { a };
                        else if (ps[0].ParameterType.IsEnum && a is int i) args = new[] { Enum.ToObject(ps[0].ParameterType, i) };
                        else if (ps[0].ParameterType == typeof(float) && a is int n) args = new object[] { (float)n };
                        else continue;
                    }
                    else if (ps.Length == eventArgs.Length)
                    {
                        bool fits = true;
                        for (int i = 0; i < ps.Length; i++) fits &= eventArgs[i] == null || ps[i].ParameterType.IsInstanceOfType(eventArgs[i]);
                        if (!fits) continue;
                        args = eventArgs;
                    }
                    else if (ps.Length != 0) continue;
                    try
                    {
                        m.Invoke(target, args);
                    }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().FullName);
        }
    }

    /// <summary>Persistent listeners run first (in order), then the listeners added from code.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> mRuntime = new List<Delegate>();

        /// <summary>Adds a stored listener; arg is null (none), or a string, float, int or bool passed to the method.</summary>
        internal void AddPersistentListener(Object target, string method, object arg)
        {
            var c = new PersistentCall { target = target, methodName = method, hasArgument = arg != null };
            switch (arg)
            {
                case float f: c.floatArgument = f; c.argumentKind = 1; break;
                case double d: c.floatArgument = (float)d; c.argumentKind = 1; break;
                case int i: c.intArgument = i; c.argumentKind = 2; break;
                case long l: c.intArgument = (int)l; c.argumentKind = 2; break;
                case bool b: c.boolArgument = b; c.argumentKind = 3; break;
                case string s: c.stringArgument = s; break;
            }
            m_PersistentCalls.Add(c);
        }

        protected void AddDelegate(Delegate d) { if (mRuntime == null) mRuntime = new List<Delegate>(); mRuntime.Add(d); }
        public void RemoveAllListeners() => mRuntime?.Clear();

        /// <summary>Runs the persistent calls, then returns the code-added listeners to call (a snapshot).</summary>
        protected IEnumerable<T> Listeners<T>(params object[] args) where T : Delegate
        {
            foreach (var c in m_PersistentCalls.ToArray()) c.Invoke(args);
            return mRuntime == null ? new T[0] : mRuntime.ConvertAll(d => (T)d).ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void Invoke()
        {
            foreach (var a in Listeners<UnityAction>()) a();
        }
    }}
