/*
 * Changes an enemy's GoldFactor directly rather than through an event. Start adds Damage / 100,
 * and Remove subtracts the same amount before destroying the component. The timer starts whatever
 * Duration holds.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class GoldBrand : MonoBehaviour, ISkillEffect
    {
        public SkillEffectStat Stats
        {
            get { return mStats; }
        }

        private SkillEffectStat mStats;

        private EnemyLogic mOwner;

        public void Init(CharacterLogic owner, SkillEffectStat stats)
        {
            // An `as` cast yields null when the owner is not an EnemyLogic.
            mOwner = owner as EnemyLogic;
            mStats = stats;
        }

        void Start()
        {
            mOwner.GoldFactor += mStats.Damage / 100f;
            StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        public void Remove(){
            // A destroyed owner also compares equal to null in Unity, so the factor is only
            // restored on a live enemy.
            if(mOwner != null)
                mOwner.GoldFactor -= mStats.Damage / 100f;
            Destroy(this);
        }
    }
}
