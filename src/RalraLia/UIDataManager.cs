/*
 * Routes UI data by event name between providers and receivers. Providers fill data on request;
 * receivers are told when data changed. OnUpdateRequest calls every provider registered for a
 * name. OnDataUpdated calls every receiver for a name and then applies all queued receiver
 * removals, so a receiver can unregister while it is being notified.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    //This implementation is direct - no checking is done in terms of the datatype

    public class UIDataManager : Singleton<UIDataManager>
    {
        private Dictionary<string, List<IUIDataProvider>> mDataProvider = new Dictionary<string, List<IUIDataProvider>>();
        private Dictionary<string, List<IUIDataReceiver>> mDataReceiver = new Dictionary<string, List<IUIDataReceiver>>();
        private Dictionary<IUIDataReceiver, List<string>> mUnRegisterReceverList = new Dictionary<IUIDataReceiver, List<string>>();

        public void RegisterAsProvider(IUIDataProvider provider)
        {
            foreach (string eventName in provider.EventSupportList)
            {
                if (!mDataProvider.ContainsKey(eventName))
                {
                    mDataProvider[eventName] = new List<IUIDataProvider>();
                }

                // Registering the same provider twice adds it twice, and it is then called twice
                // per request.
                mDataProvider[eventName].Add(provider);
            }
        }

        public void UnRegisterProvider(IUIDataProvider provider)
        {
            foreach (string eventName in provider.EventSupportList)
            {
                if (!mDataProvider.ContainsKey(eventName))
                {
                    continue;
                }

                // One occurrence is removed per name. The list stays even when empty, so later
                // requests for that name return true with nothing called.
                mDataProvider[eventName].Remove(provider);
            }
        }

        public void RegisterAsReceiver(IUIDataReceiver receiver)
        {
            foreach (string name in receiver.GetUIDataEventNames())
            {
                if (!mDataReceiver.ContainsKey(name))
                {
                    mDataReceiver[name] = new List<IUIDataReceiver>();
                }

                lock (mDataReceiver[name])
                {
                    mDataReceiver[name].Add(receiver);
                }
            }
        }

        /// <summary>
        /// This only queues the removal. The receiver keeps being notified until the next
        /// OnDataUpdated, for any event name, finishes its calls.
        /// </summary>
        public void UnRegisterReceiver(IUIDataReceiver receiver, string name)
        {
            lock (mUnRegisterReceverList)
            {
                if (!mUnRegisterReceverList.ContainsKey(receiver))
                {
                    mUnRegisterReceverList[receiver] = new List<string>();
                }
                mUnRegisterReceverList[receiver].Add(name);
            }
        }

        public bool OnUpdateRequest(string eventName, object[] args = null)
        {
            if (!mDataProvider.ContainsKey(eventName))
            {
                // An empty event name returns false without logging.
                if (eventName.Length > 0)
                {
                    Debug.Log("[WARNING][UIDataManager][OnUpdateRequest] " + eventName + " is not registered");
                }
                return false;
            }

            List<IUIDataProvider> callbacks = mDataProvider[eventName];
            foreach (IUIDataProvider callback in callbacks)
            {
                callback.UpdateUIData(eventName, args);
            }

            return true;
        }

        public void OnDataUpdated(string eventName)
        {
            if (!mDataReceiver.ContainsKey(eventName))
            {
                Debug.Log("[WARNING][UIDataManager][OnDataUpdated] " + eventName + " is not registered");
                return;
            }

            List<IUIDataReceiver> receivers = mDataReceiver[eventName];


            lock (receivers)
            {
                // Calls go over a copy of the list, so a receiver may register during its own
                // callback on the same thread; the lock is re-entrant for that thread.
                foreach (IUIDataReceiver receiver in receivers.ToArray())
                {
                    receiver.OnUpdateUIData();
                }
            }

            lock (mUnRegisterReceverList)
            {
                // The whole queue is drained whatever event was updated. Names without a receiver
                // list are skipped.
                foreach(var toUnRegister in mUnRegisterReceverList)
                {
                    foreach(var name in toUnRegister.Value)
                    {
                        if (!mDataReceiver.ContainsKey(name))
                        {
                            continue;
                        }

                        lock (mDataReceiver[name])
                        {
                            mDataReceiver[name].Remove(toUnRegister.Key);
                        }
                    }
                }

                mUnRegisterReceverList.Clear();
            }
        }

        public List<IUIDataReceiver> GetDataReceiver(string eventName)
        {
            if (!mDataReceiver.ContainsKey(eventName))
            {
                return null;
            }
            // This returns the live list, not a copy, so a caller's changes affect later
            // notifications.
            return mDataReceiver[eventName];
        }
    }
}
