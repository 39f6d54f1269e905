using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    /// <summary>
    /// The static event applies the bonus to every character, not just the owner, and the
    /// subscription outlives any one character until Remove runs or this component is
    /// destroyed.
    /// </summary>
    public class CritDamBuffAll : MonoBehaviour, ISkillEffect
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
            // Each instance subscribes separately, so two live copies stack, for example 2 × 0.3 =
            // 0.6.
            CharacterLogic.OnBuffAllCritDamEvent += BuffCrit;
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
            _rate += mStats.Damage / 100f;
        }

        // A host destroyed before the duration ends never reaches Remove, so the handler comes
        // off the static event here as well.
        void OnDestroy()
        {
            CharacterLogic.OnBuffAllCritDamEvent -= BuffCrit;
        }

        /// <summary>
        /// The handler must come off the static event here, or it keeps buffing after this
        /// component is gone.
        /// </summary>
        public void Remove(){
            CharacterLogic.OnBuffAllCritDamEvent -= BuffCrit;
            Destroy(this);
        }
    }
}
