/*
 * Serializable definition of one skill. It holds cooldown, targeting, damage, effect lists for
 * targets and allies, effect prefab placement, bullet setup and UI texts. GetUIData packs the
 * UI-facing part into a dictionary under fixed string keys.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TormeRix.Gameplay.SkillEffect;
using TormeRix.Utility;

namespace TormeRix.Gameplay {
	[Serializable]
    public class EffectInfo
    {
        public string PrefabPath;
        /// <summary>
        /// Position and Scale are plain float lists, so their length and order come from the data
        /// that fills them.
        /// </summary>
        public bool AddToObject; // true: parent = hitpoint ; false: parent = none
        public List<float> Position;
        public List<float> Scale;
    }

	[Serializable]
    public class SkillStat 
    {
        public string Name;
		public string AvatarPath;

        public float Cooldown;
        public float Duration;
        public int LevelUnlock;

        public int Drain = 0;
        public Skill.eTargetSide TargetSide;
        public int NumTarget;

        public int Damage;
        public float DelayAfterHitEvent;

        public int SkillLevel = 1;

        public string AnimationName;
        public string SkillSFX = String.Empty;

        public string SkillEvent;
        public string TrailEvent;

        public EffectInfo TrailFXInfo;
        public List<EffectInfo> OnStartFxInfo;
        public List<EffectInfo> OnHitFxInfo;            
        public List<EffectInfo> OnTargetFxInfo;

        public List<SkillEffectStat> SkillEffects;

        public int AlliesDamage;
        public List<SkillEffectStat> AlliesSkillEffects;

        public string BulletPrefabPath;
        public int NumBullet;
        public List<float> BulletSpawnPosEx;

        public int NumSpwan;

        public string Description;
        public string Price;
        public string DamageFormular;
        public string PriceFormular;
            
		public Hashtable Extra;

        /// <summary>
        /// Builds a new dictionary and loads the avatar sprite on every call; Resources.Load
        /// returns null when no sprite is found at AvatarPath.
        /// </summary>
        public Dictionary<string, object> GetUIData()
        {
            // Description takes Damage as {0}: "Deals {0}% damage" with Damage 150 becomes "Deals
            // 150% damage" followed by a newline.
            Dictionary<string, object> _data = new Dictionary<string, object>
            {
                { "SkillLevelUnlock", LevelUnlock},
                { "SkillLevel", SkillLevel},
                { "SkillName", Name },
                { "SkillAvatar", Resources.Load<Sprite>(AvatarPath) },
                { "SkillCooldown", Cooldown },
                { "SkillDescription", String.Format(Description, Damage) + "\n" }
            };

            return _data;
        }
    }
}
