using System.Collections.Generic;

namespace RalraLia.UILogic
{
    /// <summary>
    /// The data store every UINode sees under UINode.GlobalDataKey. Providers write into it, then
    /// raise UIDataManager.OnDataUpdated.
    /// </summary>
    public static class UIDataGlobal
    {
        public static readonly Dictionary<string, object> GlobalData = new Dictionary<string, object>();

        /// <summary>
        /// "a.b.c" writes root["a"]["b"]["c"] = value, creating (or replacing non-dictionary)
        /// levels on the way, so UICommand.GetDataByKeys reads it back with the same path.
        /// </summary>
        public static void SetData(Dictionary<string, object> root, string dottedKey, object value)
        {
            string[] keys = dottedKey.Split('.');
            Dictionary<string, object> current = root;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                object next;
                Dictionary<string, object> nextDict = current.TryGetValue(keys[i], out next) ? next as Dictionary<string, object> : null;
                if (nextDict == null)
                {
                    nextDict = new Dictionary<string, object>();
                    current[keys[i]] = nextDict;
                }
                current = nextDict;
            }
            current[keys[keys.Length - 1]] = value;
        }

        public static void SetGlobalData(string dottedKey, object value)
        {
            SetData(GlobalData, dottedKey, value);
        }
    }
}
