/*
 * Keeps a character's runtime stats. The base class holds hp, damage, level and flags, and
 * HeroStat adds next-level values, the upgrade price, skill levels, equipment and evolution
 * pieces. Every HeroStat number comes from one of two sources, chosen by
 * ConfigManager.FakeConfigAvailable: rows of the per-hero level table fetched with
 * GetConfig(level), or CharacterInfo formula strings evaluated by ExpressionParser with named
 * constants. Init must run before LevelUp, SkillUp or the UI reads, because those rely on
 * DamageUpgradePrice and SkillLevel. Gold is spent through GameDataManager.
 */
using System;
using System.Collections.Generic;
using RalraLia;
using UnityEngine;
using TormeRix.Manager;
using TormeRix.Config;
using TELVOZO.ExpressionParserBigInteger;
using TormeRix.Extensions;

namespace TormeRix.Gameplay
{
    [Serializable]
    public class CharacterStat{

        public BigInteger Hp;
        public int Level;
        public int Armor;
        public BigInteger Damage;
        public float AttackSpeed;
        public bool Died;
        public int EvolutionLevel;

        public CharacterStat(){
            this.Hp = new BigInteger();
            this.Level = 0;
            this.Armor = 0;
            this.Died = false;
        }

        /// <summary>
        /// Adds this stat's entries to the caller's dictionary; HeroStat calls this first and then
        /// adds its own keys.
        /// </summary>
        public virtual void GetUIData(ref Dictionary<string,object> uiData){
            uiData["Level"] = Level;
            uiData["CurrentDamageDisplay"] = this.Damage.ToDisplayString();
        }
    }

    [Serializable]
    public class HeroStat : CharacterStat
    {
        public int HeroID;

        public bool IsLeader;

        /// <summary>
        /// Entry 0 is the active skill level read by the skill price and by
        /// CharacterInfo.GetUIData. Init sets the list to a single 1 when it is null or empty.
        /// </summary>
        public List<int> SkillLevel;

        public BigInteger NextLevelHp;
        public BigInteger NextLevelDamage;
        public BigInteger DamageUpgradePrice;

        /// <summary>
        /// Ids of equipped items; mEquipment holds the matching runtime Equipment objects, which
        /// InitEquipedItems rebuilds from these ids.
        /// </summary>
        public List<int> EquipedItems;

        public HeroStat(){
            this.NextLevelHp = 0;
            this.NextLevelDamage = 0;
            this.EquipedItems = new List<int>();
            this.mEquipment = new List<Equipment>();

        }

        public override void GetUIData(ref Dictionary<string, object> uiData)
        {
            base.GetUIData(ref uiData);
            uiData["IsLeader"] = IsLeader ? "true": "false";
            // Shows the gain from the next level: Damage 100 and NextLevelDamage 130 display a
            // bonus of 30.
            uiData["NextLevelBonusDamageDisplay"] = (NextLevelDamage - this.Damage).ToDisplayString();
            uiData["NextLevelDamageDisplay"] = NextLevelDamage.ToDisplayString();
            uiData["Gold2Upgrade"] = this.DamageUpgradePrice;
            uiData["Gold2UpgradeDisplay"] = this.DamageUpgradePrice.ToDisplayString();
            uiData["Relic"] = this.EvolutionPieceCollected;
        }
    
