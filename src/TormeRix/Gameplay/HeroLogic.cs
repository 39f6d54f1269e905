/*
 * Runs one player hero: per-frame combat, death and rebirth, upgrades, and the data and notice
 * flags shown in its UI slot. Init registers the hero as a UI data provider under two event names
 * built from HeroUISlot, so the slot must be set before Init. It then runs the base init and
 * builds a hidden grave. CharacterUpdate counts down death, pauses during the reborn effect, finds
 * targets and lets the leader attack on taps. LevelUp, SkillUp and Evolve change the HeroStat,
 * save, and push fresh data through UpdateUIHeroInfo, while mHeroNotice decides which upgrade
 * badges show.
 */
using System;
using System.Collections.Generic;
using RalraLia;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using TormeRix.Manager;
using DG.Tweening;
using TormeRix.Config;

namespace TormeRix.Gameplay
{
    using UILogic = RalraLia.UILogic;
    using Utility = RalraLia.Utility;
    /// <summary>
    /// As an IUIDataProvider, the UI asks for data by the event names in EventSupportList, and
    /// UpdateUIData answers them.
    /// </summary>
    public class HeroLogic : CharacterLogic, IUIDataProvider
    {
        /// <summary>
        /// Seconds a dead hero waits before Reborn; it is also sent to the UI as DeadCooldown so a
        /// countdown can be drawn against DeadRemainCooldown.
        /// </summary>
        const float HERO_DEAD_TIME = 5.0f;

        GameObject GraveSprite;
        GameObject DeadFXPrefab;
        GameObject RebornFXPrefab;

        /// <summary>
        /// True for the 3 seconds after a reborn; while set, CharacterUpdate does nothing and
        /// CanBeAttacked is false.
        /// </summary>
        bool mOnRebornEfX = false;
        /// <summary>
        /// Seconds left until rebirth; set to HERO_DEAD_TIME in OnDead and reduced in
        /// CharacterUpdate.
        /// </summary>
        float mDeadTimer;
        bool mOnDead = false;

        Sprite mHeroAvatar = null;

        /// <summary>
        /// Two event names filled in Init: index 0 carries the full hero dictionary, index 1 only
        /// the HP fraction.
        /// </summary>
        string[] mEventSupportList = new string[2];

        public string[] EventSupportList{get{return mEventSupportList;}}

        public void UpdateUIData(string eventName, object[] args = null)
        {
            // Each known name refreshes its own global value; an unknown name stores nothing but
            // still fires OnDataUpdated below.
            if(eventName == mEventSupportList[0])
            {
                UILogic.UIDataGlobal.SetGlobalData(mEventSupportList[0], GetHeroAllData());
            }
            else if(eventName == mEventSupportList[1])
            {
                // This is float division, so a zero max HP gives Infinity or NaN rather than an
                // exception.
                UILogic.UIDataGlobal.SetGlobalData(mEventSupportList[1], mCurrentHP.ToFloat() / GetMaxHp(mCharacterStat.Hp).ToFloat());
            }

            UIDataManager.instance.OnDataUpdated(eventName);
        }

