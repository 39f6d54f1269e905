/*
 * Holds a passive skill that, once its owner reaches the unlock level, adds one effect component
 * per configured effect to the owner and removes them all again on deactivation. Init must run
 * before ActiveSkill, and mIsActive keeps repeated activate or deactivate calls from adding or
 * removing effects twice.
 */
using System.Collections.Generic;
using UnityEngine;
using RalraLia;

namespace TormeRix.Gameplay
{
    public class PassiveSkill
    {
        protected SkillStat mStat;
        protected CharacterLogic mOwner;
        private bool mIsActive;
        private List<ISkillEffect> mEffects = new List<ISkillEffect>();

        public SkillStat Stat
        {
            get { return mStat; }
        }

        public virtual void Init(SkillStat _stat, CharacterLogic _owner)
        {
            mStat = _stat;
            mOwner = _owner;
        }

        public void ActiveSkill()
        {
            // Below LevelUnlock the call does nothing and leaves the skill inactive, so it has to
            // be called again after a level up.
            if(mIsActive || mOwner.CharacterStat.Level < mStat.LevelUnlock)
            {
                return;
            }

            mIsActive = true;
            foreach (var effect in this.mStat.SkillEffects)
            {
                ISkillEffect t_SkillEffect = mOwner.gameObject.AddComponent(System.Type.GetType("TormeRix.Gameplay.SkillEffect." + effect.ClassName)) as ISkillEffect;
                t_SkillEffect.Init(mOwner, effect);

                mEffects.Add(t_SkillEffect);
            }
        }

        public void DeActiveSkill()
        {
            if (!mIsActive)
            {
                return;
            }

            while(mEffects.Count > 0)
            {
                ISkillEffect effect = mEffects[0];
                mEffects.Remove(effect);
                effect.Remove();
            }
            mEffects.Clear();

            mIsActive = false;
        }
    }
}
