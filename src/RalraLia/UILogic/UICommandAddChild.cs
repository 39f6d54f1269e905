/*
 * Instantiates the prefab at GameObjectPrefabPath from Resources and parents it to the target with
 * the configured local position and scale.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
	public class UICommandAddChild : UICommand
	{
		public string GameObjectPrefabPath = string.Empty;
        public Vector3 LocalPosition = Vector3.zero;
        public Vector3 LocalScale = Vector3.one;

		override public void Execute(UINode target, List<UICommand> debugStack = null)
		{
            GameObject prefab = Resources.Load<GameObject>(GameObjectPrefabPath);
			
			GameObject child;
			child = Instantiate (prefab);
            if (child != null)
            {
                // Each run adds another child and keeps the earlier ones. worldPositionStays false
                // keeps the values local.
                child.transform.SetParent(target.transform, false);
                child.transform.localPosition = LocalPosition;
                child.transform.localScale = LocalScale;
            }
		}
	}
}
