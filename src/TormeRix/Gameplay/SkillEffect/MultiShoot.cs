/*
 * Sets the owner's MultiBullet to Damage while attached and resets it to 0 on Remove. When
 * Duration is positive, a timer ends the effect.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class MultiShoot : MonoBehaviour, ISkillEffect
    {
        public SkillEffectStat Stats
        {
            get { return mStats; }
        }

        private SkillEffectStat mStats;

        private CharacterLogic mOwner;

        public void Init(CharacterLogic owner, SkillEffectStat stats)
        {
            mOwner = owner;
            mStats = stats;
        }

        void Start()
        {
            // The value is assigned rather than added, so the instance whose Start runs last
            // decides the count.
            mOwner.MultiBullet = mStats.Damage;

            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        public void Remove(){
            // This writes 0 whatever other MultiShoot instances are still attached.
            mOwner.MultiBullet = 0;
            Destroy(this);
        }
    }
}
