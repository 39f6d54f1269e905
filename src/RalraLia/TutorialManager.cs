/*
 * Runs tutorial steps read from a config table by id. Starting a step shows a fade overlay whose
 * mask frames either a named TutorialButton or a viewport area, turns off the UI event system and
 * can pause time. A touch inside the mask ends the step, clicks the framed button for the player,
 * restores input and time, and can start the next id after a delay. Only one step runs at a time,
 * and ids must rise, because each start is checked against the current step and the last finished
 * id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Spine.Unity;

namespace RalraLia
{
    internal class TutorialManager : SingletonMono<TutorialManager>
    {
		[System.Serializable]
		private class TutorialStruct
		{
			public int id;
			public List<float> area; // 0: left 1: top 2: right 3: bottom
			public string button;
			public string text;
			public bool pause_game;
			/// <summary>
			/// When set, finishing this step starts id + 1 after delay seconds.
			/// </summary>
			public bool trigger_next_step;
			public float delay;
		}

		private class TutorialConfigs : RalraLia.GConfigDataTable<TutorialStruct>
		{
			public TutorialConfigs()
				: base("TutorialConfigs")
			{

			}

			protected override void OnDataLoaded()
			{
				// GetConfig finds records through the id index rebuilt here.
				this.RebuildIndexField<int>("id");

			}

			public List<TutorialStruct> GetConfigList()
			{
				return records;
			}

			public TutorialStruct GetConfig(int id)
			{
				return FindRecordByIndex<int>("id", id);	
			}
		}

		TutorialConfigs mTutorialConfigs = null;

        Button mButton;

        public delegate void OnDoneTutorialCallback();

        public string ConfigPath; 
        public GameObject mFadePrefab;

        GameObject mTutorialFade;

        /// <summary>
        /// Mask rectangle in the overlay's space; Update tests converted touch positions against
        /// it.
        /// </summary>
        Rect mCanvasTouchRect;
        Text mTutorialText;
        SkeletonGraphic mTapAnimation;

        Transform mMask;

        public OnDoneTutorialCallback mOnDoneTutorialCallback = null;

        /// <summary>
        /// Time scale recorded by the latest step with pause_game, restored when that step is
        /// touched.
        /// </summary>
        float mTimeScaleSave;

        TutorialStruct mCurrentTutorial;

        bool mOnTutorial = false;
        /// <summary>
        /// Id of the last finished step; TriggerTutorial refuses any id that is not above it.
        /// </summary>
        int mLastTutorialId = -1;

        public bool OnTutorial
        {
            get
            {
                return mOnTutorial;
            }
            
        }

        private void Start()
        {
            Init(ConfigPath);
        }

        private void Update()
        {
            if (!mOnTutorial)
            {
                return;
            }

            foreach (Touch t in Input.touches)
            {
                // Each touch goes from screen to world through the main camera, then to canvas
                // space. The first touch inside the mask ends the step, and break keeps it to one
                // OnTouch per frame.
                if(mCanvasTouchRect.Contains (UIManager.instance.WorldToUICanvasPos(Camera.main.ScreenToWorldPoint(t.position))))
                {
                    OnTouch();
                    break;
                }
            }
        }

        public void Init(string configPath)
		{
            // Fills mTutorialConfigs by reference from configPath.
            ConfigLoader.LoadDataConfig(ref mTutorialConfigs, configPath);

            if(mFadePrefab == null)
            {
                Debug.LogError("Tutorial Manager: mFadePrefab is null");
            }

            mTutorialFade = Instantiate(mFadePrefab);
            mTutorialFade.transform.SetParent(UIManager.instance.TutorialGroup, false);

            // The fade prefab must have the mask as its first child and contain a Text and a
            // SkeletonGraphic for the message and the tap hint.
            mMask = mTutorialFade.transform.GetChild(0); 
            mTutorialText = mTutorialFade.GetComponentInChildren<Text>();
            mTapAnimation = mTutorialFade.GetComponentInChildren<SkeletonGraphic>();
            // The overlay stays hidden until a step is triggered.
            mTutorialFade.SetActive(false);
		}

        public void TriggerTutorialDelay(int id, float delay, OnDoneTutorialCallback callback = null)
        {
            StartCoroutine(CRTriggerTutorial(id, delay, callback));

        }

        IEnumerator CRTriggerTutorial(int id, float delay, OnDoneTutorialCallback callback = null)
        {
            // WaitForSeconds counts scaled time, so the wait does not advance while Time.timeScale
            // is 0.
            yield return new WaitForSeconds(delay);

            TriggerTutorial(id, callback);
        }

        public void TriggerTutorial(int id, OnDoneTutorialCallback callback = null)
        {
            if(mCurrentTutorial != null)
            {
                Debug.LogError("Tutorial: mCurrentTutorial != null");
                return;
            }

            // Example: after step 3 finishes, triggering 2 or 3 logs a warning and returns, while
            // 4 goes ahead.
            if (id <= mLastTutorialId)
            {
                Debug.LogWarning(string.Format("Tutorial: recall tutorial id {0}", id));
                return;
            }


            mOnTutorial = true;

            mCurrentTutorial = mTutorialConfigs.GetConfig(id);

            if(mCurrentTutorial.button != null)
            {
                // FindObjectsOfType returns only active objects, so the target button must be
                // active when the step starts.
                TutorialButton[] buttons = FindObjectsOfType<TutorialButton>();

                TutorialButton button = Array.Find(buttons, (TutorialButton x)=>
                {
                    return x.name == mCurrentTutorial.button;
                });

                if(button == null)
                {
                    Debug.LogError(string.Format("Tutorial: {0} not found", mCurrentTutorial.button));
                    // Undo the state set above so that a later trigger is not blocked by the
                    // current-step check.
                    mCurrentTutorial = null;
                    mOnTutorial = false;
                    return;
                }

                mButton = button.GetComponentInChildren<Button>();

                mMask.GetComponent<RectTransform>().position = mButton.transform.position;

                Vector2 buttonSize = mButton.GetComponent<RectTransform>().sizeDelta;

                // cho truong hop neu button nam trong scroll rect content thi sizeDelta se hoan toan sai so voi thuc te
                if(buttonSize == Vector2.zero)
                {
                    buttonSize = mButton.GetComponent<RectTransform>().rect.size;
                }


                // The mask is 20% larger than the button; for example, 200x80 becomes 240x96.
                mMask.GetComponent<RectTransform>().sizeDelta = buttonSize * 1.2f;

                mCanvasTouchRect = mMask.GetComponent<RectTransform>().rect;
                // The rect keeps the mask's size but is centred on its local position, so it lies
                // in the mask's parent space, which Update compares against canvas positions.
                mCanvasTouchRect.center = mMask.GetComponent<RectTransform>().localPosition;

                mTapAnimation.transform.position = mButton.transform.position;
            }
            else
            {
                mButton = null;

                // Left/top and right/bottom corners go to canvas space. The mask is centred
                // between them and sized by the distance between them.
                Vector2 pos1 = UIManager.instance.ViewportToUICanvasPos(new Vector2 ( mCurrentTutorial.area[0], mCurrentTutorial.area[1]));
                Vector2 pos2 = UIManager.instance.ViewportToUICanvasPos(new Vector2(mCurrentTutorial.area[2], mCurrentTutorial.area[3]));

                mMask.GetComponent<RectTransform>().localPosition = (pos2 + pos1) / 2;
                // Abs lets the corners arrive in either order. For example, corners at (-100, 50)
                // and (100, -50) give centre (0, 0) and size 200x100.
                mMask.GetComponent<RectTransform>().sizeDelta =  new Vector2(Mathf.Abs(pos2.x - pos1.x), Mathf.Abs(pos2.y - pos1.y));

                mCanvasTouchRect = mMask.GetComponent<RectTransform>().rect;
                mCanvasTouchRect.center = mMask.GetComponent<RectTransform>().localPosition;

                mTapAnimation.transform.position = mMask.transform.position;
            }

            // With UI input off, the framed button cannot be pressed normally; OnTouch clicks it
            // instead.
            UIManager.instance.mUIEventSystem.SetActive(false);

            mTutorialFade.SetActive(true);
            // Drawn last among its siblings so that it covers the rest of the tutorial group.
            mTutorialFade.transform.SetAsLastSibling();

            mTutorialText.text = mCurrentTutorial.text;

            if (mCurrentTutorial.pause_game)
            {
                 mTimeScaleSave = Time.timeScale;
                 Time.timeScale = 0.0f;
            }

            // Stored after every early return, so a refused trigger leaves the earlier callback in
            // place.
            mOnDoneTutorialCallback = callback;
        }

        public void OnTouch()
        {
            if (mButton != null)
            {
                // Invoke runs the button's listeners directly, since the event system is still off
                // at this point.
                mButton.onClick.Invoke();
            }

            UIManager.instance.mUIEventSystem.SetActive(true);

            mTutorialFade.SetActive(false);

            // Restores only when time is stopped; mTimeScaleSave holds the value from the latest
            // pausing step.
            if (Time.timeScale == 0.0f)
            {
                Time.timeScale = mTimeScaleSave;
            }

            mOnTutorial = false;

            // These values are copied before mCurrentTutorial is cleared, and it must be cleared
            // first so the chained trigger passes the current-step check.
            bool trigger_next_step = mCurrentTutorial.trigger_next_step;
            int id = mCurrentTutorial.id + 1;
            float delay = mCurrentTutorial.delay;

            mLastTutorialId = mCurrentTutorial.id;

            mCurrentTutorial = null;

            // The chained step gets no callback. The callback set for this step is dropped and then
            // runs once, so a step it starts keeps its own callback.
            if (trigger_next_step)
            {
                // Example: finishing step 4 with delay 0.5 starts step 5 after half a second of
                // scaled time.
                TriggerTutorialDelay(id, delay);
            }
            
            if (mOnDoneTutorialCallback != null)
            {
                OnDoneTutorialCallback callback = mOnDoneTutorialCallback;

                mOnDoneTutorialCallback = null;
                callback();
            }
        }
    }
}
