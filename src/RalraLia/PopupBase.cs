/*
 * Gives every popup a shared lifecycle. Awake adds a full-screen background button behind the
 * content and records the resting pose. Show refreshes bound UI data, activates the object and
 * plays the entry tween. Close plays the exit tween and then deactivates. Tapping the background
 * or pressing back goes through PopUpManager.PopPopup, not through Close directly.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RalraLia
{
    public class PopupBase : MonoBehaviour
    {
        public enum EShowEffect
        {
            EPopupShowEffect_None,

            EPopupShowEffect_TopDown,
            EPopupShowEffect_BottomUp,
            EPopupShowEffect_Scale
        }

        public string mPopupName;
        public EShowEffect ShowEffect;
        public bool HaveGrayBG = true;
        public bool mCanCloseWhenTouchOutside = true;
        protected UnityEngine.UI.Button mButtonClose;

        Vector3 OriginalPos;
        Vector3 OriginalScale;

        public virtual void Init()
        {

        }

		void Awake()
        {
            // The background is created when either flag is set. If both are false, no button
            // exists and mButtonClose stays null.
            if (HaveGrayBG || mCanCloseWhenTouchOutside)
            {
                GameObject background = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Popup/btn_background"));
                if (background != null)
                {
                    // Parenting with worldPositionStays false keeps the prefab's layout relative
                    // to the popup. Making it the first sibling draws it under all popup content,
                    // so taps on the content never reach it.
                    background.transform.SetParent(gameObject.transform, false);
                    mButtonClose = background.GetComponent<Button>();
                    mButtonClose.onClick.AddListener(() => { OnButtonClose(); });
                    // When tap-outside closing is off, the gray layer still shows but ignores
                    // clicks.
                    mButtonClose.interactable = mCanCloseWhenTouchOutside;
                    mButtonClose.gameObject.transform.SetAsFirstSibling();

                    if (!HaveGrayBG)
                    {
                        // A fully transparent colour keeps the click target and hides the dimmer.
                        mButtonClose.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                    }
                }
            }
            
            // These are the end points of the TopDown tween, taken once, so the layout must be
            // final when Awake runs.
            OriginalPos = transform.localPosition;
            OriginalScale = transform.localScale;
        }

		public virtual void Show(object[] args = null)
        {
            UILogic.UINode node = GetComponent<UILogic.UINode>();
            if (node != null)
            {
                // Only the second argument is read, as the node's data filter name; a non-string
                // value there gives null.
                if (args != null && args.Length >= 2)
                {
                    node.FilterDataName = args[1] as string;
                }

                // Providers are asked for every event name in the node tree before the node itself
                // applies its data.
                UpdateUIData(node);
                node.OnUpdateData();
            }

            gameObject.SetActive(true);
            ApplyShowEffect();
        }


        void ApplyShowEffect(bool _isClose = false) // false = show, true = close
        {
            switch (ShowEffect)
            {
                case EShowEffect.EPopupShowEffect_None:
                    {
                        if (_isClose)
                            OnDoneCloseTween();
                    }
                    break;
                case EShowEffect.EPopupShowEffect_TopDown:
                    {
                        if (_isClose)
                        {
                            // Close moves the popup 1000 units up and halves its size over 0.5 s.
                            // Only the scale tween's completion deactivates it.
                            transform.DOLocalMove(OriginalPos + new Vector3(0, 1000, 0), 0.5f);
                            transform.DOScale(OriginalScale * 0.5f, 0.5f).OnComplete(new TweenCallback(OnDoneCloseTween));
                        }
                        else
                        {
                            // Entry snaps to the offset pose first, so the tween always starts
                            // from 1000 units above at half scale, whatever pose the previous
                            // close left.
                            transform.localPosition = OriginalPos + new Vector3(0, 1000, 0);
                            transform.DOLocalMove(OriginalPos, 0.5f);
                            transform.localScale = OriginalScale * 0.5f;
                            transform.DOScale(OriginalScale, 0.5f);
                        }
                    }
                    break;
                case EShowEffect.EPopupShowEffect_Scale:
                case EShowEffect.EPopupShowEffect_BottomUp:
                    {
                    }
                    break;
                        
            }
        }

        public virtual void Close()
        {
            ApplyShowEffect(true);
        }

        void OnDoneCloseTween()
        {
            gameObject.SetActive(false);
        }

        public virtual void OnButtonClose()
        {
            PopUpManager.instance.PopPopup();
        }

        public string GetPopupName()
        {
            return mPopupName;
        }

        public virtual void OnBackKey()
        {
            OnButtonClose();
        }

        void UpdateUIData(UILogic.UINode node)
        {
            if (node.GetChildNodes() != null)
            {
                // Children are refreshed before the node's own event names, depth first.
                foreach (UILogic.UINode childNode in node.GetChildNodes())
                {
                    UpdateUIData(childNode);
                }
            }

            foreach (string event_name in node.GetUIDataEventNames())
            {
                if (!UIDataManager.instance.OnUpdateRequest(event_name))
                {
                }
            }
        }

    }
}
