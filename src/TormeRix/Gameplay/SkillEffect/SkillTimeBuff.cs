/*
 * Shortens skill cooldowns through the owner's skill time event. Each raise multiplies the passed
 * skill's CooldownTimer by (1 - Damage / 100) and clamps the result at zero. When Duration is
 * positive, a timer calls Remove; otherwise the buff lasts until Remove is called elsewhere.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay.SkillEffect
{
    public class SkillTimeBuff : MonoBehaviour, ISkillEffect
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
            mOwner.OnBuffSkillTimeEvent += BuffSkillTime;

            if(mStats.Duration > 0)
                StartCoroutine(WaitToEndDuration());
        }

        IEnumerator WaitToEndDuration()
        {
            yield return new WaitForSeconds(mStats.Duration);
            Remove();
        }

        void BuffSkillTime(ref Skill _skill)
        {
            // Example: Damage 30 on a timer of 10 gives 10 × 0.7 = 7; each raise applies the
            // factor again to the current value.
            float _time = _skill.CooldownTimer * (1f - mStats.Damage / 100f);
            // Damage above 100 turns the factor negative: 150 on a timer of 10 gives -5, which is
            // clamped to 0.
            if(_time < 0)
                _time = 0;

            _skill.CooldownTimer = _time;
        }

        public void Remove(){
            mOwner.OnBuffSkillTimeEvent -= BuffSkillTime;
            Destroy(this);
        }
    }
}
