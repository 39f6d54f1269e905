/*
 * Fills one hero slot with an avatar loaded from Resources and a pair of HP bar images, in either
 * a locked or an active state.
 */
using RalraLia;
using TormeRix.Gameplay;
using UnityEngine;
using UnityEngine.UI;
using CharacterInfo = TormeRix.Gameplay.CharacterInfo;

namespace TormeRix.UI
{
    public class UIHeroInfo : MonoBehaviour
    {
        public Image HeroAvatarImage;
        public Image HeroHPBarImage;
        public Image HeroHPBarBGImage;
        public UIHeroSkill UIHeroSkill;

        [SerializeField]
        CharacterInfo mHeroInfo;
        [SerializeField]
        HeroStat mHeroStat;

        /// <summary>
        /// Locked state: stores the info with no stat, tints the avatar gray and hides both HP bar
        /// images.
        /// </summary>
        public void InitLockHero(CharacterInfo heroInfo)
        {
            mHeroInfo = heroInfo;
            mHeroStat = null;
            gameObject.SetActive(true);

            HeroAvatarImage.sprite = Resources.Load<Sprite>(heroInfo.HeroAvatarPath);
            HeroAvatarImage.color = Color.gray;
            HeroHPBarImage.gameObject.SetActive(false);
            HeroHPBarBGImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Active state: stores info and stat, shows the avatar in full colour and shows both HP
        /// bar images.
        /// </summary>
        public void InitHero(CharacterInfo heroInfo, HeroStat heroStat)
        {
            mHeroInfo = heroInfo;
            mHeroStat = heroStat;
            gameObject.SetActive(true);

            HeroAvatarImage.sprite = Resources.Load<Sprite>(heroInfo.HeroAvatarPath);
            HeroAvatarImage.color = Color.white;
            HeroHPBarImage.gameObject.SetActive(true);
            HeroHPBarBGImage.gameObject.SetActive(true);
        }
    }
}
