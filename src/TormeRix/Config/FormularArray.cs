/*
 * Named float arrays indexed by their name string. GetConfig(name) returns the row with that name.
 * ConfigManager loads the table from the Config/FormulaArray resource.
 */
using System;
using System.Collections.Generic;
using TormeRix.Config;

namespace TormeRix.Config
{
    [Serializable]
    public class FormularArrayData
    {
		public string name;
		public float [] data;
    };

    public class FormularArray : RalraLia.GConfigDataTable<FormularArrayData>
    {
		public FormularArray():base("FormularArray")
        {}

        protected override void OnDataLoaded()
        {
            this.RebuildIndexField<string>("name");
        }
		
        public List<FormularArrayData> GetConfigList()
        {
            return records;
        }

        public FormularArrayData GetConfig(string name)
        {
            return FindRecordByIndex<string>("name", name);
        }
    };
}
