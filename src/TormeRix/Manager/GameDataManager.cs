/*
 * Owns the player's GameData: gold, gems, level, wave and per-mode progress. Currency changes go
 * through the Add and Use methods, which republish the amounts to the UI under "GameCurrency";
 * gold changes also refresh the heroes. After Init, Update counts down to an auto-save every 300
 * seconds. While data is loaded, pausing, losing focus or quitting saves both game data and
 * settings. SetData must have run before the currency and progress methods, since they dereference
 * mData.
 */
using System.Collections.Generic;
using RalraLia;
using RalraLia.UILogic;
using TormeRix.Gameplay;

namespace TormeRix.Manager
{
    public class GameDataManager : SingletonMono<GameDataManager>, ISaveData, IUIDataProvider
    {
        private const float AUTO_SAVE = 300.0f; // 5 minutes

        private float mSaveTime;
        private GameData mData = null;
        private bool mInited = false;

        public void Init()
        {
            Singleton<UIDataManager>.instance.RegisterAsProvider(this);
            // The cheat popup is exposed as a global UI callback rather than through UpdateUIData.
            RalraLia.UILogic.UIDataGlobal.SetGlobalData("Cheat.OpenCheat", new RalraLia.UILogic.void_UICallbackDelegate(a => OpenCheat()));

            mSaveTime = AUTO_SAVE;

            mInited = true;
        }

        void Update()
        {
            if (!mInited) return;

            mSaveTime -= UnityEngine.Time.deltaTime;
            // TriggerSave resets the countdown, so saves come about every 300 seconds, and any
            // other TriggerSave call pushes the next one back.
            if (mSaveTime < 0.0f)
            {
                TriggerSave();
            }
        }

        public void TriggerSave()
        {
            mSaveTime = AUTO_SAVE;
            Singleton<SaveGameManager>.instance.Save(true, false);
        }

        public void AddGold(BigInteger value)
        {
            // Gold changes also notify HeroesManager, which refreshes each owned hero and the next
            // one to unlock.
            mData.Gold += value;
            UpdateUIData("CurrencyAmountChange");
            HeroesManager.instance.OnUpdateGold();
        }

        public void UseGold(BigInteger value)
        {
            // Subtracts without a balance check; the caller decides whether the spend is allowed.
            mData.Gold -= value;
            UpdateUIData("CurrencyAmountChange");
            HeroesManager.instance.OnUpdateGold();
        }

        public void AddGem(BigInteger value)
        {
            mData.Gem += value;
            UpdateUIData("CurrencyAmountChange");

        }

        public void UseGem(BigInteger value)
        {
            mData.Gem -= value;
            UpdateUIData("CurrencyAmountChange");

        }

        /// <summary>
        /// Returns what EarnReward would pay without granting it: 10 as "gold_multiplier" with a
        /// boss gold of 20 gives 200, and any other type returns the value unchanged.
        /// </summary>
        public static BigInteger GetReward(string type, float value)
        {
            switch (type)
            {
                case "gold_multiplier":
                    return (BigInteger)value * StagesManager.instance.BossGold;
                default:
                    return (BigInteger)value;
            }
        }

        public void EarnReward(string type, BigInteger value)
        {
            switch (type)
            {
                // For this type the value is a multiple of the current stage's boss gold, not a
                // gold amount.
                case "gold_multiplier":
                    this.AddGold(value * StagesManager.instance.BossGold);
                    break;
                case "gem":
                    this.AddGem(value);
                    break;
                // Unknown types are ignored silently.
                default:
                    break;
            }
        }

        public BigInteger GetCurrentGold()
        {
            return mData.Gold;
        }

        public BigInteger GetCurrentGem()
        {
            return mData.Gem;
        }

        public void ForceUseCloudData(GameData newData)
        {
            // Replaces the data reference only; no UI update is sent.
            mData = newData;
        }

        public int GetCurrentLevel()
        {
            return mData.Level;
        }

        public int GetCurrentWave()
        {
            return mData.Wave;
        }

        public void SetLevel(int level)
        {
            mData.Level = level;
        }

        public void SetWave(int wave)
        {
            mData.Wave = wave;
        }

        public GameData.GameModeDataDictionary GetModeData(int mode)
        {
            // The GameData constructor creates an entry for each mode below GAME_MODE.END.
            return mData.ModeProgress[mode];
        }

        #region ISaveData Implementation
        public object GetData()
        {
            return mData;
        }

        /// <summary>
        /// Set data from save file, if file not exist then create new
        /// </summary>
        public void SetData(string data)
        {
            // An empty string means no save exists, and GameData's constructor supplies the
            // new-game values.
            if (data == string.Empty)
            {
                mData = new GameData();
            }
            else mData = UnityEngine.JsonUtility.FromJson<GameData>(data);
        }

        public void RegisterSaveData()
        {
            // Saved under the key "gamedata" as a mandatory entry.
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("gamedata", this);
        }

        public void ClearSave()
        {
            Singleton<SaveGameManager>.instance.DeleteAll();
            // With mData null, the pause, focus and quit handlers skip saving, so the deleted save
            // is not written back.
            mData = null;
        }

        public void OpenCheat()
        {
            PopUpManager.instance.PushPopup("PopUpCheat");
        }
        #endregion

        #region Game Manager Methods

        void OnApplicationPause(bool pauseStatus)
        {
            // Saves game data and settings together whenever the app is paused.
            if (pauseStatus && mData != null)
            {
                TriggerSave();
                SettingManager.instance.TriggerSave();
            }
        }

        void OnApplicationFocus(bool focusStatus)
        {
            // Losing focus saves the same way as pausing.
            if (!focusStatus && mData != null)
            {
                TriggerSave();
                SettingManager.instance.TriggerSave();
            }
        }

        /// <summary>
        /// Saves unless there is no data (not loaded yet, or cleared by ClearSave).
        /// </summary>
        void OnApplicationQuit()
        {
            if (mData == null) return;
            TriggerSave();
            SettingManager.instance.TriggerSave();
        }


        #endregion


        #region IUIDataProvider
        private string[] mEventSupportList = { "CurrencyAmountChange" };

        public string[] EventSupportList
        {
            get
            {
                return mEventSupportList;
            }
        }

        /// <summary>
        /// update display data. syntax example: [modelName].[poolName] : [value]
        /// model name is prefix of eventName
        /// poolname get from eventName split by '.' first
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="args"></param>
        public void UpdateUIData(string eventName, object[] args = null)
        {
            Dictionary<string, object> retData = new Dictionary<string, object>();

            switch (eventName)
            {
                case "CurrencyAmountChange":
                    retData["GoldValue"] = mData.Gold;
                    retData["GemValue"] = mData.Gem;
                    retData["GoldDisplayValue"] = mData.Gold.ToDisplayString();
                    retData["GemDisplayValue"] = mData.Gem.ToDisplayString();
                    UIDataGlobal.SetGlobalData("GameCurrency", retData);
                    break;
                default:
                    // An unsupported name is logged, but OnDataUpdated below still fires for it.
                    UnityEngine.Debug.LogError("[ERROR][GameDataManager][UpdateUIData] does not support event name " + eventName);
                    break;
            }

            Singleton<UIDataManager>.instance.OnDataUpdated(eventName);
        }
        #endregion
    }
}
