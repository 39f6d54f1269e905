using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    /// <summary>
    /// One pool per prefab. GetObject hands out an active instance, reusing one that was returned
    /// before, or instantiating the prefab when none is free.
    /// </summary>
    public class ObjectPool
    {
        private static Dictionary<PooledObject, ObjectPool> sPools = new Dictionary<PooledObject, ObjectPool>(ReferenceEqualityComparer.Instance);

        private PooledObject mPrefab;
        private Stack<PooledObject> mFree = new Stack<PooledObject>();

        private ObjectPool(PooledObject prefab)
        {
            mPrefab = prefab;
        }

        public static ObjectPool GetPool(PooledObject prefab)
        {
            ObjectPool pool;
            if (!sPools.TryGetValue(prefab, out pool))
                sPools[prefab] = pool = new ObjectPool(prefab);
            return pool;
        }

        public PooledObject GetObject()
        {
            while (mFree.Count > 0)
            {
                PooledObject obj = mFree.Pop();
                // Instances destroyed while parked (e.g. with their scene) are dropped.
                if (obj != null)
                {
                    obj.gameObject.SetActive(true);
                    return obj;
                }
            }
            PooledObject created = Object.Instantiate(mPrefab);
            created.Pool = this;
            created.gameObject.SetActive(true);
            return created;
        }

        internal void Return(PooledObject obj)
        {
            if (!mFree.Contains(obj))
                mFree.Push(obj);
        }
    }
}
