using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    /// <summary>
    /// Adds Damage/100 to DamagePercent for every character through the static event, rather than
    /// multiplying the value the way DamageBuff does.
    /// </summary>
    public class DamageBuffAll : MonoBehaviour, ISkillEffect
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
            CharacterLogic.OnBuffAllAttackEvent += BuffDamege;
            // A Duration of zero or less keeps the buff until Remove or destroy; two live instances
            // add twice.
            if(mStats.Duration > 0)
            {
                StartCoroutine(WaitToEndDuration());
            }                
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffDamege(ref Damage _dmg)
        {
            // Damage 30 adds 0.3 to DamagePercent.
            _dmg.DamagePercent += (mStats.Damage / 100f);
        }

        // A host destroyed before the duration ends never reaches Remove, so the handler comes
        // off the static event here as well.
        void OnDestroy()
        {
            CharacterLogic.OnBuffAllAttackEvent -= BuffDamege;
        }

        public void Remove(){
            CharacterLogic.OnBuffAllAttackEvent -= BuffDamege;
            Destroy(this);            
        }
    }
}
