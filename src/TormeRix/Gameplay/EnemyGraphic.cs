/*
 * Adds enemy behaviour on top of CharacterGraphic: optional hit and death animations, a lunge at
 * the target on a prepare-attack event, and a death sequence that ends in
 * EnemyLogic.OnDoneAnimationDead. Death takes one of three paths, depending on whether a death
 * animation is set, whether the enemy is a boss, or neither. mCharacterLogic is cast to EnemyLogic
 * throughout.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;
using Spine;

namespace TormeRix.Gameplay
{
	public class EnemyGraphic : CharacterGraphic
	{
		[SpineEvent]
		public string mMeleePrepareAttackEvent;

        [SpineAnimation]
        public string DeadAniName;

        [SpineAnimation]
        public string HitAniName;

        public override void OnHit()
        {
            base.OnHit();

            if (!string.IsNullOrEmpty(HitAniName))
            {
                mSkeletonAnimation.AnimationState.SetAnimation(0, HitAniName, false);
            }
        }

        public override void OnDead()
        {
            base.OnDead();
            // With a death animation, the logic's mDiedColor starts white and fades out after half
            // a second; completion of that animation reports the finished death later.
            if (!string.IsNullOrEmpty(DeadAniName))
            {
                mSkeletonAnimation.AnimationState.SetAnimation(0, DeadAniName, false);
                (mCharacterLogic as EnemyLogic).mOnDieFX = true;
                (mCharacterLogic as EnemyLogic).mDiedColor = Color.white;
                StartCoroutine(CREnemyDieFX());
            }
            else if (mCharacterInfo.Boss)
            {
                (mCharacterLogic as EnemyLogic).mOnDieFX = true;
                // A boss without a death animation hands its effect to BossDieFX.
                gameObject.AddComponent<BossDieFX>();
            }
            else
            {
                // A plain enemy freezes on its current pose and reports death at once.
                Pause();
                (mCharacterLogic as EnemyLogic).OnDoneAnimationDead();
            }
        }

        IEnumerator CREnemyDieFX()
        {
            yield return new WaitForSeconds(0.5f);
            // Tweens mDiedColor to fully transparent black over one second through getter and
            // setter lambdas.
            DOTween.To(() => (mCharacterLogic as EnemyLogic).mDiedColor, x => (mCharacterLogic as EnemyLogic).mDiedColor = x, new Color(0, 0, 0, 0), 1);
        }

        public void OnDoneAnimationDead()
        {
            (mCharacterLogic as EnemyLogic).OnDoneAnimationDead();
        }

        protected override void OnAnimationEvent(TrackEntry entry, Spine.Event e)
		{
			base.OnAnimationEvent(entry, e);
			if (!string.IsNullOrEmpty(mMeleePrepareAttackEvent) && e.Data.Name == mMeleePrepareAttackEvent)
			{
				var InPos = mCharacterLogic.AttackTarget.transform.position;
				// Lunges to the target's position, shifted by half the target's collider width and
				// kept at the stand depth, then returns; each leg takes 0.1 seconds.
				InPos.x += mCharacterLogic.AttackTarget.mBoxCollider.size.x / 2;
				InPos.z = mCharacterLogic.mStandPos.z;
				var InSeq = DOTween.Sequence();
				InSeq.Append(transform.DOMove(InPos, 0.1f)).Append(
					transform.DOMove(mCharacterLogic.mStandPos, 0.1f));
			}
		}

        protected override void OnAnimationComplete(TrackEntry entry)
        {
            base.OnAnimationComplete(entry);
            // The base handler has already switched to idle, and the coroutine then pauses the
            // skeleton and reports the death.
            if (entry.Animation.Name == DeadAniName)
            {
                StartCoroutine(CRDoneAnimationDead());
            }
        }

        System.Collections.IEnumerator CRDoneAnimationDead()
        {
            Pause();
            // A zero-second wait still puts the report off to a later frame.
            yield return new WaitForSeconds(0f);
            (mCharacterLogic as EnemyLogic).OnDoneAnimationDead();
        }

        public GameObject GetDieFXPrefab()
        {
            return (mCharacterLogic as EnemyLogic).DieFXPrefab;
        }

        public GameObject GetShadowObj()
        {
            return (mCharacterLogic as EnemyLogic).ShadowObj;
        }
    }
}
