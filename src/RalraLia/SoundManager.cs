/*
 * Provides one music channel and one sound-effect channel, each an AudioSource that Awake creates.
 * Music loops one clip chosen from the Music array. Effects are one-shots loaded from Resources by
 * path and cached. Two flags gate playback: turning a flag off also stops whatever is playing on
 * that channel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia
{
    public class SoundManager : SingletonMono<SoundManager> {
        public enum SOUND_SFX {
            ENEMY_HITTED = 0,
            NUM
        };
        public enum SOUND_MUSIC {
            NORMAL = 0,
            BOSS,
            /// <summary>
            /// These are aliases, so SOUND_GAMEPLAY is 0 and SOUND_FIGHTBOSS is 1. NUM follows the
            /// last alias, so it is 2, and it indexes no clip.
            /// </summary>
            SOUND_GAMEPLAY = NORMAL, SOUND_FIGHTBOSS = BOSS,
            NUM
        };

        public AudioClip[] Music;
        private AudioSource mMusicHandler;
        private AudioSource mSFXHandler;
        public int MaxSFX = 10;

        private bool mSFXEnable = true;
        private bool mMusicEnable = true;

        // Sound Cache
        Dictionary<string, AudioClip> SFX = new Dictionary<string, AudioClip>();

        // Use this for initialization
        void Awake()
        {
            mMusicHandler = gameObject.AddComponent<AudioSource>();
            mMusicHandler.playOnAwake = false;
            // Music must hold at least one clip, or this index throws during Awake.
            mMusicHandler.clip = Music[(int)SOUND_MUSIC.NORMAL];
            mMusicHandler.loop = true;

            // Effects play from an AudioSource on a separate child object, so Stop on either
            // channel leaves the other channel alone.
            GameObject sfxObject = new GameObject();
            sfxObject.transform.parent = transform;
            mSFXHandler = sfxObject.AddComponent<AudioSource>();
            mSFXHandler.loop = false;
            mSFXHandler.volume = 0.5f;
        }

        public void SetSFXState(bool enable)
        {
            mSFXEnable = enable;
            if (!enable)
                StopSFX();
        }

        /// <summary>
        /// Passing resume as false only records the flag. SettingManager uses this when loading
        /// settings, so enabling music there does not start playback.
        /// </summary>
        public void SetMusicState(bool enable, bool resume = true)
        {
            mMusicEnable = enable;
            if (!enable)
                StopMusic();
            else if (!mMusicHandler.isPlaying && resume)
                mMusicHandler.Play();
        }

        public void PlayMusic(SOUND_MUSIC music = SOUND_MUSIC.NORMAL)
        {
            if (!mMusicEnable)
                return;
            // The clip is swapped only when a different track is asked for. Asking again for the
            // current track while it plays neither restarts it nor cuts it off.
            if (Music[(int)music] != mMusicHandler.clip)
            {
                mMusicHandler.Stop();
                mMusicHandler.clip = Music[(int)music];
            }
            if (!mMusicHandler.isPlaying)
                mMusicHandler.Play();
        }
        public void StopMusic()
        {
            if (mMusicHandler.isPlaying)
                mMusicHandler.Stop();
        }
        public void PlaySFX(string sfx_path)
        {
            if (!mSFXEnable)
                return;
            if (!SFX.ContainsKey(sfx_path))
            {
                // A path that fails to load is cached as null, and it is not loaded again on later
                // calls.
                SFX[sfx_path] = Resources.Load<AudioClip>(sfx_path);
            }
            mSFXHandler.PlayOneShot(SFX[sfx_path]);
        }
        public void StopSFX()
        {
            if (mSFXHandler.isPlaying)
                mSFXHandler.Stop();
        }
    }
}
