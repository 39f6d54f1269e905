/*
 * Keeps a fixed array of callback slots for each event id. Subscribing fills the first empty slot,
 * unsubscribing clears the first matching one, and Notify calls every non-empty slot with the id,
 * sender and parameter. Arrays only ever grow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    public class SimpleEventManager : Singleton<SimpleEventManager>
    {
        public delegate void void_string_object_object_CallBack(string eventId, object sender, object param);
        Dictionary<string, void_string_object_object_CallBack[]> mSubscribers = new Dictionary<string, void_string_object_object_CallBack[]>();

        public void InitBuffer(string eventId, int size)
        {
            // This replaces any existing array, so subscribers added before the call are dropped.
            mSubscribers[eventId] = new void_string_object_object_CallBack[size];
        }

        public void SubScribe(string eventId, void_string_object_object_CallBack callback)
        {
            int i = -1;
            int length = (mSubscribers.ContainsKey(eventId) && mSubscribers[eventId] != null) ? mSubscribers[eventId].Length : 0;
            while (++i < length && mSubscribers[eventId][i] != null);
            if (i >= length)
            {
                // Growth adds five slots. A full array of 2 becomes 7 with the new callback at
                // index 2, and a missing event gets 5 slots with it at index 0.
                i = length;
                Debug.LogError("Callback buffer for event " + eventId + " exceed limit or not created");
                //expand the array
                void_string_object_object_CallBack[] callback_arr = mSubscribers.ContainsKey(eventId) ? mSubscribers[eventId] : null;
                mSubscribers[eventId] = new void_string_object_object_CallBack[length + 5];
                if (callback_arr != null)
                    callback_arr.CopyTo(mSubscribers[eventId], 0);
            }
            mSubscribers[eventId][i] = callback;
        }

        public void UnSubScribe(string eventId, void_string_object_object_CallBack remove_callback)
        {
            if (!mSubscribers.ContainsKey(eventId))
            {
                return;
            }

            void_string_object_object_CallBack[] callback_contatiner = mSubscribers[eventId];
            int length = callback_contatiner.Length;
            for (int i = 0; i < length; i++)
            {
                // Delegate equality matches target and method. Only the first match is cleared, so
                // a callback subscribed twice needs two calls.
                if (callback_contatiner[i] == remove_callback)
                {
                    callback_contatiner[i] = null;
                    break;
                }
            }
        }

        public void Notify(string eventID, object sender, object param)
        {
            if (!mSubscribers.ContainsKey(eventID))
            {
                return;
            }

            void_string_object_object_CallBack[] callbacks = mSubscribers[eventID];
            // The loop iterates the array held on entry. Slots cleared by a callback are skipped
            // later in the loop, and an array grown during the loop is seen only on the next
            // Notify.
            foreach (void_string_object_object_CallBack callback in callbacks)
            {
                if (callback != null)
                {
                    callback(eventID, sender, param);
                }
            }
        }
    }
}
