using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Newtonsoft.Json;

namespace RalraLia
{
    /// <summary>
    /// A config table ConfigLoader can fill: loads between BeginLoadAppend and EndLoadAppend all
    /// append to the same rows.
    /// </summary>
    public interface IConfigDataTable
    {
        void BeginLoadAppend();
        void LoadFromAssetPath(string path);
        void LoadFromString(string data);
        void EndLoadAppend();
        string GetName();
    }

    /// <summary>
    /// Rows of T read from a JSON array (Newtonsoft.Json; public fields by name). Subclasses build
    /// indexes over a field or property in OnDataLoaded and look rows up through them.
    /// </summary>
    public class GConfigDataTable<T> : IConfigDataTable
    {
        protected List<T> records = new List<T>();

        private string mName;
        private bool mAppending;
        private Dictionary<string, IDictionary> mIndexes = new Dictionary<string, IDictionary>();

        public GConfigDataTable(string name)
        {
            mName = name;
        }

        public string GetName()
        {
            return mName;
        }

        public void BeginLoadAppend()
        {
            mAppending = true;
        }

        /// <summary>
        /// Reads the TextAsset at a Resources path (e.g. "Config/Config_Hero").
        /// </summary>
        public void LoadFromAssetPath(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
                throw new Exception("Config " + mName + ": no text asset at Resources path " + path);
            LoadFromString(asset.text);
        }

        public void LoadFromString(string data)
        {
            List<T> rows = JsonConvert.DeserializeObject<List<T>>(data);
            if (rows != null)
                records.AddRange(rows);
            if (!mAppending)
                EndLoadAppend();
        }

        /// <summary>
        /// Ends the load and lets the subclass rebuild its indexes.
        /// </summary>
        public void EndLoadAppend()
        {
            mAppending = false;
            mIndexes.Clear();
            OnDataLoaded();
        }

        protected virtual void OnDataLoaded()
        {
        }

        /// <summary>
        /// Groups the rows by the value of the named field (or property); rows whose value is null
        /// are left out.
        /// </summary>
        protected void RebuildIndexField<K>(string fieldName)
        {
            FieldInfo field = typeof(T).GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo property = field == null ? typeof(T).GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (field == null && property == null)
                throw new Exception("Config " + mName + ": " + typeof(T).Name + " has no field " + fieldName);

            Dictionary<K, List<T>> index = new Dictionary<K, List<T>>();
            foreach (T record in records)
            {
                object value = field != null ? field.GetValue(record) : property.GetValue(record);
                if (value == null)
                    continue;
                K key = (K)value;
                List<T> list;
                if (!index.TryGetValue(key, out list))
                    index[key] = list = new List<T>();
                list.Add(record);
            }
            mIndexes[fieldName] = index;
        }

        private List<T> FindInIndex<K>(string fieldName, K value)
        {
            IDictionary found;
            if (!mIndexes.TryGetValue(fieldName, out found) || !(found is Dictionary<K, List<T>>))
            {
                RebuildIndexField<K>(fieldName);
                found = mIndexes[fieldName];
            }
            List<T> list;
            return value != null && ((Dictionary<K, List<T>>)found).TryGetValue(value, out list) ? list : null;
        }

        /// <summary>
        /// The first row (in load order) whose field equals value, or null.
        /// </summary>
        protected T FindRecordByIndex<K>(string fieldName, K value)
        {
            List<T> list = FindInIndex(fieldName, value);
            return list != null ? list[0] : default(T);
        }

        /// <summary>
        /// Every row whose field equals value, in load order; an empty list when none does.
        /// </summary>
        protected List<T> FindRecordsByIndex<K>(string fieldName, K value)
        {
            List<T> list = FindInIndex(fieldName, value);
            return list != null ? new List<T>(list) : new List<T>();
        }
    }
}
