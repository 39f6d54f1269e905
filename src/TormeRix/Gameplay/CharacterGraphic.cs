/*
 * Connects a character's Spine skeleton to its CharacterLogic. Init caches the skeleton, the logic
 * from the parent object and its CharacterInfo. Start then subscribes to the animation state's
 * start, complete and event callbacks, forwarding only those for the current track 0 entry to
 * virtual handlers. Init must run before Start, because Start skips the subscriptions while the
 * skeleton is still null. Attack and skill animations play on track 0, and their events tell the
 * logic when a hit lands, advance the combo, spawn trails and apply skills; when an animation
 * completes, the character returns to idle.
 */
using System;
using RalraLia;
using Spine;
using Spine.Unity;
using TormeRix.Manager;
using UnityEngine;
using DG.Tweening;
using Event = Spine.Event;

namespace TormeRix.Gameplay
{
	public class CharacterGraphic : MonoBehaviour
	{
		protected SkeletonAnimation mSkeletonAnimation;
		public SkeletonAnimation SkeletonAnimation{ get{ return mSkeletonAnimation; }}
		protected CharacterLogic mCharacterLogic;

		protected CharacterInfo mCharacterInfo;
		[SpineEvent]
		public string mNormalAttackEvent;
		[SpineEvent]
		public string mTrailEvent;
		[SpineAnimation]
		public string[] mAttackAniName;
		[SpineAnimation]
		public string mIdleAniName;
		[SpineAnimation]
		public string mCritAttackAniName;
        /// <summary>
        /// Index into mAttackAniName of the next normal attack; it advances on each hit event.
        /// </summary>
        protected int mAttackCounter = 0;

		AttackTrail mTrailPrefab;

		private void Start()
		{
			if (mSkeletonAnimation != null)
			{
				// The comparison with the current track 0 entry drops callbacks from entries that
				// were replaced or that play on other tracks.
				mSkeletonAnimation.state.Complete += (entry) =>
				{
					if (mSkeletonAnimation.AnimationState.GetCurrent(0) != entry)
					{
						return;
					}
					OnAnimationComplete(entry);
				};
				mSkeletonAnimation.state.Start += (entry) =>
				{
					if (mSkeletonAnimation.AnimationState.GetCurrent(0) != entry) {
						return;
					}
					OnAnimationStart(entry);

				};
				mSkeletonAnimation.state.Event += (entry, e) =>
				{
					if (mSkeletonAnimation.AnimationState.GetCurrent(0) != entry)
					{
						return;
					}

					OnAnimationEvent(entry, e);
				};
			}

		}

		public virtual void Init()
		{
			mSkeletonAnimation = GetComponent<SkeletonAnimation>();
			// The graphic must be a child of the object that holds CharacterLogic.
			mCharacterLogic = transform.parent.GetComponent<CharacterLogic>();
			mCharacterInfo = mCharacterLogic.CharacterInfo;
			// The current evolution level is used as the index into EvolutionLevelInfos, and the
			// trail prefab is loaded only here, so it changes only when Init runs again.
			if (mCharacterInfo != null && mCharacterInfo.EvolutionLevelInfos != null && 
				mCharacterInfo.EvolutionLevelInfos.Count > 0 && 
				!string.IsNullOrEmpty(mCharacterInfo.EvolutionLevelInfos[mCharacterLogic.CharacterStat.EvolutionLevel].TrailAttackPrefabPath))
			{
				mTrailPrefab = Resources.Load<AttackTrail>(mCharacterInfo.EvolutionLevelInfos[mCharacterLogic.CharacterStat.EvolutionLevel].TrailAttackPrefabPath);
			}
		}

		public virtual void NormalAttack(bool isCrit = false)
		{
			if (mSkeletonAnimation != null)
			{
				// The hit is reported later from the event handler; with no skeleton, the logic is
				// told at once.
				mSkeletonAnimation.state.SetAnimation(0, mAttackAniName[mAttackCounter], false);
			}
			else
			{
				mCharacterLogic.OnDoneNormalAttackAni();
			}
		}

		public void SetTintColor(Color color)
		{
			if (mSkeletonAnimation != null)
			{
				mSkeletonAnimation.Skeleton.SetColor(color);
			}
		}

