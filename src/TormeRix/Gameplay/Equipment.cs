/*
 * Applies an equipment item's effects to its hero. The constructor turns each effect entry into a
 * SkillEffectStat, adds the matching effect component to the hero's game object and keeps it, and
 * Unequip removes every kept effect. The hero is looked up by the HeroID of the given stat once
 * for each effect.
 */
using System.Collections.Generic;
using UnityEngine;
using RalraLia;
using TormeRix.Config;
using TormeRix.Manager;
using TormeRix.Item;

namespace TormeRix.Gameplay
{
    public class Equipment
    {
        private int itemId;
        /// <summary>
        /// Effect components this item added. Unequip empties the list, so a second call removes
        /// nothing.
        /// </summary>
        private List<ISkillEffect> mEffects = new List<ISkillEffect>();

        public Equipment(int id, EquipmentData item, HeroStat character)
        {
            foreach (var effect in item.Effects)
            {
                SkillEffectStat stat = new SkillEffectStat();
                stat.ClassName = effect.Name;
                stat.Damage = effect.Percentage;

                CharacterLogic t_Owner = HeroesManager.instance.GetHero(character.HeroID);

                // Effect names must match a class name in TormeRix.Gameplay.SkillEffect.
                ISkillEffect t_SkillEffect = t_Owner.gameObject.AddComponent(System.Type.GetType("TormeRix.Gameplay.SkillEffect." + stat.ClassName)) as ISkillEffect;
                t_SkillEffect.Init(t_Owner, stat);

                mEffects.Add(t_SkillEffect);
            }
            itemId = id;
        }
        public int GetId()
        {
            return itemId;
        }
        public void Unequip()
        {
            foreach(var effect in mEffects)
            {
                effect.Remove();
            }

            mEffects.Clear();
        }
    }
}
