/*
 * Runs the active BaseState from Unity's frame loop. The first state is a LoadingState that
 * preloads the gameplay state. Each frame the current state is initialised if needed and then
 * updated. Application focus, pause and quit events are passed on to that state.
 */
using UnityEngine;
using RalraLia;

namespace RalraLia
{
    public class GameStateManager : SingletonMono<GameStateManager>
    {
        private BaseState mCurrentState;
        public BaseState CurrentState { get { return mCurrentState; } }

        void Start()
        {
            LoadingState loadingState = new LoadingState();
            loadingState.SetNextState(new TormeRix.GameState.GameplayState());
            mCurrentState = loadingState;   
        }

        void Update()
        {
            if (mCurrentState == null)
                return;        

            // A state set through SetNextState is initialised on the next frame, just before its
            // first Update.
            if(!mCurrentState.Inited())
            {
                mCurrentState.Init();
            }
            mCurrentState.Update(Time.deltaTime);
        }

        public void SetNextState(BaseState nextState)
        {
            if (mCurrentState != null)
                mCurrentState.Destroy();
            mCurrentState = nextState;
            // OnResumeState runs before Init, which only comes later from Update.
            mCurrentState.OnResumeState();
        }    

        void OnApplicationFocus(bool focusStatus)
        {
            // Losing focus is reported as a pause, so focusStatus false becomes OnAppPause(true).
            if (mCurrentState != null)
                mCurrentState.OnAppPause(!focusStatus);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (mCurrentState != null)
                mCurrentState.OnAppPause(pauseStatus);
        }

        void OnApplicationQuit()
        {
            if (mCurrentState != null)
                mCurrentState.OnAppQuit();
        }
    }
}
