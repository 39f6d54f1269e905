/*
 * Runs stage progression for a wave-based game. Load queues a mode and builds its level info and
 * stats, and Update, called with a time delta, adopts the queued mode and level, ends waves,
 * advances the wave counter and spawns waves through WavesManager. Level content comes from map
 * config rows picked by difficulty level, with enemy names turned into ids and prefab paths that
 * are handed to GameplayState to load. Stats come from a downloaded table or from formula strings
 * run through a big-integer expression parser. UI panels receive data through UIDataManager
 * events, and the boss buttons set flags that the next Update acts on.
 */
using UnityEngine;
using System.Collections.Generic;
using TormeRix.Config;
using TormeRix.GameState;
using System;
using RalraLia;

namespace TormeRix.Manager
{
    public class StagesManager : Singleton<StagesManager>, IUIDataProvider
    {
        /// <summary>
        /// Game Mode to Mapping
        /// </summary>
        public enum GameModeType
        {
            NORMAL = 0,
            REPLAY_STORY = 1,
            DUNGEON = 2,

            COUNT,
        }

        public class GameModeInfo
        {
            public GameModeType Type;
            public GameModeData Data;
        }
        /// <summary>
        /// The active mode, and the mode queued by Load; Update adopts the queued one only while no
        /// mode is active.
        /// </summary>
        GameModeInfo mCurrentMode;
        GameModeInfo mNextMode;
        /// <summary>
        /// Spawn positions, filled once in Load from the children of a position prefab and indexed
        /// by each child's name read as a 1-based number.
        /// </summary>
        public Vector3[] mPosList;
        /// <summary>
        /// Two corners of the gold area: index 0 is the renderer bounds minimum and index 1 is the
        /// maximum.
        /// </summary>
        public Vector3[] mGoldArea;

        /// <summary>
        /// Wave Info ~ Level
        /// </summary>
        public class InfoStage
        {
            public string                       MapName;                    //** MapName
            public int[]                        EnemyList;                  //** EnemyPrefab
            public int[]                        BossList;                   //** EnemyBossIndex
            public List<string>                 PrefabRequirement;          //** List Prefab Resource
        }
        /// <summary>
        /// Level info being played, and level info staged by Load, ChangeStage or a level-up;
        /// Update moves the staged one into the current slot and recomputes stats.
        /// </summary>
        InfoStage mCurrentLevelInfo;
        InfoStage mNextLevelInfo;

        /// <summary>
        /// Seconds left in a map transition; while positive, Update only counts down, and -1 means
        /// no transition.
        /// </summary>
        float mInTransition = -1f;

        const float TransitionTime = 1f;
        /// <summary>
        /// Config For Random Wave
        /// </summary>
        bool mRandomWave = false;
        /// <summary>
        /// Makes the next Update end the wave without waiting for WavesManager, and on that pass it
        /// also blocks the wave increment and the level-up.
        /// </summary>
        bool mForceEndWave = false;
        /// <summary>
        /// Set when the map name changes and cleared by the first Update during the transition,
        /// which raises OnMapNameChange.
        /// </summary>
        bool mRequestChangeMapName = false;
        /// <summary>
        /// Passed to SpawnWave as the fight-boss argument and cleared after that spawn.
        /// </summary>
        bool mForceFightBoss = false;

        /// <summary>
        /// Level number used to pick the config row, the Stage_Level formula value and the
        /// background image; it stays -1 until Load runs.
        /// </summary>
        public int                              mDifficultLevel = -1;
        string mLastMapName = string.Empty;

        BigInteger mBossDamage;
        BigInteger mEnemyDamage;
        BigInteger mBossHp;
        BigInteger mEnemyHp;
        BigInteger mBossGold;
        BigInteger mEnemyGold;
        int mEnemyNum;
        float mBossSpeed;
        float mEnemySpeed;
        /// <summary>
        /// Map name to background resource paths; OnMapChange picks one path by level modulo the
        /// array length.
        /// </summary>
        Dictionary<string, string[]> mMapDataMapping;

        GameObject FairyPrefab;


        /// <summary>
        /// Seconds counted while the level is above 5; one fairy is spawned every 60 seconds.
        /// </summary>
        float fFairyTime = 0f;
        bool bInBossAttackStage = false;

        public StagesManager()
        {
        }
        /// <summary>
        /// Return List EnemyID of current Level
        /// </summary>
        public int[] GetCurrentLevelEnemyList()
        {
            return mCurrentLevelInfo.EnemyList;
        }

