/*
 * Persists player settings and applies them to SoundManager. It publishes the sound toggles and
 * their callbacks to the UI under "GameSettings". Once Init runs, Update counts CloudSaveTime
 * down. When it goes below zero, Update asks OnlineManager for an upload on every frame until the
 * request is accepted. Each acceptance resets the countdown to 1800 seconds and saves locally.
 * CloudSaveTime is part of the saved settings, so the countdown carries over across sessions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TormeRix.Gameplay;
namespace TormeRix.Manager {
    [Serializable]
    public class GameSetting {
        [Serializable]
        public class HeroNoticesDictionary:com.spacepuppy.Collections.SerializableDictionaryBase<string, HeroLogic.NoticeInfo>{}
        [Serializable]
        public class BossIntroDictionary: com.spacepuppy.Collections.SerializableDictionaryBase<int, bool> {}
        public bool SFX = true;
        public bool Music = true;
        public float CloudSaveTime;
        public string OfflineGoldDate = string.Empty;
        public long PlayedTime;
        /// <summary>
        /// One notice dictionary per hero slot, indexed by hero id and filled by GetHeroNoticeInfo.
        /// </summary>
        public HeroNoticesDictionary[] HeroNotices;
        /// <summary>
        /// Maps a boss id to whether its intro was shown. Missing ids count as not shown.
        /// </summary>
        public BossIntroDictionary BossIntro;
    }
    public class SettingManager : RalraLia.SingletonMono<SettingManager>, RalraLia.ISaveData, RalraLia.IUIDataProvider {
        private const float CLOUD_SAVE_TIME = 1800.0f;
        GameSetting mData;
        bool mInited = false;

        private string[] mEventSupportList = new string[] {
            "SettingChange"
        };

        public void Init(){
            RalraLia.Singleton<RalraLia.UIDataManager>.instance.RegisterAsProvider(this);
            mInited = true;
        }

        private void Update()
        {
            // mData is set by SetData, which must run before Init because this method reads mData.
            if (!mInited) return;
            mData.CloudSaveTime -= Time.deltaTime;
            if (mData.CloudSaveTime < 0.0f)
                TriggerSaveToCloud();
        }

        public void TriggerSaveToCloud() {
            // OnlineManager accepts only when idle. Otherwise the timer stays below zero and the
            // request is retried on the next frame.
            if(RalraLia.SingletonMono<OnlineManager>.instance.RequestSaveToCloud()) {
                mData.CloudSaveTime = CLOUD_SAVE_TIME;
                RalraLia.Singleton<RalraLia.SaveGameManager>.instance.Save(false, true);
            }
        }
        public void ChangeSFXStatus(object[] args)
        {
            // Each call flips the flag, then pushes the new value to SoundManager and refreshes
            // the UI. The UI buttons call this through the delegates published in UpdateUIData.
            mData.SFX = !mData.SFX;
            RalraLia.SingletonMono<RalraLia.SoundManager>.instance.SetSFXState(mData.SFX);
            UpdateUIData("SettingChange");
        }
        public void ChangeMusicStatus(object[] args)
        {
            mData.Music = !mData.Music;
            RalraLia.SingletonMono<RalraLia.SoundManager>.instance.SetMusicState(mData.Music);
            UpdateUIData("SettingChange");
        }

        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            if (data == string.Empty)
            {
                mData = new GameSetting();
                // New settings start with a full countdown. Loaded settings keep their saved
                // CloudSaveTime.
                mData.CloudSaveTime = CLOUD_SAVE_TIME;
            }
            else
                mData = UnityEngine.JsonUtility.FromJson<GameSetting>(data);
            // Makes sure BossIntro is not null, since IsBossIntroPlayed and ViewBossIntro use it
            // without a check.
            if(mData.BossIntro == null) {
                mData.BossIntro = new GameSetting.BossIntroDictionary();
            }
            RalraLia.SingletonMono<RalraLia.SoundManager>.instance.SetSFXState(mData.SFX);
            // Passing false records the music flag without starting playback while loading.
            RalraLia.SingletonMono<RalraLia.SoundManager>.instance.SetMusicState(mData.Music, false);
            UpdateUIData("SettingChange");
        }

        public void RegisterSaveData()
        {
            // The settings are registered as optional data under "gamesetting".
            RalraLia.Singleton<RalraLia.SaveGameManager>.instance.RegisterOptionalData("gamesetting", this);
        }

        public void TriggerSave()
        {
            RalraLia.Singleton<RalraLia.SaveGameManager>.instance.Save(false, true);
        }
        public string OfflineGoldDate {
            get { return mData.OfflineGoldDate; }
            set { mData.OfflineGoldDate = value; }
        }
        public long PlayedTime {
            get { return mData.PlayedTime; }
            set { mData.PlayedTime = value; }
        }
        public GameSetting.HeroNoticesDictionary GetHeroNoticeInfo(int heroId) {
            if(mData.HeroNotices == null || mData.HeroNotices.Length == 0) {
                // The array is allocated lazily with five slots, so heroId must be between 0 and
                // 4, or the indexer throws.
                mData.HeroNotices = new GameSetting.HeroNoticesDictionary[5]; //Max heroes
            }
            if (mData.HeroNotices[heroId] == null) {
                // Each hero's dictionary is created on first request and stored in mData, so it is
                // included in the next save.
                mData.HeroNotices[heroId] = new GameSetting.HeroNoticesDictionary();
            }
            return mData.HeroNotices[heroId];
        }

        public bool IsBossIntroPlayed(int id) {
            if(mData.BossIntro.ContainsKey(id)) {
                return mData.BossIntro[id];
            }
            return false;
        }
        public void ViewBossIntro(int id) {
            mData.BossIntro[id] = true;
        }

        public string[] EventSupportList {
            get { return mEventSupportList; }
        }

        public void UpdateUIData(string eventName, object[] args = null)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            switch (eventName)
            {
                case "SettingChange":
                    // The UI gets display strings plus the toggle callbacks. The callbacks are
                    // rebuilt on every update, so the UI always holds delegates bound to this
                    // instance.
                    data["SFXStatus"] = mData.SFX ? "On" : "Off";
                    data["MusicStatus"] = mData.Music ? "On" : "Off";
                    RalraLia.UILogic.void_UICallbackDelegate sfxDelegate = this.ChangeSFXStatus;
                    data["SFXDelegate"] = sfxDelegate;
                    RalraLia.UILogic.void_UICallbackDelegate musicDelegate = this.ChangeMusicStatus;
                    data["MusicDelegate"] = musicDelegate;
                    RalraLia.UILogic.UIDataGlobal.SetGlobalData("GameSettings", data);
                    break;
                default:
                    Debug.LogError("[ERROR][SettingManager][UpdateUIData] does not support event name " + eventName);
                    break;
            }
            // The update is sent even for unsupported event names, after the error is logged.
            RalraLia.Singleton<RalraLia.UIDataManager>.instance.OnDataUpdated(eventName);
        }
    }
}
