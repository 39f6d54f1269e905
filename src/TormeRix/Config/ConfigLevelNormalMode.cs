/*
 * Per-level boss and wave settings for normal mode, loaded from the "ConfigLevelNormalMode" table
 * and keyed by LEVEL.
 */
using System.Collections.Generic;
using RalraLia;

namespace TormeRix.Config {

    [System.Serializable]
    public class ConfigLevelNormalModeData
    {
        //Boss
        public int LEVEL;
        /// <summary>
        /// Damage, HP and reward are kept as strings, while speed is a float.
        /// </summary>
        public string BOSS_DMG;
        public float BOSS_SPD;
        public string BOSS_HP;
        public string BOSS_REWARD;

        //WAVE
        public string WAVE_EN;
        /// <summary>
        /// The EN_ fields mirror the BOSS_ fields for the wave enemies counted by WAVE_EN.
        /// </summary>
        public string EN_DMG;
        public float EN_SPD;
        public string EN_HP;
        public string EN_REWARD;
    }

    public class ConfigLevelNormalMode : GConfigDataTable<ConfigLevelNormalModeData>
    {
        public ConfigLevelNormalMode():base("ConfigLevelNormalMode")
        {

        }
        protected override void OnDataLoaded()
        {
            RebuildIndexField<int>("LEVEL");
          
        }

        public List<ConfigLevelNormalModeData> GetConfigList()
        {
            return records;
        }

        /// <summary>
        /// The id argument is matched against the LEVEL index, so callers pass a level number here.
        /// </summary>
        public ConfigLevelNormalModeData GetConfig(int id)
        {
            return FindRecordByIndex<int>("LEVEL",id);
        }

    }
}