        public int[] GetCurrentLevelBossList()
        {
            return mCurrentLevelInfo.BossList;
        }

        public BigInteger BossDamage
        {
            get { return mBossDamage; }
        }

        public BigInteger EnemyDamage
        {
            get { return mEnemyDamage; }
        }

        public BigInteger BossHp
        {
            get { return mBossHp; }
        }

        public BigInteger EnemyHp
        {
            get { return mEnemyHp; }
        }

        public BigInteger BossGold
        {
            get { return mBossGold; }
        }

        public BigInteger EnemyGold
        {
            get { return mEnemyGold; }
        }

        public int EnemyNum
        {
            get { return mEnemyNum; }
        }

        public float BossSpeed
        {
            get { return mBossSpeed; }
        }

        public float EnemySpeed
        {
            get { return mEnemySpeed; }
        }

        /// <summary>
        /// Registers as a UI data provider and builds the map table; Load calls it again if the
        /// table is still null, which registers the provider a second time.
        /// </summary>
        void Awake()
        {
            UIDataManager.instance.RegisterAsProvider(this);

            mMapDataMapping = new Dictionary<string, string[]>();
            mMapDataMapping["MOUNTAIN"] = new string[]
        {
            "BG/Sky/1",
            "BG/Sky/2",
            "BG/Sky/3",
        };

            mMapDataMapping["SEA"] = new string[]
            {
                "BG/Sea/1",
                "BG/Sea/2",
                "BG/Sea/3",
            };

            mMapDataMapping["DESERT"] = new string[]
            {
                "BG/Sky/1",
                "BG/Sky/2",
                "BG/Sky/3",
            };

            mMapDataMapping["CASTLE"] = new string[]
            {
                "BG/Tower/1",
                "BG/Tower/2",
                "BG/Tower/3",
            };

            mMapDataMapping["FOREST"] = new string[]
            {
                "BG/Forest/1",
                "BG/Forest/2",
                "BG/Forest/3",
            };

        }
        public void Load(GameModeInfo mode, int difficultLevel)
        {
            // Lets Load run before Unity has called Awake.
            if (mMapDataMapping == null) Awake();
            mNextMode = mode;
            mDifficultLevel = mode.Data.Level;

            // Positions are read once, from temporary instances that are destroyed right after
            // use.
            if (mPosList == null || mGoldArea == null)
            {
                GameObject posRoot = GameFactory.CreateObject(Resources.Load<GameObject>("Prefabs/Map/forest_pos"));
                int count = posRoot.transform.childCount;
                mPosList = new Vector3[count];
                for (int i = 0; i < count; i++)
                {
                    // A child named "3" fills index 2; short.Parse throws on names that are not
                    // numbers, and names outside 1..count fall outside the array.
                    mPosList[short.Parse(posRoot.transform.GetChild(i).name) - 1] = posRoot.transform.GetChild(i).transform.position;
                }
                GameObject.DestroyObject(posRoot);

                GameObject gold = GameFactory.CreateObject(Resources.Load<GameObject>("Prefabs/Map/forest_goldarea"));
                mGoldArea = new Vector3[2];
                Bounds bound = gold.GetComponent<Renderer>().bounds;
                mGoldArea[0] = bound.min;
                mGoldArea[1] = bound.max;
                GameObject.DestroyObject(gold);
            }
            // GetLevelInfo also starts loading the level's prefabs, and it releases the previous
            // level's prefabs when one exists.
            mNextLevelInfo = GetLevelInfo(mode.Type, mDifficultLevel);

            // Resuming a NORMAL mode on the last wave (9 of 0..9) starts in random-wave mode, so
            // the boss is not fought until the player chooses to fight.
            if (mode.Type == GameModeType.NORMAL && mode.Data.Wave == GetLevelLenth() - 1)
            {
                mRandomWave = true;
            }

            // Makes the first Update pass take the wave-end branch, where the staged level info is
            // installed.
            mForceEndWave = true;

            UpdateLevelStat();
            UpdateUIData("MapInfoChange");
            OnMapChange();

            FairyPrefab = Resources.Load<GameObject>("Prefabs/Fairy");

        }


