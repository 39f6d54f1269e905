/*
 * Sets a float property on the target Image's material. If ForceMaterial is set, it is swapped in
 * first so the property lands on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalraLia.UILogic
{
    public class UICommandMaterial : UICommand
    {
        public Material ForceMaterial;
        public string PropertyName;
        public float PropertyValue;
        public string PropertyValueKey = string.Empty;

        override public void Execute(UINode target, List<UICommand> debugStack = null)
        {
            Dictionary<string, object> data = target.GetData();

            if (ForceMaterial != null)
            {
                target.GetComponent<Image>().material = ForceMaterial;
            }

            // With a key, the looked-up value must exist and its text is parsed as float. Without
            // a key, the fixed PropertyValue is used.
            float value = (PropertyValueKey != string.Empty) ? float.Parse(GetDataByKeys(data, PropertyValueKey.Split(new char[] { '.' })).ToString()) : PropertyValue;
            target.GetComponent<Image>().material.SetFloat(PropertyName, value);
        }
    }
}
