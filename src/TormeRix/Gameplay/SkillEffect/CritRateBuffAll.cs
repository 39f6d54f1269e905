/*
 * Adds Damage / 100 to the crit rate of any character that raises the shared static event, not
 * only the owner's. The subscription ends through the timer, through an outside Remove call, or
 * through OnDestroy.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class CritRateBuffAll : MonoBehaviour, ISkillEffect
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
            // The event is static, so this handler stays subscribed even if its owner is gone,
            // until this component removes it.
            CharacterLogic.OnBuffAllCritRateEvent += BuffCrit;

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
            // Example: Damage 15 adds 0.15, and two live instances add 0.3.
            _rate += mStats.Damage / 100f;
        }

        // A host destroyed before the duration ends never reaches Remove, so the handler comes
        // off the static event here as well.
        void OnDestroy()
        {
            CharacterLogic.OnBuffAllCritRateEvent -= BuffCrit;
        }

        public void Remove(){
            // Destroy later triggers OnDestroy, which unsubscribes again; removing a handler that
            // is no longer on a C# event does nothing.
            CharacterLogic.OnBuffAllCritRateEvent -= BuffCrit;
            Destroy(this);
        }
    }
}
