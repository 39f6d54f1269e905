using System;
using System.Collections.Generic;

namespace TormeRix.Gameplay
{
	/// <summary>
	/// Serializable data for one hero evolution level. It holds the bullet prefab and its spawn
	/// offsets, the active and passive skill stats, and the paths for graphic, trail, hit effects,
	/// skin and mirror hero. The trail and hit-effect paths default to empty.
	/// </summary>
	[Serializable]
	public class CharacterEvolutionLevelInfo
	{
        public string BulletPrefabPath;
        public List<float> BulletSpawnPosEx;
        public SkillStat ActiveSkill;
        public List<SkillStat> PassiveSkills;
		public string HeroGraphicPrefabPath;
		public string TrailAttackPrefabPath = string.Empty;
		public string NormalAttackHitEffectOnTarget = string.Empty;
		public string CritAttackHitEffectOnTarget = string.Empty;
		public string SkinName;
        public string MirrorHeroPrefabPath;
	}
}
