/*
 * Builds a debug menu of buttons inside a scroll area, each running one cheat: downloading config
 * files, toggling an FPS readout, changing stage, granting items, relics, gold or gems, and
 * clearing the save. Init adds every button through AddCheat, which wires each click to its lambda
 * and passes the clicked button in. The stage and gold cheats share one input field and confirm
 * button, rebinding it on each use. TestEquipItem replaces the menu's contents with one button per
 * owned equipment and rebuilds itself after each equip.
 */
using System;
using System.Collections.Generic;
using RalraLia;
using UnityEngine;
using UnityEngine.UI;

using System.IO;
using TormeRix.Config;
using TormeRix.Gameplay;
using TormeRix.Manager;
using TormeRix.Item;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Runtime;

namespace TormeRix.UI
{
    using Utility = RalraLia.Utility;
    public class PopupCheat : PopupBase
    {
        public GameObject mScrollObj;
        public GameObject mButtonPrefab;

        public GameObject InputObject;
        public Text InputText;
        public Button InputButton;

        /// <summary>
        /// Guards Init so the buttons are added only once, even if Init runs again.
        /// </summary>
        [SerializeField] private bool mInit = false;
        static GameObject sFPSObj;

        delegate void voidGameojectFunction(GameObject button);

        public override void Init()
        {
            if (mInit == true)
                return;
            mInit = true;

            InputObject.SetActive(false);

            ///Download Config File
            AddCheat("Download Config", (GameObject button) => {
                WebClient client = new WebClient();

                // Routes certificate checks for this process's web requests through
                // MyRemoteCertificateValidationCallback.
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);

                // listId and listName are paired by index: file i is saved under the name at i, so
                // both arrays must keep the same length and order.
                string[] listId = new string[]
                {
                "YOUR_DRIVE_FILE_ID_1",
                "YOUR_DRIVE_FILE_ID_2",
                "YOUR_DRIVE_FILE_ID_3",
                "YOUR_DRIVE_FILE_ID_4",
                "YOUR_DRIVE_FILE_ID_5",
                "YOUR_DRIVE_FILE_ID_6"
                };
                string[] listName = new string[]
                {
                    "Config_Level.json",
                    "Config_HeroAladdin.json",
                    "Config_HeroBeast.json",
                    "Config_HeroJack.json",
                    "Config_HeroMermaid.json",
                    "Config_HeroPussy.json"
                };

                // The prefix comes from the CONFIG_DRIVE_URL environment variable when it is set,
                // and each file id is appended to it.
                string prefixURL = Environment.GetEnvironmentVariable("CONFIG_DRIVE_URL") ?? "https://drive.google.com/uc?export=download&id=";
                string path = Utility.GetSavePath();
                string folder = path + "/OnlineConfig";
                string tempFolder = folder + "_temp";

                // Files land in a fresh temporary folder first, so a download that throws stops
                // before the existing OnlineConfig folder is deleted.
                if(Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, true);
                }

                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);

                for(int i = 0 ; i < listId.Length ; i++)
                {
                    client.DownloadFile(prefixURL + listId[i], tempFolder + "/" + listName[i]);
                }
                client.Dispose();

                // Only after all six files arrive is the old folder replaced by moving the
                // temporary one into its place.
                if(Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                Directory.Move(tempFolder, folder);

                //Reload Fake Config
                ConfigManager.instance.FakeConfigAvailable = ConfigManager.instance.LoadDownloadedFakeConfig();
            });

            ///FPS
            AddCheat("Show FPS", (GameObject button) => {
                // The FPS object is static, so it outlives this popup and is shared by every
                // instance; it is created inactive so the toggle below shows it on the first
                // press.
                GameObject fpsObj = sFPSObj;

                if (fpsObj == null)
                {
                    fpsObj = sFPSObj = new GameObject();
                    fpsObj.AddComponent<FPSDisplay>();
                    fpsObj.name = "FPS Obj";
                    fpsObj.SetActive(false);
                }

                fpsObj.SetActive(!fpsObj.activeSelf);

                // The clicked button's label follows the new state.
                button.transform.GetComponentInChildren<Text>().text = fpsObj.activeSelf ? "Hide FPS" : "Show FPS";
            });

            ///Stage
            AddCheat("Cheat Stage", (GameObject button) => {
                InputObject.SetActive(true);
                // The stage and gold cheats share InputButton, so its listeners are cleared before
                // binding; otherwise one press would also run earlier bindings. The typed text
                // goes through int.Parse and must be a whole number.
                InputButton.onClick.RemoveAllListeners();
                InputButton.onClick.AddListener(() => {
                    StagesManager.instance.ChangeStage(int.Parse(InputText.text)); 
                    InputObject.SetActive(false);
                });
            });

