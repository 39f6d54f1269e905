/*
 * Sets the target Image's colour from a data key when ColorKey is set, otherwise from the fixed
 * ColorValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    public class UICommandSetImageColor : UICommand
    {
        public Color ColorValue;
        public string ColorKey;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Image uiImage = target.GetComponent<Image>();

            Dictionary<string, object> data = target.GetData();

            if (ColorKey.Length > 0)
            {
                object colorObj = GetDataByKeys(data, ColorKey.Split(new char[] { '.' }));
                // A missing value leaves the colour unchanged; a found one must be a boxed Color.
                if (colorObj != null)
                {
                    uiImage.color = (Color)colorObj;
                }
            }
            else
            {
                uiImage.color = ColorValue;
            }
        }
    }
}
