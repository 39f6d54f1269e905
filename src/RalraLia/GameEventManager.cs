/*
 * Keeps a global time scale in a singleton and notifies listeners through the static
 * TimeScaleChangeEvent.
 */
using UnityEngine;

namespace RalraLia
{
    public class GameEventManager : Singleton<GameEventManager>
    {
        public delegate void GameEventHandler(object parm);
        public delegate void GameTimeEventHandler(float timeScale);
        public static event GameTimeEventHandler TimeScaleChangeEvent;

        private float _timeScale = 1.0f;
        public float TimeScale
        {
            set
            {
                // Every assignment raises the event, even when the new value equals the old one.
                _timeScale = value;
                if (TimeScaleChangeEvent != null)
                    TimeScaleChangeEvent(_timeScale);
            }
            get { return _timeScale; }
        }
    }
}
