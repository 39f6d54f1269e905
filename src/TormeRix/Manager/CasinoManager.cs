/*
 * Runs a six-sector prize wheel that the UI drives through callbacks published under "Casino".
 * RequestSpin picks the reward and the target angle and pays with either a free spin or gems.
 * ViewSpin clears the NeedSpin request, and StopSpin grants the reward and saves. After each step,
 * UpdateUIData recomputes free-spin availability from server time and republishes the whole state.
 * SetData must run before Init, because the UI update reads mData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalraLia;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace TormeRix.Manager
{
    // Class for Mono Behaviours
    public class CasinoManager : SingletonMono<CasinoManager>, ISaveData, IUIDataProvider
    {
        BigInteger GEM_COST = 50;
        private const int MIN_CIRCLE = 11;
        /// <summary>
        /// Random.Range with ints excludes its upper bound, so a spin makes 11 to 15 full turns.
        /// </summary>
        private const int MAX_CIRCLE = 16;
        private const int FREE_SPIN_TIME = 5;
        private CasinoData mData;

        private bool mInited;

        /// <summary>
        /// FREE_SPIN_TIME serves both as this value sent to the UI and as the number of minutes
        /// between free spins.
        /// </summary>
        private float mSpinTime = FREE_SPIN_TIME;

        private float mLastAngle;
        private float mTargetAngle;

        private bool mNeedSpin;

        /// <summary>
        /// Stays -1 until the first RequestSpin; StopSpin logs an error for that value.
        /// </summary>
        private int mRewardId = -1;

        private bool mIsFreeSpin;
        private bool mCanSpin = true;

        // cumulative chances of the rewards, in wheel order:
        // 5% - item
        // 32% - big gold
        // 5% - gem
        // 5% - relic
        // 50% - small gold
        // 3% - big gem
        private int[] mRate = { 5, 37, 42, 47, 97, 100 };
        private int SmallGold = 10;
        private int BigGold = 100;

        public void Init()
        {
            if (mInited) return;

            Singleton<UIDataManager>.instance.RegisterAsProvider(this);

            UpdateUIData("Casino");

            mInited = true;
        }

        private void RequestSpin(object[] args)
        {
            // randomly which reward 
            int rand = UnityEngine.Random.Range(0, 100);
            // mRate is cumulative, so the first bound above rand wins. For example, rand 40 passes
            // 5 and 37 and stops at 42, giving reward 2 (gem). rand is at most 99, so the loop
            // always stops by index 5.
            for (int i = 0; i < mRate.Length; i++)
            {
                mRewardId = i;

                if (rand < mRate[i]) break;
            }

            // each inner part has 60 degrees space, randomly that degree
            float part = mRewardId * 60.0f + UnityEngine.Random.Range(-29.0f, 29.0f);
            // spin time, center to center
            int circle = UnityEngine.Random.Range(MIN_CIRCLE, MAX_CIRCLE);
            // C# % keeps the sign, so a previous target of -4440 leaves a start angle of -120, the
            // same wheel position with the full turns removed.
            mLastAngle = mTargetAngle % 360.0f;
            // The target is negative, so the wheel always turns the same way. Reward 2 at 120
            // degrees with 12 turns gives -(120 + 4320) = -4440.
            mTargetAngle = -(part + 360.0f * circle);

            mCanSpin = false;
            mNeedSpin = true;

            // Gems are deducted without a balance check here; the CanSpin flag published to the UI
            // is what limits paid spins.
            if (mIsFreeSpin)
            {
                // The next free spin is set 5 minutes past the server time and stored as a string
                // that UpdateUIData parses back.
                mData.NextFreeSpinRealtime = TimeServer.instance.CurrentDateTime.AddMinutes(FREE_SPIN_TIME).ToString();
                mIsFreeSpin = false;
            }
            else GameDataManager.instance.UseGem(GEM_COST);

            UpdateUIData("Casino");
        }

        private void ViewSpin(object[] args)
        {
            mNeedSpin = false;
            UpdateUIData("Casino");
        }

        private void StopSpin(object[] args)
        {
            switch (mRewardId)
            {
                case 0:
                    // reward item
                    int heroIndex = UnityEngine.Random.Range(0, HeroesManager.instance.Heroes.Values.Count);
                    int index = 0;

                    foreach (var item in HeroesManager.instance.Heroes.Values)
                    {
                        if (heroIndex == index)
                        {
                            var eq = InventoryManager.instance.GenerateEquipment(item.CharacterInfo.id);
                            InventoryManager.instance.AddEquipment(eq);
                            break;
                        }
                        index++;
                    }
                    break;
                case 1:
                    // reward big gold
                    GameDataManager.instance.EarnReward("gold_multiplier", BigGold);
                    break;
                case 2:
                    // reward gem
                    GameDataManager.instance.EarnReward("gem", 15);
                    break;
                case 3:
                    // reward relic
                    heroIndex = UnityEngine.Random.Range(0, HeroesManager.instance.Heroes.Values.Count);
                    index = 0;

                    foreach (var item in HeroesManager.instance.Heroes.Values)
                    {
                        if (heroIndex == index)
                        {
                            item.GainRelic(1);
                            break;
                        }
                        index++;
                    }
                    break;
                case 4:
                    // reward small gold
                    GameDataManager.instance.EarnReward("gold_multiplier", SmallGold);
                    break;
                case 5:
                    // reward gem
                    GameDataManager.instance.EarnReward("gem", 100);
                    break;
                default:
                    Debug.LogError("Whyyyyyyyyyyyyyyyyyy");
                    break;
            }
            // Re-enables spinning, then saves the granted reward and republishes the state.
            mCanSpin = true;

            Singleton<SaveGameManager>.instance.Save(true, false);
            UpdateUIData("Casino");
        }

        private void RequestCheckFreeSpin(object[] args)
        {
            UpdateUIData("Casino");
        }

        #region IUIDataProvider
        private string[] mEventSupportList = { "Casino" };
        public string[] EventSupportList
        {
            get { return mEventSupportList; }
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
            if (TimeServer.instance.IsServerTime)
            {
                // The spin is free once server time has passed the stored time; without server
                // time the previous value is kept.
                mIsFreeSpin = (TimeServer.instance.CurrentDateTime - DateTime.Parse(mData.NextFreeSpinRealtime)).TotalMilliseconds > 0.0d;
            }

            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "SpinTime", mSpinTime },
                { "LastAngle", mLastAngle },
                { "TargetAngle", mTargetAngle },
                { "CanSpin", mCanSpin && (mIsFreeSpin || GameDataManager.instance.GetCurrentGem() >= GEM_COST) ? "true" : "false" },
                { "NeedSpin", mNeedSpin ?  "true" : "false" },
                { "RequestSpin", new RalraLia.UILogic.void_UICallbackDelegate(RequestSpin) },
                { "ViewSpin", new RalraLia.UILogic.void_UICallbackDelegate(ViewSpin) },
                { "StopSpin", new RalraLia.UILogic.void_UICallbackDelegate(StopSpin) },
                { "CurrentGem", GameDataManager.instance.GetCurrentGem() },
                { "SpinPrice", GEM_COST },
                { "IsFreeSpin", mIsFreeSpin ? "true" : "false" },
                { "NextSpinTime", DateTime.Parse(mData.NextFreeSpinRealtime) },
                { "CheckFreeSpinCallback", new RalraLia.UILogic.void_UICallbackDelegate(RequestCheckFreeSpin) },
                { "HasInternet", TimeServer.instance.IsServerTime ? "true" : "false" },
            };

            // The display amounts are the multipliers times boss gold, which is what EarnReward
            // pays; they are skipped while BossGold is null.
            if (StagesManager.instance.BossGold != null)
            {
                data["SmallGold"] = ((BigInteger)SmallGold * StagesManager.instance.BossGold).ToDisplayString();
                data["BigGold"] = ((BigInteger)BigGold * StagesManager.instance.BossGold).ToDisplayString();
            }

            RalraLia.UILogic.UIDataGlobal.SetGlobalData("Casino", data);

            Singleton<UIDataManager>.instance.OnDataUpdated(eventName);
        }
        #endregion

        #region ISaveData
        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            // Only an empty string counts as no save; anything else is parsed as JSON.
            if (data == string.Empty)
            {
                mData = new CasinoData();

                mData.NextFreeSpinRealtime = DateTime.Now.AddDays(-99).ToString(); // set -99 day so it can spin for free in first time
            }
            else mData = JsonUtility.FromJson<CasinoData>(data);
        }

        public void RegisterSaveData()
        {
            // Saved under the key "casinodata" as one of the mandatory entries.
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("casinodata", this);
        }
        #endregion
    }
}
