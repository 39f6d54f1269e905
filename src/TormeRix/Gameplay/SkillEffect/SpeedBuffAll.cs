using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    /// <summary>
    /// Subscribes to the static speed event, so every character gains Damage/100 while this
    /// instance lives.
    /// </summary>
    public class SpeedBuffAll : MonoBehaviour, ISkillEffect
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
            CharacterLogic.OnBuffAllSpeedEvent += BuffSpeed;

            // Two live instances add twice, and without a positive Duration the handler stays on
            // the static event until Remove or destroy.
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
            _speed += mStats.Damage / 100f;
        }

        // A host destroyed before the duration ends never reaches Remove, so the handler comes
        // off the static event here as well.
        void OnDestroy()
        {
            CharacterLogic.OnBuffAllSpeedEvent -= BuffSpeed;
        }

        public void Remove(){
            CharacterLogic.OnBuffAllSpeedEvent -= BuffSpeed;
            Destroy(this);
        }
    }
}
