/*
 * Shows the loading menu while the next state preloads its prefabs, then hands control to that
 * state.
 */
using UnityEngine;

namespace RalraLia
{
    public class LoadingState : BaseState
    {
        private BaseState mNextState;
        private float mShowTime;

        public void SetNextState(BaseState state)
        {
            mNextState = state;
        }

        public override void Update(float dt)
        {
            if (mNextState != null && mNextState.IsDonePreload())
            {
                // Besides waiting for preloading, it waits for more than a second after Init, so
                // the loading menu stays up at least that long even when loading is instant.
                if (Time.time - mShowTime > 1)
                {
                    SoundManager.instance.PlayMusic(SoundManager.SOUND_MUSIC.NORMAL);
                    GameStateManager.instance.SetNextState(mNextState);
                }
            }
        }

        public override bool Init()
        {
            mUIMenuName = "LoadingMenu";
            // base.Init places this menu under the UIManager root because of its LoadingState
            // check.
            base.Init();
            if (mNextState != null)
            {
                mNextState.OnPreLoad();
            }
            mShowTime = Time.time;
            return true;
        }
    }
}
