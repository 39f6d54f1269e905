/*
 * Manages a stack of popups shown one over another. PreLoad instantiates a popup prefab from
 * Resources once, parents it under the UI manager's popup group, leaves it inactive, calls its
 * Init and caches that object by name. Pushing shows that cached object rather than a new copy,
 * and popping closes it and can destroy the cache entry. Update forwards the Escape key to the top
 * popup's OnBackKey, but only after a few frames have passed since the last push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace RalraLia
{
    public class PopUpManager : SingletonMono<PopUpManager>
    {
        Stack<PopupBase> mStack = new Stack<PopupBase>();
        Dictionary<string, GameObject> mPreLoad = new Dictionary<string, GameObject>();

        /// <summary>
        /// Frame countdown that is reset to 5 on every push and lowered by Update each frame;
        /// Escape is ignored until it reaches 0.
        /// </summary>
        int mDelay = 5;

        ///////////////////////////////////////////////////////////////////////

        public PopupBase PushPopup(string namepopup, object[] args = null)
        {
            if (!mPreLoad.ContainsKey(namepopup))
            {
                PreLoad(namepopup);
            }

            mDelay = 5;
            // Stack enumeration starts at the top, so First() here is the popup just pushed.
            mStack.Push(mPreLoad[namepopup].GetComponent<PopupBase>());
            mStack.First().Show(args);

            return mStack.First();
        }

        public void PopPopup(bool isUnload = false)
        {
            if (mStack.Count <= 0)
            {
                return;
            }

            PopupBase popup = mStack.Pop();
            popup.Close();

            if (isUnload)
            {
                // Unloading destroys the cached object, so the next push of that name loads and
                // instantiates it again.
                UnLoad(popup.GetPopupName());
            }
        }

        public void PopAllPopup(bool isUnload = false)
        {
            while (mStack.Count > 0)
            {
                PopPopup(isUnload);
            }
        }

        public PopupBase GetPopup(string name)
        {
            if (mStack.Count > 0)
            {
                // Searches from the top down, so when names repeat the topmost match is returned.
                foreach (var item in mStack)
                {
                    if (item.GetPopupName() == name)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public PopupBase GetCurrentPopup()
        {
            if (mStack.Count > 0)
            {
                return mStack.Peek();
            }

            return null;
        }

        ///////////////////////////////////////////////////////////////////////

        public void PreLoad(string popupName)
        {
            if (mPreLoad.ContainsKey(popupName))
            {
                return;
            }

            GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Popup/" + popupName);

            if (prefab != null)
            {
                GameObject newObj = Instantiate(prefab);
                newObj.transform.SetParent(UIManager.instance.PopupGroup, false);
                newObj.SetActive(false);
                newObj.GetComponent<PopupBase>().Init();
                mPreLoad.Add(popupName, newObj);
            }

        }

        public void UnLoadAll()
        {
            foreach (var item in mPreLoad)
            {
                Destroy(item.Value);
            }

            mPreLoad.Clear();
        }

        public void UnLoad(string popupName)
        {
            if (mPreLoad.ContainsKey(popupName))
            {
                Destroy(mPreLoad[popupName]);
                mPreLoad.Remove(popupName);
            }
        }

        ///////////////////////////////////////////////////////////////////////

        private void Update()
        {
            // Example: after a push sets 5, the checks here see 4, 3, 2, 1 and then 0, so Escape
            // is first accepted on the fifth frame after the push.
            mDelay--;
            PopupBase popup = GetCurrentPopup();

            if (popup != null
                && popup.gameObject.activeSelf
                && mDelay <= 0
                && Input.GetKeyUp(KeyCode.Escape))
            {
                popup.OnBackKey();
            }
        }

    }
}
