/*
 * Loads every static config table from its resource path once, then overlays level and per-hero
 * stat tables read from JSON files in an OnlineConfig folder under the save path. Init is guarded
 * by mIsInited, so later calls return at once. LoadDownloadedFakeConfig walks the already loaded
 * hero table, so it can only run after mConfigHeroes is filled. FakeConfigAvailable records
 * whether the downloaded level file was found.
 */
using UnityEngine;
using RalraLia;
using System.IO;
using TormeRix.Gameplay;
namespace TormeRix.Config
{
    using Utility = RalraLia.Utility;
    public class ConfigManager : Singleton<ConfigManager>
    {
        public ConfigHeroes mConfigHeroes;
        public ConfigEnemies mConfigEnemies;
        public ConfigWaves mConfigWaves;
        public ConfigQuest mConfigQuests;
        public ConfigItems mConfigItems;
        public ConfigEquipmentTemplate mConfigEquipmentTemplate;
        public ConfigLevelNormalMode mConfigLevelNormalMode;
        public ConfigMapNormalMode mConfigMapNormalMode;
        public FormularArray mFormularArray;

        public FakeConfigLevel mFakeConfigLevel;
        /// <summary>
        /// Indexed by hero.id, so every hero id in the hero table must lie in 0..4; an id of 5 or
        /// more throws IndexOutOfRangeException.
        /// </summary>
        public FakeConfigHeroLevel[] mFakeConfigHeroLevel = new FakeConfigHeroLevel[5];
        public bool FakeConfigAvailable;

        bool mIsInited = false;

        public void Init()
         {
             if (mIsInited)
             {
                 return;
             }

            ConfigLoader.LoadDataConfig(ref mConfigHeroes, "Config/Config_Hero");
            ConfigLoader.LoadDataConfig(ref mConfigEnemies, "Config/Config_Enemy");
            ConfigLoader.LoadDataConfig(ref mConfigWaves, "Config/Config_WavePos");
            ConfigLoader.LoadDataConfig(ref mConfigQuests, "Config/Config_Quest");
            ConfigLoader.LoadDataConfig(ref mConfigItems, "Config/Config_Item");
            ConfigLoader.LoadDataConfig(ref mConfigEquipmentTemplate, "Config/Config_EquipmentTemplate");
            ConfigLoader.LoadDataConfig(ref mConfigLevelNormalMode, "Config/ConfigLevelNormalMode");
            ConfigLoader.LoadDataConfig(ref mConfigMapNormalMode, "Config/ConfigMapNormalMode");
            ConfigLoader.LoadDataConfig(ref mFormularArray, "Config/FormulaArray");
            // Runs last because it iterates mConfigHeroes, which the loads above must have filled.
            FakeConfigAvailable = LoadDownloadedFakeConfig();
            mIsInited = true;
         }

        /// <summary>
        /// Returns false only when Config_Level.json is absent. Once that file exists, every hero's
        /// file is read with File.ReadAllText, which throws rather than returning false when a file
        /// is missing.
        /// </summary>
        public bool LoadDownloadedFakeConfig()
        {
            string path = Utility.GetSavePath();
            string dstPath = path + "/OnlineConfig";
            string fileName = dstPath + "/Config_Level.json";

            //Config_Level.json existed?
            if (!File.Exists(fileName))
            {
                return false;
            }

            //Load file content
            mFakeConfigLevel = null;
            ConfigLoader.LoadDataConfigFromString(ref mFakeConfigLevel, File.ReadAllText(fileName));

            foreach (var hero in mConfigHeroes.GetConfigHeroes())
            {
                string heroFileName = dstPath + "/";
                // Maps the hero's Name to its file. For example, a hero named Prince reads
                // OnlineConfig/Config_HeroBeast.json. A name not listed here leaves only the
                // folder path with a trailing slash.
                switch (hero.Name)
                {
                    case "Jack":
                        heroFileName += "Config_HeroJack.json";
                        break;
                    case "Prince":
                        heroFileName += "Config_HeroBeast.json";
                        break;
                    case "Mermaid":
                        heroFileName += "Config_HeroMermaid.json";
                        break;
                    case "Aladin":
                        heroFileName += "Config_HeroAladdin.json";
                        break;
                    case "Cat":
                        heroFileName += "Config_HeroPussy.json";
                        break;
                }

                //Load file content
                mFakeConfigHeroLevel[hero.id] = null;
                ConfigLoader.LoadDataConfigFromString(ref mFakeConfigHeroLevel[hero.id], File.ReadAllText(heroFileName));
            }

            return true;
        }
    }
}
