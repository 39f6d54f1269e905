/*
 * Serializable row for the ConfigBossFake table: map, boss and enemy values plus gold amounts.
 */
using UnityEngine;


namespace TormeRix.Config
{
    [System.Serializable]
    public class BossFakeData
    {
        public int id;
        public int Map;
        public int Boss;
        public int Enemy;
        public int Gold_Boss;
        public int Gold_Enemy;
    }
}
