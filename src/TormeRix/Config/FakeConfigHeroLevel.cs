/*
 * One row of hero stats per LEVEL. The damage, HP and upgrade cost fields are strings, not
 * numbers. ConfigManager loads one such table per hero from downloaded JSON into
 * mFakeConfigHeroLevel[hero.id], and GetConfig looks rows up by the LEVEL index.
 */
using System;
using System.Collections.Generic;
using TormeRix.Config;

namespace TormeRix.Config
{
    [Serializable]
    public class FakeHeroStat
    {
		public int LEVEL;
		public string COST_UPGRADE;
		public string DMG;
		public float SPD;
		public float CRIT_DMG;
		public float CRIT_RATE;
		public string HP;
		public int SKILL_DMG;
		public float SKILL_CD;
		public string COST_UPGRADE_SKILL;
    };

    public class FakeConfigHeroLevel : RalraLia.GConfigDataTable<FakeHeroStat>
    {
		public FakeConfigHeroLevel():base("FakeConfigHeroLevel")
		{}

		protected override void OnDataLoaded()
        {
            this.RebuildIndexField<int>("LEVEL");
        }
		
        public List<FakeHeroStat> GetConfigList()
        {
            return records;
        }

        public FakeHeroStat GetConfig(int id)
        {
            return FindRecordByIndex<int>("LEVEL", id);
        }
    };
}
