/*
 * Scales the damage of its owner's attacks while attached by multiplying each Damage passed by
 * reference through the owner's attack event. When Duration is positive, a timer calls Remove;
 * otherwise the buff lasts until Remove is called elsewhere. Init must run before Start.
 */
using System.Collections;
using UnityEngine;
using RalraLia;

namespace TormeRix.Gameplay.SkillEffect
{
    public class DamageBuff : MonoBehaviour, ISkillEffect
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
            mOwner.OnBuffAttackEvent += BuffDamege;

            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());

        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffDamege(ref Damage _dmg)
        {
            // This is multiplicative: Damage 20 gives ×1.2, and two live instances compound to 1.2
            // × 1.2 = 1.44.
            _dmg.DamageValue *= 1f + mStats.Damage / 100f;
        }

        public void Remove(){
            mOwner.OnBuffAttackEvent -= BuffDamege;
            Destroy(this);
        }
    }
}
