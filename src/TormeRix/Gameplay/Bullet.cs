/*
 * A projectile that flies along a DOTween path from its spawn point to a target position, then
 * applies its Damage. One of the three Init overloads must run before Start, because Start reads
 * mTargetPos. Targets come either from the list given to Init or, when the list is null, from
 * every hero and/or enemy matching the side flags at hit time. The bullet destroys itself after
 * dealing damage, or after its Spine animation completes when one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RalraLia;
using TormeRix.Manager;


namespace TormeRix.Gameplay
{
	public class Bullet : MonoBehaviour
	{
	    public Spine.Unity.SkeletonAnimation mSkeletonAnimation;
		List<CharacterLogic> mTargets;

		protected Vector3 mTargetPos;
		Damage mDamage;
		Skill.eTargetSide mTargetSide;

		public bool mIsStraightTrajectory = false;
        public bool mIsArrow = false;
        public GameObject[] mDisableOnHitObjects;
        public float DelayTime = 0f;
		public  float mDuration = 0.5f;


	    public void Init(Damage _dmg, CharacterLogic _target)
	    {
	        mDamage = _dmg;
			mTargets = new List<CharacterLogic>();
			mTargets.Add(_target);
			if (mTargets != null && mTargets.Count > 0)
			{
                mTargetPos = mTargets[0].transform.position;
			}
		}

		public void Init(Damage _dmg, List<CharacterLogic> _targets)
	    {
	        mDamage = _dmg;
			mTargets = _targets;
			if (mTargets != null && mTargets.Count > 0)
			{
                mTargetPos = mTargets[0].transform.position;
			}
		}

	    public void Init(Damage _dmg, Vector3 _targetPos, Skill.eTargetSide _targetSide)
	    {
	        mDamage = _dmg;
	        mTargetPos = _targetPos;
            mTargetSide = _targetSide;
	    }

	    void Start ()
	    {
			// Move
	        Vector3 startPos = transform.position;
            // The end point sits 1 to 2 units above the target and 0.1 closer on z.
            Vector3 endPos = mTargetPos + new Vector3(0, Random.Range(1f, 2f), -0.1f);
	        if (mIsStraightTrajectory)
	        {
                Vector3[] path = { startPos, endPos };
                transform.DOPath(path, mDuration).OnComplete(DealDamage);
	        }
	        else
	        {
	            // The curved path bends through a midpoint raised 2.5 to 3.5 units and shifted
	            // -0.5 to 1 on x. For example, start (0,0) and end (4,2) give a midpoint near
	            // (2,1) plus those offsets.
	            Vector3 midPos = (startPos + endPos) / 2 + new Vector3(Random.Range(-0.5f, 1f), Random.Range(2.5f, 3.5f), 0);
                Vector3[] path = { startPos, midPos, endPos };
                transform.DOPath(path, mDuration, PathType.CatmullRom).OnComplete(DealDamage);
		    }

	        if (mIsArrow)
	        {
                endPos.z = startPos.z;
                // The angle is taken in the xy plane. Acos of the normalized x component gives 0
                // to 180 degrees, and the sign flips when the target is lower. For example, from
                // (0,0) to (0,-3): cos is 0, the angle is 90, and the multiplier of -1 turns the
                // bullet to -90 degrees, pointing down.
                float cosValue = Vector3.Dot(endPos - startPos, new Vector3(1, 0, 0)) / Vector3.Distance(endPos, startPos);
	            int multiplierOfDir = 1;
	            if (startPos.y > endPos.y)
	            {
	                multiplierOfDir = -1;
	            }
                transform.Rotate(new Vector3(0, 0, multiplierOfDir * Mathf.Acos(cosValue) * Mathf.Rad2Deg));
            }
		}

	    protected void DealDamage()
	    {
            // Damage waits DelayTime seconds in a coroutine, while the hit objects are hidden at
            // once.
            StartCoroutine(CRApplyDamage(DelayTime));
			foreach (var disableObject in mDisableOnHitObjects)
			{
				disableObject.SetActive(false);
			}

            // spine bullet
            if (mSkeletonAnimation != null)
		    {
		        mSkeletonAnimation.gameObject.SetActive(true);
		        mSkeletonAnimation.timeScale = 1;
		        // A Spine bullet plays its hit animation and is destroyed only when that animation
		        // completes.
		        mSkeletonAnimation.state.Complete += track_entry =>
		        {
		            Destroy(gameObject);
		        };
            }
		}

		IEnumerator CRApplyDamage(float delay)
		{
			yield return new WaitForSeconds(delay);
			// mTargets is null only when the position overload of Init was used. The else branch
			// then picks targets by side.
			if (mTargets != null)
			{
				foreach (var target in mTargets)
				{
					if (target != null)
					{
						target.ApplyDamage(mDamage);
					}
				}
			}
			else
			{
				List<CharacterLogic> tmpTargets = new List<CharacterLogic>();
				// Side is a bit flag, so both heroes and enemies can be hit by one bullet.
				if ((mTargetSide & Skill.eTargetSide.ETS_FRIEND) != 0)
				{
					foreach (var item in Singleton<HeroesManager>.instance.Heroes)
					{
						HeroLogic hero = item.Value;
						tmpTargets.Add(hero);
					}
				}
				if ((mTargetSide & Skill.eTargetSide.ETS_ENEMY) != 0)
				{
					foreach (EnemyLogic enemy in Singleton<WavesManager>.instance.mEnemies)
					{
						tmpTargets.Add(enemy);
					}
				}

				foreach (CharacterLogic target in tmpTargets)
				{
					target.ApplyDamage(mDamage);
				}
			}

            // A Spine bullet is left for its Complete handler to destroy.
            if (mSkeletonAnimation == null)
            {
                Destroy(gameObject);
            }
		}
	}
}
