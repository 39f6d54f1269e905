using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.RemoteConfig;
using RalraLia;


/// <summary>
/// Sets Remote Config defaults at start, then fetches the remote values.
/// </summary>
public class ConfigServer : SingletonMono<ConfigServer> {

	private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
	// Use this for initialization
	void Start () {
		// When dependencies are missing, the fix runs asynchronously and InitializeFirebase
		// happens in its continuation, run on the thread that completes the fix.
		dependencyStatus = FirebaseApp.CheckDependencies();
		if (dependencyStatus != DependencyStatus.Available)
		{
			FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
			{
					dependencyStatus = FirebaseApp.CheckDependencies();
				if (dependencyStatus == DependencyStatus.Available)
				{
					InitializeFirebase();
				}
				else
				{
					Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			}, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}
		else
		{
			InitializeFirebase();
		}
	}

	void InitializeFirebase()
	{
		System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object>();

		// These are the values that are used if we haven't fetched data from the
		// server
		// yet, or if we ask for values that the server doesn't have:
		defaults.Add("config_hero_num", 1);
		// Until a fetch is activated, config_hero_num reads as 1.
		FirebaseRemoteConfig.SetDefaults(defaults);
		StartCoroutine(CRFetchData());
	}


	// Start a fetch request.
	IEnumerator CRFetchData()
	{
		// The fetch starts at once; the five-second wait only follows it.
		FetchData();
		
		// FetchAsync only fetches new data if the current data is older than the provided
		// timespan.  Otherwise it assumes the data is "recent enough", and does nothing.
		// By default the timespan is 12 hours, and for production apps, this is a good
		// number.  For this example though, it's set to a timespan of zero, so that
		// changes in the console will always show up immediately.
		yield return new WaitForSeconds(5); // wait time in seconds
	}

	public void FetchData() {
		// A zero cache age makes every call go to the server, so frequent calls can be throttled.
		System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);		
		fetchTask.ContinueWith(FetchComplete, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
	}

	// Complete the fetch request.
	void FetchComplete(System.Threading.Tasks.Task fetchTask)
	{
		if (fetchTask.IsCanceled)
		{
			Debug.Log("Fetch canceled.");
		}
		else if (fetchTask.IsFaulted)
		{
			Debug.Log("Fetch encountered an error.");
		}
		else if (fetchTask.IsCompleted)
		{
			Debug.Log("Fetch completed successfully!");
		}

		// Fetched values take effect only after ActivateFetched. On failure or pending, the
		// previously active values stay.
		switch (FirebaseRemoteConfig.Info.LastFetchStatus)
		{
			case LastFetchStatus.Success:
				FirebaseRemoteConfig.ActivateFetched();
				Debug.Log("Remote data loaded and ready.");
				break;
			case LastFetchStatus.Failure:
				switch (FirebaseRemoteConfig.Info.LastFetchFailureReason)
				{
					case FetchFailureReason.Error:
						Debug.Log("Fetch failed for unknown reason");
						break;
					case FetchFailureReason.Throttled:
						Debug.Log("Fetch throttled until " + FirebaseRemoteConfig.Info.ThrottledEndTime);
						break;
				}
				break;
			case LastFetchStatus.Pending:
				Debug.Log("Latest Fetch call still pending.");
				break;
		}

		// Reads the active value, which is the default 1 unless a fetch was activated.
		Debug.LogWarning(FirebaseRemoteConfig.GetValue("config_hero_num").LongValue);
	}
}
