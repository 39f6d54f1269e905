using System.Reflection;

namespace RalraLia
{
    /// <summary>
    /// Lazily created plain-class singleton. Some managers written against it declare a Unity-style
    /// Awake (WavesManager registers as a UI provider there), so the new instance gets its
    /// parameterless Awake called once, right after it is stored in instance, as Unity does on
    /// creation. DestroyObject is offered for the same reason.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T sInstance;

        public static T instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new T();
                    MethodInfo awake = typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                    if (awake != null)
                        awake.Invoke(sInstance, null);
                }
                return sInstance;
            }
        }

        protected static void DestroyObject(UnityEngine.Object obj, float t = 0f)
        {
            UnityEngine.Object.Destroy(obj, t);
        }
    }
}
