/*
 * Loads each named sprite from Resources once and caches it; a failed load caches null too, so
 * that name is never retried.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TormeRix.Manager
{
    public class DataManager : RalraLia.Singleton<DataManager>
    {
        private Dictionary<string, Sprite> mSpriteCache = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            if (!mSpriteCache.ContainsKey(name))
            {
                mSpriteCache[name] = Resources.Load<Sprite>(name);
            }
            return mSpriteCache[name];
        }
    }
}
