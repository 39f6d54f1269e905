/*
 * Raises its owner's crit rate while attached by adding Damage / 100 to the rate passed through
 * the owner's crit rate event. When Duration is positive, a timer calls Remove; otherwise the buff
 * lasts until Remove is called elsewhere. Remove unsubscribes and destroys the component, and Init
 * must run before Start.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class CritRateBuff : MonoBehaviour, ISkillEffect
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
            mOwner.OnBuffCritRateEvent += BuffCrit;

            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffCrit(ref float _rate)
        {
            // Example: Damage 10 adds 0.1 to the rate for every raise while subscribed.
            _rate += mStats.Damage / 100f;
        }

        public void Remove(){
            mOwner.OnBuffCritRateEvent -= BuffCrit;
            Destroy(this);
        }
    }
}
