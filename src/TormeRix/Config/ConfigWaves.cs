/*
 * Each wave row pairs an id with an int array of positions and an int array of enemies. The table
 * indexes rows by id after loading, so GetConfig(id) finds one wave.
 */
using System;
using System.Collections.Generic;
using TormeRix.Config;

namespace TormeRix.Config
{
    [Serializable]
    public class InfoWave
    {
		public int id;
		public int [] PosList;
		public int [] EnemyList;
    };

    public class ConfigWaves : RalraLia.GConfigDataTable<InfoWave>
    {
            public ConfigWaves():base("ConfigWaves")
            {}
            protected override void OnDataLoaded()
            {
                this.RebuildIndexField<int>("id");
            }
            public List<InfoWave> GetConfigList()
            {
                return records;
            }
            public InfoWave GetConfig(int id)
            {
                return FindRecordByIndex<int>("id", id);
            }
    }
}
