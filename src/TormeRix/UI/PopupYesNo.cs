/*
 * Yes/no dialog: Init sets the message and callback; the yes button reports true, the back key
 * reports false, and both then close the popup.
 */
using RalraLia;
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.UI
{
	public class PopupYesNo : PopupBase
	{
		public Button mYesButton;
		public Button mNoButton;
		public Text mText;

        public delegate void voidBoolFunction(bool result);
        /// <summary>
        /// Init must run before either action, since mCallback starts null.
        /// </summary>
        voidBoolFunction mCallback = null;

        public void Init(string text, voidBoolFunction callback)
		{
			mText.text = text;
            mCallback = callback;
        }
		
		public void OnYesButton()
		{
			mCallback(true);
            OnButtonClose();
		}

		public override void OnBackKey()
		{
			mCallback(false);
            OnButtonClose();
        }
	}
}
