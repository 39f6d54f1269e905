/*
 * Adds Damage / 100 to the HP value its owner passes by reference through the HP buff event. When
 * Duration is positive, a timer calls Remove; otherwise the buff lasts until Remove is called
 * elsewhere. Remove unsubscribes and destroys the component.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class HpBuff : MonoBehaviour, ISkillEffect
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
            mOwner.OnBuffHPEvent += BuffHp;

            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffHp(ref float _hp)
        {
            // Example: Damage 50 adds 0.5 on every raise while subscribed.
            _hp += mStats.Damage / 100f;
        }

        public void Remove(){
            mOwner.OnBuffHPEvent -= BuffHp;
            Destroy(this);
        }
    }
}
