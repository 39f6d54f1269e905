/*
 * Runs one combat character: it initialises from its info and stat data, times and resolves normal
 * attacks, takes damage or healing, and drives skills and spawned effects. Init calls
 * CharacterInit and then CharacterStart, and Update does nothing until mIsInited is set.
 * NormalAttack rolls a crit and starts the graphic's attack. OnDoneNormalAttackAni then builds one
 * Damage and either spawns bullets or calls ApplyDamage on each target. Damage, speed, crit and HP
 * values pass through ref-delegate buff hooks; the static "All" hooks are shared by every instance
 * and are consulted only for characters with a HeroAvatarPath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalraLia;
using DG.Tweening;
using Random = UnityEngine.Random;
using TormeRix.Manager;


namespace TormeRix.Gameplay
{
    public class CharacterLogic : MonoBehaviour
    {
        /// <summary>
        /// Info holds per-character definitions such as evolution levels, crit chance and attack
        /// sound; stat holds runtime values such as damage, HP, armor, evolution level and the Died
        /// flag. Both must be set before CharacterInit runs.
        /// </summary>
        protected CharacterInfo mCharacterInfo;
        protected CharacterStat mCharacterStat;
        [HideInInspector]
        public CharacterGraphic mCharacterGraphic;
        /// <summary>
        /// Seconds since the last normal attack, compared against the buffed attack interval in
        /// CharacterUpdate.
        /// </summary>
        protected float mAttackTimer;
        protected int mGraphicIndex;
        protected CharacterLogic mTarget;
        /// <summary>
        /// Number of bullets per ranged target; values of 0 or 1 both give a single bullet.
        /// </summary>
        protected int mMultiBullet;
        protected HPBar mHPBar;
        [HideInInspector]
        public Vector3 mStandPos;
        [HideInInspector]
        public BoxCollider2D mBoxCollider;
        protected Vector3 mInitScale;
        protected GameObject mBulletPrefab;
        protected GameObject mNormalAttackHitEffectOnTarget;
        protected GameObject mCritAttackHitEffectOnTarget;
        /// <summary>
        /// Effect components added to the graphic by ApplyDamage; OnDead only empties this list.
        /// </summary>
        protected List<Component> mGraphicEffects = new List<Component>();

        protected PassiveSkill[] mPassiveSkills;
        protected Skill mActiveSkill;
        protected Skill mCurrentSkill;

        protected int mCurrentArmor;
        /// <summary>
        /// Cleared while a normal attack or skill is in progress; ApplyDamage plays an enemy's hit
        /// reaction only while it is true.
        /// </summary>
        protected bool mCanBeHit = true;

        protected BigInteger mCurrentHP;
        /// <summary>
        /// Base damage after evolution doubling, set by UpdateCurrentInfo and fed to
        /// GetNormalDamage.
        /// </summary>
        protected BigInteger mCurrentDamage;

        /// <summary>
        /// Rolled in NormalAttack and read, then reset, in OnDoneNormalAttackAni.
        /// </summary>
        protected bool mIsCritAttack;

        protected bool mIsInited;

        public CharacterInfo CharacterInfo { get { return mCharacterInfo; } }
        public CharacterStat CharacterStat { get { return mCharacterStat; } }
        public int GraphicIndex { get { return mGraphicIndex; } }
        public CharacterLogic AttackTarget { get { return mTarget; } }
        public int MultiBullet { set { mMultiBullet = value; } }
        public HPBar HPBar { get { return mHPBar; } }
        public Skill CurrentSkill { get { return mCurrentSkill; } }
        public BigInteger CurrentDamage { get { return mCurrentDamage; } }

        // Buff action ================
        public CustomDelegate.void_Ref<Damage> OnApplyDamageEvent { get; set; }
        public CustomDelegate.void_Ref<Damage> OnBuffAttackEvent { get; set; }
        /// <summary>
        /// Static hooks apply to every character that passes the HeroAvatarPath check, unlike the
        /// per-instance hooks above them.
        /// </summary>
        public static CustomDelegate.void_Ref<Damage> OnBuffAllAttackEvent { get; set; }

        public CustomDelegate.void_Ref<float> OnBuffCritRateEvent { get; set; }
        public static CustomDelegate.void_Ref<float> OnBuffAllCritRateEvent { get; set; }

        public CustomDelegate.void_Ref<float> OnBuffCritDamEvent { get; set; }
        public static CustomDelegate.void_Ref<float> OnBuffAllCritDamEvent { get; set; }

        public CustomDelegate.void_Ref<Skill> OnBuffSkillTimeEvent { get; set; }
        public CustomDelegate.void_Ref<float> OnBuffSpeedEvent { get; set; }
        public static CustomDelegate.void_Ref<float> OnBuffAllSpeedEvent { get; set; }
        public CustomDelegate.void_Ref<float> OnBuffHPEvent { get; set; }
        public static CustomDelegate.void_Ref<float> OnBuffBossGoldEvent { get; set; }
        // =================================

        void Start()
        {
        }
        /// <summary>
        /// Logic pauses during a tutorial or a cut scene; LateUpdate only checks for the cut scene.
        /// </summary>
        void Update()
        {
            if (SingletonMono<TutorialManager>.instance.OnTutorial)
                return;
            if (SingletonMono<CutSceneManager>.instance.OnCutScene)
                return;
            CharacterUpdate(Time.deltaTime);
        }
        void LateUpdate()
        {
            if (SingletonMono<CutSceneManager>.instance.OnCutScene)
                return;

            Vector3 t_Pos = this.transform.position;
            // Sets depth from height so sprites are ordered by their y; for example, y = -2 gives
            // z = -20.
            t_Pos.z = t_Pos.y * 10.0f;
            this.transform.position = t_Pos;
        }

        public virtual void Init(CharacterInfo info, CharacterStat stat)
        {
            // CharacterInit must run first because CharacterStart sets mIsInited, which allows
            // combat updates to begin.
            CharacterInit();

            CharacterStart();
        }

        public void CharacterInit()
        {
            mStandPos = this.transform.position;
            mInitScale = this.transform.localScale;

            mCurrentArmor = mCharacterStat.Armor;
            // Starts at full HP, including the HP buff and the evolution multiplier from GetMaxHp.
            mCurrentHP = new BigInteger(GetMaxHp(mCharacterStat.Hp));
            UpdateCurrentInfo();

            InitEvolutionLevel();
        }

        /// <summary>
        /// Passive skills always come from evolution level 0 and are built once, while the active
        /// skill, bullet and hit effects come from the current evolution level, which must be a
        /// valid index into EvolutionLevelInfos.
        /// </summary>
        protected void InitEvolutionLevel()
        {
            if (mCharacterInfo.EvolutionLevelInfos != null && mCharacterInfo.EvolutionLevelInfos.Count > 0)
            {
                if (mPassiveSkills == null && mCharacterInfo.EvolutionLevelInfos[0].PassiveSkills != null)
                {
                    mPassiveSkills = new PassiveSkill[mCharacterInfo.EvolutionLevelInfos[0].PassiveSkills.Count];
                    for (int i = 0; i < mPassiveSkills.Length; i++)
                    {
                        mPassiveSkills[i] = new PassiveSkill();
                        mPassiveSkills[i].Init(mCharacterInfo.EvolutionLevelInfos[0].PassiveSkills[i], this);
                    }
                }

                mActiveSkill = new Skill();
                mActiveSkill.Init(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].ActiveSkill, this);

                // Each reference is reset before loading so that a level with an empty path does
                // not keep the previous level's asset.
                mBulletPrefab = null;
                if (!string.IsNullOrEmpty(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].BulletPrefabPath))
                    mBulletPrefab = Resources.Load<GameObject>(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].BulletPrefabPath);

                mNormalAttackHitEffectOnTarget = null;
                if (!string.IsNullOrEmpty(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].NormalAttackHitEffectOnTarget))
                    mNormalAttackHitEffectOnTarget = Resources.Load<GameObject>(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].NormalAttackHitEffectOnTarget);

                mCritAttackHitEffectOnTarget = null;
                if (!string.IsNullOrEmpty(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].CritAttackHitEffectOnTarget))
                    mCritAttackHitEffectOnTarget = Resources.Load<GameObject>(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].CritAttackHitEffectOnTarget);
            }
        }

        protected virtual void CharacterStart()
        {
            // Falls back to the first child's graphic. The graphic's collider is needed later by
            // ApplyDamage to place the floating text.
            if (mCharacterGraphic == null)
                mCharacterGraphic = this.transform.GetChild(0).GetComponent<CharacterGraphic>();
            mCharacterGraphic.Init();
            mBoxCollider = mCharacterGraphic.GetComponent<BoxCollider2D>();

            mIsInited = true;
        }

        protected virtual void CharacterUpdate(float dt)
        {
            if (mIsInited == false)
                return;
            // Normal attack Timer
            if (!mCharacterInfo.Boss && mCurrentSkill == null && mCharacterStat.AttackSpeed > 0 && mTarget != null)
            {
                mAttackTimer += dt;
                // AttackSpeed acts as the interval in seconds. With a base of 2 and a speed buff
                // of 1.25, an attack fires every 1.6 s.
                if (mAttackTimer >= GetNormalAttackSpeed(mCharacterStat.AttackSpeed))
                {
                    NormalAttack();
                    // The timer resets to zero, so any overshoot past the interval is discarded.
                    mAttackTimer = 0;
                }
            }

            // Active Skill timer
            if (mActiveSkill != null)
            {
                // The active skill is ticked every frame, even while a skill is being cast.
                mActiveSkill.Update(dt);
            }
        }

        protected virtual void NormalAttack()
        {
            mCanBeHit = false;
            float t_CritRate = GetCritRate();
            // The non-zero check matters because Random.Range with floats can return exactly 0,
            // which would pass the <= test. A rate of 1 always crits.
            if (t_CritRate != 0 && Random.Range(0f, 1f) <= t_CritRate)
            {
                mIsCritAttack = true;
            }
            else
            {
                mIsCritAttack = false;
            }

            if (mCharacterInfo.AttackSFX != null && mCharacterInfo.AttackSFX != string.Empty)
                SingletonMono<SoundManager>.instance.PlaySFX(mCharacterInfo.AttackSFX);
            // Damage is not dealt here; it is resolved when the animation reports completion
            // through OnDoneNormalAttackAni.
            mCharacterGraphic.NormalAttack(mIsCritAttack);

        }

        /// <summary>
        /// Called when the attack animation ends. Bosses hit every hero that can currently be hit;
        /// others hit only mTarget. A crit flag left by an early return is replaced by the next roll.
        /// </summary>
        public virtual void OnDoneNormalAttackAni()
        {
            mCanBeHit = true;
            List<CharacterLogic> t_TargetList = new List<CharacterLogic>();
            if (mCharacterInfo.Boss)
            {
                // A boss hits the heroes returned by HeroesManager, replacing the empty list.
                t_TargetList = Singleton<HeroesManager>.instance.GetCanBeHitHeroes();
            }
            else if (mTarget != null)
            {
                t_TargetList.Add(mTarget);
            }

            if (t_TargetList.Count == 0)
            {
                return;
            }


            // The flag is copied and cleared so the next attack starts uncrit unless it is rolled
            // again.
            bool isCrit = mIsCritAttack;
            mIsCritAttack = false;

            // All targets and bullets of this attack share the same Damage object.
            Damage t_Damage = GetNormalDamage(mCurrentDamage, isCrit);
            t_Damage.mOnHitEffectPrefab = mNormalAttackHitEffectOnTarget;
            if (isCrit)
            {
                t_Damage.mOnHitEffectPrefab = mCritAttackHitEffectOnTarget;
            }

            foreach (CharacterLogic t_Target in t_TargetList)
            {
                if (mCharacterInfo.RangeAttack)
                {
                    Vector3 t_SpawnPosEx = Vector3.zero;
                    // When BulletSpawnPosEx is set, it must hold at least three values: the x, y
                    // and z offsets from this character.
                    if (mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].BulletSpawnPosEx != null)
                    {
                        t_SpawnPosEx = new Vector3(mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].BulletSpawnPosEx[0],
                                                   mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].BulletSpawnPosEx[1],
                                                   mCharacterInfo.EvolutionLevelInfos[mCharacterStat.EvolutionLevel].BulletSpawnPosEx[2]);
                    }

                    GameObject t_Bullet = Instantiate(mBulletPrefab);
                    t_Bullet.transform.position = this.transform.position + t_SpawnPosEx;
                    t_Bullet.GetComponent<Bullet>().Init(t_Damage, t_Target);
                    // With mMultiBullet = 3, one bullet is spawned above and two more in this
                    // loop, all at the same spot and aimed at the same target.
                    if (mMultiBullet > 1)
                    {
                        for (int i = 0; i < mMultiBullet - 1; i++)
                        {
                            t_Bullet = Instantiate(mBulletPrefab);
                            t_Bullet.transform.position = this.transform.position + t_SpawnPosEx;
                            t_Bullet.GetComponent<Bullet>().Init(t_Damage, t_Target);
                        }
                    }
                }
                else
                {
                    // Melee attacks apply damage immediately, without a projectile.
                    t_Target.ApplyDamage(t_Damage);
                }
            }
        }

        protected Damage GetNormalDamage(BigInteger baseDam, bool crit)
        {
            // Order of steps: per-character attack buffs, then global hero buffs, then the crit
            // multiplier if crit, then scaling by evolution level + 1. For example, a damage value
            // of 100 at evolution 2 becomes 300.
            Damage t_Result = new Damage(new BigInteger(baseDam), Damage.eDamageType.EDT_Normal, crit, false);
            if (OnBuffAttackEvent != null)
                OnBuffAttackEvent(ref t_Result);
            if (this.CharacterInfo.HeroAvatarPath != null && OnBuffAllAttackEvent != null)
                OnBuffAllAttackEvent(ref t_Result);

            if (crit)
                t_Result.CritDamPercent = GetCritDMGRate();

            t_Result.DamageValue *= (mCharacterStat.EvolutionLevel + 1);
            return t_Result;
        }

        protected float GetNormalAttackSpeed(float baseSpeed)
        {
            float t_PercentChange = 1;
            if (OnBuffSpeedEvent != null)
                OnBuffSpeedEvent(ref t_PercentChange);
            if (mCharacterInfo.HeroAvatarPath != null && OnBuffAllSpeedEvent != null)
                OnBuffAllSpeedEvent(ref t_PercentChange);
            // Divides the interval by the summed percentage. A buff raising t_PercentChange above
            // 1 shortens the time between attacks.
            return baseSpeed / t_PercentChange;
        }

        protected float GetCritRate()
        {
            float t_CritRate = mCharacterInfo.CritChange;
            if (OnBuffCritRateEvent != null)
                OnBuffCritRateEvent(ref t_CritRate);
            if (mCharacterInfo.HeroAvatarPath != null && OnBuffAllCritRateEvent != null)
                OnBuffAllCritRateEvent(ref t_CritRate);
            // Capped at 1 so buffs cannot push the rate past a guaranteed crit.
            return Mathf.Min(t_CritRate, 1);
        }

        protected float GetCritDMGRate()
        {
            float t_CritDMGRate = mCharacterInfo.CritDamage;
            if (OnBuffCritDamEvent != null)
                OnBuffCritDamEvent(ref t_CritDMGRate);
            if (mCharacterInfo.HeroAvatarPath != null && OnBuffAllCritDamEvent != null)
                OnBuffAllCritDamEvent(ref t_CritDMGRate);
            return t_CritDMGRate;
        }

        protected BigInteger GetDPS(BigInteger baseDMG)
        {
            BigInteger t_Normal = (GetNormalDamage(baseDMG, false).GetValue());
            BigInteger t_Crit = (GetNormalDamage(baseDMG, true).GetValue());

            // Gives expected damage per attack divided by the interval. For normal 100, crit 250,
            // rate 0.2 and interval 2: (100 + 150 × 0.2) / 2 = 65.
            return (t_Normal + (t_Crit - t_Normal) * GetCritRate()) / GetNormalAttackSpeed(mCharacterStat.AttackSpeed);
        }

        public virtual void ApplyDamage(Damage _damage)
        {
            // Characters already at or below zero HP ignore further damage, and bosses ignore it
            // during a boss-attack stage.
            if (mCurrentHP <= 0)
                return;
            if (mCharacterInfo.Boss && Singleton<StagesManager>.instance.BossAttackStage)
                return;

            // The hook can rewrite the incoming damage before its type is read.
            if (OnApplyDamageEvent != null)
                OnApplyDamageEvent(ref _damage);

            BigInteger t_Value = 0;
            Color t_TextColor = _damage.IsCrit ? Color.red : Color.white;

            if (_damage.IsSkillDamage)
                Camera.main.GetComponent<CameraScale>().ShakeCamera(0.3f, 1.0f);

            switch (_damage.DamageType)
            {
                case Damage.eDamageType.EDT_Normal:
                    // Armor is a percentage reduction. For example, 200 damage against 25 armor
                    // removes 200 × 75 / 100 = 150 HP.
                    t_Value = _damage.GetValue() * (100 - mCurrentArmor) / 100;
                    if (mCharacterGraphic != null)
                    {
                        // A hurt-effect component is added on every normal hit. Enemies also reuse
                        // a single shake component and get the hit reaction when mCanBeHit is
                        // true.
                        mGraphicEffects.Add(mCharacterGraphic.gameObject.AddComponent(Type.GetType("TormeRix.Gameplay.CharacterHurtEffect")));

                        if (this is EnemyLogic)
                        {
                            CharacterShakeEffect t_ShakeEffect = mCharacterGraphic.GetComponent<CharacterShakeEffect>();
                            if (t_ShakeEffect == null)
                            {
                                t_ShakeEffect = mCharacterGraphic.gameObject.AddComponent(Type.GetType("TormeRix.Gameplay.CharacterShakeEffect")) as CharacterShakeEffect;
                                mGraphicEffects.Add(t_ShakeEffect);
                            }
                            t_ShakeEffect.AddShakeEffect(_damage.IsCrit);

                            if (mCanBeHit)
                            {
                                mCharacterGraphic.OnHit();
                            }
                        }
                    }
                    break;

                case Damage.eDamageType.EDT_Heal:
                    // Heals are subtracted like damage, so a heal must carry a negative value to
                    // raise HP. For example, HP 50 minus -30 gives 80.
                    t_Value = _damage.GetValue();
                    t_TextColor = Color.green;
                    EffectInfo t_HealEffectInfo = new EffectInfo();
                    t_HealEffectInfo.PrefabPath = "Prefabs/Effects/EffHealPatient";
                    t_HealEffectInfo.AddToObject = true;
                    float[] t_Positions = new float[] { 0, 0, -1 };
                    t_HealEffectInfo.Position = new List<float>(t_Positions);
                    AddEffectPrefab(t_HealEffectInfo);
                    break;
            }

            // Damage types other than Normal and Heal leave t_Value at 0, so HP is unchanged, but
            // effects, sounds and text still run.
            mCurrentHP -= t_Value;
            // The clamp only applies to overheal. For example, a heal to 80 with a max of 70 ends
            // at 70.
            if (mCurrentHP > GetMaxHp(mCharacterStat.Hp))
                mCurrentHP = GetMaxHp(mCharacterStat.Hp);

            if (_damage.Effects != null)
            {
                foreach (var t_Info in _damage.Effects)
                {
                    // Each effect class is found by name in the TormeRix.Gameplay.SkillEffect
                    // namespace and added to this object.
                    ISkillEffect t_SkillEffect = this.gameObject.AddComponent(Type.GetType("TormeRix.Gameplay.SkillEffect." + t_Info.ClassName)) as ISkillEffect;
                    t_SkillEffect.Init(this, t_Info);
                }
            }

            if (_damage.mOnHitEffectPrefab != null)
            {
                GameObject t_Prefab = Instantiate(_damage.mOnHitEffectPrefab);
                t_Prefab.transform.position = this.transform.position + new Vector3(0, t_Prefab.transform.position.y, -0.1f);
            }

            // HeroAvatarPath tells heroes apart from enemies here, the same test used for the
            // global buff hooks.
            if (mCharacterInfo.HeroAvatarPath != null)
            {
                SingletonMono<SoundManager>.instance.PlaySFX("Sound/SFX/Hit_Heroes");
            }
            else
            {
                SingletonMono<SoundManager>.instance.PlaySFX("Sound/SFX/Hit_Enemy");
            }

            // The text is placed at half the collider's scaled height above the pivot. Negative
            // values, which are heals, get a "+" prefix.
            FloatingText t_FloatingText = FloatingText.CreateFloatingText(this.transform.position + new Vector3(0, mBoxCollider.size.y * this.transform.lossyScale.y / 2, -0.1f), "CarterOne", (t_Value < 0 ? "+" : string.Empty) + BigInteger.Abs(t_Value).ToDisplayString(), t_TextColor, FloatingText.TextEffect.Bounce);
            if (_damage.IsCrit)
            {
                Vector3 t_TextScale = t_FloatingText.transform.localScale;
                t_TextScale.x *= 1.3f;
                t_TextScale.y *= 1.3f;
                t_FloatingText.transform.localScale = t_TextScale;
            }

            UpdateHPBar();

            if (mHPBar != null)
            {
                mHPBar.OnHit();
            }

            // Death is checked last, after the HP bar has been updated.
            if (mCurrentHP <= 0)
            {
                OnDead();
            }
        }

        protected virtual void UpdateHPBar()
        {
            if (mHPBar != null)
            {
                // Current and max HP are divided as floats, giving the bar's fill fraction.
                mHPBar.SetHPPercen(mCurrentHP.ToFloat() / GetMaxHp(mCharacterStat.Hp).ToFloat());
            }
        }

        protected virtual BigInteger GetMaxHp(BigInteger baseHP)
        {
            BigInteger t_MaxHP = new BigInteger(baseHP);
            if (OnBuffHPEvent != null)
            {

                float t_BuffHP = 1.0f;
                OnBuffHPEvent(ref t_BuffHP);
                // The HP buff multiplies before evolution scaling. For example, base 100 with buff
                // 1.5 at evolution 1 gives 100 × 1.5 × 2 = 300.
                t_MaxHP *= t_BuffHP;
            }

            t_MaxHP *= (mCharacterStat.EvolutionLevel + 1);
            return t_MaxHP;
        }

        public virtual void OnDead()
        {
            mCharacterStat.Died = true;
            mGraphicEffects.Clear();
            if (mHPBar != null)
            {
                mHPBar.gameObject.SetActive(false);
            }
            mCharacterGraphic.OnDead();
        }

        public virtual bool CanBeAttacked()
        {
            // True only after initialisation and before the stat is marked dead.
            return !mCharacterStat.Died && mIsInited;
        }

        public virtual void UpdateCurrentInfo()
        {
            BigInteger t_NewDam = new BigInteger(mCharacterStat.Damage);
            // Doubles damage once per evolution level. For example, 50 damage at level 2 becomes
            // 200.
            for (int i = mCharacterStat.EvolutionLevel; i > 0; i--)
            {
                t_NewDam *= 2;
            }

            mCurrentDamage = t_NewDam;
        }

        public void OnCastSkill(Skill _skill)
        {
            mCanBeHit = false;
            // The skill-time hook can modify or replace the skill before it is stored.
            if (OnBuffSkillTimeEvent != null)
                OnBuffSkillTimeEvent(ref _skill);
            mCurrentSkill = _skill;
            transform.DOKill(false);
            // Skills without an animation apply and end at once. Otherwise the graphic plays the
            // skill, and EventApplySkill and EndSkill must be called while mCurrentSkill is still
            // set.
            if (string.IsNullOrEmpty(_skill.Stat.AnimationName))
            {
                EventApplySkill();
                EndSkill();
            }
            else
            {
                mCharacterGraphic.PlaySkill(_skill.Stat);
            }
        }

        public void EndSkill()
        {
            mCanBeHit = true;
            mCurrentSkill.OnEndSkill();
            // Clearing the current skill lets CharacterUpdate resume the normal attack timer.
            mCurrentSkill = null;

        }

        public void EventApplySkill()
        {
            mCurrentSkill.OnEventApplySkill();
        }

        public void DoneInitCharacter()
        {
            // Marks the character ready without running CharacterStart.
            mIsInited = true;
        }

        public void AddEffectPrefab(EffectInfo fxInfo)
        {
            if (fxInfo == null)
                return;

            GameObject t_FX = Instantiate(Resources.Load<GameObject>(fxInfo.PrefabPath));
            if (t_FX == null)
                return;

            if (fxInfo.AddToObject)
            {
                t_FX.transform.SetParent(this.transform, false);
                // A non-empty Position or Scale list must hold three values. Attached effects use
                // local coordinates and may be rescaled; detached effects are offset in world
                // space from this character and keep their scale.
                if (fxInfo.Position != null && fxInfo.Position.Count > 0)
                    t_FX.transform.localPosition = new Vector3(fxInfo.Position[0], fxInfo.Position[1], fxInfo.Position[2]);
                else
                    t_FX.transform.localPosition = Vector3.zero;

                if (fxInfo.Scale != null && fxInfo.Scale.Count > 0)
                    t_FX.transform.localScale = new Vector3(fxInfo.Scale[0], fxInfo.Scale[1], fxInfo.Scale[2]);
            }
            else
            {
                if (fxInfo.Position != null && fxInfo.Position.Count > 0)
                    t_FX.transform.position = this.transform.position + new Vector3(fxInfo.Position[0], fxInfo.Position[1], fxInfo.Position[2]);
            }
        }
    }
}