        /// <summary>
        /// Every active step happens on a wave end, whether WavesManager reports it or
        /// mForceEndWave is set; after a staged level is swapped in, the forced flag makes the next
        /// pass spawn that level's first wave.
        /// </summary>
        public void Update(float dt)
        {
            if (mInTransition > 0f)
            {
                if (mRequestChangeMapName)
                {
                    mRequestChangeMapName = false;
                    UpdateUIData("OnMapNameChange");
                }
                mInTransition -= dt;
                return;
            }

            // A queued mode waits here until no current mode exists.
            if (mNextMode != null)
            {
                if (mCurrentMode != null)
                {
                    return;
                }

                mCurrentMode = mNextMode;
                mNextMode = null;
            }

            if (mCurrentMode != null)
            {
                if (mCurrentMode.Data.Level > 5)
                {
                    fFairyTime += dt;
                    if (fFairyTime >= 60f)
                    {
                        fFairyTime = 0f;
                        if (FairyPrefab != null) UnityEngine.Object.Instantiate(FairyPrefab);
                    }
                }



                if (WavesManager.instance.IsWaveFinished() || mForceEndWave)
                {
                    // On the first pass after Load no level is installed yet, so this block is
                    // skipped and only the swap below runs.
                    if (mCurrentLevelInfo != null)
                    {
                        if (mForceEndWave) WavesManager.instance.ForceEndWave();

                        // A boss wave (index 9) that ends naturally outside random mode means the
                        // boss was beaten, so the level goes up and the wave resets to 0.
                        if (!mForceEndWave && !mRandomWave && mCurrentMode.Data.Wave == GetLevelLenth() - 1)
                        {
                            //** King Dead goto Next Level
                            mCurrentMode.Data.Level += 1;
                            mCurrentMode.Data.Wave = 0;


                            if (mCurrentMode.Type == GameModeType.NORMAL)
                            {
                                // NORMAL mode also raises the difficulty, stages the next level's
                                // info and tells HeroesManager about the new level.
                                mDifficultLevel += 1;
                                mNextLevelInfo = GetLevelInfo(mCurrentMode.Type, mDifficultLevel);

                                HeroesManager.instance.BuyNextHero(new object[] { mDifficultLevel });

                                UpdateUIData("MapInfoChange");
                            }
                            else
                            {
                                Debug.LogError("Need Implement");
                            }

                            // Starts a one-second transition only when the map name differs from
                            // the last one shown.
                            OnMapChange();
                        }
                        else
                        {

                            // Forced ends and random-wave mode keep the wave index unchanged, so
                            // leaving the boss repeats wave 9 as normal waves.
                            if (!mRandomWave && !mForceEndWave)
                            {
                                mCurrentMode.Data.Wave += 1;
                                // On reaching wave 9 the boss prompt is shown and a one-second
                                // pause begins; the forced end then spawns the boss wave on the
                                // pass after the transition.
                                if (mCurrentMode.Data.Wave == GetBossWaveId())
                                {
                                    //** Wait for triggering boss fight
                                    UpdateUIData("OnBossAppear");

                                    mInTransition = TransitionTime;
                                    mForceEndWave = true;
                                    return;
                                }

                            }

                            SoundManager.instance.PlayMusic(mCurrentMode.Data.Wave == GetBossWaveId() && !mRandomWave ? SoundManager.SOUND_MUSIC.SOUND_FIGHTBOSS : SoundManager.SOUND_MUSIC.SOUND_GAMEPLAY);

                            // A 6% roll spawns a mirror hero in place of the wave, except on level
                            // 1 wave 0 (the tutorial wave) and on a boss wave outside random mode.
                            if (!(mDifficultLevel == 1 && mCurrentMode.Data.Wave == 0) && !(mCurrentMode.Data.Wave == GetBossWaveId() && !mRandomWave) && UnityEngine.Random.Range(0f, 1f) < 0.06f)
                            {
                                SpawnMirrorHero();
                            }
                            else
                            {
                                SpawnNextWave();
                            }
                        }
                        mForceEndWave = false;
                        mForceFightBoss = false;
                    }
                    // Installs the staged level, recomputes its stats and forces another wave end,
                    // so the next pass spawns a wave with the new numbers.
                    if (mNextLevelInfo != null)
                    {
                        mForceEndWave = true;
                        mCurrentLevelInfo = mNextLevelInfo;
                        mNextLevelInfo = null;

                        UpdateLevelStat();
                        return;
                    }
                    // Refreshes the wave counter and boss buttons after each wave end that
                    // installs no new level.
                    UpdateUIData("LevelUIInfo");
                }
            }
        }

