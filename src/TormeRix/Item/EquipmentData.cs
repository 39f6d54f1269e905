/*
 * Equipment record that UI callbacks act on: Equip and Discard pass the record itself to
 * InventoryManager, which finds its dictionary key by reference.
 */
using System;
using UnityEngine;
using TormeRix;
using TormeRix.Manager;
using RalraLia;
using RalraLia.UILogic;

namespace TormeRix.Item
{
    [Serializable]
    public class EquipmentData : ItemData
    {
        public int UpgradeLevel;
        public int [] CharacterRequirement;
        public bool IsViewed;

        public void Equip(object[] args)
        {
            InventoryManager.instance.EquipItem(this);
        }

        public void Discard(object[] args)
        {
            InventoryManager.instance.DiscardItem(this);
        }

        public void View(object[] args)
        {
            // Only the first view changes state and refreshes the hero's new-item notification;
            // later views do nothing.
            if (IsViewed == false)
            {
                IsViewed = true;
                HeroesManager.instance.UpdateNewNotify();
            }
        }
    }
}
