using UnityEngine;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    /// <summary>
    /// A button locked while a cooldown runs (UICommandActiveCooldownButton starts it). The
    /// remaining fraction shows in CooldownImage.fillAmount and whole seconds in CooldownText.
    /// </summary>
    public class UINodeCooldownButton : UINode
    {
        public Button CooldownButton;   // defaults to the Button on this object
        public Image CooldownImage;     // optional
        public Text CooldownText;       // optional

        [System.NonSerialized]
        private float mCooldown;
        [System.NonSerialized]
        private float mRemain;

        protected override void _onAwake()
        {
            if (CooldownButton == null)
            {
                CooldownButton = GetComponent<Button>();
            }
            base._onAwake();
        }

        /// <summary>
        /// Restarts the countdown from remain; a cooldown or remain of 0 or less unlocks at once.
        /// </summary>
        public void OnActiveCooldown(float cooldown, float remain)
        {
            mCooldown = cooldown;
            mRemain = cooldown > 0f && remain > 0f ? System.Math.Min(remain, cooldown) : 0f;
            Refresh();
        }

        void Update()
        {
            if (mRemain > 0f)
            {
                mRemain = System.Math.Max(0f, mRemain - Time.deltaTime);
                Refresh();
            }
        }

        private void Refresh()
        {
            bool cooling = mRemain > 0f;
            if (CooldownButton != null)
            {
                CooldownButton.interactable = !cooling;
            }
            if (CooldownImage != null)
            {
                CooldownImage.fillAmount = cooling ? mRemain / mCooldown : 0f;
            }
            if (CooldownText != null)
            {
                CooldownText.text = cooling ? ((int)System.Math.Ceiling(mRemain)).ToString() : string.Empty;
            }
        }
    }
}
