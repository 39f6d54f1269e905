/*
 * Scales every damage passing through its owner's apply-damage event by a percentage for a fixed
 * time. Start subscribes MultiDamage to that event and starts a timer that calls Remove, which
 * unsubscribes and destroys the component. Init must run before Start, since Start reads the owner
 * and the duration.
 */
using System.Collections;
using UnityEngine;
using RalraLia;

namespace TormeRix.Gameplay.SkillEffect
{
    public class Brand : MonoBehaviour, ISkillEffect
    {
        private SkillEffectStat mStats;
        private CharacterLogic mOwner;

        public SkillEffectStat Stats
        {
            get { return mStats; }
        }

        public void Init(CharacterLogic owner, SkillEffectStat stats)
        {
            mOwner = owner;
            mStats = stats;
        }

        private void Start()
        {
            mOwner.OnApplyDamageEvent += MultiDamage;
            StartCoroutine(WaitToEndDuration());
        }
        private IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();            
        }

        /// <summary>
        /// With Damage 200, a 50 damage hit becomes 50 × 200 / 100 = 100, and the other fields are
        /// copied unchanged.
        /// </summary>
        private void MultiDamage(ref Damage _dmg)
        {
            // A new Damage replaces the passed one, so a Damage shared by several targets or
            // ticks is scaled once per hit.
            Damage scaled = new Damage(_dmg.DamageValue * (BigInteger)mStats.Damage / (BigInteger)100, _dmg.DamageType, _dmg.IsCrit, _dmg.IsSkillDamage);
            scaled.DamagePercent = _dmg.DamagePercent;
            scaled.CritDamPercent = _dmg.CritDamPercent;
            scaled.Effects = _dmg.Effects;
            scaled.mOnHitEffectPrefab = _dmg.mOnHitEffectPrefab;
            _dmg = scaled;

        }

        public void Remove()
        {
             mOwner.OnApplyDamageEvent -= MultiDamage;
            UnityEngine.Object.Destroy(this);
        }
    }
}
