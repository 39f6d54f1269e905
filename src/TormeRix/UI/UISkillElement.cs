/*
 * Fills one upgrade row with a title, two descriptions, icons and a price, and enables its upgrade
 * button by comparing money passed in against the price that Init stored, so Init must run first.
 */
using RalraLia;
using UnityEngine;
using UnityEngine.UI;

namespace TormeRix.UI
{
    public class UISkillElement : MonoBehaviour
    {
        public Text TxtTitle;
        public Text TxtDes1;
        public Text TxtDes2;
        public Image ImgItemIcon;
        public Button BtnUpgrade;
        public Image ImgPriceIcon;
        public Text TxtPrice;
        public Text TxtBtn;

        BigInteger requireMoney;
 
        public void Init(string title, string description1, string description2, Sprite itemIcon, string btnText, BigInteger price, Sprite priceIcon)
        {
            TxtTitle.text = title;
            TxtDes1.text = description1;
            TxtDes2.text = description2;
            ImgItemIcon.sprite = itemIcon;
            TxtBtn.text = btnText;
            TxtPrice.text = price.ToDisplayString();

            requireMoney = price;

            // A null price icon leaves the current sprite in place.
            if (priceIcon != null)
                ImgPriceIcon.sprite = priceIcon;

            // The price icon and text show only for a price above zero.
            ImgPriceIcon.gameObject.SetActive(price > 0);
            TxtPrice.gameObject.SetActive(price > 0);
        }

        public void CheckButtonEnable(BigInteger currentMoney)
        {
            // A zero price keeps the button enabled; otherwise money must reach the price, so 150
            // against a price of 200 disables it.
            if (requireMoney == 0)
            {
                BtnUpgrade.interactable = true;
                return;
            }
            
            BtnUpgrade.interactable = currentMoney >= requireMoney;
        }
    }
}
