/*
 * Creates and initializes an analytics backend once, when the component wakes.
 */
using UnityEngine;
using RalraLia.Analytics;

namespace TormeRix.Manager
{
	public class TrackingManager : RalraLia.SingletonMono<TrackingManager> 
	{
        BaseAnalytics mAnalytic;

		void Awake()
		{
            mAnalytic = new FacebookAnalytics();
            mAnalytic.Init();
		}
	}
}
