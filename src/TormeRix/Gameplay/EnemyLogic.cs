/*
 * Drives an enemy or boss through spawn, fighting and death. CharacterStart builds a floating HP
 * bar for ordinary enemies, then a coroutine plays the appear effect and sets mIsInited; until
 * then CharacterUpdate does nothing. A boss instead counts a 30-second fight timer, pushes HP and
 * remaining-time fractions to WavesManager, and when time runs out attacks and leaves the boss
 * stage. Death is reported in OnDead for ordinary enemies but only in OnDoneAnimationDead for
 * bosses, which also destroys the object.
 */
using RalraLia;
using DG.Tweening;
using System.Collections;
using TormeRix.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.Gameplay
{
    public class EnemyLogic : CharacterLogic
    {
        public EnemyDeadCallback OnEnemyDeadEvent;
        private float mFightBossTimer;
        private const float BossDefaultTime = 30.0f;
        private Image mBossHPImage;
        private Image mBossTimerImage;

        [HideInInspector]
        public Color mDiedColor;

        public GameObject ShadowObj;

        [HideInInspector]
        public bool mOnDieFX;
        [HideInInspector]
        public GameObject DieFXPrefab;

        protected float mGoldFactor = 1f;

        public float GoldFactor
        {
            get { return mGoldFactor; }
            set { mGoldFactor = value; }
        }

        /// <summary>
        /// Copies attack speed, HP and damage from info into stat before base.Init, so the base
        /// sees the enemy's own values.
        /// </summary>
        public override void Init(CharacterInfo info, CharacterStat stat)
        {
            mCharacterInfo = info;
            stat.AttackSpeed = info.AttackSpeed;
            stat.Hp = info.Hp;
            stat.Damage = info.Damage;
            mCharacterStat = stat;

            base.Init(info, stat);
            
            // Random start between 0.5 and AttackSpeed, so enemies spawned together do not share
            // one timer value.
            mAttackTimer = UnityEngine.Random.Range(0.5f, stat.AttackSpeed);
            DieFXPrefab = Resources.Load<GameObject>("Prefabs/Effects/BossDieFX");
        }

        protected override void CharacterStart()
        {
            base.CharacterStart();
            // Stays false until CREnemyAppear finishes, which blocks updates and, for bosses,
            // being targeted.
            mIsInited = false;
            if (!mCharacterInfo.Boss)
            {
                mHPBar = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Graphic/HPBar")).GetComponent<HPBar>();
                mHPBar.transform.SetParent(transform, true);
                // Places the bar at the collider's height, above the enemy's body.
                mHPBar.transform.localPosition = new Vector3(0f, mBoxCollider.size.y);
                mHPBar.SetHPPercen(1f);
            }
            
            StartCoroutine(CREnemyAppear());
            UpdateHPBar();
        }

        private IEnumerator CREnemyAppear()
        {
            if (!mCharacterInfo.Boss)
            {
                GameObject smoke = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Effects/Smoke"));
                smoke.transform.SetParent(transform, false);
                smoke.transform.localPosition = new Vector3(0f, 0f, -0.2f);

                // The scale must be saved before zeroing, or the tween would grow to zero.
                Vector3 originalScale = transform.localScale;
                transform.localScale = Vector3.zero;
                transform.DOScale(originalScale, 0.3f);
            }
            yield return new WaitForSeconds(0.1f);
            mIsInited = true;
            yield break;
        }

        protected override void CharacterUpdate(float dt)
        {
            if (!mIsInited)
            {
                return;
            }

            if (mOnDieFX)
            {
                mCharacterGraphic.SetTintColor(mDiedColor);
            }

            if(mCharacterStat.Died)
            {
                return;
            }

            // Picks a new hero target when there is none or the current one can no longer be
            // attacked.
            if (mTarget == null || !mTarget.CanBeAttacked())
            {
                mTarget = HeroesManager.instance.GetEnemyTarget(false);
            }

            // The boss timer runs only until it runs out and BossAttackStage is set, so the attack
            // and the leave coroutine start once.
            if (mCharacterInfo.Boss && !StagesManager.instance.BossAttackStage && mFightBossTimer <= BossDefaultTime)
            {
                mFightBossTimer += dt;
                if(mFightBossTimer > BossDefaultTime)
                {
                    StagesManager.instance.BossAttackStage = true;
                    NormalAttack();

                    StartCoroutine(CRLeaveBossStage());
                }

                // The second value is the remaining time fraction, e.g. 15 s elapsed gives 1 -
                // 15/30 = 0.5.
                WavesManager.instance.UpdateBossInfo(mCurrentHP.ToFloat() / mCharacterStat.Hp.ToFloat(), 1f - mFightBossTimer/BossDefaultTime);
            }

            base.CharacterUpdate(dt);
        }

        private IEnumerator CRLeaveBossStage()
        {
            yield return new WaitForSeconds(3f);
            StagesManager.instance.OnLeaveBossButton(null);
        }

        /// <summary>
        /// Ordinary enemies report death here; bosses wait for OnDoneAnimationDead. A set
        /// OnEnemyDeadEvent replaces the WavesManager call.
        /// </summary>
        public override void OnDead()
        {
            if (!mCharacterInfo.Boss)
            {
                if(OnEnemyDeadEvent != null)
                {
                    OnEnemyDeadEvent(this, mCharacterInfo.Boss);
                }
                else
                {
                    WavesManager.instance.OnEnemyDead(this, mCharacterInfo.Boss);
                }
            }

            // The reward spawns for bosses and ordinary enemies alike, scaled by mGoldFactor.
            WavesManager.instance.SpawnEnemyReward(gameObject, mCharacterInfo.Boss, mGoldFactor);
            base.OnDead();
        }

        /// <summary>
        /// Ends the death animation: reports a boss's death, then destroys the object for every
        /// enemy.
        /// </summary>
        public void OnDoneAnimationDead()
        {
            if (mCharacterInfo.Boss)
            {
                if (OnEnemyDeadEvent != null)
                {
                    OnEnemyDeadEvent(this, mCharacterInfo.Boss);
                }
                else
                {
                    WavesManager.instance.OnEnemyDead(this, mCharacterInfo.Boss);
                }
            }
            DestroyImmediate(gameObject);
        }

        protected override void UpdateHPBar()
        {
            if (mCharacterInfo.Boss)
            {
                // Keeps the boss panel in step with HP changes, using the same fractions as
                // CharacterUpdate.
                WavesManager.instance.UpdateBossInfo(mCurrentHP.ToFloat() / mCharacterStat.Hp.ToFloat(), 1f - mFightBossTimer / BossDefaultTime);
            }

            base.UpdateHPBar();
        }

        public override bool CanBeAttacked()
        {
            if (mCharacterInfo.Boss)
            {
                // A boss cannot be hit before its appear step completes or while its death effect
                // plays.
                return mIsInited && !mOnDieFX;
            }

            return base.CanBeAttacked();
        }
    }
}
