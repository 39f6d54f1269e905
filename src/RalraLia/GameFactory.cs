/*
 * Instantiates a prefab through a static wrapper around Unity's Object.Instantiate.
 */
using UnityEngine;

namespace RalraLia
{
    public class GameFactory : SingletonMono<GameFactory>
    {
        public static GameObject CreateObject(GameObject prefab)
        {
            return Object.Instantiate(prefab);
        }
    }
}
