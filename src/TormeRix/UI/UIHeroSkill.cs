/*
 * Holds references to a skill's avatar image and its cooldown image and text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.UI
{
    public class UIHeroSkill : MonoBehaviour
    {
        public Image SkillAvatarImage;
        public Image CooldownImage;
        public Text CooldownText;


    }
}
