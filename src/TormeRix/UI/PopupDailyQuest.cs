/*
 * Shows the player's daily quests as rows with description, progress, reward and claim button,
 * plus a status line with the quest count and time to the next quest. Update rebuilds every row
 * when the number of quests differs from the count stored at the last rebuild; otherwise it only
 * refreshes which claim buttons are enabled. Rows pair with quests by the enumeration order of the
 * quest collection, so mQuestItems needs at least as many rows as there are quests.
 */
using System;
using System.Collections.Generic;
using RalraLia;
using TormeRix.Config;
using TormeRix.Gameplay;
using TormeRix.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.UI
{
    public class PopupDailyQuest : PopupBase
    {

        [HideInInspector]
        public List<UIDailyQuestElement> mQuestItems;
        [HideInInspector]
        public Text mQuestStatus;

        public List<Sprite> ImageCache;
        /// <summary>
        /// Number of rows filled by the last UpdateAllUI, compared each frame against the live
        /// quest count.
        /// </summary>
        int mActiveQuest = 0;

        void Update()
        {
            var activeQuests = QuestManager.instance.GetDailyQuests();

            if(mActiveQuest != activeQuests.Count)
            {
                UpdateAllUI();
            }
            else
            {
                //check quest objective
                int i = 0;
                foreach(var quest in activeQuests.Values)
                {
                    // A quest is claimable once its mObjectives is empty.
                    mQuestItems[i].BtnClaim.interactable = quest.mObjectives.Count == 0;
                    i++;
                }                 
            }
            mQuestStatus.text = "Quest: " + activeQuests.Count + "/" + QuestManager.instance.GetMaxDailyQuest();

            if(activeQuests.Count != QuestManager.instance.GetMaxDailyQuest())
            {
                // The countdown appears only while the count differs from the maximum.
                mQuestStatus.text += " - New quest in " + QuestManager.instance.GetNewQuestTimeInSecond() + "s";
            }            
        }
        public void UpdateAllUI()
        {
            var activeQuests = QuestManager.instance.GetDailyQuests();

            int i = 0;
            foreach(var quest in activeQuests.Values)
            {
                QuestInfo questInfo = ConfigManager.instance.mConfigQuests.GetConfig(quest.mId);

                mQuestItems[i].Description.text = questInfo.text;
                
                /// Objective
                /// 
                foreach(var objective in questInfo.quest.Keys)
                {
                    // Placeholders written as %key% in the text are replaced by that objective's
                    // target amount.
                    mQuestItems[i].Description.text = mQuestItems[i].Description.text.Replace("%" + objective + "%", questInfo.quest[objective].ToString());

                    BigInteger max = questInfo.quest[objective]; 
                    // mObjectives holds the amount still left, a missing key counting as zero, so
                    // progress is target minus remaining: target 10 with 3 left shows 7/10.
                    mQuestItems[i].Progress.text = (max - (quest.mObjectives.ContainsKey(objective) ? quest.mObjectives[objective] : 0L)).ToDisplayString() + "/" + max.ToDisplayString(); 

                    // attach icon
                    foreach(var reward in questInfo.reward.Keys)
                    {
                        switch(reward)
                        {
                            case "gold_multiplier":
                                mQuestItems[i].Icon.sprite = ImageCache[0];
                                mQuestItems[i].RewardIcon.sprite = ImageCache[2];
                                break;
                            case "gem":
                                mQuestItems[i].Icon.sprite = ImageCache[1];
                                mQuestItems[i].RewardIcon.sprite = ImageCache[3];
                                break;
                        }

                        mQuestItems[i].Reward.text = GameDataManager.GetReward(reward, questInfo.reward[reward]).ToDisplayString();
                        break;
                    }
                }

                
                // Old listeners are removed so a rebuild does not stack several claims on one
                // button.
                mQuestItems[i].BtnClaim.onClick.RemoveAllListeners();
                int questId = quest.mId;
                mQuestItems[i].BtnClaim.onClick.AddListener(() => QuestManager.instance.ClaimQuest(questId));
                mQuestItems[i].BtnClaim.interactable = quest.mObjectives.Count == 0;
                mQuestItems[i].gameObject.SetActive(true);
                i++;
            }
            mActiveQuest = i;

            // Rows past the last quest are hidden.
            for(; i < mQuestItems.Count; i++)
            {
                mQuestItems[i].gameObject.SetActive(false);
            }
        }
    }
}
