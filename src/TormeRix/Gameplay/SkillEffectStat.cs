/*
 * Serializable settings for one skill effect; the effects read Duration as seconds and mostly read
 * Damage as a percent.
 */
using System;
using System.Collections;

namespace TormeRix.Gameplay
{
	[Serializable]
	public class SkillEffectStat
	{
	    public string ClassName;
        public int Damage;
        public float Duration;
        public string GraphicEffect;
		public Hashtable Extra;
	}
}
