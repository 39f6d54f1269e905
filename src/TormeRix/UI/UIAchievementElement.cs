/*
 * Holds references to one achievement row's texts, icons, claim button and star objects, for other
 * code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.UI
{
    public class UIAchievementElement : MonoBehaviour 
    {
		public Text Description;
		public Text Progress;
		public Text Reward;
		public Image Icon;
		public Image RewardIcon;
		public Image BtnImage;
        public Button BtnClaim;
		public GameObject[] mStarList;
    }
}
