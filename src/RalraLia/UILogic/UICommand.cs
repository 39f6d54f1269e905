/*
 * Forms the base of the UI command tree. A command runs against a target UINode and by default
 * runs each direct child GameObject's UICommand in sibling order with the same target. Static
 * helpers read nested data by dotted keys and find the nearest UIDataPrivate up the node chain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
	public class UICommand : MonoBehaviour
    {
        virtual public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            UICommand command = null;
            // Execute all sub commands
            for (int i = 0; i < transform.childCount; i++)
            {
                command = transform.GetChild(i).GetComponent<UICommand>();
                if (command != null)
                {
                    command.Execute(target);
                }
            }
        }

        static public object GetDataByKeys(Dictionary<string, object> data, string[] keyArray)
        {
            try
            {
                Dictionary<string, object> tempData = data;
                // Every key but the last is walked as a nested dictionary, so "player.hp" reads
                // data["player"]["hp"]. A missing key, a non-dictionary level, null data or an
                // empty key array throws and becomes null.
                for (int i = 0; i < keyArray.Length - 1; i++)
                {
                    tempData = tempData[keyArray[i]] as Dictionary<string, object>;
                }
                return tempData[keyArray[keyArray.Length - 1]];
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        static public UIDataPrivate GetDataPrivateComponent(UINode node)
        {
            UINode currNode = node;
            while (currNode != null)
            {
                UIDataPrivate dataPrivate = currNode.GetComponent<UIDataPrivate>();
                if (dataPrivate != null)
                {
                    return dataPrivate;
                }

                currNode = currNode.GetParentNode();
            }

            return null;
        }
    }
}
