/*
 * Spawns a copy of Template under the target, fills its Text from the target's data, and tweens it
 * in world space from StartOffset to StartOffset plus DestinationOffset over Time seconds. When
 * the tween completes, the copy is destroyed. The text is FormatString filled with the values
 * found under the dotted key paths in TextKeys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using TormeRix.Manager;

namespace RalraLia.UILogic
{
    /// <summary>
    /// Clone a new text and move to destination
    /// </summary>
    public class UICommandLevelupText : UICommand
    {
        public GameObject Template;
        public List<string> TextKeys;
        public string FormatString; // Format for generate info

        public Vector3 StartOffset;
        public Vector3 DestinationOffset;
        public float Time;

        public UICommandLevelupText() : base()
        {
        }

        public override void Execute(UINode target, List<UICommand> debugStack = null)
        {
            GameObject newTextObj = GameObject.Instantiate(Template);
            // Passing false keeps the template's local values under the new parent; the world
            // position is overwritten on the next line anyway.
            newTextObj.transform.SetParent(target.transform, false);
            newTextObj.transform.position = target.transform.position + StartOffset;
            // The destination is taken from the spawn point, so DestinationOffset is relative to
            // where the copy starts.
            Vector3 destination = newTextObj.transform.position + DestinationOffset;

            // Set text
            Dictionary<string, object> data = target.GetData();
            // When the target has no data, the copy keeps the template's own text but still moves
            // and is destroyed.
            if (data != null)
            {
                if (TextKeys != null && TextKeys.Count > 0)
                {
                    object[] textObjs = new object[TextKeys.Count];
                    for (int i = 0; i < TextKeys.Count; ++i)
                    {
                        // A key such as "hero.level" becomes the path ["hero", "level"]; a null
                        // result becomes an empty string, so Format still gets one argument per
                        // key.
                        object textValue = GetDataByKeys(data, TextKeys[i].Split(new char[] { '.' }));
                        textObjs[i] = textValue != null ? textValue.ToString() : String.Empty;
                    }

                    // Placeholders {0} to {n-1} follow TextKeys in order: "+{0}" with one key
                    // resolving to 5 shows "+5".
                    newTextObj.GetComponent<UnityEngine.UI.Text>().text = string.Format(FormatString, textObjs);
                }
                else if (FormatString.Length > 0)
                {
                    // With no keys the spawned copy shows FormatString as it is.
                    newTextObj.GetComponent<UnityEngine.UI.Text>().text = FormatString;
                }
                else
                {
                    Debug.LogError("[ERROR] UICommandSetTextContent does not have data: " + this.gameObject.name);
                }
            }

            // Moving
            DOTween.To(() => newTextObj.transform.position, x => newTextObj.transform.position = x, destination, Time).OnComplete(delegate()
            {
                GameObject.Destroy(newTextObj);
            });
        }
    }
} // [namespace]
