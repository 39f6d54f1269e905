/*
 * Adds hero behaviour on top of CharacterGraphic: leader auras, crit attacks, melee dashes to the
 * target, and attack requests that speed up a playing animation instead of cutting it. mCanSkipAni
 * turns true at the hit event and false when the next attack starts, so a new attack may interrupt
 * only after the hit has landed. Before the hit, a new attack triples the speed, and
 * mContinueAttack keeps that speed through one more completion.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;

namespace TormeRix.Gameplay
{
	public class HeroGraphic : CharacterGraphic
	{

		private bool mCanSkipAni = false; //Attack long aniation can skip it

		bool mContinueAttack = false;

		public GameObject[] LeaderAuras;

		public void SetLeader(bool isLeader)
		{
			foreach (var go in LeaderAuras)
			{
				go.SetActive(isLeader);
			}
		}

		public void SetSkin(string skin)
		{
		}

		public override void Init()
		{
			base.Init();
			SetLeader((mCharacterLogic as HeroLogic).IsLeader());
		}

		protected override void OnAnimationComplete(Spine.TrackEntry entry)
		{
			if (mContinueAttack)
			{
				mContinueAttack = false;
			}
			else
			{
				mSkeletonAnimation.timeScale = 1f;
			}
			base.OnAnimationComplete(entry);
		}

		public override void NormalAttack(bool isCrit = false)
		{
			// Only a non-leader hero with a crit animation plays a crit; other calls use normal
			// attack handling, and ClearTracks cuts off whatever was playing.
			if (isCrit && !(mCharacterLogic as HeroLogic).IsLeader() && !string.IsNullOrEmpty(mCritAttackAniName))
			{
				mSkeletonAnimation.state.ClearTracks();
				mSkeletonAnimation.state.SetAnimation(0, mCritAttackAniName, false);
			}
			else
			{
				if (mSkeletonAnimation.AnimationName == mIdleAniName || mCanSkipAni)
				{
					mSkeletonAnimation.state.ClearTracks();
					mSkeletonAnimation.state.SetAnimation(0, mAttackAniName[mAttackCounter], false);
				}
				else if (mSkeletonAnimation.AnimationName != mIdleAniName && !mCanSkipAni)
				{
					// An attack requested before the hit event speeds up the current animation
					// rather than starting a new one.
					mSkeletonAnimation.timeScale = 3;
					mContinueAttack = true;
				}
			}

		}

		protected override void OnAnimationStart(Spine.TrackEntry entry)
		{
			base.OnAnimationStart(entry);
			if (Array.FindIndex(mAttackAniName, w => w.Equals(mSkeletonAnimation.AnimationName)) >= 0)
			{
				if (!mCharacterInfo.RangeAttack)
				{
					var lastPos = mCharacterLogic.AttackTarget.mStandPos;
					// Places the hero's center half its own collider width left of the target's
					// left collider edge and 0.05 below the target, moving there in 0.1 seconds.
					lastPos.x = mCharacterLogic.AttackTarget.mBoxCollider.bounds.min.x - mCharacterLogic.mBoxCollider.bounds.size.x / 2;
					lastPos.y = mCharacterLogic.AttackTarget.transform.position.y - 0.05f;
					mCharacterLogic.transform.DOMove(lastPos, 0.1f);
				}
				mCanSkipAni = false;
			}
		}

		protected override void OnAnimationEvent(Spine.TrackEntry entry, Spine.Event e)
		{
			base.OnAnimationEvent(entry, e);
			if (!string.IsNullOrEmpty(mNormalAttackEvent) && e.Data.Name == mNormalAttackEvent)
			{
				mCanSkipAni = true;
			}

			// A "Move" event in any animation moves the hero the same way, over 0.15 seconds.
			if (e.Data.Name == "Move")
			{
				var InLastPos = mCharacterLogic.AttackTarget.mStandPos;
				InLastPos.x = mCharacterLogic.AttackTarget.mBoxCollider.bounds.min.x - mCharacterLogic.mBoxCollider.bounds.size.x / 2;
				InLastPos.y = mCharacterLogic.AttackTarget.transform.position.y - 0.05f;
				mCharacterLogic.transform.DOMove(InLastPos, 0.15f);
			}
		}

		public override void OnDead()
		{
			mSkeletonAnimation.state.SetAnimation(0, mIdleAniName, true);
			DOTween.Kill(transform);

			// A dead hero is pushed 10000 units along local z; OnReborn sets z back to 0.
			transform.localPosition += new Vector3(0, 0, 10000);
			base.OnDead();
		}

		public override void OnReborn()
		{
			var InPosition = transform.localPosition;
			InPosition.z = 0f;
			transform.localPosition = InPosition;
			base.OnReborn();
		}
	}
}
