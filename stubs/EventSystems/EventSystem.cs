// Stand-in for UnityEngine.EventSystems (UIBehaviour, EventSystem): headless stand-in written for this project, not Unity's code.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// The UI input hub. current is the first enabled EventSystem (null when none is enabled); whether the
    /// current press is over UI is what the host said when it fed the touch (Input.PointerOverUI).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> sSystems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                sSystems.RemoveAll(s => s == null);
                return sSystems.Count > 0 ? sSystems[0] : null;
            }
        }

        void OnEnable()
        {
            if (!sSystems.Contains(this))
            {
                sSystems.Add(this);
            }
        }

        void OnDisable()
        {
            sSystems.Remove(this);
        }

        public bool IsPointerOverGameObject()
        {
            return Input.PointerOverUI;
        }
    }
}
