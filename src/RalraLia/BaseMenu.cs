/*
 * Provides a base menu component with an overridable Init, plus a singleton that caches menu
 * prefabs by name from Resources under Prefabs/UI/Menu and hands out fresh instances of them. The
 * manager only records the current menu a caller sets; it neither creates nor shows that menu
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace RalraLia
{
    public class BaseMenu : MonoBehaviour
    {
        public BaseMenu()
        {

        }

        public virtual void Init()
        {

        }
    }

    public class MenuManager : SingletonMono<MenuManager>
    {
        BaseMenu mCurrentMenu;

        Dictionary<string, BaseMenu> mPreLoad = new Dictionary<string, BaseMenu>();

        public void PreLoad(string menuName)
        {
            if(mPreLoad.ContainsKey(menuName))
            {
                return;
            }

            BaseMenu prefab = Resources.Load<BaseMenu>("Prefabs/UI/Menu/" + menuName);

            // A missing prefab is stored as null too, so that name is not looked up again.
            mPreLoad[menuName] = prefab;
        }

        public BaseMenu GetMenu(string menuName)
        {
            if (!mPreLoad.ContainsKey(menuName))
            {
                PreLoad(menuName);
            }

            // Every call instantiates a new copy of the cached prefab, and the caller owns that
            // copy.
            return Instantiate(mPreLoad[menuName]);
        }

        public BaseMenu GetCurrentMenu()
        {
            return mCurrentMenu;
        }

        public void SetCurrentMenu (BaseMenu menu)
        {
            mCurrentMenu = menu;
        }
    }
}
