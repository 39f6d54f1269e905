/*
 * Holds QuestInfo rows with two indexes rebuilt after each load. The id index serves single-quest
 * lookups. The type index lets GetConfig(QuestType) return every quest of one type.
 */
using System.Collections.Generic;
using TormeRix.Config;

namespace TormeRix.Config
{
    public class ConfigQuest : RalraLia.GConfigDataTable<QuestInfo>
    {
		public ConfigQuest():base("ConfigQuest")
        {}

        protected override void OnDataLoaded()
        {
            this.RebuildIndexField<int>("id");
            this.RebuildIndexField<QuestType>("type");
        }

        public List<QuestInfo> GetConfigList()
        {
            return records;
        }

        public QuestInfo GetConfig(int id)
        {
            return FindRecordByIndex<int>("id", id);
        }

        public List<QuestInfo> GetConfig(QuestType type)
        {
            // Returns all rows sharing this type, unlike the id lookup, which returns one row.
            return FindRecordsByIndex<QuestType>("type", type);
        }
    };
}
