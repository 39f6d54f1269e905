/*
 * Loads BossFakeData rows from the "ConfigBossFake" table, indexes them by id, and clamps
 * out-of-range lookups.
 */
using System.Collections.Generic;
using RalraLia;

namespace TormeRix.Config {

    public class ConfigBossFake : GConfigDataTable<BossFakeData>
    {
        public ConfigBossFake():base("ConfigBossFake")
        {

        }

        protected override void OnDataLoaded() {
            RebuildIndexField<int>("id");
        }
        public List<BossFakeData> GetConfigList() {
            return records;
        }

        public BossFakeData GetConfig(int id) {
            // Ids below zero give the first row. Ids above the row count give the last row: with
            // 10 rows, id 11 gives records[9]. Id 10 still goes to the index lookup.
            if(id < 0)
            {
                return records[0];
            }

            if(id > records.Count)
            {
                return records[records.Count - 1];

            }
            return FindRecordByIndex<int>("id",id);
        }
    }
}
