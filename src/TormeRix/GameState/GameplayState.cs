/*
 * The battle game state. The first Init builds the BattleHUD, event buffers, config tables and
 * save data, initializes the managers and loads the normal-mode stage. Later Init calls only make
 * the HUD the current menu again. RequestLoadData queues resource paths in static lists shared
 * across calls. When asked to flush, it unloads, loads and enters a LoadingState that returns to
 * the current state. Update ticks StagesManager and offers an exit prompt on Escape.
 */
using UnityEngine;
using RalraLia;
using System.Collections.Generic;
using TormeRix.Gameplay;
using TormeRix.Config;
using TormeRix.UI;
using TormeRix.Manager;

namespace TormeRix.GameState
{
	public class GameplayState : BaseState
	{
		/// <summary>
		/// Static, so queued paths from any caller build up here until a call with loadImmediately
		/// set flushes them.
		/// </summary>
		static List<string> mUnloadList = new List<string>();
		static List<string> mLoadList = new List<string>();

		/// <summary>
		/// Copied into mLoadList by Init; each path is loaded only when a later flush happens.
		/// </summary>
		private string[] mNeededPrefabs = {
				"Prefabs/Graphic/Hero/Aladin/Graphic",
				"Prefabs/Graphic/Hero/Beast/Graphic",
				"Prefabs/Graphic/Hero/Cat/Graphic",
				"Prefabs/Graphic/Hero/Jack/Graphic",
				"Prefabs/Graphic/Hero/Jack/Graphic2",
				"Prefabs/Graphic/Hero/Jack/Graphic3",
				"Prefabs/Graphic/Hero/Mermaid/Graphic",

				"Prefabs/Hero/Aladin",
				"Prefabs/Hero/Beast",
				"Prefabs/Hero/Cat",
				"Prefabs/Hero/Jack",
				"Prefabs/Hero/Mermaid",

				"Prefabs/Fairy",
				"Prefabs/Enemy/Mimic",

				"Prefabs/HeroMirror/Aladin/MirrorAladin",
				"Prefabs/HeroMirror/Aladin/MirrorAladin2",
				"Prefabs/HeroMirror/Aladin/MirrorAladin3",
				"Prefabs/HeroMirror/Beast/MirrorBeast",
				"Prefabs/HeroMirror/Beast/MirrorBeast2",
				"Prefabs/HeroMirror/Beast/MirrorBeast3",
				"Prefabs/HeroMirror/Cat/MirrorCat",
				"Prefabs/HeroMirror/Jack/MirrorJack",
				"Prefabs/HeroMirror/Jack/MirrorJack2",
				"Prefabs/HeroMirror/Jack/MirrorJack3",
				"Prefabs/HeroMirror/Mermaid/MirrorMermaid",
				"Prefabs/HeroMirror/Mermaid/MirrorMermaid2",
				"Prefabs/HeroMirror/Mermaid/MirrorMermaid3",
				"Prefabs/SkillFX/AladinSkillHitFX",
				"Prefabs/SkillFX/BeastSkillHitFX",
				"Prefabs/SkillFX/BeastSkillStartFX",
				"Prefabs/Trail/AladinTrail",
				"Prefabs/Trail/BeastTrail",
				"Prefabs/Trail/CatTrail",

                "Prefabs/Graphic/HPBar",

                "Prefabs/Effects/Tap/CFXM3_Hit_Light_A_Air",
				"Prefabs/Effects/HeroUpgradeEffect",
				"Prefabs/UI/Popup/PopupBuyHero",
				"Prefabs/UI/Popup/PopupDamageInfo",
				"Prefabs/UI/Popup/PopupEquipItem",
				"Prefabs/UI/Popup/PopupEvolHero",
				"Prefabs/UI/Popup/PopupHeroInfo",
				"Prefabs/UI/Popup/PopupPassiveSkillInfo",
				"Prefabs/UI/Popup/PopupSetting",
				"Prefabs/UI/Popup/PopupYesNo",

				"Prefabs/UI/Element/Item",

				"Image/SkillAvatar/Jack/1",
				"Image/SkillAvatar/Jack/2",
				"Image/SkillAvatar/Jack/3",
				"Image/SkillAvatar/Jack/4",
				"Image/SkillAvatar/Jack/5",
				"Image/SkillAvatar/Jack/6",
				"Image/SkillAvatar/Jack/7",
				"Image/SkillAvatar/Jack/8",
				"Image/SkillAvatar/Jack/9",
				"Image/SkillAvatar/Jack/SkillJack",
				"Image/SkillAvatar/Jack/SkillJack_1",
				"Image/SkillAvatar/Beast/1",
				"Image/SkillAvatar/Beast/2",
				"Image/SkillAvatar/Beast/3",
				"Image/SkillAvatar/Beast/4",
				"Image/SkillAvatar/Beast/5",
				"Image/SkillAvatar/Beast/6",
				"Image/SkillAvatar/Beast/7",
				"Image/SkillAvatar/Beast/8",
				"Image/SkillAvatar/Beast/9",
				"Image/SkillAvatar/Beast/SkillBeast",
				"Image/SkillAvatar/Beast/SkillBeast_1",
				"Image/SkillAvatar/Mermaid/1",
				"Image/SkillAvatar/Mermaid/2",
				"Image/SkillAvatar/Mermaid/3",
				"Image/SkillAvatar/Mermaid/4",
				"Image/SkillAvatar/Mermaid/5",
				"Image/SkillAvatar/Mermaid/6",
				"Image/SkillAvatar/Mermaid/7",
				"Image/SkillAvatar/Mermaid/8",
				"Image/SkillAvatar/Mermaid/9",
				"Image/SkillAvatar/Mermaid/SkillTienCa",
				"Image/SkillAvatar/Mermaid/SkillTienCa_1",
				"Image/SkillAvatar/Cat/1",
				"Image/SkillAvatar/Cat/2",
				"Image/SkillAvatar/Cat/3",
				"Image/SkillAvatar/Cat/4",
				"Image/SkillAvatar/Cat/5",
				"Image/SkillAvatar/Cat/6",
				"Image/SkillAvatar/Cat/7",
				"Image/SkillAvatar/Cat/8",
				"Image/SkillAvatar/Cat/9",
				"Image/SkillAvatar/Cat/SkillPuss",
				"Image/SkillAvatar/Cat/SkillPuss_1",
				"Image/SkillAvatar/Aladdin/1",
				"Image/SkillAvatar/Aladdin/2",
				"Image/SkillAvatar/Aladdin/3",
				"Image/SkillAvatar/Aladdin/4",
				"Image/SkillAvatar/Aladdin/5",
				"Image/SkillAvatar/Aladdin/6",
				"Image/SkillAvatar/Aladdin/7",
				"Image/SkillAvatar/Aladdin/8",
				"Image/SkillAvatar/Aladdin/9",
				"Image/SkillAvatar/Aladdin/SkillAladin",
				"Image/SkillAvatar/Aladdin/SkillAladin_1",
				"Image/Buttons/Char-slot-icon",
				"Image/Buttons/Char-slot-icon-dead",

				"Font/CarterOne_SDF"
			};

