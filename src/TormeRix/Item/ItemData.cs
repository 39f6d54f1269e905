/*
 * Serializable item records: a template id, a type and a list of rolled effects, each with name,
 * percentage, amount and duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TormeRix.Item
{
    [Serializable]
    public class ItemData
    {
        public int TemplateId;
        public int ItemType;
        public List<ItemEffectData> Effects;
    }
    [Serializable]
    public class ItemEffectData
    {
        public string Name;
        public int Percentage;
        public int Amount;
        public float Duration;
    }
}
