/*
 * Builds a horizontally paged menu. PreLoad loads the top bar, bottom bar and middle-content
 * prefabs from Resources, and Init, which must run after it, instantiates them, lays the contents
 * side by side and links the bottom-bar buttons back to this menu. SetActiveContent pages by
 * sliding every content so the chosen one lands where the first one started, then toggles each
 * bottom-bar button's active and inactive images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia
{
    public class ScrollMenu : BaseMenu
    {
        public string mScrollMenuTopBarPrefabPath;
        public string mScrollMenuBottomBarPrefabPath;
        public string[] mMiddleContentsPrefabPath;

        /// <summary>
        /// These hold the loaded prefabs after PreLoad and are replaced by their instances in Init.
        /// </summary>
        ScrollMenuTopBar                mScrollMenuTopBar;
        ScrollMenuBottomBar             mScrollMenuBottomBar;
        List<ScrollMenuMiddleContent>   mMiddleContentList = new List<ScrollMenuMiddleContent>();
        List<ScrollMenuMiddleContent>   mMiddleContentPrefabs = new List<ScrollMenuMiddleContent>();


        public Transform                mScrollMenuMiddleContentGroup;

        public int mDefaultContent;
        /// <summary>
        /// Starts at 0, so content 0 counts as shown before any SetActiveContent call.
        /// </summary>
        int mCurrentContent;

        public bool mHaveButtonContentInBottomBar = true;

        float mContentSize = 1000.0f; 
        public void PreLoad()
        {
            mScrollMenuTopBar = Resources.Load<ScrollMenuTopBar>("Prefabs/UI/Menu/" + mScrollMenuTopBarPrefabPath);

            mScrollMenuBottomBar = Resources.Load<ScrollMenuBottomBar>("Prefabs/UI/Menu/" + mScrollMenuBottomBarPrefabPath);

            for(int i = 0; i < mMiddleContentsPrefabPath.Length; ++i)
            {
                mMiddleContentPrefabs.Add(Resources.Load<ScrollMenuMiddleContent>("Prefabs/UI/Menu/" + mMiddleContentsPrefabPath[i]));
            }
        }

        public override void Init()
        {
            // Each page is 1.5 UI screen widths wide; for example, an 800-unit-wide screen gives
            // 1200.
            mContentSize = UIManager.instance.GetUIScreenSize().x * 1.5f;

            mScrollMenuTopBar = Instantiate(mScrollMenuTopBar);
            mScrollMenuTopBar.gameObject.transform.SetParent(transform, false);

            mScrollMenuBottomBar = Instantiate(mScrollMenuBottomBar);
            mScrollMenuBottomBar.gameObject.transform.SetParent(transform, false);

            float distance = 0.0f;

            for (int i = 0; i < mMiddleContentPrefabs.Count; ++i)
            {
                ScrollMenuMiddleContent menuContent = Instantiate(mMiddleContentPrefabs[i]);
                menuContent.gameObject.transform.SetParent(mScrollMenuMiddleContentGroup, false);

                // With 1200 per page, the contents sit at offsets 0, 1200 and 2400 from their
                // prefab positions.
                menuContent.gameObject.transform.position += new Vector3(distance, 0, 0);
                distance += mContentSize;

                mMiddleContentList.Add(menuContent);
            }

            mMiddleContentPrefabs.Clear();

            if(mHaveButtonContentInBottomBar == true)
            {
                for (int i = 0; i < mScrollMenuBottomBar.mButtons.Length; ++i)
                {
                    mScrollMenuBottomBar.mButtons[i].mOwner = this;
                }
            }
            
            // When mDefaultContent is 0, this call returns at the equality check, so the
            // bottom-bar images keep the state they have in the prefab.
            SetActiveContent(mDefaultContent);
        }

        public void SetActiveContent(int index)
        {
            if(index < 0 || index >= mMiddleContentList.Count)
            {
                return;
            }

            if (mCurrentContent == index)
            {
                return;
            }

            for (int i = 0; i < mMiddleContentList.Count; ++i)
            {
                ScrollMenuMiddleContent content = mMiddleContentList[i];
                // Every content moves by (current - index) * size. For example, going from page 0
                // to page 2 with size 1200 shifts everything by -2400, which brings content 2 from
                // 2400 to 0.
                content.gameObject.transform.position += new Vector3((mCurrentContent - index) * mContentSize, 0, 0);

            }

            if (mHaveButtonContentInBottomBar == true)
            {
                for (int i = 0; i < mScrollMenuBottomBar.mButtons.Length; ++i)
                {
                    if (mScrollMenuBottomBar.mButtons[i].mActiveBGImage != null)
                    {
                        // Highlights by the button's position in the array, not by its
                        // mContentIndex, so button order must match content order.
                        mScrollMenuBottomBar.mButtons[i].mActiveBGImage.gameObject.SetActive(i == index);
                    }

                    if (mScrollMenuBottomBar.mButtons[i].mInactiveBGImage != null)
                    {
                        mScrollMenuBottomBar.mButtons[i].mInactiveBGImage.gameObject.SetActive(i != index);
                    }
                }
            }
            

            mCurrentContent = index;
        }

		// Update is called once per frame
		private void Update ()
        {
            
        }
    }
}
