/*
 * Makes a bottom-bar button page its owning ScrollMenu to mContentIndex on click. mOwner is read
 * at click time, so the link ScrollMenu.Init sets is the one used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia
{
    public class ScrollMenuButtonContentOnBottomBar : MonoBehaviour
    {
        public int      mContentIndex;
        public Button   mButton;
        public ScrollMenu  mOwner;
        public Image mInactiveBGImage;
        public Image mActiveBGImage;

        // Use this for initialization
        private void Start()
        {
            mButton.onClick.AddListener(()=>
            {
                mOwner.SetActiveContent(mContentIndex);
            });
        }

    }
}
