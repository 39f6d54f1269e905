/*
 * Runs enemy waves. SpawnWave fills up to five random slots, or the single boss slot for boss
 * waves, with enemies whose stats come from the current stage. OnEnemyDead removes a dead enemy
 * and, in normal waves, spawns the next one at the same spot until the wave's count is used up. It
 * also spawns the mirror-hero fight and its reward, drops coin and equipment rewards inside the
 * stage's gold area, picks attack targets, and pushes enemy count and boss progress to the UI. The
 * wave is finished once mEnemies is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using RalraLia;
using TormeRix.Config;
using TormeRix.Gameplay;

namespace TormeRix.Manager
{
    public class WavesManager : Singleton<WavesManager> , IUIDataProvider
    {
        public List<EnemyLogic> mEnemies = new List<EnemyLogic>();

        /// <summary>
        /// Total enemies of the current wave, used as the divisor for the UI ratio.
        /// </summary>
        private int mEnemyNumInWave = 1;
        private int mEnemyRemain;
        private int[] mEnemyList;
        private const int MaxEnemy = 5;

        void Awake()
        {
            UIDataManager.instance.RegisterAsProvider(this);
        }

        private float mCurrentBossHPRatio;
        private float mCurrentBossTimeRatio;

        private int mBossAppearEffect;

        [SerializeField]
        private string[] MonsterAppearSFX = { "Sound/SFX/MonsterNoise1", "Sound/SFX/MonsterNoise2", "Sound/SFX/MonsterNoise3", "Sound/SFX/MonsterNoise4", "Sound/SFX/MonsterNoise5" };
        
        /// <summary>
        /// Always returns true. The boss flag also turns off gold enemies for the wave, and the
        /// stage's EnemyNum sets both the total and the count still to spawn.
        /// </summary>
        public bool SpawnWave(bool isBossWave, bool forceFightBoss = false)
        {
            mEnemies.Clear();
            mCanSpawnGoldEnemy = !isBossWave;

            // Slot numbers are 1-based into mPosList, so a boss wave uses index 5 and normal waves
            // use indices 0 to 4.
            List<int> poslist = isBossWave ? new List<int> { 6 } : new List<int> { 1, 2, 3, 4, 5 };
            int spawnCount = StagesManager.instance.EnemyNum;
            mEnemyRemain = StagesManager.instance.EnemyNum;
            mEnemyNumInWave = StagesManager.instance.EnemyNum;
            BigInteger damage = isBossWave ? StagesManager.instance.BossDamage : StagesManager.instance.EnemyDamage;

            float speed = isBossWave ? StagesManager.instance.BossSpeed : StagesManager.instance.EnemySpeed;
            BigInteger hp = isBossWave ? StagesManager.instance.BossHp : StagesManager.instance.EnemyHp;

            mEnemyList = isBossWave ? StagesManager.instance.GetCurrentLevelBossList() : StagesManager.instance.GetCurrentLevelEnemyList();
            
            // The rest of the wave waits in mEnemyRemain. With EnemyNum 8, five spawn now and
            // three more follow, one per normal death.
            if (spawnCount > MaxEnemy)
            {
                spawnCount = MaxEnemy;
            }

            for (int i = 0; poslist.Count > 0 && i < spawnCount; ++i)
            {
                int slot_id = UnityEngine.Random.Range(0, poslist.Count);
                SpawnEnemy(StagesManager.instance.mPosList[poslist[slot_id] - 1], hp, damage, speed);
                poslist.RemoveAt(slot_id);
            }

            mBossAppearEffect = 0;
            // The intro is shown once per boss, keyed by the first id of the boss list, and the
            // flag is saved straight away. The returned handle lets ForceEndWave stop it.
            if(isBossWave && !SettingManager.instance.IsBossIntroPlayed(mEnemyList[0]))
            {
                mBossAppearEffect = CutSceneManager.instance.StartIntro(mEnemies[0].gameObject, new Vector3(0f, -2f), mEnemies[0].transform.position);
                SettingManager.instance.ViewBossIntro(mEnemyList[0]);
                SaveGameManager.instance.Save(false, true);
            }

            SoundManager.instance.PlaySFX(isBossWave ?"Sound/SFX/Boss_Appear": MonsterAppearSFX[UnityEngine.Random.Range(0, MonsterAppearSFX.Length)]);

            mCurrentBossHPRatio = 1f;
            mCurrentBossTimeRatio = 1f;

            UpdateUIData("EnemyNumChange");
            UpdateUIData("BossInfoChange");
            
            return true;
        }

        private bool mCanSpawnGoldEnemy;

        private const float GoldEnemyRate = 10f;

        /// <summary>
        /// The enemy type is picked at random from the wave's list. The stage's hp, damage and
        /// speed are written into that config before Init.
        /// </summary>
        void SpawnEnemy(Vector3 pos, BigInteger hp, BigInteger damage, float speed)
        {
            TormeRix.Gameplay.CharacterInfo cfg = ConfigManager.instance.mConfigEnemies.GetConfig(mEnemyList[UnityEngine.Random.Range(0, mEnemyList.Length)]);

            EnemyLogic enemy;

            // Range(0, 100) gives 0 to 99, so values below 10 make a 10% chance per spawn, and the
            // flag caps gold enemies at one per wave. A gold enemy still takes the picked config's
            // stats.
            if (mCanSpawnGoldEnemy && UnityEngine.Random.Range(0, 100) < GoldEnemyRate)
            {
                enemy = GameFactory.CreateObject(UnityEngine.Resources.Load<GameObject>(mGoldEnemyDataPath)).GetComponent<EnemyLogic>();
                mCanSpawnGoldEnemy = false;
            }
            else
                enemy = GameFactory.CreateObject(UnityEngine.Resources.Load<GameObject>(cfg.PrefabPath)).GetComponent<EnemyLogic>();

            enemy.transform.position = pos;
            cfg.Hp = hp;
            cfg.Damage = damage;
            cfg.AttackSpeed = speed;
            enemy.Init(cfg,new CharacterStat());
            mEnemies.Add(enemy.GetComponent<EnemyLogic>());

            // Counts each spawn, including those at wave start, against the wave total.
            mEnemyRemain -= 1;
        }

        [SerializeField]
        private string mGoldEnemyDataPath = "Prefabs/Enemy/Mimic";
        
        /// <summary>
        /// Replaces the live enemy list with one mirror of a random hero at the boss slot. It gets
        /// half the enemy speed value, three times the enemy hp and twice the enemy damage. Without
        /// a suitable hero it does nothing.
        /// </summary>
        public void SpawnMirrorHero()
        {
            HeroLogic randomhero = HeroesManager.instance.GetRandomHeroForCreateMirror();
            if (randomhero == null)
            {
                return;
            }

            MirrorHeroLogic enemy = GameFactory.CreateObject(UnityEngine.Resources.Load<GameObject>(randomhero.CharacterInfo.EvolutionLevelInfos[randomhero.CharacterStat.EvolutionLevel].MirrorHeroPrefabPath)).GetComponent<MirrorHeroLogic>();
            enemy.transform.position = StagesManager.instance.mPosList[5];

            // The JSON round trip gives a separate copy of enemy config 0, so these writes leave
            // that entry unchanged.
            TormeRix.Gameplay.CharacterInfo enemyInfo = JsonUtility.FromJson<TormeRix.Gameplay.CharacterInfo>(JsonUtility.ToJson(ConfigManager.instance.mConfigEnemies.GetConfig(0)));
            enemyInfo.AttackSpeed = StagesManager.instance.EnemySpeed / 2;
            enemyInfo.Hp = StagesManager.instance.EnemyHp * 3;
            enemyInfo.Damage = StagesManager.instance.EnemyDamage * 2;

            enemy.Init(enemyInfo, new CharacterStat());
            enemyInfo.id = randomhero.CharacterInfo.id;

            mEnemies.Clear();
            mEnemies.Add(enemy);

            mEnemyNumInWave = 1;

            UpdateUIData("EnemyNumChange");
        }

        /// <summary>
        /// Expects the mirror hero as mEnemies[0] and at least one owned hero. If the mirrored hero
        /// is not owned, a random owned hero takes the relic. Its piece and half the boss gold drop
        /// where the mirror stood.
        /// </summary>
        public void OnMirrorHeroDie()
        {
            int heroId = mEnemies[0].CharacterInfo.id;
            HeroLogic unlockedHero;
            if (!HeroesManager.instance.Heroes.ContainsKey(heroId))
            {
                List<HeroLogic> listHeroes = new List<HeroLogic>(HeroesManager.instance.Heroes.Values);
                unlockedHero = listHeroes[UnityEngine.Random.Range(0, listHeroes.Count)];
                heroId = (unlockedHero.CharacterStat as HeroStat).HeroID;
            }
            else
                unlockedHero = HeroesManager.instance.Heroes[heroId];
            
            unlockedHero.GainRelic(1);
            SpawnReward(unlockedHero.CharacterInfo.HeroAvatarPath + "/1_Piece", 1, mEnemies[0].transform.position);
            SpawnReward("Image/Item/Coin", StagesManager.instance.BossGold / 2, mEnemies[0].transform.position);

            mEnemies.Clear();
        }

        public bool IsWaveFinished()
        {
            return mEnemies.Count == 0;
        }

        /// <summary>
        /// Boss kills give 10 to 16 coin piles (the int Range excludes the maximum) from boss gold
        /// times any buff rate, plus a 15% equipment drop. Other kills give 1 to 3 piles of enemy
        /// gold.
        /// </summary>
        public void SpawnEnemyReward(GameObject enemy, bool isBoss, float multiplier = 1f)
        {
            int coinCount;
            BigInteger coin;
            if (isBoss)
            {
                coinCount = Random.Range(10, 17);

                float bossgoldrate = 1f;
                // Subscribers may change the rate through the ref argument, which starts at 1.
                if(CharacterLogic.OnBuffBossGoldEvent != null)
                {
                    CharacterLogic.OnBuffBossGoldEvent(ref bossgoldrate);
                }

                coin = StagesManager.instance.BossGold * bossgoldrate;

                if(UnityEngine.Random.Range(0,100) < 15)
                {
                    TormeRix.Item.EquipmentData item = InventoryManager.instance.GenerateEquipment(-1);
                    SpawnReward(ConfigManager.instance.mConfigEquipmentTemplate.GetConfig(item.TemplateId).ImagePath, 1, enemy.transform.position, isBoss);
                    InventoryManager.instance.AddEquipment(item);
                }
            }
            else
            {
                coinCount = Random.Range(1, 4);
                coin = StagesManager.instance.EnemyGold;
            }
            coin *= multiplier;
            SoundManager.instance.PlaySFX(isBoss ? "Sound/SFX/Boss_Death" : "Sound/SFX/MonsterDeath");
            // Each pile takes the remainder divided by the piles left, at least 1, so the piles
            // sum to the total. For example, 10 over 3 gives 3, 3 and 4, while 2 over 3 gives only
            // two piles of 1.
            while (coinCount > 0 && coin > 0)
            {
                BigInteger value = coin / coinCount;
                coinCount--;
                if (value < 1)
                {
                    value = 1;
                }
                coin -= value;
                SpawnReward("Image/Item/Coin", value, enemy.transform.position, isBoss);
            }
        }
        public void OnEnemyDead(EnemyLogic enemy, bool isBoss)
        {
            SimpleEventManager.instance.Notify("kill", this, 1L);
            mEnemies.Remove(enemy);
            // Boss waves never respawn, and a replacement always takes the stage's normal enemy
            // stats.
            if (!isBoss && mEnemyRemain > 0)
            {
                SpawnEnemy(enemy.transform.position, StagesManager.instance.EnemyHp, StagesManager.instance.EnemyDamage, StagesManager.instance.EnemySpeed);
            }

            UpdateUIData("EnemyNumChange");
        }
        /// <summary>
        /// Each coin flies from currentPos to a random point in a box 5 units each way around it (7
        /// for large areas), clipped to the stage's gold area.
        /// </summary>
        public void SpawnReward(string reward_name, BigInteger value, Vector3 currentPos, bool largeArea = false)
        {
            Vector3[] area = new Vector3[2];
            float size = largeArea ? 7f : 5f;
            area[0] = currentPos - new Vector3(size, size, 0);
            area[1] = currentPos + new Vector3(size, size, 0);

            area[0].x = Mathf.Max(area[0].x, StagesManager.instance.mGoldArea[0].x);
            area[0].y = Mathf.Max(area[0].y, StagesManager.instance.mGoldArea[0].y);
            area[1].x = Mathf.Min(area[1].x, StagesManager.instance.mGoldArea[1].x);
            area[1].y = Mathf.Min(area[1].y, StagesManager.instance.mGoldArea[1].y);

            CoinLogic.CreateCoin(reward_name, value, currentPos, new Vector3(Random.Range(area[0].x, area[1].x), Random.Range(area[0].y, area[1].y), 0));
        }
        /// <summary>
        /// Works like the other overload, but the box is 4 units each way around forcePos rather
        /// than around the start point.
        /// </summary>
        public void SpawnReward(string reward_name, BigInteger value, Vector3 currentPos, Vector3 forcePos)
        {
            Vector3[] area = new Vector3[2];
            float size = 4f;
            area[0] = forcePos - new Vector3(size, size, 0);
            area[1] = forcePos + new Vector3(size, size, 0);

            area[0].x = Mathf.Max(area[0].x, StagesManager.instance.mGoldArea[0].x);
            area[0].y = Mathf.Max(area[0].y, StagesManager.instance.mGoldArea[0].y);
            area[1].x = Mathf.Min(area[1].x, StagesManager.instance.mGoldArea[1].x);
            area[1].y = Mathf.Min(area[1].y, StagesManager.instance.mGoldArea[1].y);

            CoinLogic.CreateCoin(reward_name, value, currentPos, new Vector3(Random.Range(area[0].x, area[1].x), Random.Range(area[0].y, area[1].y), 0));
        }
        
        /// <summary>
        /// Stops a running boss intro by its handle and destroys every live enemy.
        /// </summary>
        public void ForceEndWave()
        {
            CutSceneManager.instance.ForceStopCoroutine(mBossAppearEffect);

            foreach (EnemyLogic enemy in mEnemies)
            {
                DestroyObject(enemy.gameObject);
            }
            mEnemies.Clear();
        }
        /// <summary>
        /// Returns the first enemy in spawn order that can be attacked, or null when none can.
        /// </summary>
        public CharacterLogic GetTarget()
        {
            if (mEnemies.Count == 0)
            {
                return null;
            }
            foreach (EnemyLogic enemy in mEnemies)
            {
                if (enemy.CanBeAttacked())
                {
                    return enemy;
                }
            }
            return null;
        }

        public void UpdateBossInfo(float hp, float time)
        {
            mCurrentBossHPRatio = hp;
            mCurrentBossTimeRatio = time;

            UpdateUIData("BossInfoChange");
        }

        private string[] mEventSupportList = { "EnemyNumChange", "BossInfoChange" };
        public string[] EventSupportList
        {
            get { return mEventSupportList; }
        }
        /// <summary>
        /// The remaining count is live plus unspawned enemies. With 8 in the wave, 5 alive and 2
        /// unspawned, it shows 7 and a ratio of 0.875, and the ratio is capped at 1. Unknown event
        /// names are logged but still sent with an empty data set.
        /// </summary>
        public void UpdateUIData(string eventName, object[] args = null)
        {
            Dictionary<string, object> dicGlobalData = new Dictionary<string, object>();
            switch (eventName)
            {
                case "EnemyNumChange":
                    dicGlobalData["WaveRemainEnemies"] = mEnemies.Count + mEnemyRemain;
                    dicGlobalData["WaveEnemiesRatio"] = Mathf.Min((float)(mEnemies.Count + mEnemyRemain) / mEnemyNumInWave, 1);
                    break;
                case "BossInfoChange":
                    dicGlobalData["CurrentBossHPRatio"] = mCurrentBossHPRatio;
                    dicGlobalData["CurrentBossTimeRatio"] = mCurrentBossTimeRatio;
                    break;
                default:
                    Debug.LogError("[ERROR][WavesManager][UpdateUIData] does not support event name " + eventName);
                    break;
            }
            RalraLia.UILogic.UIDataGlobal.SetGlobalData(eventName, dicGlobalData);
            UIDataManager.instance.OnDataUpdated(eventName);
        }
    }
}
