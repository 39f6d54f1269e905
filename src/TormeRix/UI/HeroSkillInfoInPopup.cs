/*
 * Holds references to one skill row's avatar, level text and level-up button, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.UI
{
    public class HeroSkillInfoInPopup : MonoBehaviour
    {    
        public Image SkillAvatarImage;
        public Text SkillLevelTxt;
        public Button SkillLevelUpBtn;
        public Text LevelUpBtnTxt;
    }
}