        public Dictionary<string, object> GetHeroAllData()
        {
            // Starts from the info's data for the current evolution level, and the stat then adds
            // its entries to the same dictionary. Keys such as HeroUnlocked, read later, must come
            // from these two calls, because the dictionary indexer throws on a missing key.
            var uiData = mCharacterInfo.GetUIData(mCharacterStat.EvolutionLevel);
            mCharacterStat.GetUIData(ref uiData);

            uiData["HeroUISlot"] = HeroUISlot;

            // Each button action is stored as a delegate taking object[] args, so the UI can
            // invoke leader, upgrade, skill, evolve and unlock actions from the dictionary alone.
            uiData["SetLeaderDelagate"] = new UILogic.void_UICallbackDelegate(HeroesManager.instance.SetLeaderHero);

            uiData["UpgradeDelegate"] = new UILogic.void_UICallbackDelegate(LevelUp);

            uiData["UpgradeSkillDelegate"] = new UILogic.void_UICallbackDelegate(SkillUp);

            uiData["PlaySkillDelegate"] = new UILogic.void_UICallbackDelegate(PlaySKill);

            uiData["EvolveDelegate"] = new UILogic.void_UICallbackDelegate(Evolve);

            uiData["UnlockDelegate"] = new UILogic.void_UICallbackDelegate(HeroesManager.instance.BuyNextHero);

            // Format %, [up]
            var baseCritRateBonus = mCharacterInfo.CritChange * 100;
            // The shown value is the base rate from info; the green "+" part is the bonus that
            // GetCritRate adds on top, as percentages rounded to one decimal.
            var currCritRateBonus = GetCritRate() * 100;
            // Example: base 0.05 and current 0.08 give 5 and 8, a diff of 3, shown as "5% + 3%"; a
            // zero or negative diff shows the base alone.
            var critRateDiff = Utility.NormalizeFloat(currCritRateBonus - baseCritRateBonus, 1);
            if(critRateDiff > 0)
                uiData["CritRateInfoText"] = string.Format("{0}% <color=#00FF00>+ {1}%</color>", 
                    Utility.NormalizeFloat(baseCritRateBonus, 1),
                    critRateDiff);
            else uiData["CritRateInfoText"] = string.Format("{0}%",
                Utility.NormalizeFloat(baseCritRateBonus, 1));

            // Format %, [up]
            var baseCritDMGBonus = mCharacterInfo.CritDamage * 100;
            var currCritDMGBonus = GetCritDMGRate() * 100;
            var critDMGDiff = Utility.NormalizeFloat(currCritDMGBonus - baseCritDMGBonus, 1);
            if(critDMGDiff > 0)
                uiData["CritDMGInfoText"] = string.Format("{0}% <color=#00FF00>+ {1}%</color>", 
                    Utility.NormalizeFloat(baseCritDMGBonus, 1),
                    critDMGDiff);
            else uiData["CritDMGInfoText"] = string.Format("{0}%", 
                Utility.NormalizeFloat(baseCritDMGBonus, 1));

            // Attack speed is a time in seconds, so a bonus makes it smaller: base 1.0 and current
            // 0.8 give a diff of 0.2, shown as "1s - 0.2s".
            var baseAtkSpd = mCharacterStat.AttackSpeed;
            var currAtkSpd = GetNormalAttackSpeed(mCharacterStat.AttackSpeed);
            var atkSpdDiff = Utility.NormalizeFloat(baseAtkSpd - currAtkSpd, 2);
            if(atkSpdDiff > 0)
                uiData["AtkSpdInfoText"] = string.Format("{0}s <color=#00FF00>- {1}s</color>", 
                    Utility.NormalizeFloat(baseAtkSpd, 2),
                    atkSpdDiff);
            else uiData["AtkSpdInfoText"] = string.Format("{0}s", 
                Utility.NormalizeFloat(baseAtkSpd, 2));

            // Damage uses the same pattern with BigInteger values and no rounding; only a positive
            // gain gets the green part.
            var baseDamage = mCurrentDamage;
            var currDamage = GetNormalDamage(mCurrentDamage, false).GetValue();
            var damageDiff = currDamage - baseDamage;
            if(damageDiff > (BigInteger)0)
                uiData["DamageInfoText"] = string.Format("{0} <color=#00FF00>+ {1}</color>",
                    baseDamage.ToDisplayString(),
                    damageDiff.ToDisplayString());
            else uiData["DamageInfoText"] = string.Format("{0}", 
                baseDamage.ToDisplayString());
            
            BigInteger curDPS = GetDPS(mCurrentDamage);
            // The next-level DPS scales current DPS by the ratio of next-level to current damage,
            // multiplied before dividing so that 150/100 gives 1.5 times.
            BigInteger nextLvDPS = curDPS * ((HeroStat)mCharacterStat).NextLevelDamage / mCharacterStat.Damage;
            uiData["CurrentDPSDisplay"] =  curDPS.ToDisplayString();
            // Only the gain is shown: DPS 300 with damage going from 100 to 150 gives 300 * 150 /
            // 100 = 450, a bonus of 150.
            uiData["NextLevelBonusDPSDisplay"] =  (nextLvDPS - curDPS).ToDisplayString();
    
            var maxHP = GetMaxHp(mCharacterStat.Hp);
            uiData["MaxHPDisplay"] = maxHP.ToDisplayString();
            // The bonus passes the raw HP gain through GetMaxHp; for example, NextLevelHp 120 over
            // Hp 100 gives GetMaxHp(20).
            uiData["NextLevelBonusMaxHPDisplay"] = GetMaxHp(((HeroStat)mCharacterStat).NextLevelHp - mCharacterStat.Hp).ToDisplayString();
            uiData["CurrentHPPercent"] = mCurrentHP.ToFloat() / maxHP.ToFloat();

            uiData["IsDead"] = mOnDead ? "true" : "false";
            uiData["DeadCooldown"] = HERO_DEAD_TIME;
            uiData["DeadRemainCooldown"] = mDeadTimer;
            // Dead or still locked heroes get the dead slot icon; the check reads HeroUnlocked as
            // the string "false".
            uiData["HeroButtonBg"] = mOnDead || uiData["HeroUnlocked"].ToString() == "false" ? Resources.Load<Sprite>("Image/Buttons/Char-slot-icon-dead") : Resources.Load<Sprite>("Image/Buttons/Char-slot-icon");

            // -1 marks a hero with no active skill.
            uiData["ActiveSkillRemainCooldown"] = mActiveSkill != null ? mActiveSkill.CooldownTimer : -1;
            // -1 marks a locked hero.
            uiData["EvolutionLevel"] = uiData["HeroUnlocked"].ToString() == "true" ? mCharacterStat.EvolutionLevel : -1;
            uiData["MaxEvolutionLevel"] = sMaxEvolutionLevel;
            uiData["IsMaxEvolveLevel"] = mCharacterStat.EvolutionLevel >= sMaxEvolutionLevel;
            uiData["NextEvoleCost"] = EvolveCost;

            uiData["AnimationData"] = mCharacterGraphic != null ? mCharacterGraphic.SkeletonAnimation : null;
            uiData["AnimationIdleName"] = mCharacterGraphic != null ? mCharacterGraphic.mIdleAniName : string.Empty;
            uiData["AnimationIdleLoop"] = true;

            uiData["HeroEquipments"] = InventoryManager.instance.GetEquipmentUIData(mCharacterInfo.id);

            uiData[EVOL_NOTICE] = HasNewNotice(EVOL_NOTICE) ? "true" : "false";
            uiData[UPGRADE_NOTICE] = HasNewNotice(UPGRADE_NOTICE) ? "true" : "false";
            uiData[UPGRADESKILL_NOTICE] = HasNewNotice(UPGRADESKILL_NOTICE) ? "true" : "false";
            uiData["ItemNotice"] = InventoryManager.instance.IsHeroHasNewItem(mCharacterInfo.id) ? "true" : "false";
            uiData["NewNotice"] = HasNewNotice(UNLOCK_NOTICE) ? "true" : "false";
            // True if any of the three upgrade notices is new or the inventory reports a new item;
            // the unlock notice is kept apart under NewNotice.
            uiData["HasUpgradeNotices"] = (HasNewNotice(EVOL_NOTICE) || HasNewNotice(UPGRADE_NOTICE) || HasNewNotice(UPGRADESKILL_NOTICE) || InventoryManager.instance.IsHeroHasNewItem(mCharacterInfo.id)) ? "true" : "false";

            // Bound to the object[] overload of ViewNotice, which reads the notice name from
            // args[1].
            uiData["NoticeCallback"] = new UILogic.void_UICallbackDelegate(ViewNotice);
            

            return uiData;
        }

