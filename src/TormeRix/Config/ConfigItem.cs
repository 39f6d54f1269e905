/*
 * Defines item rows (type, text, icon, effects) read from the "ConfigItems" table. Items can be
 * looked up singly by id or as a group by ItemType.
 */
using System.Collections.Generic;
using RalraLia;
using TormeRix.Gameplay;

namespace TormeRix.Config {
    [System.Serializable]
    public class ItemStruct {
        public int id;
        public ItemType type;
        public string name;
        public string description;
        public string icon;
        /// <summary>
        /// An item can apply several SkillEffectStat entries.
        /// </summary>
        public SkillEffectStat[] effect;
    }
   
    public class ConfigItems : GConfigDataTable<ItemStruct> {
        public ConfigItems():base("ConfigItems") {

        }

        protected override void OnDataLoaded() {
            RebuildIndexField<int>("id");
            // The type index backs GetConfigList(ItemType), which can return several rows per key.
            RebuildIndexField<ItemType>("type");
        }
        
        public List<ItemStruct> GetConfigList() {
            return records;
        }

        /// <summary>
        /// Uses FindRecordsByIndex, the plural form, so it returns every row of the given type
        /// rather than one.
        /// </summary>
        public List<ItemStruct> GetConfigList(ItemType type) {
            return FindRecordsByIndex<ItemType>("type",type);
        }

        public ItemStruct GetConfig(int id) {
            return FindRecordByIndex<int>("id",id);
        }
    }
    
   
}