		/// <summary>
		/// Adds each path to the pending lists, skipping duplicates. Without loadImmediately
		/// nothing is loaded or unloaded yet.
		/// </summary>
		public static void RequestLoadData(List<string> load, List<string> unload, bool loadImmediately = false)
		{
			foreach (string res in load)
			{
				if (mLoadList.Contains(res))
				{
					continue;
				}
				mLoadList.Add(res);
			}

			foreach (string res in unload)
			{
				if (mUnloadList.Contains(res))
				{
					continue;
				}
				mUnloadList.Add(res);
			}

			if (loadImmediately)
			{
				// Load new
				List<string> realLoadList = new List<string>();
				// A path queued for both load and unload is kept. For example, load {A,B} and
				// unload {B,C} unloads only C, and loads A and B if PrefabLoader doesn't already
				// hold them.
				foreach (var res in mLoadList)
				{
					if (mUnloadList.Contains(res))
					{
						mUnloadList.Remove(res);
					}

					if (!SingletonMono<PrefabLoader>.instance.IsDataLoaded(res))
					{
						realLoadList.Add(res);
					}
				}

				// Runs before any new load and is called even when the unload list is empty.
				SingletonMono<PrefabLoader>.instance.UnLoad(mUnloadList);

				// A LoadingState is entered only if something is actually missing. Already-loaded
				// paths cause no state switch.
				if (realLoadList.Count > 0)
				{
					LoadingState nextState = new LoadingState();
					// The loading state is told to return to the state active now, so play resumes
					// here after loading.
					nextState.SetNextState(SingletonMono<GameStateManager>.instance.CurrentState);
					SingletonMono<GameStateManager>.instance.SetNextState(nextState);
					SingletonMono<PrefabLoader>.instance.Load(realLoadList);
				}

                // Both lists are emptied after a flush, so the next request starts fresh.
                mUnloadList.Clear();
				mLoadList.Clear();
			}
		}
        public override void OnPreLoad()
		{
			// mInitOnPreload makes the base preload run once per instance.
			if(!mInitOnPreload)
			{
				mInitOnPreload = true;
				mPrefabsList = null;
				base.OnPreLoad();
			}		
		}


