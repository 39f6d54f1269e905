/*
 * Collects component T from each direct child of a transform, skipping children without one; the
 * transform itself and deeper descendants are not searched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    public static class AExtentionMethod
    {
        public static T[] GetComponentsInChildrenFD<T>(this Transform trans)
        {
            List<T> items = new List<T>();

            for (int i = 0; i < trans.childCount; i++)
            {
                T t = trans.GetChild(i).GetComponent<T>();
                if (t != null)
                {
                    items.Add(t);
                }
            }

            return items.ToArray();
        }
    }
}
