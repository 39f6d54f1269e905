/*
 * Moves a popup, found by name through PopUpManager, to a world position that can be based on the
 * target. An unknown name logs an error and changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalraLia;

namespace RalraLia.UILogic
{
	public class UICommandSetPopupTransform : UICommand
	{
		public string PopupName = string.Empty;
        public Vector3 Offset;
        public bool UseParentPosition;

		override public void Execute(UINode target, List<UICommand> debugStack = null)
		{
            PopupBase popup = PopUpManager.instance.GetPopup(PopupName);
            if (popup == null)
            {
                Debug.LogError("[ERROR]UICommandSetPopupTransform could not find popup name: " + PopupName);
                return;
            }

            // Use Target postision as base position
            Vector3 popupPosition = Vector3.zero;
            // RectTransform.position is in world space: a target at (100, 50, 0) with Offset (0,
            // 20, 0) puts the popup at (100, 70, 0). Without this flag, Offset alone is the
            // position.
            if (UseParentPosition)
            {
                popupPosition = target.GetComponent<RectTransform>().position;
            }

            // Apply offset from commands
            popupPosition += Offset;

            // Apply position setting for target popup
            popup.GetComponent<RectTransform>().position = popupPosition; 
		}
	}
}
