/*
 * Shows one row per achievement chain, starting from the quest ids in mAchievemtId. For each chain
 * it follows next_quest past every claimed quest to find the current one. It then fills that row's
 * description, progress, reward, icon, stars and claim button. Update polls QuestManager every
 * frame: it rebuilds everything when the number of achievement quests differs from the count saved
 * at the last rebuild. Otherwise it only refreshes whether each claim button can be pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalraLia;
using RalraLia.UILogic;
using TormeRix.Config;
using TormeRix.Manager;
using FullSerializer;

namespace TormeRix.UI
{
    public class PopupAchievement : PopupBase
    {
        /// <summary>
        /// There must be at least as many rows as entries in mAchievemtId; extra rows are hidden.
        /// </summary>
        public List<UIAchievementElement> mAchievItems;
        /// <summary>
        /// Slot 0 is the gold multiplier reward icon and slot 1 is the gem icon.
        /// </summary>
        public List<Sprite> ImageCache;

        int mActiveQuest;
        private Dictionary<string, Sprite> mIconCache = new Dictionary<string, Sprite>();

        /// <summary>
        /// The first quest of each chain, in row order.
        /// </summary>
        int[] mAchievemtId = new int[]{ 0, 5};

        void Update()
        {
            QuestData.QuestDictionary AchievementData = SingletonMono<QuestManager>.instance.GetAchievementQuests();
            // A changed count, for example after a claim moves a chain on, triggers a full
            // rebuild.
            if (mActiveQuest != AchievementData.Count)
            {
                UpdateAllUI();
            }
            else
            {
                int index = 0;

                // Update claimable button active
                foreach (int achievmentId in mAchievemtId)
                {
                    int tmpAchievmentId = achievmentId;
                    QuestInfo Config = Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(tmpAchievmentId);
                    // The same walk as in UpdateAllUI, so the button state follows the chain's
                    // current quest.
                    while (Config.next_quest >= 0 && SingletonMono<QuestManager>.instance.QuestClaimTime(tmpAchievmentId) > 0)
                    {
                        Config = Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(Config.next_quest);
                        tmpAchievmentId = Config.id;
                    }

                    Quest AchievementQuest = AchievementData.ContainsKey(Config.id) ? AchievementData[Config.id] : null;

                    mAchievItems[index].BtnClaim.interactable = AchievementQuest != null && AchievementQuest.mObjectives.Count == 0;
                    ++index;
                }
            }
        }

        public void UpdateAllUI()
        {
            QuestData.QuestDictionary AchievementData = SingletonMono<QuestManager>.instance.GetAchievementQuests();

            int index = 0;
            
            foreach (int achievmentId in mAchievemtId)
            {
                int tmpAchievmentId = achievmentId;
                // Each chain lights its stars in its own mStarList from the first one.
                int beginIndex = 0;
                QuestInfo Config = Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(tmpAchievmentId);
                // Example: for chain 0 → 1 → 2 with quests 0 and 1 claimed, the walk moves to 1,
                // then to 2, and stops because 2 is unclaimed, lighting stars 0 and 1. A chain's
                // last quest (next_quest below 0) stops the walk even when claimed.
                while (Config.next_quest >= 0 && SingletonMono<QuestManager>.instance.QuestClaimTime(tmpAchievmentId) > 0)
                {
                    Config = Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(Config.next_quest);
                    mAchievItems[index].mStarList[beginIndex++].SetActive(true);
                    tmpAchievmentId = Config.id;
                }

                // Set achievement info
                mAchievItems[index].Description.text = Config.text;

                // Get from config
                Quest AchievementQuest = AchievementData.ContainsKey(tmpAchievmentId) ? AchievementData[tmpAchievmentId] : null;
                foreach (string objectiveType in Config.quest.Keys)
                {
                    // Each "%type%" placeholder in the text is replaced by that objective's target
                    // value.
                    mAchievItems[index].Description.text = mAchievItems[index].Description.text.Replace("%" + objectiveType + "%", Config.quest[objectiveType].ToString());
                    BigInteger TotalValue = Config.quest[objectiveType];
                    // The stored objective value is shown as what remains: a total of 100 with 30
                    // stored displays "70/100", and a missing key displays total/total. With
                    // several objective types, the last one's progress is kept.
                    mAchievItems[index].Progress.text = AchievementQuest == null ? "Achievement Completed" :
                                                        (TotalValue - (AchievementQuest.mObjectives.ContainsKey(objectiveType) ? AchievementQuest.mObjectives[objectiveType] : 0)).ToDisplayString() + "/" + TotalValue.ToDisplayString();
                    
                    // The break after the first entry means only the first reward type is shown;
                    // types other than the two cased ones keep the previous sprite.
                    foreach (string rewardType in Config.reward.Keys)
                    {
                        switch (rewardType)
                        {
                            case "gold_multiplier":
                                mAchievItems[index].RewardIcon.sprite = ImageCache[0];
                                break;
                            case "gem":
                                mAchievItems[index].RewardIcon.sprite = ImageCache[1];
                                break;
                        }
                        mAchievItems[index].Reward.text = GameDataManager.GetReward(rewardType, Config.reward[rewardType]).ToDisplayString();
                        break;
                    }
                }

                // Each icon path is loaded once per popup and reused on later rebuilds.
                if (!mIconCache.ContainsKey(Config.icon))
                {
                    mIconCache[Config.icon] = Resources.Load<Sprite>(Config.icon);
                }
                mAchievItems[index].Icon.sprite = mIconCache[Config.icon];
                // Listeners are cleared first so repeated rebuilds do not stack several claim
                // calls on one button.
                mAchievItems[index].BtnClaim.onClick.RemoveAllListeners();
                // tmpAchievmentId is declared inside the loop, so each row's closure claims its
                // own chain's current quest.
                mAchievItems[index].BtnClaim.onClick.AddListener(() =>
                {
                    SingletonMono<QuestManager>.instance.ClaimQuest(tmpAchievmentId);
                });
                // A quest can be claimed only while it still exists and has no objectives left.
                mAchievItems[index].BtnClaim.interactable = AchievementQuest != null && AchievementQuest.mObjectives.Count == 0;
                // A claimed final quest lights one more star, so a fully claimed chain shows one
                // star per quest.
                if (SingletonMono<QuestManager>.instance.QuestClaimTime(tmpAchievmentId) > 0)
                {
                    mAchievItems[index].mStarList[beginIndex++].SetActive(true);
                }

                mAchievItems[index].gameObject.SetActive(true);
                ++index;
            }

            // Saved so Update can tell when a rebuild is needed.
            mActiveQuest = AchievementData.Count;
            
            for (; index < mAchievItems.Count; index++)
            {
                mAchievItems[index].gameObject.SetActive(false);
            }
        }
    }
}