            AddCheat("+1 item for heroes", (GameObject button) => {
                foreach (var hero in HeroesManager.instance.Heroes.Values)
                {
                    // Each hero gets one generated equipment item built from its character id.
                    EquipmentData equip = InventoryManager.instance.GenerateEquipment(hero.CharacterInfo.id);
                    InventoryManager.instance.AddEquipment(equip);
                }
            });

            AddCheat("+5 relic for heroes", (GameObject button) => {
                foreach (var hero in HeroesManager.instance.Heroes.Values)
                {
                    hero.GainRelic(5);
                }
            });

            ///Gem
            AddCheat("Add Gold: ??xBoss", (GameObject button) => {
                InputObject.SetActive(true);
                InputButton.onClick.RemoveAllListeners();
                InputButton.onClick.AddListener(() => {
                    // The typed number is passed as the amount for the gold_multiplier reward.
                    GameDataManager.instance.EarnReward("gold_multiplier", int.Parse(InputText.text));
                    InputObject.SetActive(false);
                });
            });

            AddCheat("Add Gem: 1000", (GameObject button) => {
                GameDataManager.instance.EarnReward("gem", 1000);
            });

            AddCheat("Reset Save", (GameObject button) => {
                // The save is cleared and then the application quits.
                GameDataManager.instance.ClearSave();
                Application.Quit();
            });
        }


        /// <summary>
        /// Rejects a certificate whose name does not match the host. With any other policy error,
        /// each chain status other than RevocationStatusUnknown triggers a rebuild of the chain
        /// with online revocation checks over the whole chain and a one-minute retrieval timeout,
        /// and a failed rebuild makes the result false. With no errors, or only unknown-revocation
        /// statuses, it returns true.
        /// </summary>
        public bool MyRemoteCertificateValidationCallback(System.Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != SslPolicyErrors.None)
                return false;

            bool isOk = true;
            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool chainIsValid = chain.Build((X509Certificate2)certificate);
                        if (!chainIsValid)
                        {
                            isOk = false;
                        }
                    }
                }
            }
            return isOk;
        }

        /// <summary>
        /// Clears the scroll area and lists each owned equipment as a button labelled with its
        /// first required hero and first effect, shown in red when that hero has it equipped.
        /// Clicking equips it and calls this method again so the labels refresh.
        /// </summary>
        void TestEquipItem()
        {
            // Children are gathered into a list first and destroyed afterwards, rather than
            // destroyed while the transform is being enumerated.
            List<GameObject> childrenList = new List<GameObject>();

            foreach (Transform child in mScrollObj.transform)
            {
                childrenList.Add(child.gameObject);
            }

            childrenList.ForEach(child => Destroy(child));


            var equipments = InventoryManager.instance.GetEquipmentList();
            foreach (int itemId in equipments.Keys)
            {
                var label = "Hero " + equipments[itemId].CharacterRequirement[0] + " - " + equipments[itemId].Effects[0].Name + " " + equipments[itemId].Effects[0].Percentage + "%";
                int heroNumber = equipments[itemId].CharacterRequirement[0];
                var heroStat = FindHeroStat(heroNumber);
                // Equipment whose required hero is not found gets no button.
                if (heroStat == null)
                    continue;
                if (heroStat.IsEquiped(itemId))
                    label = "<color=red>" + label + "</color>";
                AddCheat(label, (GameObject button) => {
                    heroStat.Equip(itemId);
                    TestEquipItem();
                });
            }
        }

        /// <summary>
        /// Scans Heroes by index 0 to Count-1 and returns the first HeroStat whose HeroID matches,
        /// or null when none does.
        /// </summary>
        HeroStat FindHeroStat(int id)
        {
            for (int i = 0; i < Singleton<HeroesManager>.instance.Heroes.Count; i++)
            {
                if ((Singleton<HeroesManager>.instance.Heroes[i].CharacterStat as HeroStat).HeroID == id)
                    return ((Singleton<HeroesManager>.instance.Heroes[i].CharacterStat) as HeroStat);
            }
            return null;
        }

        /// <summary>
        /// Instantiates the button prefab under the scroll area and sets its label; the click
        /// handler passes the button to the callback so the callback can change its own label.
        /// </summary>
        void AddCheat(string name, voidGameojectFunction callback)
        {
            GameObject button = Instantiate(mButtonPrefab);
            button.transform.parent = mScrollObj.transform;
            // Assigning transform.parent keeps the world scale, so the local scale is reset to one
            // to undo any scaling from the new parent.
            button.transform.localScale = new Vector3(1, 1, 1);
            button.GetComponentInChildren<Button>(true).onClick.AddListener(() => { callback(button); });
            button.GetComponentInChildren<Text>(true).text = name;
        }
    }
}
