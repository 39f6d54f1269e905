/*
 * Raises its owner's crit damage while attached. Start subscribes to the owner's crit damage
 * event, and each raise adds Damage / 100 to the rate passed by reference. When Duration is
 * positive, a timer calls Remove; otherwise the buff stays until Remove is called from elsewhere.
 * Remove unsubscribes and destroys the component. Init must run before Start.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class CritDamBuff : MonoBehaviour, ISkillEffect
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
            mOwner.OnBuffCritDamEvent += BuffCrit;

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
            // Example: Damage 25 adds 0.25, and each live instance adds its own share.
            _rate += mStats.Damage / 100f;
        }

        public void Remove(){
            mOwner.OnBuffCritDamEvent -= BuffCrit;            
            Destroy(this);
        }
    }
}
