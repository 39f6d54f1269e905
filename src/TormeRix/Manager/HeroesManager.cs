/*
 * Keeps the owned heroes keyed by hero id, along with the leader and each hero's UI slot. Init
 * builds hero objects from the saved HeroStat list, adding hero 0 to a new save. It then creates
 * hidden objects for every configured hero not yet owned, in config order. BuyNextHero unlocks
 * those in order, plays their intro cut scene and saves. Owned-hero state is published to the UI
 * as "HeroBasicInfo" and "NewHeroNotice". SetData must run before Init, which reads
 * mData.HeroDataList.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TormeRix.Gameplay;
using TormeRix.Config;
using RalraLia;
using RalraLia.UILogic;
using CharacterInfo = TormeRix.Gameplay.CharacterInfo;


namespace TormeRix.Manager
{
    public class HeroesManager : Singleton<HeroesManager>, ISaveData, IUIDataProvider
    {
        /// <summary>
        /// JsonUtility cannot serialize a bare list as the top-level object, so the stats are
        /// wrapped in this class.
        /// </summary>
        [Serializable]
        public class HeroData
        {
            public List<HeroStat> HeroDataList;
        }

        /// <summary>
        /// Count of configured heroes; owning fewer than this means locked heroes remain.
        /// </summary>
        private int mNumHero;

        private Dictionary<int, HeroLogic> mHeroes = new Dictionary<int, HeroLogic>();
        /// <summary>
        /// Null until UpdateBuyNext first runs. After that it holds the locked heroes in config
        /// order, and index 0 is the next one to unlock.
        /// </summary>
        private List<HeroLogic> mNextHero2Unlock;
        private int mCurrentLeaderHeroID;

        private HeroData mData = new HeroData();


        #region IUIDataProvider
        private string[] mEventSupportList = { "HeroBasicInfo", "NewHeroNotice" };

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
                case "HeroBasicInfo":
                    // The leader id must already be a key in mHeroes, or this lookup throws.
                    retData["CurrentLeaderUISlot"] = mHeroes[mCurrentLeaderHeroID].HeroUISlot.ToString();
                    // The owned count equals the UI slot of the first locked hero, because owned
                    // heroes take slots from 0 up and locked ones continue from there.
                    retData["NextUnlockHero"] = mHeroes != null ? mHeroes.Count : 9999;

                    break;
                case "NewHeroNotice":

                    bool noti = false;
                    foreach (var hero in mHeroes.Values)
                    {
                        // |= keeps the flag set once any hero has an evolution, upgrade, skill or
                        // unlock notice, or a new item.
                        noti |= hero.HasNewNotice("EvolNotice") || hero.HasNewNotice("UpgradeNotice") || hero.HasNewNotice("UpgradeSkillNotice") || hero.HasNewNotice("UnlockNotice") || InventoryManager.instance.IsHeroHasNewItem(hero.CharacterInfo.id);
                    }

                    retData["HeroNotice"] = noti ? "true" : "false";

                    break;
                default:
                    Debug.LogError("[ERROR][HeroesManager][UpdateUIData] does not support event name " + eventName);
                    break;
            }

            // Published under the event name itself, so each event has its own data key.
            UIDataGlobal.SetGlobalData(eventName, retData);
            // also trigger update to given update name
            Singleton<UIDataManager>.instance.OnDataUpdated(eventName);
        }
        #endregion

        #region API
        public Dictionary<int, HeroLogic> Heroes
        {
            get
            {
                return mHeroes;
            }
        }

        public int LeaderId
        {
            get { return mCurrentLeaderHeroID; }
        }

        public void Init()
        {
            mHeroes.Clear();
            mNumHero = Singleton<ConfigManager>.instance.mConfigHeroes.GetConfigHeroes().Count;

            // register as a data provider
            Singleton<UIDataManager>.instance.RegisterAsProvider(this);

            // early game starter
            int[] unlock_heroes = { 0 };

            foreach (int heroId in unlock_heroes)
            {
                // Adds a default stat only when the starter is missing, so a loaded save keeps its
                // own.
                if (mData.HeroDataList.Find(x => x.HeroID == heroId) == null)
                {
                    HeroStat stat = new HeroStat();
                    stat.HeroID = heroId;
                    mData.HeroDataList.Add(stat);
                }
            }

            // set default leader
            if (mData.HeroDataList.Count == 1)
            {
                // With only the starter owned, as in a new save, hero 0 becomes leader without a
                // saved flag.
                mData.HeroDataList[0].IsLeader = true;
                mCurrentLeaderHeroID = mData.HeroDataList[0].HeroID;
            }

            // set heroes
            int slot = 0;
            foreach (var heroStat in mData.HeroDataList)
            {
                CharacterInfo ch_info = Singleton<ConfigManager>.instance.mConfigHeroes.GetConfigHero(heroStat.HeroID);

                var hero = GameFactory.CreateObject(Resources.Load<GameObject>(ch_info.PrefabPath)).GetComponent<HeroLogic>();

                if (heroStat.IsLeader)
                {
                    // For longer lists, the leader comes from the saved IsLeader flag.
                    mCurrentLeaderHeroID = ch_info.id;
                }

                // Slots follow the order of the saved list, so the third stat gets slot 2.
                hero.HeroUISlot = slot++;
                mHeroes[ch_info.id] = hero;

                heroStat.InitEquipedItems();

                hero.mHeroNotice = SettingManager.instance.GetHeroNoticeInfo(ch_info.id);

                UpdateUIData("HeroBasicInfo");

                hero.Init(ch_info, heroStat);
            }

            // Locked heroes are created only if some configured hero is still unowned.
            if (mHeroes.Count < mNumHero) UpdateBuyNext();

            UpdateNewNotify();
        }

        public HeroLogic GetHero(int heroID)
        {
            return mHeroes.ContainsKey(heroID) ? mHeroes[heroID] : null;
        }

        public HeroLogic GetLeaderHero()
        {
            foreach (var item in mHeroes)
            {
                if (item.Value != null && item.Value.IsLeader()) return item.Value;
            }

            return null;
        }

        public HeroLogic GetCreatedHero(int heroID)
        {
            // Checks owned heroes first, then the hidden locked ones built by UpdateBuyNext;
            // returns null if neither has the id.
            return mHeroes.ContainsKey(heroID) ? mHeroes[heroID] : mNextHero2Unlock != null ? mNextHero2Unlock.Find(x => x.CharacterInfo.id == heroID) : null;
        }

        public bool IsHeroUnlocked(int heroID)
        {
            return mHeroes.ContainsKey(heroID);
        }

        /// <summary>
        /// set hero leader. current only can exists one leader hero manners
        /// </summary>
        /// <param name="heroID"></param>
        public void SetLeaderHero(object[] args)
        {
            // The hero id is the second UI callback argument and must be a boxed int.
            int heroID = (int)args[1];
            // if doesnt have target hero
            if (heroID < 0 || !mHeroes.ContainsKey(heroID)) return;

            if (heroID == mCurrentLeaderHeroID) return;

            // deactivate old leader hero
            mHeroes[mCurrentLeaderHeroID].SetLeader(false);

            // save id
            mCurrentLeaderHeroID = heroID;

            // activate new leader id
            mHeroes[mCurrentLeaderHeroID].SetLeader(true);

            UpdateUIData("HeroBasicInfo");
        }

        /// <summary>
        /// args[0] is the stage level; from the UI it is the pressed object, and the current stage
        /// level is used. The loop keeps unlocking the next hero, in order, while its price fits
        /// in that level. It never deducts gold itself.
        /// </summary>
        public void BuyNextHero(object[] args)
        {
            bool cont = false;

            do
            {
                cont = false;
                // The next locked hero's UnlockPrice is compared with args[0] when that is an int,
                // and otherwise with the current difficulty level.
                if (mNextHero2Unlock != null && mNextHero2Unlock.Count > 0 && mNextHero2Unlock[0].CharacterInfo.UnlockPrice <= (args[0] is int ? (int)args[0] : StagesManager.instance.mDifficultLevel))
                {
                    var hero = mNextHero2Unlock[0];
                    mHeroes[hero.CharacterInfo.id] = hero;

                    // set as owned
                    mData.HeroDataList.Add(hero.CharacterStat as HeroStat);

                    // turn it on
                    hero.gameObject.SetActive(true);
                    // The intro hides the hero, then shows it at (0, -1) and moves it back to
                    // where it was placed.
                    CutSceneManager.instance.StartIntro(hero.gameObject, new Vector3(0, -1), hero.transform.position);

                    var fx = GameFactory.CreateObject(Resources.Load<GameObject>("TmpPrefab/FX_Evolution"));
                    fx.transform.SetParent(hero.transform, false);
                    fx.transform.localPosition = new Vector3(0, 0, -.1f);

                    // Removing index 0 makes the following hero next in line for the loop's next
                    // pass.
                    mNextHero2Unlock.Remove(hero);

                    hero.mHeroNotice = SettingManager.instance.GetHeroNoticeInfo(hero.CharacterInfo.id);

                    hero.NewNotice("UnlockNotice");
                    hero.UpdateUIHeroInfo();

                    UpdateUIData("HeroBasicInfo");

                    if (mHeroes.Count < mNumHero) UpdateBuyNext();

                    // Saves after each unlock. For example, level 12 against prices 5, 10 and 20
                    // unlocks two heroes with two saves and stops at 20.
                    GameDataManager.instance.TriggerSave();

                    cont = true;
                }
            } while (cont);
        }
        #endregion

        #region Internal Method

        /// <summary>
        /// call when beta_hero has unlocked and there is other heroes that locked
        /// </summary>
        void UpdateBuyNext()
        {
            // Builds the list once; later calls, including those from BuyNextHero, leave it
            // unchanged.
            if (mNextHero2Unlock != null) return;

            mNextHero2Unlock = new List<HeroLogic>();

            // Locked heroes take UI slots after the owned ones: with 3 owned, the first gets slot
            // 3 and the key "HeroInfo_3".
            int start = mHeroes.Count;
            var configHeroes = Singleton<ConfigManager>.instance.mConfigHeroes.GetConfigHeroes();
            foreach (CharacterInfo ch_info in configHeroes)
            {
                if (mHeroes.ContainsKey(ch_info.id)) continue;

                var hero = GameFactory.CreateObject(Resources.Load<GameObject>(ch_info.PrefabPath)).GetComponent<HeroLogic>();
                hero.HeroUISlot = start;
                mNextHero2Unlock.Add(hero);

                string prefix_uidata = "HeroInfo_" + start;

                // A fresh stat gives the locked hero default values until BuyNextHero adds it to
                // the saved list.
                HeroStat stat = new HeroStat();
                stat.HeroID = ch_info.id;

                hero.mHeroNotice = SettingManager.instance.GetHeroNoticeInfo(ch_info.id);

                UpdateUIData("HeroBasicInfo");

                hero.Init(ch_info, stat);

                // Every locked slot's unlock button calls BuyNextHero, which still unlocks only in
                // order from the front.
                UIDataGlobal.SetGlobalData(prefix_uidata + ".UnlockDelegate", new RalraLia.UILogic.void_UICallbackDelegate(BuyNextHero));

                Singleton<UIDataManager>.instance.OnDataUpdated(prefix_uidata);

                // Kept inactive until bought; BuyNextHero turns it on.
                hero.gameObject.SetActive(false);
                start++;
            }
        }

        /// <summary>
        /// get a random hero that can be attacked
        /// </summary>
        /// <returns></returns>
        public CharacterLogic GetEnemyTarget(bool withoutLeader)
        {
            List<HeroLogic> heroes = new List<HeroLogic>();
            foreach (var item in mHeroes)
            {
                // Heroes that cannot be attacked are skipped, and so is the leader when
                // withoutLeader is set; returns null when none remain.
                if (item.Value != null && item.Value.CanBeAttacked() && !(withoutLeader && item.Value.IsLeader()))
                {
                    heroes.Add(item.Value);
                }
            }

            if (heroes.Count > 0)
            {
                return heroes[UnityEngine.Random.Range(0, heroes.Count)];
            }

            return null;
        }


        #endregion

        #region ISaveData Implementation

        /// <summary>
        /// Force replace hero list with given
        /// </summary>
        /// <param name="newData"></param>
        public void ForceUseCloudData(List<HeroStat> newData)
        {
            // Only the saved list changes; the hero objects built in Init are left as they are.
            mData.HeroDataList = newData;
        }

        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            // An empty string means no save: start with an empty list, to which Init adds the
            // starter.
            if (data == string.Empty)
            {
                mData = new HeroData();
                mData.HeroDataList = new List<HeroStat>();
            }
            else mData = JsonUtility.FromJson<HeroData>(data);
        }

        public void RegisterSaveData()
        {
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("heroesdata", this);
        }
        #endregion

        #region Export
        public HeroLogic GetRandomHeroForCreateMirror()
        {
            List<HeroLogic> heroes = new List<HeroLogic>();
            foreach (var item in mHeroes)
            {
                HeroStat stat = item.Value.CharacterStat as HeroStat;

                // Only heroes below the maximum evolution level can be picked; returns null if all
                // are at the maximum.
                if (stat.EvolutionLevel < HeroLogic.sMaxEvolutionLevel)
                    heroes.Add(item.Value);
            }

            if (heroes.Count == 0) return null;

            return heroes[UnityEngine.Random.Range(0, heroes.Count)];
        }

        /// <summary>
        /// get sum of heroes level
        /// </summary>
        /// <returns></returns>
        public int AllHeroesLevel()

        {
            int total = 0;
            foreach (var item in mHeroes)
            {
                total += item.Value.CharacterStat.Level;
            }

            return total;
        }

        public List<CharacterLogic> GetCanBeHitHeroes()
        {
            List<CharacterLogic> characters = new List<CharacterLogic>();

            foreach (var item in mHeroes)
            {
                // Unlike GetEnemyTarget, this always includes the leader, and the order is the
                // dictionary's.
                if (item.Value.CanBeAttacked()) characters.Add(item.Value);
            }

            return characters;
        }
        #endregion

        public void OnUpdateGold()
        {
            foreach (var item in mHeroes.Values)
            {
                item.OnUpdateGold();
            }

            // Only the first locked hero is refreshed, the one BuyNextHero would unlock next.
            if (mNextHero2Unlock != null && mNextHero2Unlock.Count > 0)
                mNextHero2Unlock[0].OnUpdateGold();
        }

        public void UpdateNewNotify()
        {
            UpdateUIData("NewHeroNotice");
        }
    }
}
