/*
 * Base of the game's state machine. A state can own a UI menu, fetched from MenuManager when Init
 * runs. It can queue prefab paths for PrefabLoader during OnPreLoad. On Destroy it removes its
 * menu and closes any popups. Its other lifecycle hooks are empty virtuals; GameStateManager calls
 * Init and Update and passes on application pause and quit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    public class BaseState
    {
        protected bool mbInited;
        protected bool mInitOnPreload;

        public string mUIMenuName;
        protected BaseMenu mUIMenu;
        protected List<string> mPrefabsList = new List<string>();

        public BaseState()
        {
        }

        public virtual void Update(float dt)
        {
        }

        public virtual bool Init()
        {
            // The menu is fetched only once, so a repeated Init keeps the existing instance; an
            // empty name means the state has no menu.
            if (!string.IsNullOrEmpty(mUIMenuName) && mUIMenu == null)
            {
                mUIMenu = MenuManager.instance.GetMenu(mUIMenuName);
                // The loading menu goes straight under the UIManager root and every other menu
                // under MenuGroup; passing false keeps the menu's local position, rotation and
                // scale.
                if(this is LoadingState)
                {
                    mUIMenu.gameObject.transform.SetParent(UIManager.instance.transform,false);   
                }
                else
                {
                    mUIMenu.gameObject.transform.SetParent(UIManager.instance.MenuGroup,false);
                }
                mUIMenu.Init();

                MenuManager.instance.SetCurrentMenu(mUIMenu);
            }

            mbInited = true;

            return true;
        }

        public virtual bool Inited()
        {
            return mbInited;
        }

        public virtual void OnPreLoad()
        {
            PrefabLoader.instance.Load(mPrefabsList);
            if (mInitOnPreload)
            {
                Init();
            }
        }


        public virtual void Destroy()
        {
            if (mUIMenu != null)
                GameObject.DestroyObject(mUIMenu.gameObject);

            PopUpManager.instance.PopAllPopup(false);
        }

        public virtual void OnAppPause(bool isPause)
        {

        }

        public virtual void OnAppQuit()
        {

        }

        public virtual void OnResumeState()
        {

        }

        /// <summary>
        /// Reads the shared loader's counter, so this stays false while any batch is loading, not
        /// only the paths in this state's mPrefabsList.
        /// </summary>
        public bool IsDonePreload()
        {
            return !PrefabLoader.instance.IsLoading;
        }

        public BaseMenu GetMenu()
        {
            return mUIMenu;
        }
    }
}