        public void Init(CharacterInfo heroInfor, int targetLevel){
            if(Singleton<ConfigManager>.instance.FakeConfigAvailable)
            {
                
                var heroID = heroInfor.id;
                
                // Rows targetLevel and targetLevel + 1 supply the current and next-level values.
                // For level 5, row 5 gives HP, DMG, SPD and the upgrade cost, and row 6 gives the
                // next-level HP and DMG.
                var currentData = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[heroID].GetConfig(targetLevel);
            
                var nextLvData = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[heroID].GetConfig(targetLevel + 1);

                var hero = Singleton<HeroesManager>.instance.GetCreatedHero(heroID);
                
                AttackSpeed = currentData.SPD;

                this.Hp = currentData.HP;
                this.NextLevelHp = nextLvData.HP;
            
                this.Damage = currentData.DMG;
                this.NextLevelDamage = nextLvData.DMG;
                this.DamageUpgradePrice = currentData.COST_UPGRADE;
                this.Level = targetLevel;

                if (SkillLevel == null || this.SkillLevel.Count <= 0) {
                    this.SkillLevel = new List<int>();
                    this.SkillLevel.Add(1);
                }

                // Skill rows are looked up by skill level in the same level table. Their damage
                // and cooldown are written into the ActiveSkill of every evolution level of the
                // created hero's CharacterInfo. Each pass overwrites all of those skills, so the
                // last entry of SkillLevel decides the final values.
                foreach (var skillLevl in this.SkillLevel) {
                    currentData = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[heroID].GetConfig(skillLevl);
                    foreach (var evol in hero.CharacterInfo.EvolutionLevelInfos) {
                        evol.ActiveSkill.Damage = currentData.SKILL_DMG;
                        evol.ActiveSkill.Cooldown = currentData.SKILL_CD;
                        evol.ActiveSkill.SkillLevel = skillLevl;
                    }
                }
            }
            else
            {
                AttackSpeed = heroInfor.AttackSpeed;
                Level = targetLevel;
                var expressionParser = new ExpressionParser();

                expressionParser.AddConst("Base_DMG", ()=> { return heroInfor.Damage; } );
                expressionParser.AddConst("Base_HP", ()=> {  return heroInfor.Hp; });
                // Current_Level is first Level + 1, so the formulas give next-level values. When
                // Level is above 1 it is registered again as Level to get the current values. At
                // level 3 the next values use 4 and the current ones use 3; at level 1 or 0 the
                // current values are the base Hp and Damage.
                expressionParser.AddConst("Current_Level", ()=> { return Level + 1; } );
                NextLevelDamage = expressionParser.EvaluateExpression(heroInfor.DamageFormular).Value;
                NextLevelHp = expressionParser.EvaluateExpression(heroInfor.HPFormular).Value;
                if(Level > 1)
                {
                    expressionParser.AddConst("Current_Level", ()=> { return Level; } );
                    Damage = expressionParser.EvaluateExpression(heroInfor.DamageFormular).Value;
                    Hp = expressionParser.EvaluateExpression(heroInfor.HPFormular).Value;
                }
                else
                {
                    Hp = heroInfor.Hp;
                    Damage = heroInfor.Damage;
                }
                // The price formula sees whichever Current_Level was set last: Level when it is
                // above 1, otherwise Level + 1, so level 1 is priced at 2. Purchase_Cost is fixed
                // at 10, and Base_Speed is the attack speed cast to BigInteger.
                expressionParser.AddConst("Purchase_Cost", ()=> { return 10; } );
                expressionParser.AddConst("Base_Speed", ()=> { return (BigInteger)heroInfor.AttackSpeed; } );
                DamageUpgradePrice = expressionParser.EvaluateExpression(heroInfor.UpgradeFormular).Value;
                if (SkillLevel == null || this.SkillLevel.Count <= 0) {
                    this.SkillLevel = new List<int>();
                    this.SkillLevel.Add(1);
                }
            }
           

            

            
        }

        /// <summary>
        /// Rebuilds runtime Equipment from the saved ids. Ids missing from the inventory are
        /// skipped but stay in EquipedItems. The method appends to mEquipment without clearing it,
        /// so each call adds another object per id.
        /// </summary>
        public void InitEquipedItems(){
            var inventory = RalraLia.SingletonMono<InventoryManager>.instance.GetEquipmentList();
            foreach(int id in this.EquipedItems)
            {
                if(!inventory.ContainsKey(id))
                    continue;
                var equipment = new Equipment(id,inventory[id],this);
                this.mEquipment.Add(equipment);
            }
        }


        /// <summary>
        /// Returns without change if gold is short. The price is captured before the fields are
        /// recomputed, so the old level's price is charged, and gold is taken only after the new
        /// stats are set.
        /// </summary>
        public void LevelUp(CharacterInfo heroInfo){
            var currentGold = RalraLia.SingletonMono<GameDataManager>.instance.GetCurrentGold();
            if(currentGold < DamageUpgradePrice)
                return;
            var priceToUpgrade = this.DamageUpgradePrice;
            if(Singleton<ConfigManager>.instance.FakeConfigAvailable)
            {
                // Rows Level + 1 and Level + 2 become the current and next values: at level 5, row
                // 6 is applied, row 7 gives the next values, and Level becomes 6.
                var config = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[this.HeroID].GetConfig(this.Level + 1);
                var nextConfig = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[this.HeroID].GetConfig(this.Level + 2);
                AttackSpeed = config.SPD;
                Hp = config.HP;
                NextLevelHp = nextConfig.HP; 
                Damage = config.DMG;
                DamageUpgradePrice = config.COST_UPGRADE;
                NextLevelDamage = nextConfig.DMG;
                Level ++;
            }
            else
            {
                // Level rises before the formulas run, so they are evaluated exactly as in Init,
                // but for the new level.
                Level ++;
                var expressionParser = new ExpressionParser();

                expressionParser.AddConst("Base_DMG", ()=> { return heroInfo.Damage; } );
                expressionParser.AddConst("Base_HP", ()=> {  return heroInfo.Hp; });
                expressionParser.AddConst("Current_Level", ()=> { return Level + 1; } );
                NextLevelDamage = expressionParser.EvaluateExpression(heroInfo.DamageFormular).Value;
                NextLevelHp = expressionParser.EvaluateExpression(heroInfo.HPFormular).Value;
                if(Level > 1)
                {
                    expressionParser.AddConst("Current_Level", ()=> { return Level; } );
                    Damage = expressionParser.EvaluateExpression(heroInfo.DamageFormular).Value;
                    Hp = expressionParser.EvaluateExpression(heroInfo.HPFormular).Value;
                }
                else
                {
                    Hp = heroInfo.Hp;
                    Damage = heroInfo.Damage;
                }
                // The price formula uses the new level when it is above 1.
                expressionParser.AddConst("Purchase_Cost", ()=> { return 10; } );
                expressionParser.AddConst("Base_Speed", ()=> { return (BigInteger)heroInfo.AttackSpeed; } );
                DamageUpgradePrice = expressionParser.EvaluateExpression(heroInfo.UpgradeFormular).Value;
            }

            RalraLia.SingletonMono<GameDataManager>.instance.UseGold(priceToUpgrade);
        }