        /// <summary>
        /// Builds level info from the NORMAL map config and returns null for any other mode.
        /// </summary>
        private InfoStage GetLevelInfo(GameModeType type, int level)
        {
            if (type == GameModeType.NORMAL)
            {
                List<ConfigMapNormalModeData> normalList = ConfigManager.instance.mConfigMapNormalMode.GetConfigList();
                // Rows are picked by (level % row count) + 1: with 7 rows, level 9 uses row 3 and
                // level 7 uses row 1.
                ConfigMapNormalModeData config = ConfigManager.instance.mConfigMapNormalMode.GetConfig((level % normalList.Count) + 1);
                InfoStage info = new InfoStage();
                info.PrefabRequirement = new List<string>();
                info.MapName = config.LAND;
                foreach (string res in mMapDataMapping[info.MapName])
                {
                    info.PrefabRequirement.Add(res);
                }

                // Enemy names are comma separated and leading spaces are trimmed; an unknown name
                // is logged and keeps id 0 in its slot.
                string[] nameList = config.NAME_EN.Split(',');
                info.EnemyList = new int[nameList.Length];
                for (int i = 0; i < nameList.Length; ++i)
                {
                    TormeRix.Gameplay.CharacterInfo en = ConfigManager.instance.mConfigEnemies.GetConfigByName(nameList[i].TrimStart());
                    if (en != null)
                    {
                        info.EnemyList[i] = en.id;
                        info.PrefabRequirement.Add(en.PrefabPath);
                    }
                    else Debug.LogError("Could not parse enemy name: " + nameList[i]);
                }

                nameList = config.BOSS_NAME.Split(',');
                info.BossList = new int[nameList.Length];
                for (int i = 0; i < nameList.Length; ++i)
                {
                    TormeRix.Gameplay.CharacterInfo en = ConfigManager.instance.mConfigEnemies.GetConfigByName(nameList[i].TrimStart());
                    if (en != null)
                    {
                        info.BossList[i] = en.id;
                        info.PrefabRequirement.Add(en.PrefabPath);
                    }
                    else Debug.LogError("Could not parse enemy name: " + nameList[i]);
                }

                // Sends the new prefab list and the current level's list (empty if none) to the
                // loader together.
                GameplayState.RequestLoadData(info.PrefabRequirement, mCurrentLevelInfo != null ? mCurrentLevelInfo.PrefabRequirement : new List<string>(), true);

                return info;
            }
            Debug.LogError("Need Implement");
            return null;
        }

        /// <summary>
        /// Each level has 10 waves, and the boss is on the last index, 9.
        /// </summary>
        int GetLevelLenth()
        {
            return 10;
        }

        int GetBossWaveId()
        {
            return GetLevelLenth() - 1;
        }

        bool IsBossWave(int waveId)
        {
            // Returns false until a level has been installed.
            return mCurrentLevelInfo != null && waveId == GetLevelLenth() - 1;
        }
        /// <summary>
        /// Update Level Info
        /// </summary>