		protected virtual void OnAnimationComplete(TrackEntry entry)
		{
			// Melee characters tween back to their stand position in 0.1 seconds after any track 0
			// animation ends.
			if (!mCharacterInfo.RangeAttack)
			{
				mCharacterLogic.transform.DOMove(mCharacterLogic.mStandPos, 0.1f);
			}

			// A looping idle fires Complete on each loop, so this check keeps idle from
			// restarting; any other finished animation falls back to looping idle.
			if (mSkeletonAnimation.AnimationName != mIdleAniName)
			{
				mSkeletonAnimation.state.SetAnimation(0, mIdleAniName, true);
			}
			// A finished animation while a skill is active ends that skill.
			if (mCharacterLogic.CurrentSkill != null)
			{
				mCharacterLogic.EndSkill();
			}
		}

		protected virtual void OnAnimationStart(TrackEntry entry)
		{
		}

		protected virtual void OnAnimationEvent(TrackEntry entry, Event e)
		{
			// Attack events count only while a normal or crit attack animation is playing.
			if (Array.FindIndex(mAttackAniName, w => w.Equals(mSkeletonAnimation.AnimationName)) >= 0 ||
				(!string.IsNullOrEmpty(mCritAttackAniName) && mSkeletonAnimation.AnimationName.Equals(mCritAttackAniName)))
			{
				if (!string.IsNullOrEmpty(mNormalAttackEvent) &&  e.Data.Name == mNormalAttackEvent)
				{
					mCharacterLogic.OnDoneNormalAttackAni();
					// The combo wraps: with three attack names the counter runs 0, 1, 2, 0.
					mAttackCounter = (mAttackCounter + 1) % mAttackAniName.Length;
				}
				else if (!string.IsNullOrEmpty(mTrailEvent) && e.Data.Name == mTrailEvent && mTrailPrefab != null)
				{
					// The trail is parented under this graphic at local z -0.1 and unit scale,
					// keeping its local transform.
					var InTrail = Instantiate(mTrailPrefab);
					InTrail.transform.SetParent(transform, false);
					InTrail.transform.localPosition = new Vector3(0, 0, -0.1f);
					InTrail.transform.localScale = Vector3.one;
					if (!string.IsNullOrEmpty(mCritAttackAniName) && mSkeletonAnimation.AnimationName.Equals(mCritAttackAniName))
					{
						// Crit trails use the index after the last normal attack, e.g. 3 with
						// three attack names.
						InTrail.AttackCounter = mAttackAniName.Length;
					}
					else
					{
						InTrail.AttackCounter = mAttackCounter;
					}
				}
			}

			// Skill events are checked during any animation: a match with SkillEvent applies the
			// skill, otherwise a match with TrailEvent spawns the skill's trail effect.
			if (mCharacterLogic.CurrentSkill != null && e.Data.Name == mCharacterLogic.CurrentSkill.Stat.SkillEvent)
			{
				mCharacterLogic.EventApplySkill();
			}
			else if (mCharacterLogic.CurrentSkill != null && e.Data.Name == mCharacterLogic.CurrentSkill.Stat.TrailEvent)
			{
				mCharacterLogic.AddEffectPrefab(mCharacterLogic.CurrentSkill.Stat.TrailFXInfo);
			}
		}

		public void PlaySkill(SkillStat _stat)
		{
			if (mSkeletonAnimation != null)
			{
				// Resets the speed so the skill does not run at a tripled or paused scale left
				// from earlier.
				mSkeletonAnimation.timeScale = 1f;
				mSkeletonAnimation.state.SetAnimation(0, _stat.AnimationName, false);
			}
			else
			{
				Debug.LogError("CharacterGraphic::PlaySkill");
			}
		}

		private void Update()
		{
			if (mCharacterLogic.HPBar != null && mSkeletonAnimation != null)
			{
				var InHPLocalPosition = mCharacterLogic.HPBar.transform.localPosition;
				// Keeps the HP bar 0.2 units above the top of the skeleton's current bounds on
				// every frame.
				InHPLocalPosition.y = mSkeletonAnimation.BoundingBox.max.y + 0.2f;
				mCharacterLogic.HPBar.transform.localPosition = InHPLocalPosition;
			}
		}

		private float fSaveTimeScale = 1.0f;
		public void Pause()
		{
			if (mSkeletonAnimation != null)
			{
				// A zero scale is never saved, so a second Pause still lets Unpause restore the
				// speed from before the pause.
				fSaveTimeScale = mSkeletonAnimation.timeScale == 0 ? fSaveTimeScale : mSkeletonAnimation.timeScale;
				mSkeletonAnimation.timeScale = 0f;
			}
		}

		public void Unpause()
		{
			if (mSkeletonAnimation != null)
			{
				mSkeletonAnimation.timeScale = fSaveTimeScale;
			}
		}

		public virtual void OnDead()
		{
		}
		public virtual void OnHit()
		{
		}
		public virtual void OnReborn()
		{
		}
	}
}
