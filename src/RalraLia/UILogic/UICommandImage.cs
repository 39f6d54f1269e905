/*
 * Applies sprite, colour, fill amount and material from the target's data to its Image. Each is
 * applied only when its key is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    public class UICommandImage : UICommand
    {
        public string SpriteKey;
        public string ColorKey;
        public string FillAmountKey;
        public string MaterialKey;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Dictionary<string, object> data = target.GetData();
            object value;

            if (SpriteKey.Length > 0)
            {
                value = GetDataByKeys(data, SpriteKey.Split(new char[] { '.' }));
                // A key that resolves to nothing, or to a non-Sprite, clears the sprite; the
                // material below works the same way.
                target.GetComponent<Image>().sprite = (value != null) ? value as Sprite : null;
            }

            if (ColorKey.Length > 0)
            {
                value = GetDataByKeys(data, ColorKey.Split(new char[] { '.' }));
                // Colour and fill change only for a found value. They are unboxed directly, so the
                // stored object must be exactly a Color or a float; an int or double throws.
                if (value != null)
                {
                    target.GetComponent<Image>().color = (Color)value;
                }
            }

            if (FillAmountKey.Length > 0)
            {
                value = GetDataByKeys(data, FillAmountKey.Split(new char[] { '.' }));
                if (value != null)
                {
                    target.GetComponent<Image>().fillAmount = (float)value;
                }
            }

            if (MaterialKey.Length > 0)
            {
                value = GetDataByKeys(data, MaterialKey.Split(new char[] { '.' }));
                target.GetComponent<Image>().material = (value != null) ? value as Material : null;
            }
        }
    }
}