        void UpdateLevelStat()
        {
            // A downloaded level table replaces the formulas below.
            if (ConfigManager.instance.FakeConfigAvailable)
            {
                // Reads the table row for the current difficulty level and skips the formulas
                // below.
                FakeLevelStat fakeStat = ConfigManager.instance.mFakeConfigLevel.GetConfig(StagesManager.instance.mDifficultLevel);
                mBossDamage = fakeStat.BOSS_DMG;
                mEnemyDamage = fakeStat.EN_DMG;
                mBossHp = fakeStat.BOSS_HP;
                mEnemyHp = fakeStat.EN_HP;
                mBossGold = fakeStat.BOSS_REWARD;
                mEnemyGold = fakeStat.EN_REWARD;
                mEnemyNum = fakeStat.WAVE_EN;
                mBossSpeed = fakeStat.BOSS_SPD;
                mEnemySpeed = fakeStat.EN_SPD;
                return;
            }

            TELVOZO.ExpressionParserBigInteger.ExpressionParser parser = new TELVOZO.ExpressionParserBigInteger.ExpressionParser();

            //** Parse formular array name as func
            List<FormularArrayData> formularList = ConfigManager.instance.mFormularArray.GetConfigList();
            foreach (FormularArrayData formular in formularList)
            {
                // Each formula array becomes a parser function FormularArray<name>(i) that returns
                // element i, with its argument truncated to an int.
                parser.AddFunc("FormularArray" + formular.name, (p) => { return formular.data[(int)p[0].ToFloat()]; });
            }

            ConfigLevelNormalModeData stat = ConfigManager.instance.mConfigLevelNormalMode.GetConfig(-1);

            // Stage_Level is read only when an expression is evaluated, so it uses the difficulty
            // level at that moment.
            parser.AddConst("Stage_Level", () => { return StagesManager.instance.mDifficultLevel; });

            mBossDamage = parser.EvaluateExpression(stat.BOSS_DMG).Value;
            mEnemyDamage = parser.EvaluateExpression(stat.EN_DMG).Value;
            mBossHp = parser.EvaluateExpression(stat.BOSS_HP).Value;
            mEnemyHp = parser.EvaluateExpression(stat.EN_HP).Value;
            mBossGold = parser.EvaluateExpression(stat.BOSS_REWARD).Value;
            mEnemyGold = parser.EvaluateExpression(stat.EN_REWARD).Value;
            // The enemy count goes through float and is truncated to an int.
            mEnemyNum = (int)parser.EvaluateExpression(stat.WAVE_EN).Value.ToFloat();
            mBossSpeed = stat.BOSS_SPD;
            mEnemySpeed = stat.EN_SPD;
        }
        void SpawnNextWave()
        {
            // The first wave of level 1 triggers tutorial 0; when it is tapped, tutorial 1 follows
            // after a 3-second delay.
            if (mDifficultLevel == 1 && mCurrentMode.Data.Wave == 0)
            {
                TutorialManager.instance.TriggerTutorial(0, DoneTapTutorial);
            }
            // A boss wave is asked for only on wave 9 outside random mode.
            WavesManager.instance.SpawnWave(!mRandomWave && IsBossWave(mCurrentMode.Data.Wave), mForceFightBoss);

        }

        void DoneTapTutorial()
        {
            TutorialManager.instance.TriggerTutorialDelay(1, 3f, null);
        }

        void SpawnMirrorHero()
        {
            WavesManager.instance.SpawnMirrorHero();
        }

        /// <summary>
        /// The flags set here take effect on the next Update: the wave ends and wave 9 repeats as
        /// ordinary waves, and the background fade is turned off.
        /// </summary>
        public void OnLeaveBossButton(object[] args)
        {
            StagesManager.instance.BossAttackStage = false;
            mRandomWave = true;
            mForceEndWave = true;
        }

        /// <summary>
        /// Sets flags so the next Update ends the wave and spawns the boss wave with fight-boss
        /// set.
        /// </summary>
        void OnFightBossButton(object[] args)
        {
            mRandomWave = false;
            mForceEndWave = true;
            mForceFightBoss = true;
        }

