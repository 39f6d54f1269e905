using UnityEngine;

namespace RalraLia
{
    /// <summary>
    /// MonoBehaviour singleton. instance is the live one in the scene (placed objects keep their
    /// inspector fields); when there is none, a GameObject named after T is created with the
    /// component added, so managers nothing places still get Awake/Start/Update. A destroyed
    /// instance is looked up again on the next access.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T sInstance;

        public static T instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = FindObjectOfType<T>();
                    if (sInstance == null)
                        sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return sInstance;
            }
        }
    }
}
