using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RalraLia
{
    /// <summary>
    /// Keeps each registered ISaveData as "&lt;key&gt;.json" (JsonUtility of GetData()) in the
    /// save folder. Data registers as mandatory (game progress) or optional (settings), and
    /// Save/Load take one flag per group.
    /// </summary>
    public class SaveGameManager : Singleton<SaveGameManager>
    {
        private const string FILE_EXTENSION = ".json";

        private Dictionary<string, ISaveData> mMandatoryData = new Dictionary<string, ISaveData>();
        private Dictionary<string, ISaveData> mOptionalData = new Dictionary<string, ISaveData>();

        /// <summary>
        /// Registering a key again replaces its owner.
        /// </summary>
        public void RegisterMandatoryData(string key, ISaveData data)
        {
            mMandatoryData[key] = data;
        }

        public void RegisterOptionalData(string key, ISaveData data)
        {
            mOptionalData[key] = data;
        }

        public void Save(bool mandatory, bool optional)
        {
            if (mandatory)
                SaveGroup(mMandatoryData);
            if (optional)
                SaveGroup(mOptionalData);
        }

        /// <summary>
        /// Each key gets its saved JSON, or string.Empty when it has no file yet.
        /// </summary>
        public void Load(bool mandatory, bool optional)
        {
            if (mandatory)
                LoadGroup(mMandatoryData);
            if (optional)
                LoadGroup(mOptionalData);
        }

        /// <summary>
        /// Deletes the file of every registered key, in both groups.
        /// </summary>
        public void DeleteAll()
        {
            foreach (string key in AllKeys())
            {
                string file = GetFilePath(key);
                if (File.Exists(file))
                    File.Delete(file);
            }
        }

        private IEnumerable<string> AllKeys()
        {
            foreach (string key in mMandatoryData.Keys)
                yield return key;
            foreach (string key in mOptionalData.Keys)
                yield return key;
        }

        private static string GetFilePath(string key)
        {
            return Utility.GetSavePath() + key + FILE_EXTENSION;
        }

        private void SaveGroup(Dictionary<string, ISaveData> group)
        {
            foreach (KeyValuePair<string, ISaveData> entry in group)
            {
                object data = entry.Value.GetData();
                if (data == null)
                    continue;
                File.WriteAllText(GetFilePath(entry.Key), JsonUtility.ToJson(data));
            }
        }

        private void LoadGroup(Dictionary<string, ISaveData> group)
        {
            foreach (KeyValuePair<string, ISaveData> entry in group)
            {
                string file = GetFilePath(entry.Key);
                entry.Value.SetData(File.Exists(file) ? File.ReadAllText(file) : string.Empty);
            }
        }
    }
}
