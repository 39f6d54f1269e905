/*
 * Grants gold for time the app spent out of focus. Losing focus stores the server time, or adds up
 * played seconds when server time is unknown. Regaining focus restarts a check that waits for
 * server time and turns the gap into OfflineGoldValue. The UI shows a button while the value is
 * above zero, and clicking it scatters the value as coins and resets it to zero.
 */
using RalraLia;
using System.Collections;
using System.Collections.Generic;
using TormeRix.Manager;
using RalraLia.UILogic;
using UnityEngine;

namespace TormeRix
{
    public class OfflineGold : MonoBehaviour, IUIDataProvider
    {
        float fStartCheckOfflineTime;
        public BigInteger OfflineGoldValue { get; set; }

        void Awake()
        {
            UIDataManager.instance.RegisterAsProvider(this);
        }

        IEnumerator CRCheckOfflineGold()
        {
            // Taken before the wait so the time spent waiting for the server clock is subtracted
            // from the gap.
            fStartCheckOfflineTime = Time.realtimeSinceStartup;

            yield return new WaitUntil(() => TimeServer.instance.IsServerTime);

            if (!string.IsNullOrEmpty(SettingManager.instance.OfflineGoldDate))
            {
                System.DateTime dt = System.DateTime.Parse(SettingManager.instance.OfflineGoldDate);
                // The gap is server now minus the stored date, less recorded played seconds and
                // the wait. For example, 900 s since the date, 200 played and 10 waiting give 690.
                int time_diff = (int)((TimeServer.instance.CurrentDateTime - dt).TotalSeconds - SettingManager.instance.PlayedTime) - (int)(Time.realtimeSinceStartup - fStartCheckOfflineTime);

                // Gaps of 120 seconds or less grant nothing and leave the stored date unchanged.
                if (time_diff > 120)
                {
                    SettingManager.instance.OfflineGoldDate = TimeServer.instance.CurrentDateTime.ToString();
                    SettingManager.instance.PlayedTime = 0;
                    SettingManager.instance.TriggerSave();

                    // For example, 600 seconds with hero levels totalling 30 gives 600 × 30 / 10 =
                    // 1800.
                    OfflineGoldValue = time_diff * HeroesManager.instance.AllHeroesLevel() / 10;

                    UpdateUIData("OfflineGold");
                }
               
            }
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            if (!focusStatus)
            {
                if (TimeServer.instance.IsServerTime)
                {
                    SettingManager.instance.OfflineGoldDate = TimeServer.instance.CurrentDateTime.ToString();
                    SettingManager.instance.PlayedTime = 0;  
                    SettingManager.instance.TriggerSave();
                }
                else
                {
                    // Without server time, the seconds since the last check start are added to
                    // PlayedTime, which the next check subtracts from the gap.
                    SettingManager.instance.PlayedTime += (long)(Time.realtimeSinceStartup - fStartCheckOfflineTime);
                    SettingManager.instance.TriggerSave();
                }

                Debug.LogWarningFormat($"OfflineGold::OnApplicationFocus LostFocus");
            }
            else
            {
                // Stopping first keeps only one check running after repeated focus events.
                StopAllCoroutines();
                StartCoroutine(CRCheckOfflineGold());

                Debug.LogWarningFormat($"OfflineGold::OnApplicationFocus Focus");
            }
        }

        private string[] mEventSupportList = { "OfflineGold" };
        public string[] EventSupportList
        {
            get { return mEventSupportList; }
        }

        public void UpdateUIData(string eventName, object[] args = null)
        {
            Dictionary<string, object> dicGlobalData = new Dictionary<string, object>();
            switch (eventName)
            {
                case "OfflineGold":
                    dicGlobalData["Active"] = OfflineGoldValue != null && OfflineGoldValue > 0 ? "true" : "false";
                    void_UICallbackDelegate dele = OnOfflineBtnClick;
                    dicGlobalData["OnOfflineBtnClick"] = dele;
                    UIDataGlobal.SetGlobalData("OfflineGold", dicGlobalData);
                    break;
                default:
                    Debug.LogError("[ERROR][GameDataManager][UpdateUIData] does not support event name " + eventName);
                    break;
            }
            UIDataManager.instance.OnDataUpdated(eventName);
        }

        void OnOfflineBtnClick(object[] args)
        {
            // args[0] must be the button's GameObject. Its position is shifted by half the UI
            // screen size before conversion to world space.
            Vector3 posBtn = (args[0] as GameObject).GetComponent<RectTransform>().position;
            posBtn.x -= UIManager.instance.GetUIScreenSize().x / 2;
            posBtn.y -= UIManager.instance.GetUIScreenSize().y / 2;

            // Splits the value into 5 to 9 piles the same way as enemy rewards, each aimed at a
            // box around (0, -2).
            int coinCount = Random.Range(5, 10);
            BigInteger rewardGold = OfflineGoldValue;
            
            while (coinCount > 0 && rewardGold > 0)
            {
                BigInteger value = rewardGold / coinCount;
                coinCount--;
                if (value < 1)
                {
                    value = 1;
                }
                rewardGold -= value;
                
                WavesManager.instance.SpawnReward("Image/Item/Coin", value, UIManager.instance.UICanvasToWorldPos(posBtn),new Vector3(0,-2,-20));
            }

            OfflineGoldValue = 0;

            UpdateUIData("OfflineGold");
        }
    }
}
