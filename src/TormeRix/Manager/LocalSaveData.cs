/*
 * Defines the serializable game save: per-mode progress records, and GameData, whose constructor
 * sets the values of a new game.
 */
using System;
using com.spacepuppy.Collections;
using RalraLia;
using TormeRix.Item;
using TormeRix.Gameplay;
using TormeRix.UILogic;

namespace TormeRix.Manager
{
    #region Game Data
    [Serializable]
    public class GameModeData
    {
        public int Level;
        public int Wave;
        public long StartTime;
        public int DataId;
        public bool Completed;
    }

    [Serializable]
    public class GameData
    {
        /// <summary>
        /// Nested maps: a mode number maps to a map from int keys to progress records.
        /// </summary>
        [Serializable]
        public class GameModeDataDictionary : SerializableDictionaryBase<int, GameModeData> { }
        [Serializable]
        public class ModeProgressDictionary : SerializableDictionaryBase<int, GameModeDataDictionary> { }

        public BigInteger Gold;
        public BigInteger Gem;
        public int Level;
        public int Wave;
        public int Difficult;
        public ModeProgressDictionary ModeProgress;

        public GameData()
        {
            Gold = 0;
            Gem = 0;
            Level = 1;
            Wave = 0;
            Difficult = (int)StageType.NORMAL;

            ModeProgress = new ModeProgressDictionary();

            // Creates one empty progress map per mode below GAME_MODE.END, so GetModeData finds
            // every mode.
            for (int i = 0; i < (int)GAME_MODE.END; i++)
            {
                ModeProgress[i] = new GameModeDataDictionary();
            }

            GameModeData data = new GameModeData();
            data.Level = 1;
            data.Wave = 0;
            // Mode 0 starts with a record at key -1 holding level 1, wave 0.
            ModeProgress[0][-1] = data;
        }

    }
    #endregion
}