        /// <summary>
        /// Reads mNextLevelInfo, so callers stage level info before calling this.
        /// </summary>
        void OnMapChange()
        {
            if (mNextLevelInfo.MapName != mLastMapName)
            {
                mLastMapName = mNextLevelInfo.MapName;
                mInTransition = TransitionTime;
                mRequestChangeMapName = true;
            }
            // The background is chosen by level modulo the path count: level 4 on FOREST loads
            // "BG/Forest/2".
            BackgoundManager.instance.ChangeBG(Resources.Load<Texture2D>(mMapDataMapping[mLastMapName][mDifficultLevel % mMapDataMapping[mLastMapName].Length]));
        }
        /// <summary>
        /// Jumps straight to the given stage at wave 0; requires a current mode, otherwise mCurrentMode
        /// is null here.
        /// </summary>
        public void ChangeStage(int stage)
        {
            mForceEndWave = true;
            mDifficultLevel = stage;
            mCurrentMode.Data.Level = mDifficultLevel;
            mCurrentMode.Data.Wave = 0;
            mNextLevelInfo = GetLevelInfo(mCurrentMode.Type, mDifficultLevel);
            HeroesManager.instance.BuyNextHero(new object[] { mDifficultLevel });
            UpdateUIData("MapInfoChange");
            OnMapChange();

        }
        #region UIDataManager
        /// <summary>
        /// Event names answered by UpdateUIData; each one is published under its own name.
        /// </summary>
        string[] mEventSupportList = { "MapInfoChange", "OnMapNameChange", "OnBossAppear", "LevelUIInfo" };
        /// <summary>
        /// IUIDataProvider support event name
        /// </summary>
        public string[] EventSupportList { get { return mEventSupportList; } }
        /// <summary>
        /// Called by UIDataMangaer to get updated data when some event happen
        /// </summary>
        /// <param name="eventName"></param>
        public void UpdateUIData(string eventName, object[] args = null)
        {
            // Each event gets a new dictionary, which is stored as global UI data under the event
            // name before listeners are notified.
            Dictionary<string, object> data = new Dictionary<string, object>();

            switch (eventName)
            {
                case "MapInfoChange":
                    {
                        // Level numbers are sent as floats.
                        data["PreviousLevel"] = mDifficultLevel - 1f;
                        data["CurrentLevel"] = (float)mDifficultLevel;
                        data["NextLevel"] = mDifficultLevel + 1f;
                        List<ConfigMapNormalModeData> mapConfigList = ConfigManager.instance.mConfigMapNormalMode.GetConfigList();
                        // Icons for the previous, current and next level use the same row and
                        // background formulas as GetLevelInfo and OnMapChange, with "_icon" added
                        // to the path.
                        int difficultLevel = StagesManager.instance.mDifficultLevel - 1;
                        ConfigMapNormalModeData previousMapInfo = ConfigManager.instance.mConfigMapNormalMode.GetConfig((difficultLevel % mapConfigList.Count) + 1);
                        data["PreviousLevelIcon"] = previousMapInfo != null ? Resources.Load<Sprite>(mMapDataMapping[previousMapInfo.LAND][difficultLevel % mMapDataMapping[previousMapInfo.LAND].Length] + "_icon") : null;
                        difficultLevel = StagesManager.instance.mDifficultLevel;
                        ConfigMapNormalModeData currentMapInfo = ConfigManager.instance.mConfigMapNormalMode.GetConfig((difficultLevel % mapConfigList.Count) + 1);
                        data["CurrentLevelIcon"] = currentMapInfo != null ? Resources.Load<Sprite>(mMapDataMapping[currentMapInfo.LAND][difficultLevel % mMapDataMapping[currentMapInfo.LAND].Length] + "_icon") : null;
                        difficultLevel = StagesManager.instance.mDifficultLevel + 1;
                        ConfigMapNormalModeData nextMapInfo = ConfigManager.instance.mConfigMapNormalMode.GetConfig((difficultLevel % mapConfigList.Count) + 1);
                        data["NextLevelIcon"] = nextMapInfo != null ? Resources.Load<Sprite>(mMapDataMapping[nextMapInfo.LAND][difficultLevel % mMapDataMapping[nextMapInfo.LAND].Length] + "_icon") : null;
                        break;
                    }

                case "OnMapNameChange":
                    {
                        data["MapName"] = mLastMapName;
                        break;
                    }

                case "OnBossAppear":
                    {
                        break;
                    }
                case "LevelUIInfo":
                    {
                        // Falls back to the queued mode when Update has not adopted it yet.
                        int wave = mCurrentMode != null ? mCurrentMode.Data.Wave : mNextMode.Data.Wave;
                        bool isBossWave = IsBossWave(wave);
                        data["IsBossWave"] = !mRandomWave && isBossWave ? "true" : "false";
                        data["IsRandomWave"] = mRandomWave ? "true" : "false";

                        // Shown as 1-based: wave index 9 appears as 10 of 10.
                        data["WaveCount"] = wave + 1;
                        data["MaxWave"] = GetLevelLenth();

                        // The UI's leave and fight buttons call back into the handlers that set
                        // the flags.
                        data["LeaveBossCallback"] = new RalraLia.UILogic.void_UICallbackDelegate(OnLeaveBossButton);
                        data["FightBossCallback"] = new RalraLia.UILogic.void_UICallbackDelegate(OnFightBossButton);
                        break;
                    }
                default:
                    {
                        Debug.LogError("[ERROR][StagesManager][UpdateUIData] does not support event name " + eventName);
                        break;
                    }
            }
            RalraLia.UILogic.UIDataGlobal.SetGlobalData(eventName, data);

            UIDataManager.instance.OnDataUpdated(eventName);
        }

        /// <summary>
        /// Setting it also fades the background in or out to match.
        /// </summary>
        public bool BossAttackStage
        {
            get { return bInBossAttackStage; }
            set
            {
                bInBossAttackStage = value;
                BackgoundManager.instance.Fade(bInBossAttackStage);
            }
        }

        #endregion
    }
}
