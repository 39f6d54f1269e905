/*
 * Tracks daily and achievement quests, their remaining objective counts and how often each quest
 * id was claimed. Each Quest subscribes to events named by its objective keys. Each event lowers
 * that objective's count, and a key is removed when its count reaches zero. A quest with no
 * objectives left can be claimed for its configured rewards. Once it has been claimed, Update
 * removes it and counts the claim. Update also adds one random daily quest every
 * NEW_DAILYQUEST_TIME milliseconds while fewer than MAX_QUEST exist. SetData must run before Init,
 * because Update reads mData once Init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TormeRix.Config;

namespace TormeRix.Manager {
    [Serializable]
    public class Quest {
        [Serializable]
        public class ObjectivesDictionary: com.spacepuppy.Collections.SerializableDictionaryBase<string, long> {}
        public int mId;
        /// <summary>
        /// Maps an event key to the amount still needed. A quest is complete when this dictionary
        /// is empty.
        /// </summary>
        public ObjectivesDictionary mObjectives;
        public bool mIsClaimed;
        public Quest() {
            mId = 0;
            mIsClaimed = false;
            mObjectives = new ObjectivesDictionary();
        }
        /// <summary>
        /// Event subscriptions are not stored in the JSON, so this must run after every load or
        /// creation. It clamps saved counts to the configured target, drops keys the config no
        /// longer has, and subscribes the rest.
        /// </summary>
        public void Register()
        {
            QuestInfo.QuestDictionary quest = RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(mId).quest;
            // The keys are copied first because the loop removes entries and overwrites values,
            // which would break enumeration of the live key collection.
            foreach (string key in new List<string>(mObjectives.Keys))
            {
                if (quest.ContainsKey(key))
                {
                    if (quest[key] < mObjectives[key])
                        mObjectives[key] = quest[key];
                    RalraLia.Singleton<RalraLia.SimpleEventManager>.instance.SubScribe(key, OnDataUpdated);
                }
                else
                    mObjectives.Remove(key);
            }
        }

        public void OnDataUpdated(string key, object sender, object param)
        {
            // The event parameter must be a boxed long. For example, a target of 5 with events
            // carrying 3 and then 2 leaves 2, then 0, and the key is removed and unsubscribed.
            mObjectives[key] -= (long)param;
            if (mObjectives[key] <= 0)
            {
                mObjectives.Remove(key);
                RalraLia.Singleton<RalraLia.SimpleEventManager>.instance.UnSubScribe(key, OnDataUpdated);
            }
        }
    }
    [Serializable]
    public class QuestData {
        [Serializable]
        public class QuestDictionary: com.spacepuppy.Collections.SerializableDictionaryBase<int, Quest> {}
        [Serializable]
        public class ClaimDictionary: com.spacepuppy.Collections.SerializableDictionaryBase<int, uint> {}
        public long mDailyQuestTime;
        public QuestDictionary mDailyQuests;
        public QuestDictionary mAchievementQuests;
        /// <summary>
        /// Maps a quest id to the number of times it was claimed and then removed.
        /// </summary>
        public ClaimDictionary mClaimedQuests;
        public QuestData() {
            mDailyQuestTime = RalraLia.Utility.GetCurrentTimeMillisecond();
            mDailyQuests = new QuestDictionary();
            mAchievementQuests = new QuestDictionary();
            mClaimedQuests = new ClaimDictionary();
        }
    }
    public class QuestManager : RalraLia.SingletonMono<QuestManager>, RalraLia.ISaveData {
        private const long NEW_DAILYQUEST_TIME = 60000;
        private const int MAX_QUEST = 3;
        QuestData mData;
        bool mInited = false;
        public int GetMaxDailyQuest()
        {
            return MAX_QUEST;
        }
        public long GetNewQuestTimeInSecond()
        {
            // This is the number of seconds until the next daily quest. For example, with the
            // quest time at 1000 and the current time at 31000, (1000 + 60000 − 31000) / 1000
            // gives 30. The division truncates.
            return (mData.mDailyQuestTime + NEW_DAILYQUEST_TIME - RalraLia.Utility.GetCurrentTimeMillisecond()) / 1000;
        }
        public void Init()
        {
            mInited = true;
            RalraLia.UILogic.UIDataGlobal.SetGlobalData("Quest.ShowDailyQuest", new RalraLia.UILogic.void_UICallbackDelegate(a => ShowDailyQuest()));
            RalraLia.UILogic.UIDataGlobal.SetGlobalData("Quest.ShowAchievement", new RalraLia.UILogic.void_UICallbackDelegate(a => ShowAchievement()));
        }
        private void Update()
        {
            if (!mInited)
                return;
            //Update daily quest time and add new quest
            long currTime = RalraLia.Utility.GetCurrentTimeMillisecond();
            int changecount = 0;
            // While the daily list is full, the quest time is reset to now on every frame, so the
            // 60-second wait starts only once a slot frees up.
            if (mData.mDailyQuests.Count >= MAX_QUEST)
                mData.mDailyQuestTime = currTime;
            else if (currTime - mData.mDailyQuestTime >= NEW_DAILYQUEST_TIME)
            {
                mData.mDailyQuestTime = currTime;
                AddRandomDailyQuest();
                changecount++;
            }
            // Each dictionary loses at most one quest per frame, so several finished quests are
            // cleared over successive frames.
            if (RemoveQuest(mData.mDailyQuests))
                changecount++;
            if (RemoveQuest(mData.mAchievementQuests))
                changecount++;
            if (changecount > 0)
                RalraLia.SingletonMono<GameDataManager>.instance.TriggerSave();
        }
        public bool RemoveQuest(QuestData.QuestDictionary dictionary)
        {
            bool doRemove = false;
            foreach (Quest quest in dictionary.Values)
            {
                if (quest.mObjectives.Count == 0 && quest.mIsClaimed)
                {
                    if (!mData.mClaimedQuests.ContainsKey(quest.mId))
                        mData.mClaimedQuests[quest.mId] = 0;
                    mData.mClaimedQuests[quest.mId]++;
                    dictionary.Remove(quest.mId);
                    doRemove = true;
                    // The loop stops right after a removal, because going on would enumerate a
                    // dictionary that has just been changed.
                    break;
                }
            }
            return doRemove;
        }
        public static bool IsDailyQuest(Quest quest)
        {
            QuestInfo questInfo = RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(quest.mId);
            // The type order decides the category: every type after ACHIEVEMENT counts as daily.
            return questInfo.type > QuestType.ACHIEVEMENT;
        }
        public void AddRandomDailyQuest()
        {
            List<QuestType> questTypeRandomList = new List<QuestType>();
            for (QuestType type = QuestType.DAILY_QUEST_SKILL_TYPE; type < QuestType.NUM; ++type)
                questTypeRandomList.Add(type);
            foreach (Quest quest in mData.mDailyQuests.Values)
                questTypeRandomList.Remove(RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(quest.mId).type);
            // Random.Range with ints excludes the upper bound, so rand is 0 to 9. Values 0–5 give
            // EASY (60%), 6–8 give NORMAL (30%) and 9 gives HARD (10%).
            int rand = UnityEngine.Random.Range(0, 10);
            QuestDifficult difficult = QuestDifficult.NORMAL;
            if (rand == 9)
                difficult = QuestDifficult.HARD;
            else if (rand <= 5)
                difficult = QuestDifficult.EASY;
            List<int> randomQuestid = new List<int>();
            foreach (QuestType questType in questTypeRandomList)
            {
                List<QuestInfo> configList = RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(questType);
                foreach (QuestInfo questInfo in configList)
                {
                    if (questInfo.difficulty == (int)difficult)
                        randomQuestid.Add(questInfo.id);
                }
            }
            // At least one config entry must match the remaining types and the chosen difficulty.
            // With none, Range(0, 0) returns 0 and the indexer throws.
            rand = randomQuestid[UnityEngine.Random.Range(0, randomQuestid.Count)];
            mData.mDailyQuests[rand] = AddQuest(rand);
        }
        public Quest AddQuest(int id)
        {
            QuestInfo questinfo = RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(id);
            Quest quest = new Quest();
            quest.mId = id;
            // The objectives start at the configured targets, so the clamp in Register changes
            // nothing here.
            foreach (string key in questinfo.quest.Keys)
                quest.mObjectives[key] = questinfo.quest[key];
            quest.Register();
            return quest;
        }
        public void ClaimQuest(int id)
        {
            Quest finishQuest = null;
            // If an id is in both dictionaries, the achievement copy wins because it is checked
            // second. This method doesn't check mObjectives. Removal happens later in RemoveQuest.
            if (mData.mDailyQuests.ContainsKey(id) && !mData.mDailyQuests[id].mIsClaimed)
                finishQuest = mData.mDailyQuests[id];
            if (mData.mAchievementQuests.ContainsKey(id) && !mData.mAchievementQuests[id].mIsClaimed)
                finishQuest = mData.mAchievementQuests[id];
            if (finishQuest == null)
                return;
            UnityEngine.Debug.Log("A quest is finished. Add reward and save");
            QuestInfo configQuest = RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(finishQuest.mId);
            foreach (string itemType in configQuest.reward.Keys)
                RalraLia.SingletonMono<GameDataManager>.instance.EarnReward(itemType, configQuest.reward[itemType]);
            finishQuest.mIsClaimed = true;
            RalraLia.SingletonMono<GameDataManager>.instance.TriggerSave();
        }
        public QuestData.QuestDictionary GetDailyQuests()
        {
            return mData.mDailyQuests;
        }
        public QuestData.QuestDictionary GetAchievementQuests()
        {
            return mData.mAchievementQuests;
        }
        public uint QuestClaimTime(int id)
        {
            return (mData.mClaimedQuests.ContainsKey(id))? mData.mClaimedQuests[id] : 0;
        }
        public object GetData()
        {
            return mData;
        }
        public void SetData(string data)
        {
            // New data starts with one daily quest, so the list is never empty on first launch.
            if (data == string.Empty)
            {
                mData = new QuestData();
                AddRandomDailyQuest();
            }
            else
            {
                mData = UnityEngine.JsonUtility.FromJson<QuestData>(data);
                foreach (Quest quest in mData.mDailyQuests.Values)
                    quest.Register();
                foreach (Quest quest in mData.mAchievementQuests.Values)
                    quest.Register();
            }
            List<QuestInfo> achievementList = RalraLia.Singleton<ConfigManager>.instance.mConfigQuests.GetConfig(QuestType.ACHIEVEMENT);
            foreach (QuestInfo questInfo in achievementList)
            {
                // An achievement is added if it was never claimed and removed, and isn't already
                // active. Once its claim is counted in mClaimedQuests, it is not offered again.
                if ((!mData.mClaimedQuests.ContainsKey(questInfo.id) || mData.mClaimedQuests[questInfo.id] == 0) && !mData.mAchievementQuests.ContainsKey(questInfo.id))
                    mData.mAchievementQuests[questInfo.id] = AddQuest(questInfo.id);
            }

        }
        public void RegisterSaveData()
        {
            // The data is registered as mandatory under "questdata", with this object supplying
            // GetData and SetData.
            RalraLia.Singleton<RalraLia.SaveGameManager>.instance.RegisterMandatoryData("questdata", this);
        }
        public void ShowDailyQuest() {
            RalraLia.SingletonMono<RalraLia.PopUpManager>.instance.PushPopup("PopUpDailyQuest");
        }
        public void ShowAchievement() {
            RalraLia.SingletonMono<RalraLia.PopUpManager>.instance.PushPopup("PopUpAchievement");
        }

    }
}
