using System.Collections;
using UnityEngine;
using RalraLia;

namespace TormeRix.Gameplay.SkillEffect
{
    /// <summary>
    /// While active, scales every damage the owner receives by Damage percent: 200 doubles it and
    /// 50 halves it. The effect removes itself after Duration seconds.
    /// </summary>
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
            // The handler is attached in Start, not Init, so Init must run in the same frame as
            // AddComponent.
            mOwner.OnApplyDamageEvent += MultiDamage;
            StartCoroutine(WaitToEndDuration());
        }
        private IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();            
        }

        private void MultiDamage(ref Damage _dmg)
        {
            // Damage is cast to BigInteger before the multiply, so any fractional percent is
            // dropped.
            _dmg.DamageValue = _dmg.DamageValue * (BigInteger)mStats.Damage / (BigInteger)100;

        }

        public void Remove()
        {
             mOwner.OnApplyDamageEvent -= MultiDamage;
            UnityEngine.Object.Destroy(this);
        }
    }
}
