/*
 * Adds Damage / 100 to the speed value its owner passes by reference through the speed buff event.
 * When Duration is positive, a timer calls Remove; otherwise the buff lasts until Remove is called
 * elsewhere.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class SpeedBuff : MonoBehaviour, ISkillEffect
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
            mOwner.OnBuffSpeedEvent += BuffSpeed;

            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffSpeed(ref float _speed)
        {
            // Example: Damage 20 adds 0.2, and each live instance adds its own share.
            _speed += mStats.Damage / 100f;
        }

        public void Remove(){
            mOwner.OnBuffSpeedEvent -= BuffSpeed;
            Destroy(this);
        }
    }
}
