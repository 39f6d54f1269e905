/*
 * A serializable quest record. Its type feeds ConfigQuest's type index. The quest dictionary maps
 * string keys to long values, and the reward dictionary maps string keys to float values.
 */
using UnityEngine;
using System;
using com.spacepuppy.Collections;

namespace TormeRix.Config
{
	[Serializable]
	public class QuestInfo
	{
		public int id;
		public QuestType type;
		public int difficulty;
		public string text;
		public string icon;
		public int next_quest;
		public QuestDictionary quest;
		public RewardDictionary reward;

		[Serializable]
		public class RewardDictionary : SerializableDictionaryBase<string, float>
		{
		}

		[Serializable]
		public class QuestDictionary : SerializableDictionaryBase<string, long>
		{
		}

	};
}
