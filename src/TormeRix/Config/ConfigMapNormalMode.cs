/*
 * Defines one row of the normal-mode map table and a table that indexes rows by LEVEL after each
 * load. GetConfig(level) returns the row with that LEVEL, and GetConfigList hands out the loaded
 * record list itself rather than a copy.
 */
using System;
using System.Collections.Generic;
using TormeRix.Config;

namespace TormeRix.Config
{
    [Serializable]
    public class ConfigMapNormalModeData
    {
		public int LEVEL;
		public string LAND;
		public string NAME_EN;
		public string BOSS_NAME;
    };

    public class ConfigMapNormalMode: RalraLia.GConfigDataTable<ConfigMapNormalModeData>
    {
		public ConfigMapNormalMode():base("ConfigMapNormalMode")
        {}

        protected override void OnDataLoaded()
        {
            // Rebuilt on every load so that lookups by LEVEL match the newly loaded records.
            this.RebuildIndexField<int>("LEVEL");
        }
		
        public List<ConfigMapNormalModeData> GetConfigList()
        {
            return records;
        }

        public ConfigMapNormalModeData GetConfig(int id)
        {
            return FindRecordByIndex<int>("LEVEL", id);
        }
    };

}