		public override bool Init ()
		{

		    // On later entries only the menu is restored, and setup is not repeated.
		    if (mbInited)
		    {
		        SingletonMono<MenuManager>.instance.SetCurrentMenu(mUIMenu);
		        return true;
		    }
            mUIMenuName = "BattleHUD";
            base.Init();

            // Each named event channel gets its own buffer size, such as 10 for damage and 15 for
            // skill.
            Singleton<SimpleEventManager>.instance.InitBuffer("damage", 10);
			Singleton<SimpleEventManager>.instance.InitBuffer("skill", 15);
			Singleton<SimpleEventManager>.instance.InitBuffer("upgrade", 10);
			Singleton<SimpleEventManager>.instance.InitBuffer("kill", 15);   

	        Singleton<ConfigManager>.instance.Init();
            // Every manager registers its save data before SaveGameManager.Load, and each Init
            // call below comes after the load. A new manager should keep this order.
            SingletonMono<GameDataManager>.instance.RegisterSaveData();
			SingletonMono<InventoryManager>.instance.RegisterSaveData();
			Singleton<HeroesManager>.instance.RegisterSaveData();
			SingletonMono<QuestManager>.instance.RegisterSaveData();
            SingletonMono<CasinoManager>.instance.RegisterSaveData();
            SingletonMono<SettingManager>.instance.RegisterSaveData();
            Singleton<SaveGameManager>.instance.Load(true, true);

			SingletonMono<GameDataManager>.instance.Init();
			SingletonMono<InventoryManager>.instance.Init();
			SettingManager.instance.Init();
            Singleton<HeroesManager>.instance.Init();
			SingletonMono<QuestManager>.instance.Init();
            SingletonMono<CasinoManager>.instance.Init();

            SingletonMono<GameDataManager>.instance.AddGold(0);
			SingletonMono<GameDataManager>.instance.AddGem(0);

		    
			StagesManager.GameModeInfo gameModeInfo = new StagesManager.GameModeInfo();
			gameModeInfo.Type = StagesManager.GameModeType.NORMAL;
			gameModeInfo.Data = SingletonMono<GameDataManager>.instance.GetModeData ((int)(StagesManager.GameModeType.NORMAL))[-1];
			// Replaces the shared static list, dropping any paths queued earlier. Nothing is
			// loaded here; the list waits for a RequestLoadData call with loadImmediately set.
			mLoadList = new List<string> (mNeededPrefabs);
            StagesManager.instance.Load (gameModeInfo, GameDataManager.instance.GetCurrentLevel());
				
			return true;
		}


		
		public override void Update (float dt)
		{
            Singleton<StagesManager>.instance.Update(dt);
            PopupBase currentPopup = SingletonMono<PopUpManager>.instance.GetCurrentPopup();
            // escape event
            if (currentPopup == null || !currentPopup.gameObject.activeSelf)
		    {

                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    PopupYesNo popupYesNo = (PopupYesNo)SingletonMono<PopUpManager>.instance.PushPopup("PopupYesNo");
                    popupYesNo.Init("Do you want to exit game?", BackeyPopupCallback);
                }
            }
		}

		public override void Destroy ()
		{
		}

		public override void OnAppPause (bool isPause)
		{
		}
       
		void BackeyPopupCallback(bool result)
		{
		    // Quits only when the player answers yes.
		    if (result)
		    {
                Application.Quit();
            }
		}
		
		public override void OnResumeState()
		{
		}
    } //class
} //namespace
