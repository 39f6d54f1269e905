/*
 * Builds config tables lazily. Each method creates the table only while the ref argument is still
 * null and loads data between BeginLoadAppend and EndLoadAppend. Any exception is logged rather
 * than thrown. LoadDataConfig appends every given asset path in order; LoadDataConfigFromString
 * loads a single string.
 */
using System;
using UnityEngine;
namespace RalraLia
{
    public class ConfigLoader
    {
        public static void LoadDataConfig<TConfigTable>(ref TConfigTable configTable, params string[] dataPaths) where TConfigTable : IConfigDataTable, new()
        {
            try
            {
                // A table that is already assigned is left as it is, so a second call neither
                // reloads nor appends.
                if (configTable == null)
                {
                    configTable = new TConfigTable();
                    configTable.BeginLoadAppend();
                    // Every path appends to the same table, so passing several paths merges their
                    // data into one table.
                    foreach (var path in dataPaths)
                    {
                        configTable.LoadFromAssetPath(path);
                    }
                    configTable.EndLoadAppend();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Load Config " + configTable.GetName() + " Error = " + e.ToString());
            }
        }

        public static void LoadDataConfigFromString<TConfigTable>(ref TConfigTable configTable, string data) where TConfigTable : IConfigDataTable, new()
        {
            try
            {
                if (configTable == null)
                {
                    configTable = new TConfigTable();
                    configTable.BeginLoadAppend();
                    configTable.LoadFromString(data);
                    configTable.EndLoadAppend();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Load Config " + configTable.GetName() + " Error = " + e.ToString());
            }

        }
    }
}
