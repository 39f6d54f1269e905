/*
 * Loads hero CharacterInfo rows from the "ConfigHeroes" table and looks them up by id. Unlike
 * ConfigEnemies, it has no name index.
 */
using System.Collections.Generic;
using RalraLia;
using TormeRix.Gameplay;

namespace TormeRix.Config {
    public class ConfigHeroes : GConfigDataTable<CharacterInfo> {
        public ConfigHeroes():base("ConfigHeroes") {

        }

        protected override void OnDataLoaded() {
            RebuildIndexField<int>("id");
            
        }

        public List<CharacterInfo> GetConfigHeroes() {
            return records;
        }

        /// <summary>
        /// Uses the id index built in OnDataLoaded.
        /// </summary>
        public CharacterInfo GetConfigHero(int id) {

            return FindRecordByIndex<int>("id",id);
        }
    }
    
   
}
