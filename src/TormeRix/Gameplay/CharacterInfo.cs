/*
 * Holds the configured data for one character, hero or monster: base stats, formula strings,
 * avatar path, evolution levels and unlock price. GetUIData turns this data into a string-keyed
 * dictionary for the UI. It adds skill entries only when HeroesManager has a hero with this id,
 * and those entries use that hero's live level, skill level and upgrade price. Avatar sprites are
 * loaded from Resources under HeroAvatarPath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalraLia;
using TELVOZO.ExpressionParserBigInteger; //formulas
using TormeRix.Config;
using TormeRix.Manager;
/// <summary>
/// This class store the basic information of all character, including hero type & monster type
/// </summary>
/// 
namespace TormeRix.Gameplay
{
    [Serializable]
    public class CharacterInfo
    {
        public int id;
        public bool RangeAttack;
        public string PrefabPath = string.Empty;
        public string Name;
        public BigInteger Hp;
        public BigInteger Damage;
        public float CritChange;
        public bool Boss;
        public eHeroClass HeroClass;
        
        /// <summary>
        /// Every formular related to Character should use these variables as constants
        /// Base_DMG
        /// Base_HP
        /// Purchase_Cost
        /// Base_Speed
        /// Current_Level
        /// </summary>
        public string UpgradeFormular;
        public string DamageFormular;
        public string HPFormular;

        public string HeroAvatarPath;
        public Damage.eDamageType DamageType;
        public long UnlockPrice;
        public int StartLevel;
        public string HeroDescription;
        
        /// <summary>
        /// EHC_COUNT follows the three real classes, so its value is 3.
        /// </summary>
        public enum eHeroClass
        {
            EHC_ATTACK,
            EHC_DEFENSE,
            EHC_UTILITY,
            EHC_COUNT
        }

        public float AttackSpeed = 4;
        public float CritDamage = 1f;       //* Damage when crit happens
        public string AttackSFX = string.Empty;
        /// <summary>
        /// Indexed by evolution level; GetUIData always reads passive skills from entry 0 and the
        /// active skill from the entry for the requested level.
        /// </summary>
        public List<CharacterEvolutionLevelInfo> EvolutionLevelInfos;

        public virtual Dictionary<string,object> GetUIData(int evolutionLevel){
            Dictionary<string,object> uiData = new Dictionary<string,object>();
            if(Singleton<HeroesManager>.instance.Heroes.ContainsKey(this.id))
            {   
                var logic = Singleton<HeroesManager>.instance.Heroes[this.id];

                // Passive skills come from evolution 0 whatever level is requested. Each one gets
                // SkillId i, and SkillUnlocked becomes the string "true" once the hero's level
                // reaches its LevelUnlock, otherwise "false". The keys are spelled pasive_skill_0,
                // pasive_skill_1 and so on, and UI code must use that spelling.
                if(EvolutionLevelInfos[0].PassiveSkills != null)
                {
                    for (int i = 0; i < EvolutionLevelInfos[0].PassiveSkills.Count; i++)
                    {
                        var skillInfo = EvolutionLevelInfos[0].PassiveSkills[i].GetUIData();
                        skillInfo ["SkillId"] = i;
                            uiData[string.Format("pasive_skill_{0}", i)] = skillInfo;
                        if(logic.CharacterStat.Level >= EvolutionLevelInfos[0].PassiveSkills[i].LevelUnlock)
                            skillInfo ["SkillUnlocked"] = "true";
                        else skillInfo ["SkillUnlocked"] = "false";
                    }
                }
                var activeSkillInfo = EvolutionLevelInfos[evolutionLevel].ActiveSkill.GetUIData();
                // The active skill's level is SkillLevel[0], and this cast requires the hero's
                // stat object to be a HeroStat.
                var skillLevel = ((HeroStat)logic.CharacterStat).SkillLevel[0];
                // With FakeConfigAvailable the upgrade price is the COST_UPGRADE_SKILL of the
                // config row for the current skill level; otherwise it comes from HeroStat's skill
                // price formula.
                if(Singleton<ConfigManager>.instance.FakeConfigAvailable)
                {
                    var priceSkill = (BigInteger) Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[this.id].GetConfig(skillLevel).COST_UPGRADE_SKILL;
                    activeSkillInfo["SkillUpgradePrice"] = priceSkill;
                    activeSkillInfo["SkillUpgradeDisplayPrice"] = priceSkill.ToDisplayString();
                }
                else {
                    var priceSkill = ((HeroStat)logic.CharacterStat).GetCurrentSkillPrice();
                    activeSkillInfo ["SkillUpgradePrice"] = priceSkill;
                    activeSkillInfo ["SkillUpgradeDisplayPrice"] = priceSkill.ToDisplayString(); 
                }
                
                activeSkillInfo["SkillLevel"] = skillLevel;
                uiData["active_skill"] = activeSkillInfo;
                
            }

            // Sprite paths use evolution level + 1: for level 0 and path P they are P/1,
            // P/1_Circle and P/1_Full. The next-evolution sprite is P/2_Full while the level is
            // below HeroLogic.sMaxEvolutionLevel, and null otherwise.
            uiData ["HeroAvatar"] = Resources.Load<Sprite> (
                this.HeroAvatarPath + "/" + (evolutionLevel + 1));
            uiData ["HeroAvatarCircle"] = Resources.Load<Sprite> (
                this.HeroAvatarPath + "/" + (evolutionLevel + 1) + "_Circle");
            uiData ["HeroID"] = this.id;
            uiData ["Name"] = this.Name;
            uiData ["HeroAvatarFull"] = Resources.Load<Sprite> (
                this.HeroAvatarPath + "/" + (evolutionLevel + 1) + "_Full");
            uiData ["HeroAvatarNextEvoFull"] = (HeroLogic.sMaxEvolutionLevel > evolutionLevel) ?
                Resources.Load<Sprite> (
                this.HeroAvatarPath + "/" + (evolutionLevel + 2) + "_Full") : null;
            uiData ["HeroDescription"] = this.HeroDescription;

            // UnlockPrice is stored as a long and cast to BigInteger so it is formatted like the
            // other prices.
            var unlockPrice = (BigInteger)this.UnlockPrice;

            uiData ["UnlockPrice"] = unlockPrice;
            uiData ["UnlockPriceDisplay"] = unlockPrice.ToDisplayString ();
            uiData ["HeroUnlocked"] = Singleton<HeroesManager>.instance.IsHeroUnlocked (id) ? "true" : "false";
            return uiData;

        }

        
    }
}
