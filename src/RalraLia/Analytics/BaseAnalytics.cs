/*
 * Defines the analytics interface as a base class whose Init, EventAppActivated and EventCustom do
 * nothing but log an error naming the method. A subclass overrides the calls it supports, and any
 * call it leaves alone shows up in Unity's error log.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalraLia.Analytics
{
	public class BaseAnalytics
	{
        protected static string ERROR_MESSAGE = "ERROR - Analytics: ";

        public BaseAnalytics()
		{
		}

        
        public virtual void Init()
        {
            Debug.LogError(ERROR_MESSAGE + "No override function for Init function");
        }

        public virtual void EventAppActivated()
        {
            Debug.LogError(ERROR_MESSAGE + "No override function for EventAppActivated function");
        }

        public virtual void EventCustom(string eventName, Dictionary<string, object> parameters)
        {
            Debug.LogError(ERROR_MESSAGE + "No override function for EventCustom function");
        }
    }
}
