/*
 * Describes one hit: a base value, a damage type, a crit flag and two multipliers, plus optional
 * skill effects and an on-hit prefab. GetValue combines these into the final amount.
 */
using System.Collections.Generic;
using RalraLia;

namespace TormeRix.Gameplay
{
    public class Damage
    {
        public eDamageType DamageType { get { return mDamageType; } }
        public BigInteger DamageValue { get { return mDamageValue; } set { mDamageValue = value; } }
        public float DamagePercent { get { return mDamagePercent; } set { mDamagePercent = value; } }
        /// <summary>
        /// DamageType and IsCrit can only be set through the constructor.
        /// </summary>
        public bool IsCrit { get { return mIsCrit; } }
        public float CritDamPercent { get { return mCritDamPercent; } set { mCritDamPercent = value; } }
        public bool IsSkillDamage { get; set; }
        public List<SkillEffectStat> Effects { get { return this.mEffects; } set { this.mEffects = value; } }

        protected eDamageType mDamageType;
        protected BigInteger mDamageValue;
        protected bool mIsCrit;
        /// <summary>
        /// Both multipliers default to 1, so a new Damage returns its base value unchanged.
        /// </summary>
        protected float mDamagePercent = 1.0f;
        protected float mCritDamPercent = 1.0f;

        public UnityEngine.GameObject mOnHitEffectPrefab;

        protected List<SkillEffectStat> mEffects;

        public Damage(BigInteger _damage, eDamageType _type, bool _isCrit = false, bool _isSkillDmg = false)
        {
            mDamageValue = _damage;

            mDamageType = _type;
            mIsCrit = _isCrit;
            IsSkillDamage = _isSkillDmg;

        }

        /// <summary>
        /// Applies the percent first, then the crit multiplier only for a crit. For example, base
        /// 200 with percent 1.5 gives 300, and a crit multiplier of 2 makes it 600.
        /// </summary>
        public BigInteger GetValue()
        {
            BigInteger damage = mDamageValue * mDamagePercent;
            if (mIsCrit == true)
            {
                damage = damage * mCritDamPercent;
            }
            return damage;
        }

        public enum eDamageType
        {
            EDT_Normal = 0,
            EDT_Splash = 1,
            EDT_Heal = 2,
            EDT_Count
        }
    }

}