        public int EvolveCost
        {
            get
            {
                // Relic pieces needed for the next evolution: 10 at level 0, 40 at level 1, 80 at
                // level 2 and above.
                return mCharacterStat.EvolutionLevel == 0 ? 10 :
                    mCharacterStat.EvolutionLevel == 1 ? 40 :
                    80;
            }
        }
        public Sprite HeroAvatarSprite{
            get{
                return mHeroAvatar;
            }
        }
        /// <summary>
        /// Slot index used to build the UI event names in Init.
        /// </summary>
        public int HeroUISlot{get;set;}

        public void UpdateUIHeroInfo()
        {
            UpdateUIData(mEventSupportList[0]);
        }

        /// <summary>
        /// Highest evolution level; Evolve and IsMaxEvolveLevel compare against it.
        /// </summary>
        public static int sMaxEvolutionLevel = 2;
        /// <summary>
        /// Upgrade effect created on the first LevelUp while this is null; later calls keep the
        /// existing instance.
        /// </summary>
        GameObject mUpgradeEffect = null;
        public override void Init(CharacterInfo info, CharacterStat stat)
        {
            var heroStat = stat as HeroStat;
            
            mCharacterInfo = info;
            // A stat level of 0 is replaced by info.StartLevel when the stat is initialised, and
            // the stat is stored only after that.
            heroStat.Init(info, stat.Level == 0 ? info.StartLevel : stat.Level);
            mCharacterStat = stat;

            // Avatar sprites are numbered from 1, so evolution level 0 loads path/1.
            mHeroAvatar = Resources.Load<Sprite>(info.HeroAvatarPath + "/" + (stat.EvolutionLevel + 1));
            mGraphicIndex = stat.EvolutionLevel;

            CharacterInit();
            // UpdatePassiveSkill indexes mPassiveSkills, so it must already hold entries at this
            // point.
            UpdatePassiveSkill();

            // When this config is available, crit chance and crit damage on the shared info are
            // overwritten from its entry for this hero id and level.
            if(ConfigManager.instance.FakeConfigAvailable){
                FakeHeroStat userStat = ConfigManager.instance.mFakeConfigHeroLevel[mCharacterInfo.id].GetConfig(mCharacterStat.Level);
                mCharacterInfo.CritChange = userStat.CRIT_RATE;
                mCharacterInfo.CritDamage = userStat.CRIT_DMG;
            }

            // The event names use HeroUISlot as it is now; changing the slot later does not rename
            // them.
            mEventSupportList[0] = string.Format("HeroInfo_{0}", HeroUISlot);
            mEventSupportList[1] = string.Format("HeroInfo_{0}.CurrentHPPercent", HeroUISlot);
            UIDataManager.instance.RegisterAsProvider(this);

            base.Init(info, stat);

            UpdateUIHeroInfo();

            // The grave is a child placed at z 1 and scaled 3 times, and it starts hidden;
            // CRGraveAppear shows it after death and Reborn hides it.
            var grave = new GameObject().AddComponent<SpriteRenderer>();
            grave.sprite = Resources.Load<Sprite>("Image/Rip");
            grave.transform.SetParent(this.transform, false);
            grave.transform.localPosition = new Vector3(0, 0, 1);
            grave.transform.localScale = new Vector2(3, 3);
            GraveSprite = grave.gameObject;
            GraveSprite.name = "Grave";
            GraveSprite.SetActive(false);

            mCharacterStat.Died = false;
            DeadFXPrefab = Resources.Load<GameObject>("Prefabs/Effects/HeroDieFX");
            RebornFXPrefab = Resources.Load<GameObject>("Prefabs/Effects/Hero_Reborn");

        }

