/*
 * Loads Resources assets by path over several frames and caches them by path. A counter of running
 * batches tells callers, such as BaseState.IsDonePreload, whether any loading is still under way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace RalraLia
{
    public class PrefabLoader : SingletonMono<PrefabLoader>
    {
        /// <summary>
        /// Number of batches still running; each Load with a non-empty list adds one, and its
        /// coroutine removes it when finished.
        /// </summary>
        int mLoadingCount;
        private Dictionary<string, Object> mLoadedPrefab = new Dictionary<string, Object>();

        public PrefabLoader()
        {

        }

        public bool IsLoading
        {
            get { return mLoadingCount > 0; }
        }

        public void Load(List<string> prefabPaths)
        {
            if (prefabPaths == null || prefabPaths.Count <= 0)
                return;

            ++mLoadingCount;
            StartCoroutine(CRLoad(prefabPaths));
        }

        public void UnLoad(List<string> prefabPaths)
        {
            if (prefabPaths == null)
                return;

            for (int i = 0; i < prefabPaths.Count; ++i)
            {
                if (mLoadedPrefab.ContainsKey(prefabPaths[i]))
                    mLoadedPrefab.Remove(prefabPaths[i]);
            }
        }

        IEnumerator CRLoad(List<string> prefabPaths)
        {
            for (int i = 0; i < prefabPaths.Count; ++i)
            {
                // Paths that are already cached are skipped rather than loaded again.
                if (!mLoadedPrefab.ContainsKey(prefabPaths[i]))
                {
                    Object prefab = Resources.Load(prefabPaths[i]);
                    if (prefab==null)
                    {
                        Debug.LogError("PrefabLoader: Resource not fould: " + prefabPaths[i]);
                        // A missing resource is logged and skipped; continue also skips the yield,
                        // so the next path is tried in the same frame.
                        continue;
                    }
                    mLoadedPrefab.Add(prefabPaths[i], prefab);
                }
                // Yields once per loaded path, so a batch of three new paths spreads over three
                // frames.
                yield return null;
            }

            --mLoadingCount;
        }

        public bool IsDataLoaded(string path)
        {
            return mLoadedPrefab.ContainsKey(path);
        }
    }
}
