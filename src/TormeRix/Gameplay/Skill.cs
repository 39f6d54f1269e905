/*
 * Runs an active skill. CastSkill plays start effects and sound, resets duration and cooldown and
 * tells the owner, and Update counts both timers down. When the owner reports the hit moment,
 * OnEventApplySkill plays hit effects and starts CRDealDame on the owner. After a delay that
 * coroutine gathers targets by side and count, then either hands one Damage to a bullet or applies
 * it to each target directly. Init must be called first, since every path reads mStat and mOwner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalraLia;
using TormeRix.Config;
using System;
using TormeRix.Manager;

namespace TormeRix.Gameplay
{
    public class Skill
    {
        /// <summary>
        /// Sides combine as bits, so 3 targets friends and enemies, and 7 adds the owner too.
        /// </summary>
        [Flags]
        public enum eTargetSide
        {
            ETS_FRIEND = 1,
            ETS_ENEMY = 2,
            ETS_ITSELF = 4,
        }

        protected SkillStat mStat;
        protected CharacterLogic mOwner;
        protected float mDurationTimer;
        protected float mCooldownTimer;

        public List<GameObject> mSkillFXGameObject = new List<GameObject>();


        public SkillStat Stat
        {
            get { return mStat; }
        }
        public float CooldownTimer
        {
            get { return mCooldownTimer; }
            set { mCooldownTimer = value; }
        }

        public virtual void Init(SkillStat _stat, CharacterLogic _owner)
        {
            mStat = _stat;
            mOwner = _owner;
        }

        /// <summary>
        /// Each timer only drops while above zero, so it stops at the first value at or below zero,
        /// which may be slightly negative.
        /// </summary>
        public virtual void Update(float dt)
        {
            if (mDurationTimer > 0)
            {
                mDurationTimer -= dt;
            }
            if (mCooldownTimer > 0)
            {
                mCooldownTimer -= dt;
            }
        }

        public virtual void CastSkill()
        {
            //Local Effect Process
            if (Stat.OnStartFxInfo!=null)
            {
                foreach (EffectInfo effectInfo in Stat.OnStartFxInfo)
                {
                    mOwner.AddEffectPrefab(effectInfo);
                }
            }

            // Both timers restart from the stat values on every cast, whatever they held before.
            mDurationTimer = mStat.Duration;
            mCooldownTimer = mStat.Cooldown;

            if(mStat.SkillSFX != null && mStat.SkillSFX != string.Empty)
            {
                SoundManager.instance.PlaySFX(mStat.SkillSFX);
            }

            mOwner.OnCastSkill(this);
        }

        public virtual void OnEndSkill()
        {
            // Objects already destroyed compare equal to null in Unity and are skipped. The list
            // is cleared afterwards either way.
            foreach(GameObject o in mSkillFXGameObject)
            {
                if(o != null)
                {
                    UnityEngine.Object.DestroyImmediate(o);
                    
                }
            }
            mSkillFXGameObject.Clear();
        }
#region Skill
        /// <summary>
        /// Target rules: NumTarget -2 drops the friend and enemy sides entirely, -1 takes every
        /// current enemy, and 1 takes only the owner's attack target if it has one. Any other value
        /// adds no enemies. The friend side takes all heroes, and the itself side always adds the
        /// owner.
        /// </summary>
        IEnumerator CRDealDame()
        {
            yield return new WaitForSeconds(mStat.DelayAfterHitEvent);
            
            List<CharacterLogic> targets = new List<CharacterLogic>();

            if ((mStat.TargetSide & eTargetSide.ETS_FRIEND) != 0 && mStat.NumTarget != -2)
            {
                foreach (KeyValuePair<int, HeroLogic> hero in HeroesManager.instance.Heroes)
                {
                    targets.Add(hero.Value);
                }
            }
            if ((mStat.TargetSide & eTargetSide.ETS_ENEMY) != 0 && mStat.NumTarget != -2)
            {
                if (mStat.NumTarget == -1)
                {
                    foreach (EnemyLogic enemy in WavesManager.instance.mEnemies)
                    {
                        targets.Add(enemy);
                    }
                }
                else if (mStat.NumTarget == 1 && mOwner.AttackTarget != null)
                {
                    targets.Add(mOwner.AttackTarget);
                }
            }
            if ((mStat.TargetSide & eTargetSide.ETS_ITSELF) != 0)
            {
                targets.Add(mOwner);
            }

            // With a bullet prefab the damage travels with the bullet. Otherwise it lands on each
            // gathered target at once, all sharing the same Damage object.
            bool haveBullet = !string.IsNullOrEmpty(mStat.BulletPrefabPath);
            {
                BigInteger calDamage = new BigInteger(mOwner.CurrentDamage);
                // Skill damage is a percentage of the owner's current damage: 500 damage at 150
                // gives 750. A negative value heals the same amount, as a negative heal value (the
                // sign ApplyDamage and the ally heal below take).
                calDamage = (calDamage * (BigInteger)mStat.Damage) / (BigInteger)100f;

                Damage.eDamageType eDamageType = Damage.eDamageType.EDT_Normal;
                if (mStat.Damage < 0)
                {
                    eDamageType = Damage.eDamageType.EDT_Heal;
                }
                Damage dmg = new Damage(calDamage, eDamageType, true, true);

                dmg.Effects = mStat.SkillEffects;

                if (haveBullet)
                {
                    Bullet bullet = GameFactory.CreateObject(UnityEngine.Resources.Load<GameObject>(mStat.BulletPrefabPath)).GetComponent<Bullet>();
                    Vector3 offset = Vector3.zero;

                    if (mStat.BulletSpawnPosEx != null && mStat.BulletSpawnPosEx.Count == 3)
                    {
                        offset = new Vector3(mStat.BulletSpawnPosEx[0], mStat.BulletSpawnPosEx[1], mStat.BulletSpawnPosEx[2]);
                    }
                    bullet.transform.position = mOwner.transform.position + offset;

                    // With no targets the bullet gets only a zero position and the target sides.
                    if (targets.Count > 0)
                    {
                        bullet.Init(dmg, targets);
                    }
                    else
                    {
                        bullet.Init(dmg, new Vector3(), mStat.TargetSide);
                    }
                }
                else
                {
                    foreach (CharacterLogic target in targets)
                    {
                        target.ApplyDamage(dmg);
                    }
                }
            }

            // Ally damage is a flat value, not a percentage of the owner's damage, and goes to
            // every hero whichever sides the skill targets. A negative value marks it as a heal.
            if (mStat.AlliesSkillEffects != null || mStat.AlliesDamage != 0)
            {
                List<CharacterLogic> allyTargets = new List<CharacterLogic>();

                foreach (KeyValuePair<int, HeroLogic> hero in HeroesManager.instance.Heroes)
                {
                    allyTargets.Add(hero.Value);
                }

                Damage.eDamageType eDamageType = Damage.eDamageType.EDT_Normal;
                if (mStat.AlliesDamage < 0)
                {
                    eDamageType = Damage.eDamageType.EDT_Heal;
                }

                Damage dmg = new Damage((BigInteger)mStat.AlliesDamage, eDamageType, false, false);
                dmg.Effects = mStat.AlliesSkillEffects;

                foreach (CharacterLogic target in allyTargets)
                {
                    target.ApplyDamage(dmg);
                }
            }
        }

        /// <summary>
        /// The coroutine runs on the owner because Skill is not a MonoBehaviour, so it stops if the
        /// owner's object is disabled or destroyed during the delay.
        /// </summary>
        public virtual void OnEventApplySkill()
        {
            SimpleEventManager.instance.Notify("skill", this, 1L);

            if(mStat.OnHitFxInfo != null)
            {
                foreach(EffectInfo effectInfo in mStat.OnHitFxInfo)
                {
                    mOwner.AddEffectPrefab(effectInfo);
                }
            }

            mOwner.StartCoroutine(CRDealDame());
        }

#endregion


    }
}
