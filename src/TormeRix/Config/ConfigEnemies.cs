/*
 * Loads CharacterInfo rows from the "ConfigEnemies" table. They can be looked up by integer id or
 * by Name string.
 */
using System.Collections.Generic;
using RalraLia;
using TormeRix.Gameplay;

namespace TormeRix.Config {
    public class ConfigEnemies : GConfigDataTable<CharacterInfo> {
        public ConfigEnemies():base("ConfigEnemies") {

        }

        /// <summary>
        /// Both indexes are rebuilt in this hook after loading, so GetConfig and GetConfigByName
        /// depend on the data being loaded first.
        /// </summary>
        protected override void OnDataLoaded() {
            RebuildIndexField<int>("id");
            RebuildIndexField<string>("Name");
        }

        /// <summary>
        /// Returns the loaded list itself, so callers share it with the lookups.
        /// </summary>
        public List<CharacterInfo> GetConfigList() {
            return records;
        }

        public CharacterInfo GetConfig(int id) {
            return FindRecordByIndex<int>("id",id);
        }

        public CharacterInfo GetConfigByName(string name) {
            return FindRecordByIndex<string>("Name",name);
        }
    }
    
   
}
