/*
 * Logs an error pointing to UICommandImage, then sets the target Image's sprite from the top-level
 * entry DataKey, which is not split on dots. A non-Sprite value clears the sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    public class UICommandSetImageSprite : UICommand
    {
        public string DataKey;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Debug.LogError("UICommandSetImageSprite should be change to CommandImage for " + target.name);

            if (target.GetData() != null && target.GetData().ContainsKey(DataKey))
            {
                target.GetComponent<Image>().sprite = (target.GetData()[DataKey] as Sprite);
            }
        }
    }
}
