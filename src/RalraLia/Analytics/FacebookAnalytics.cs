/*
 * Sends analytics through the Facebook SDK. Init starts the SDK once and reports app activation
 * from the init callback, while custom events go straight to FB.LogAppEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

namespace RalraLia.Analytics
{
	public class FacebookAnalytics : BaseAnalytics
	{
        public FacebookAnalytics()
		{
		}
		

		public override void Init()
        {
            if (!FB.IsInitialized)
            {
                // When the SDK is already initialized, Init does nothing, so activation is
                // reported only from this first-init callback.
                FB.Init(delegate ()
                {
                    EventAppActivated();
                });

            }
        }

        public override void EventAppActivated()
        {
            if (!FB.IsInitialized)
            {
                return;
            }

            FB.ActivateApp();
        }

        public override void EventCustom(string eventName, Dictionary<string, object> parameters)
        {
            // Passes null as the value to sum, so only the event name and parameters are logged.
            FB.LogAppEvent(eventName, null, parameters);
        }
    }
}