        /// <summary>
        /// Spends gold without checking the balance, so callers check it first.
        /// </summary>
        public void SkillUp(CharacterInfo heroInfo, int skillId = 0) {
            if (Singleton<ConfigManager>.instance.FakeConfigAvailable) {
                var heroLogic = Singleton<HeroesManager>.instance.GetHero(HeroID);
                int evoLevel = 0;
                if (heroLogic.CharacterStat != null) {
                    evoLevel = heroLogic.CharacterStat.EvolutionLevel;
                }
                
                // The price comes from the row for the current skill level, read before the level
                // rises. At skill level 2 the cost in row 2 is paid, the level becomes 3, and row
                // 3's skill damage and cooldown go to every evolution level's ActiveSkill.
                var config = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[this.HeroID].GetConfig(SkillLevel[skillId]);
                var skillPrice = (BigInteger) config.COST_UPGRADE_SKILL;
                this.SkillLevel[skillId]++;
                config = Singleton<ConfigManager>.instance.mFakeConfigHeroLevel[this.HeroID].GetConfig(SkillLevel[skillId]);
                
                foreach (var evol in heroLogic.CharacterInfo.EvolutionLevelInfos) {
                    evol.ActiveSkill.Damage = config.SKILL_DMG;
                    evol.ActiveSkill.Cooldown = config.SKILL_CD;
                    evol.ActiveSkill.SkillLevel = SkillLevel[skillId];
                }

                RalraLia.SingletonMono<GameDataManager>.instance.UseGold(skillPrice);
            }
            else
            {
                // The formula price is taken before the increment and always uses SkillLevel[0],
                // whatever skillId is passed.
                RalraLia.SingletonMono<GameDataManager>.instance.UseGold(this.GetCurrentSkillPrice());
                this.SkillLevel[skillId]++;
            }
            
        }

        /// <summary>
        /// Looks up the hero by HeroID. It evaluates the PriceFormular of evolution 0's active
        /// skill, with BASE_SKILL_COST set to that skill's Price and Current_Level set to
        /// SkillLevel[0].
        /// </summary>
        public BigInteger GetCurrentSkillPrice()
        {
            var hero = Singleton<HeroesManager>.instance.GetHero(this.HeroID);
            var expressionParser = new ExpressionParser();
            expressionParser.AddConst("BASE_SKILL_COST", ()=> { return hero.CharacterInfo.EvolutionLevelInfos[0].ActiveSkill.Price; });
            expressionParser.AddConst("Current_Level", ()=> { return this.SkillLevel[0]; });

            return expressionParser.EvaluateExpression(hero.CharacterInfo.EvolutionLevelInfos[0].ActiveSkill.PriceFormular).Value;
        }

        private List<Equipment> mEquipment;
        public bool IsEquiped(int id){
            return this.EquipedItems.Contains(id);
        }
        /// <summary>
        /// Ids not in the inventory are ignored; an id that is already equipped is added again.
        /// </summary>
        public void Equip(int id){
            var inventory = RalraLia.SingletonMono<InventoryManager>.instance.GetEquipmentList();
            if(!inventory.ContainsKey(id))
                return;
                
            var equipment = new Equipment(id,inventory[id],this);
            this.mEquipment.Add(equipment);
            this.EquipedItems.Add(id);
        }
        /// <summary>
        /// Calls Unequip on the first Equipment with the id, then removes one occurrence of the id
        /// and that object. If the id is listed but has no Equipment object, nothing is removed.
        /// </summary>
        public void UnEquip(int id)
        {
            if(!this.EquipedItems.Contains(id))
                return;
            Equipment tobeRemoved = null;
            foreach(var equipment in this.mEquipment)
            {
                if(equipment.GetId() == id){
                    equipment.Unequip();
                    tobeRemoved = equipment;
                    break;
                }
            }
            if(tobeRemoved != null){
                this.EquipedItems.Remove(tobeRemoved.GetId());
                this.mEquipment.Remove(tobeRemoved);
            }
        }

        public int EvolutionPieceCollected = 0;
    }
}
