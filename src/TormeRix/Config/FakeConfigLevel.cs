/*
 * Per-level boss and enemy stats, indexed by LEVEL after each load. ConfigManager fills one
 * instance from OnlineConfig/Config_Level.json, but only when that file exists. The damage, HP and
 * reward fields are kept as strings.
 */
using System;
using System.Collections.Generic;
using TormeRix.Config;

namespace TormeRix.Config
{
    [Serializable]
    public class FakeLevelStat
    {
		public int LEVEL;
		public string LAND;
		public string BOSS_NAME;
		public string BOSS_DMG;
		public float BOSS_SPD;
		public string BOSS_HP;
		public string BOSS_REWARD;
		public string NAME_EN;
		public int WAVE_EN;
		public string EN_DMG;
		public float EN_SPD;
		public string EN_HP;
		public string EN_REWARD;
    };

    public class FakeConfigLevel : RalraLia.GConfigDataTable<FakeLevelStat>
    {
		public FakeConfigLevel():base("FakeConfigLevel")
		{}

		protected override void OnDataLoaded()
        {
            this.RebuildIndexField<int>("LEVEL");
        }
		
        public List<FakeLevelStat> GetConfigList()
        {
            return records;
        }

        public FakeLevelStat GetConfig(int id)
        {
            return FindRecordByIndex<int>("LEVEL", id);
        }
    };
}
