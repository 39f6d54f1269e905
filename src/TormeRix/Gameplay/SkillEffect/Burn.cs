/*
 * Applies a flat Damage value to its owner once per second until Duration elapses, then removes
 * itself. The Damage is built once in Init, so every tick reuses the same object, and both
 * coroutines end when Remove destroys the component.
 */
using System;
using System.Collections;
using UnityEngine;
using RalraLia;

namespace TormeRix.Gameplay.SkillEffect
{
    public class Burn : MonoBehaviour, ISkillEffect
    {
        private SkillEffectStat mStats;
        private CharacterLogic mOwner;

        private Damage DamageEverySecond;

        public SkillEffectStat Stats
        {
            get { return mStats; }
        }
                
        public void Init(CharacterLogic owner, SkillEffectStat stats)
        {
            mOwner = owner;
            mStats = stats;

            DamageEverySecond = new Damage((BigInteger)mStats.Damage, Damage.eDamageType.EDT_Normal, false, false);
        }

        private void Start()
        {
            StartCoroutine(CRDealDamagePerSeconds());
            StartCoroutine(WaitToEndDuration());
        }

        private IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        /// <summary>
        /// The first tick comes one second after Start, so a Duration of 3.5 gives ticks at 1, 2
        /// and 3 seconds.
        /// </summary>
        private IEnumerator CRDealDamagePerSeconds()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                mOwner.ApplyDamage(DamageEverySecond);
            }
        }

        public void Remove()
        {
            UnityEngine.Object.Destroy(this);
        }
    }
}
