/*
 * Keeps the player's equipment in a dictionary keyed by random integers and saves it through the
 * ISaveData hooks. SetData builds or parses the data and must run before anything reads mData, and
 * GetData hands the same object back for saving. GenerateEquipment rolls a new item for a hero
 * from config templates, and AddEquipment stores it. GetEquipmentUIData turns one hero's items
 * into nested string-keyed dictionaries holding callback delegates. Those delegates reach
 * EquipItem or DiscardItem, which find the item's key by reference, update the hero's equipped
 * set, refresh the hero UI and trigger a save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TormeRix.Gameplay;
using TormeRix.Config;
using RalraLia.UILogic;
using TormeRix.UI;
using TormeRix.Item;
using RalraLia;

namespace TormeRix.Manager
{
    [Serializable]
    public class InventoryData
    {
        [Serializable]
        public class EquipmentsDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<int, EquipmentData> { }

        public EquipmentsDictionary Equipments;
    }

    public class InventoryManager : SingletonMono<InventoryManager>, ISaveData
    {
        /// <summary>
        /// Static, so the cache is shared by all instances and lasts for the whole session.
        /// </summary>
        private static Dictionary<string, Sprite> mSpriteCache = new Dictionary<string, Sprite>();
        InventoryData mData;
        bool mInited = false;

        public void Init()
        {
            mInited = true;
        }

        public InventoryData.EquipmentsDictionary GetEquipmentList()
        {
            return mData.Equipments;
        }

        public void AddEquipment(EquipmentData item)
        {
            // The int overload of Random.Range excludes its upper bound. The key is rerolled until
            // it is unused, so existing entries are never overwritten.
            int key = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            while (mData.Equipments.ContainsKey(key))
            {
                key = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            }
            mData.Equipments[key] = item;


            // Debug.Log reads the first effect and the first hero id, so the item needs at least
            // one of each.
            HeroesManager.instance.UpdateNewNotify();
            Debug.Log("Get equipment - Effect: " + item.Effects[0].Name + " Percentage " + item.Effects[0].Percentage + " Amount " + item.Effects[0].Amount + " Duration " + item.Effects[0].Duration + " HeroId "+item.CharacterRequirement[0]);
        }

        public Dictionary<string, object> GetEquipmentUIData(int heroId)
        {
            // Locked heroes get null, not an empty structure, so callers must check for null.
            if (HeroesManager.instance.IsHeroUnlocked(heroId) == false)
            {
                return null;
            }

            var data = new Dictionary<string, object>();

            var items = new Dictionary<string, object>();
            var equiped = new Dictionary<string, object>();

            data["AllEquiments"] = items;
            data["CurrentEquip"] = equiped;

            var heroStat = (HeroesManager.instance.GetHero(heroId).CharacterStat as HeroStat);

            // A hero has EvolutionLevel + 1 slots. For example, level 0 with no item equipped
            // gives true, and level 0 with one item equipped gives false.
            bool bCanEquipMore = (heroStat.EvolutionLevel + 1) > heroStat.EquipedItems.Count;

            var icon = Resources.Load<Sprite>("Image/SkillAvatar/cicle_poisonous_skull");
            // Indexed by effect count, clamped to 0..5 below.
            Color[] colors = new Color[6];
            colors[0] = new Color(0, 0, 0, 1);
            colors[1] = new Color(0.5f, 0.5f, 0.5f, 1); //Gray
            colors[2] = new Color(0, 1, 0, 1); //Green
            colors[3] = new Color(0, 0, 1, 1); //Blue
            colors[4] = new Color(0.5f, 0, 0.5f, 1); //Purple
            colors[5] = new Color(0.1f, 0, 0, 1); //Black
            // Adds a placeholder entry under key "-1" with item id -1, black colour and no image,
            // ahead of the real items.
            var info = new Dictionary<string, object>();
            items[(-1).ToString()] = info;
            info["ItemId"] = -1;
            info["Color"] = colors[0];
            info["Image"] = null;
            info["info"] = null;
            info["IsEquiped"] = false;
            info["Description"] = string.Empty;
            int index = 0;
            int equipIndex = 0;
            foreach (var key in mData.Equipments.Keys)
            {
                var item = mData.Equipments[key];
                // Items are grouped by the first hero id only; entries for other heroes are
                // skipped.
                if (item.CharacterRequirement[0] != heroId)
                {
                    continue;
                }

                var template = ConfigManager.instance.mConfigEquipmentTemplate.GetConfig(item.TemplateId);
                var name = template.Description;

                info = new Dictionary<string, object>();
                // Keys are consecutive indices over this hero's items only, so they differ from
                // the inventory keys stored in "ItemId".
                items[index.ToString()] = info;
                info["Id"] = index;
                info["ItemId"] = key;
                info["ItemName"] = name;
                // For example, two effects give colors[2] (green), and seven effects clamp to
                // colors[5]. An item with no effects gets colors[0].
                info["Color"] = colors[Mathf.Max(Mathf.Min(item.Effects.Count, 5), 0)];
                info["Image"] = GetCacheSprite(template.ImagePath);
                info["info"] = item;
                // Flags are stored as the strings "true" and "false", not as booleans.
                info["IsEquiped"] = heroStat.IsEquiped(key) ? ("true") : ("false");
                string description = string.Empty;
                foreach (var effect in item.Effects)
                {
                    // An unknown effect name adds an empty string, but its line break is still
                    // added.
                    description += GetEffectDes(effect);
                    description += "\n";
                }
                info["Description"] = description;
                info["Rarity"] = GetRarity(item.Effects.Count);
                // Delegates are bound to this item instance, so UI actions reach EquipItem,
                // DiscardItem or View for it.
                info["EquipDelegate"] = new void_UICallbackDelegate(item.Equip);
                info["DiscardDelegate"] = new void_UICallbackDelegate(item.Discard);
                info["ViewDelegate"] = new void_UICallbackDelegate(item.View);
                info["CanEquipMore"] = bCanEquipMore ? ("true") : ("false");
                info["IsViewed"] = item.IsViewed ? ("true") : ("false");
                // Equipped items get the same info dictionary in a second map, keyed by their own
                // running index.
                if (heroStat.IsEquiped(key) == true)
                {
                    equiped[equipIndex.ToString()] = info;
                    ++equipIndex;
                }
                ++index;
            }
            return data;
        }

        /// <summary>
        /// Returns true as soon as any unviewed item for the hero is found.
        /// </summary>
        public bool IsHeroHasNewItem(int heroId)
        {
            foreach (var item in mData.Equipments.Values)
            {
                if (item.CharacterRequirement[0] != heroId)
                {
                    continue;
                }

                if (item.IsViewed == false)
                {
                    return true;
                }
            }

            return false;
        }

        public void DiscardItem(EquipmentData item)
        {
            // The search compares references, so only the exact instance stored in the dictionary
            // matches. Otherwise the key stays -1.
            int key = -1;
            foreach (var eq in mData.Equipments)
            {
                if (eq.Value == item)
                {
                    key = eq.Key;
                    break;
                }
            }

            var hero = HeroesManager.instance.GetHero(item.CharacterRequirement[0]);
            var heroStat = hero.CharacterStat as HeroStat;
            // The item is unequipped before removal so the hero doesn't keep a key that no longer
            // exists in the inventory.
            if (heroStat.IsEquiped(key))
            {
                heroStat.UnEquip(key);
            }

            mData.Equipments.Remove(key);

            hero.UpdateUIHeroInfo();
            GameDataManager.instance.TriggerSave();
        }

        /// <summary>
        /// Toggles the item: it is unequipped if already equipped and equipped otherwise. The slot
        /// limit from GetEquipmentUIData isn't checked here.
        /// </summary>
        public void EquipItem(EquipmentData item)
        {
            int key =-1;
            foreach (var eq in mData.Equipments)
            {
                if (eq.Value == item)
                {
                    key = eq.Key;
                    break;
                }
            }

            var hero = HeroesManager.instance.GetHero(item.CharacterRequirement[0]);
            var heroStat = hero.CharacterStat as HeroStat;
            if (heroStat.IsEquiped(key) == true)
            {
                heroStat.UnEquip(key);
            }
            else
            {
                heroStat.Equip(key);
            }

            hero.UpdateUIHeroInfo();
            GameDataManager.instance.TriggerSave();
        }

        public EquipmentData GenerateEquipment(int forceHeroId = -1)
        {
            List<EquipmentTemplate> templateList = ConfigManager.instance.mConfigEquipmentTemplate.GetConfigList();
            var heroList = new List<HeroLogic>(HeroesManager.instance.Heroes.Values);
            // A random hero is picked first and then replaced if forceHeroId is 0 or more. The
            // default of -1 keeps the random choice.
            int heroId = (heroList[UnityEngine.Random.Range(0, heroList.Count)].CharacterStat as HeroStat).HeroID;
            if (forceHeroId >= 0)
            {
                heroId = forceHeroId;
            }
           
            List<EquipmentTemplate> sameHeroTemplateList = new List<EquipmentTemplate>();
            foreach (var template in templateList)
            {
                if (template.HeroRequire == heroId)
                {
                    sameHeroTemplateList.Add(template);
                }
            }
            // A template is chosen at random among those whose HeroRequire matches, so the hero
            // needs at least one template.
            EquipmentTemplate chosenTemplate = sameHeroTemplateList[UnityEngine.Random.Range(0, sameHeroTemplateList.Count)];
            
            EquipmentData item = new EquipmentData();
            item.Effects = new List<ItemEffectData>();
            item.TemplateId = chosenTemplate.id;
            item.CharacterRequirement = new int[1] { heroId };
            List<EquipmentEffectTemplate> effectTemplateList = new List<EquipmentEffectTemplate>();
            foreach (var effect in chosenTemplate.Effects)
            {
                effectTemplateList.Add(effect);
            }

            // The bound is fixed at Count - 1 and one random effect is removed per pass while more
            // than one remains. Three effects take two passes and end with one, so exactly one
            // random effect survives whenever the template has any.
            for (int index = effectTemplateList.Count - 1; index > 0 && effectTemplateList.Count > 1; --index)
            {
                EquipmentEffectTemplate removedEffect = effectTemplateList[UnityEngine.Random.Range(0, effectTemplateList.Count)];
                effectTemplateList.Remove(removedEffect);
            }

            foreach (var effect in effectTemplateList)
            {
                ItemEffectData newItemEffect = new ItemEffectData();
                newItemEffect.Name = effect.Name;
                if (effect.Amount != null)
                {
                    // Amount and Percentage use the int overload, so the first value is inclusive
                    // and the second exclusive. A range of [5, 10] gives 5 to 9.
                    newItemEffect.Amount = UnityEngine.Random.Range(effect.Amount[0], effect.Amount[1]);
                }
                if (effect.Percentage != null)
                {
                    newItemEffect.Percentage = UnityEngine.Random.Range(effect.Percentage[0], effect.Percentage[1]);
                }
                if (effect.Duration != null)
                {
                    newItemEffect.Duration = UnityEngine.Random.Range(effect.Duration[0], effect.Duration[1]);
                }
                item.Effects.Add(newItemEffect);
            }

            return item;
        }


        #region ISaveData
        public System.Object GetData()
        {
            return mData;
        }

        /// <summary>
        /// An empty string means no saved inventory and starts a fresh one.
        /// </summary>
        public void SetData(string data)
        {
            if (data == string.Empty)
            {
                mData = new InventoryData();
            }
            else
            {
                mData = JsonUtility.FromJson<InventoryData>(data);
            }
            // This covers both a fresh object and JSON that lacks the field, so later code can use
            // Equipments without a null check.
            if (mData.Equipments == null)
            {
                mData.Equipments = new InventoryData.EquipmentsDictionary();
            }
        }

        public void RegisterSaveData()
        {
            // Registers this manager as mandatory save data under the key "InventoryData".
            SaveGameManager.instance.RegisterMandatoryData("InventoryData", this);
        }
        #endregion

        public static Sprite GetCacheSprite(string path)
        {
            // Resources.Load returns null for a missing path, and that null is cached too, so the
            // load isn't retried.
            if (mSpriteCache.ContainsKey(path) == false)
            {
                mSpriteCache[path] = Resources.Load<Sprite>(path);
            }

            return mSpriteCache[path];
        }

        /// <summary>
        /// Only Percentage is shown, and only these four effect names produce text.
        /// </summary>
        public static string GetEffectDes(ItemEffectData item)
        {
            switch (item.Name)
            {
                case "DamageBuff":
                    return string.Format("+{0}% damage", item.Percentage);
                case "SpeedBuff":
                    return string.Format("+{0}% attack speed", item.Percentage);
                case "HpBuff":
                    return string.Format("+{0}% HP", item.Percentage);
                case "CritRateBuff":
                    return string.Format("+{0}% critical rate", item.Percentage);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps effect counts 1 to 5 to rich-text rarity labels; any other count gives "Unknow".
        /// </summary>
        public static string GetRarity(int count)
        {
            switch (count)
            {
                case 1:
                    return string.Format("<color=#F0F0F0>Common</color>");
                case 2:
                    return string.Format("<color=#00FF00>UnCommon</color>");
                case 3:
                    return string.Format("<color=#0000FF>Rare</color>");
                case 4:
                    return string.Format("<color=#F000F0>Epic</color>");
                case 5:
                    return string.Format("<color=#FF0000>Legend</color>");
                default:
                    return "Unknow";
            }
        }
    }
}
