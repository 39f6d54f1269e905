/*
 * Holds equipment definitions from the "ConfigEquipmentTemplate" table. Each template carries a
 * list of named effects, and the table looks templates up by id.
 */
using System.Collections.Generic;
using RalraLia;


namespace TormeRix.Config {
    [System.Serializable]
    public class EquipmentEffectTemplate {
        public string Name;
        /// <summary>
        /// Percentage, Amount and Duration are separate arrays, and nothing here checks that their
        /// lengths agree.
        /// </summary>
        public int[] Percentage;
        public int[] Amount;
        public float[] Duration;
    }
    [System.Serializable]
    public class EquipmentTemplate  {
        public int id;
        public string Description;
        public string ImagePath;
        /// <summary>
        /// One template can carry several effects, each a separate EquipmentEffectTemplate entry.
        /// </summary>
        public EquipmentEffectTemplate[] Effects;
        public int HeroRequire;
    }
   
    public class ConfigEquipmentTemplate:GConfigDataTable<EquipmentTemplate>
    {
        public ConfigEquipmentTemplate() : base("ConfigEquipmentTemplate")
        {
          
        }

        /// <summary>
        /// Only id is indexed, so GetConfig is the only keyed lookup.
        /// </summary>
        protected override void OnDataLoaded() {
            RebuildIndexField<int>("id");
            
        }
        
        public List<EquipmentTemplate> GetConfigList() {
            return records;
        }

        public EquipmentTemplate GetConfig(int id) {

            return FindRecordByIndex<int>("id",id);
        }
    }
    
   
}