        protected override void CharacterStart()
        {
            // The graphic prefab is chosen per evolution level and is created and parented before
            // base.CharacterStart runs; the skin is set only after.
            mCharacterGraphic = GameObject.Instantiate(
                Resources.Load<HeroGraphic>(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].HeroGraphicPrefabPath)
            );
            mCharacterGraphic.transform.SetParent(this.transform, false);

            base.CharacterStart();

            (mCharacterGraphic as HeroGraphic).SetSkin(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].SkinName);

            var hpBar = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Graphic/HPBar"));
            mHPBar = hpBar.GetComponent<HPBar>();
            mHPBar.transform.SetParent(transform, true);
            // The HP bar sits at the height of the box collider, starting full and green.
            mHPBar.transform.localPosition = new Vector3(0, mBoxCollider.size.y);
            mHPBar.SetHPPercen(1f);
            mHPBar.SetColor(Color.green);

            UpdateUIHeroInfo();
        }

        protected override void CharacterUpdate(float dt)
        {
            // No update runs before init, during a boss attack stage or during the reborn effect;
            // in a boss attack stage the death timer does not count down either.
            if (!mIsInited) return;
            if(StagesManager.instance.BossAttackStage) return;
            if(mOnRebornEfX) return;

            // Hero handling
            if(mOnDead)
            {
                // Counts down from HERO_DEAD_TIME; at 60 frames a second, about 300 frames pass
                // before Reborn, and the hero skips targeting and attacking meanwhile.
                mDeadTimer -= dt;
                if(mDeadTimer <= 0.0f)
                {
                    Reborn();
                }

                return;
            }
            else if(!SingletonMono<TutorialManager>.instance.OnTutorial)
            {
                // Outside the tutorial, tutorial 2 is triggered when hero id 0 is the only hero,
                // still at level 1, and its damage upgrade is affordable. This check repeats every
                // frame while those conditions hold.
                if(mCharacterInfo.id == 0 && mCharacterStat.Level == 1 && HeroesManager.instance.Heroes.Count == 1)
                {
                    if(GameDataManager.instance.GetCurrentGold() >= ((HeroStat)mCharacterStat).DamageUpgradePrice)
                    {
                        TutorialManager.instance.TriggerTutorial(2);
                    }
                }
            }

            // Enemy handling
            if (mTarget == null || !mTarget.CanBeAttacked())
            {
                // A missing or unattackable target is replaced from WavesManager; with none
                // available, the hero does nothing this frame, including the base update.
                mTarget = WavesManager.instance.GetTarget();
            }
            if (mTarget == null) return;

            // Tap attacks are only for the leader, outside the tutorial, when the pointer is not
            // over UI and mCurrentSkill is null.
            if (((HeroStat)mCharacterStat).IsLeader
                && !SingletonMono<TutorialManager>.instance.OnTutorial
                && EventSystem.current != null 
                && !EventSystem.current.IsPointerOverGameObject()
                && mCurrentSkill == null)
            {
                // Each touch that began this frame makes one attack, so two fingers landing
                // together give two attacks and a tap effect at each position.
                for (int i = 0; i < Input.touches.Length; i++)
                {
                    var touch = Input.touches[i];

                    if (touch.phase != TouchPhase.Began)
                    {
                        continue;
                    }

                    NormalAttack();
                    mAttackTimer = 0;
                    TapEffect.CreateTapEffect(touch.position);
                }
            }

            base.CharacterUpdate(dt);
        }

        /// <summary>
        /// Leadership changes the flag, scale, graphic, passive skill 0 and UI data in one call.
        /// </summary>
        public void SetLeader(bool isLeader)
        {
            ((HeroStat)mCharacterStat).IsLeader = isLeader;

            if (isLeader)
            {
                // The leader is drawn 1.2 times its initial size.
                transform.localScale = mInitScale * 1.2f;
            }
            else
            {
                transform.localScale = mInitScale;
            }

            (mCharacterGraphic as HeroGraphic).SetLeader(isLeader);

            UpdatePassiveSkill();
            UpdateUIHeroInfo();
        }

        /// <summary>
        /// The stat levels up first; then current values are refreshed, the game is saved, and the
        /// passives and UI are updated from the new level.
        /// </summary>
        public void LevelUp(object[] args)
        {
            ((HeroStat)mCharacterStat).LevelUp(mCharacterInfo);

            UpdateCurrentInfo();

            GameDataManager.instance.TriggerSave();

            UpdatePassiveSkill();
            UpdateUIHeroInfo();

            if(mUpgradeEffect == null)
            {
                mUpgradeEffect = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Effects/HeroUpgradeEffect"));
                mUpgradeEffect.transform.SetParent(this.transform, false);
                mUpgradeEffect.transform.localPosition = new Vector3(0, 0, -0.2f);
            }
            SoundManager.instance.PlaySFX("Sound/SFX/Upgrade");
            // Besides the per-hero event, this fires a general OnUpgradeCharacter event.
            UIDataManager.instance.OnDataUpdated("OnUpgradeCharacter");
        }

        /// <summary>
        /// Upgrades skill 0 only, with the same save and UI refresh as LevelUp but no effect object
        /// or general event.
        /// </summary>
        public void SkillUp(object[] args)
        {
            ((HeroStat)mCharacterStat).SkillUp(mCharacterInfo, 0);

            UpdateCurrentInfo();

            GameDataManager.instance.TriggerSave();

            UpdateUIHeroInfo();

            SoundManager.instance.PlaySFX("Sound/SFX/Upgrade");
        }

        public void PlaySKill(object[] args)
        {
            if(mActiveSkill != null){
                mActiveSkill.CastSkill();
                UpdateUIHeroInfo();
            }
        }

        /// <summary>
        /// Waits 0.7 s, then drops the grave from (0,15,1) back to (0,0,1) over 0.5 s with an
        /// InExpo ease, while it grows from zero to its set scale in 0.2 s.
        /// </summary>
        IEnumerator CRGraveAppear()
        {
            yield return new WaitForSeconds(0.7f);
            
            if(GraveSprite != null)
            {
                GraveSprite.transform.localPosition += new Vector3(0, 15);
                var scale = GraveSprite.transform.localScale;
                GraveSprite.transform.localScale = Vector3.zero;
                GraveSprite.transform.DOLocalMove(new Vector3(0, 0, GraveSprite.transform.localPosition.z), 0.5f)
                    .SetEase(Ease.InExpo);
                GraveSprite.transform.DOScale(scale, 0.2f);
                GraveSprite.SetActive(true);
            }
        }

        public override void ApplyDamage(Damage _damage)
        {
            base.ApplyDamage(_damage);
        }

        /// <summary>
        /// Killing the transform's tweens stops any movement before the hero snaps back to
        /// mStandPos and the 5-second timer starts.
        /// </summary>
        public override void OnDead()
        {
            mOnDead = true;
            DOTween.Kill(gameObject.transform);

            transform.position = mStandPos;
            mDeadTimer = HERO_DEAD_TIME;

            StartCoroutine(CRGraveAppear());

            mCharacterGraphic.OnDead();
            base.OnDead();

            // The UI is refreshed after mOnDead is set, so it sends IsDead "true" and the dead
            // slot icon.
            UpdateUIHeroInfo();

            var deadFx = GameObject.Instantiate(DeadFXPrefab);
            deadFx.transform.SetParent(this.transform, false);
            deadFx.transform.localPosition = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Restores full HP, shows the HP bar, hides the grave and clears Died. It then sets
        /// mOnRebornEfX, so the hero stays idle and unattackable for 3 seconds while the effect
        /// plays.
        /// </summary>
        void Reborn()
        {
            mOnDead = false;
            if (mHPBar != null)
            {
                mHPBar.gameObject.SetActive(true);
            }

            if(GraveSprite != null)
            {
                GraveSprite.SetActive(false);
            }

            mCharacterStat.Died = false;
            mCurrentHP = GetMaxHp(mCharacterStat.Hp);

            mCharacterGraphic.OnReborn();
            UpdateHPBar();
            UpdateUIHeroInfo();
            SoundManager.instance.PlaySFX("Sound/SFX/HeroSpawn");

            mOnRebornEfX = true;
            StartCoroutine(CRWaitForRebornFXDone());
            var rebornFX = GameObject.Instantiate(RebornFXPrefab);
            rebornFX.transform.SetParent(this.transform, false);
            rebornFX.transform.localPosition = new Vector3(0, 0, -0.3f);
        }

        IEnumerator CRWaitForRebornFXDone()
        {
            yield return new WaitForSeconds(3);
            mOnRebornEfX = false;
        }

        /// <summary>
        /// A dead hero, or one in the reborn effect, is never a valid target.
        /// </summary>
        public override bool CanBeAttacked()
        {
            return base.CanBeAttacked() && !mOnDead && !mOnRebornEfX;
        }
        
        public void Evolve(object[] args)
        {
            // Ignored at max level or without enough pieces.
            if (mCharacterStat.EvolutionLevel >= sMaxEvolutionLevel || ((HeroStat)mCharacterStat).EvolutionPieceCollected < EvolveCost)
            {
                return;
            }
            

            ((HeroStat)mCharacterStat).EvolutionPieceCollected -= EvolveCost;
            // Pieces are paid before the level rises because EvolveCost depends on the level: at
            // level 0 with 15 pieces, 10 are paid, 5 remain, and the level becomes 1.
            mCharacterStat.EvolutionLevel += 1;
            mGraphicIndex += 1;
            
            // The old graphic is destroyed at once and the new one is placed first among the
            // children, with the collider reference taken from the new graphic.
            GameObject.DestroyImmediate(mCharacterGraphic.gameObject);
			mCharacterGraphic = GameObject.Instantiate(
				Resources.Load<HeroGraphic>(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].HeroGraphicPrefabPath)
			);
			mCharacterGraphic.transform.SetParent(this.transform, false);
            mCharacterGraphic.transform.SetAsFirstSibling();
            mCharacterGraphic.Init();
            mBoxCollider = mCharacterGraphic.GetComponent<BoxCollider2D>();
            (mCharacterGraphic as HeroGraphic).SetSkin(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].SkinName);
            
            InitEvolutionLevel();
            SoundManager.instance.PlaySFX("Sound/SFX/HeroEvolution");

            UpdateCurrentInfo();
            GameDataManager.instance.TriggerSave();
            // Continuing the example, 5 pieces are below the new cost of 40, so the evolve notice
            // is marked seen and its last state cleared.
            if(((HeroStat)mCharacterStat).EvolutionPieceCollected < EvolveCost){
                ViewNotice(EVOL_NOTICE, true);
            }

            UpdateUIHeroInfo();
        }

        public bool IsLeader()
        {
            return ((HeroStat)mCharacterStat).IsLeader;
        }

        /// <summary>
        /// The evolve notice is raised only on the first crossing of the cost; while lastState
        /// stays true, further gains do not refresh noticeTime.
        /// </summary>
        public void GainRelic(int value)
        {
            ((HeroStat)mCharacterStat).EvolutionPieceCollected += value;

            if(((HeroStat)mCharacterStat).EvolutionPieceCollected >= EvolveCost && 
                !LastNoticeState(EVOL_NOTICE))
            {
                NewNotice(EVOL_NOTICE);
            }

            UpdateUIHeroInfo();
        }

        /// <summary>
        /// Keeps the upgrade and skill-upgrade notices in step with gold. lastState records whether
        /// a notice is raised, so each is raised once when gold reaches the cost and cleared once
        /// it falls below. Only raising a notice refreshes the UI, and inactive heroes are skipped.
        /// </summary>
        public void OnUpdateGold()
        {
            bool isUpdate = false;

            if(gameObject.activeSelf)
            {
                //check upgrade level
                var goldCost = ((HeroStat)mCharacterStat).DamageUpgradePrice;
                if(GameDataManager.instance.GetCurrentGold() < goldCost && LastNoticeState(UPGRADE_NOTICE))
                {
                    ViewNotice(UPGRADE_NOTICE, true);
                }
                else if(GameDataManager.instance.GetCurrentGold() >= goldCost && !LastNoticeState(UPGRADE_NOTICE))
                {
                    NewNotice(UPGRADE_NOTICE);
                    isUpdate = true;
                }

                //check upgrade skill
                if (ConfigManager.instance.FakeConfigAvailable)
                {
                    // The skill price comes from the config for the current level of skill 0 when
                    // available, otherwise from the stat.
                    goldCost = (BigInteger)ConfigManager.instance.mFakeConfigHeroLevel[mCharacterInfo.id].GetConfig(((HeroStat)mCharacterStat).SkillLevel[0]).COST_UPGRADE_SKILL;
                }
                else
                {
                    goldCost = ((HeroStat)mCharacterStat).GetCurrentSkillPrice();
                }

                if (GameDataManager.instance.GetCurrentGold() < goldCost && LastNoticeState(UPGRADESKILL_NOTICE))
                {
                    ViewNotice(UPGRADESKILL_NOTICE, true);
                }
                else if(GameDataManager.instance.GetCurrentGold() >= goldCost && !LastNoticeState(UPGRADESKILL_NOTICE)) 
                {
                    NewNotice(UPGRADESKILL_NOTICE);
                    isUpdate = true;
                }
            }
            if(isUpdate){
                UpdateUIHeroInfo();
            }
        }

        //==== NOTIFICATION ====
        [Serializable]
        public class NoticeInfo
        {
            /// <summary>
            /// DateTime ticks of the latest NewNotice.
            /// </summary>
            public long noticeTime;
            /// <summary>
            /// noticeTime as of the last view; the notice counts as new while noticeTime is
            /// greater.
            /// </summary>
            public long viewTime;
            /// <summary>
            /// Whether the condition behind the notice currently holds, so the notice is raised
            /// once rather than on every check.
            /// </summary>
            public bool lastState;
            public NoticeInfo()
            {
                noticeTime = 0;
                viewTime = 0;
                lastState = false;
            }
        }
        /// <summary>
        /// Notice state per notice name; NewNotice creates entries, and lookups of absent names
        /// return false.
        /// </summary>
        public IDictionary<string, NoticeInfo> mHeroNotice;
        public const string EVOL_NOTICE = "EvolNotice";
        public const string UPGRADE_NOTICE = "UpgradeNotice";
        public const string UPGRADESKILL_NOTICE = "UpgradeSkillNotice";
        public const string UNLOCK_NOTICE = "UnlockNotice";

        /// <summary>
        /// Skill 0 is the leader skill; skills from 1 up to the count listed for evolution level 0
        /// are activated whatever the leader state.
        /// </summary>
        public void UpdatePassiveSkill()
        {
            // if skill is active or inactive
            if(IsLeader())
            {
                mPassiveSkills[0].ActiveSkill();
            }
            else
            {
                mPassiveSkills[0].DeActiveSkill();
            }

            // The count is read from evolution level 0 whatever the current level, so
            // mPassiveSkills must hold at least that many entries.
            for(int i = 1; i < mCharacterInfo.EvolutionLevelInfos[0].PassiveSkills.Count; i++)
            {
                mPassiveSkills[i].ActiveSkill();
            }
        }

        public bool HasNewNotice(string eventName)
        {
            if(mHeroNotice.ContainsKey(eventName))
            {
                // Example: noticeTime 500 and viewTime 300 give true; after ViewNotice both are
                // 500 and the result is false.
                return mHeroNotice[eventName].noticeTime > mHeroNotice[eventName].viewTime;
            }
            return false;
        }
        public void ViewNotice(string eventName, bool updateLastState = false)
        {
            if(mHeroNotice.ContainsKey(eventName))
            {
                // Viewing keeps lastState unless asked, so a seen notice is not raised again by
                // OnUpdateGold or GainRelic until its condition lapses.
                mHeroNotice[eventName].viewTime = mHeroNotice[eventName].noticeTime;
                if(updateLastState)
                {
                    mHeroNotice[eventName].lastState = false;
                }
            }

            // HeroesManager recomputes notifications even when the name has no entry.
            HeroesManager.instance.UpdateNewNotify();
        }
        public void NewNotice(string eventName)
        {
            if(!mHeroNotice.ContainsKey(eventName))
            {
                // Raising an unknown notice creates its entry.
                mHeroNotice[eventName] = new NoticeInfo();
            }

            // Local time in ticks; a time later than the last view makes HasNewNotice true.
            mHeroNotice[eventName].noticeTime = DateTime.Now.Ticks;
            mHeroNotice[eventName].lastState = true;

            HeroesManager.instance.UpdateNewNotify();
        }
        public bool LastNoticeState(string eventName)
        {
            if(mHeroNotice.ContainsKey(eventName))
            {
                return mHeroNotice[eventName].lastState;
            }

            return false;
        }
        /// <summary>
        /// UI callback form; args[1] holds the notice name, and args[0] is not read here.
        /// </summary>
        public void ViewNotice(object[] args)
        {
            ViewNotice((string)args[1]);
            UpdateUIHeroInfo();
        }
    }

    public class MirrorHeroLogic : EnemyLogic
    {
        /// <summary>
        /// Replaces the base death by marking Died, pausing the graphic, notifying WavesManager and
        /// destroying the object immediately; the base OnDead is not called.
        /// </summary>
        public override void OnDead()
        {
            mCharacterStat.Died = true;
            mCharacterGraphic.Pause();

            WavesManager.instance.OnMirrorHeroDie();

            GameObject.DestroyImmediate(gameObject);
        }
    }
}
