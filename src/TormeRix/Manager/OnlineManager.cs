/*
 * Runs a frame-driven state machine that syncs the local save with a remote profile service. The
 * machine starts in Auth and moves to CheckCloud once it has a token. It then goes either to Idle
 * or to CloudConflict, where it waits for ResolveConflict. SaveToCloud uploads local data and
 * returns to Idle. Update sends at most one request at a time, guarded by mBusy. Every reply goes
 * to RequestCallback, which advances the state. A failed reply keeps the state and delays the next
 * attempt by RETRY_TIME seconds. The last known profile hash is kept in a file, so later launches
 * can tell whether the remote copy changed.
 */
namespace TormeRix.Manager {
    using UnityEngine;
    using System;
    using System.IO;
    using RalraLia;
    /// <summary>
    /// Shape of every server reply. Fields missing from a given reply stay null.
    /// </summary>
    [Serializable]
    public class CloudProfileData {
        public string GameData;
        public string HeroData;
        public string Slot1Data;
        public string Slot2Data;
        public string Slot3Data;
        public string Token; // the server's answer to auth
        public string Hash; // the server's hash of the stored profile
    }
    public class OnlineManager : SingletonMono<OnlineManager> {
        private const string HOST = "https://cloud-save.example/";
        private const float RETRY_TIME = 10.0f;
        private const string CLOUD_HASH_FILE = "cloud.hash";

        private string mProfileId;
        private string mPwd;
        /// <summary>
        /// Hash of the remote profile last applied or uploaded. It stays null when no hash file
        /// could be read.
        /// </summary>
        private string mCloudHash;
        /// <summary>
        /// Set while a request is in flight and cleared in RequestCallback, so Update never starts
        /// a second request.
        /// </summary>
        private bool mBusy = false;

        /// <summary>
        /// Holds the downloaded remote data while in CloudConflict. GetCloudData exposes it to the
        /// UI.
        /// </summary>
        private CloudSaveData mCloudProfile = new CloudSaveData();

        enum OnlineState {
            Idle = 0,
            Auth,
            CheckCloud,
            CloudConflict,
            SaveToCloud,
            NUM
        }

        private OnlineState mState = OnlineState.Auth;
        private float mRetryTimer = -1.0f;
        private string mToken = string.Empty;
        private void Awake() {
            mProfileId = "and:";
            // The id is a fixed prefix followed by the Base64 of the device id's UTF-8 bytes.
            mProfileId +=  System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Utility.GetUDID()));
            int charSum = 0;
            for (int i = 0, cnt=mProfileId.Length; i < cnt; i ++) {
                charSum += mProfileId[i];
            }
            // The password is the sum of the id's UTF-16 code units, written as a decimal. For
            // example, "ab" would give 97 + 98 = "195".
            mPwd = charSum.ToString();
            if(File.Exists(Utility.GetSavePath()+CLOUD_HASH_FILE)) {
                try {
                    mCloudHash = File.ReadAllText(Utility.GetSavePath()+CLOUD_HASH_FILE);
                }
                catch(Exception) {}
            }
        }
        private void Update() {
            // While a retry delay runs, each frame only counts it down. Requests resume on the
            // first frame after it reaches zero or below.
            if (mRetryTimer > 0.0f) {
                mRetryTimer -= Time.deltaTime;
                return;
            }
            switch(mState) {
                case OnlineState.Idle: break;
                case OnlineState.Auth:
                    if(!mBusy && Utility.HasInternet()) {
                        var req = new WebRequest();
                        req.SetUrl(HOST+"api/user/auth?userId="+mProfileId+"&pwd="+mPwd);
                        req.SetCallback(RequestCallback);
                        StartCoroutine(req.StartRequest());
                        mBusy = true;
                    }
                    break;
                case OnlineState.CheckCloud:
                    if(!mBusy && Utility.HasInternet()) {
                        var req = new WebRequest();
                        req.SetUrl(HOST+"api/profile/get");
                        req.Addheader("x-access-token", mToken);
                        req.SetCallback(RequestCallback);
                        StartCoroutine(req.StartRequest());
                        mBusy = true;
                    }
                    break;
                // Nothing is sent in this state. Only ResolveConflict moves it on.
                case OnlineState.CloudConflict: /* Do nothing. Waiting for Player to decide */ break;
                case OnlineState.SaveToCloud:
                    if(!mBusy && Utility.HasInternet()) {
                        var req = new WebRequest();
                        req.SetUrl(HOST+"api/profile/save");
                        req.Addheader("x-access-token", mToken);
                        // The upload sends the game and hero data only. The slot fields of
                        // CloudProfileData are not sent.
                        req.AddParam("GameData", JsonUtility.ToJson(SingletonMono<GameDataManager>.instance.GetData()));
                        req.AddParam("HeroData", JsonUtility.ToJson(Singleton<HeroesManager>.instance.GetData()));
                        req.SetCallback(RequestCallback);
                        StartCoroutine(req.StartRequest());
                        mBusy = true;
                    }
                    break;
            }
        }
        private void RequestCallback(string result) {
            mBusy = false;
            CloudProfileData res = null;
            try {
                // JsonUtility throws on text that isn't JSON. That case, like a null result, is
                // treated as a failed request.
                res = JsonUtility.FromJson<CloudProfileData>(result);
            }
            catch(Exception) {}
            if (res == null) {
                // an error text, not the server's answer
                Debug.LogWarning("[OnlineManager] " + mState + " failed: " + result);
                // mState is left unchanged, so the same request is sent again once the delay runs
                // out.
                mRetryTimer = RETRY_TIME;
                return;
            }
            switch(mState) {
                case OnlineState.Auth:
                    mToken = res.Token;
                    mState = OnlineState.CheckCloud;
                    break;
                case OnlineState.CheckCloud:
                    // An empty remote hash, or one equal to the stored hash, means the remote copy
                    // has nothing new, so no choice is needed.
                    if (string.IsNullOrEmpty(res.Hash) || res.Hash == mCloudHash) {
                        mState = OnlineState.Idle;
                        break;
                    }
                    mCloudProfile.GameData = JsonUtility.FromJson<GameData>(res.GameData);
                    mCloudProfile.HeroData = JsonUtility.FromJson<HeroesManager.HeroData>(res.HeroData).HeroDataList;
                    // The hash is kept in memory now but written to disk only after the player
                    // chooses. If the choice is to keep local data, the upload's reply hash
                    // replaces it first.
                    mCloudHash = res.Hash;
                    mState = OnlineState.CloudConflict;
                    break;
                case OnlineState.SaveToCloud:
                    mCloudHash = res.Hash;
                    SaveHash();
                    mState = OnlineState.Idle;
                    break;
            }
            Debug.Log("[OnlineManager] " + mState);
        }

        public CloudSaveData GetCloudData() {
            return mCloudProfile;
        }
        public void ResolveConflict(bool useCloud) {
            if (useCloud) {
                // Use Cloud Data and restart the app
                SingletonMono<GameDataManager>.instance.ForceUseCloudData(mCloudProfile.GameData);
                Singleton<HeroesManager>.instance.ForceUseCloudData(mCloudProfile.HeroData);
                // The hash is saved before quitting, so the next launch sees the applied remote
                // data as current and goes to Idle.
                SaveHash();
                mState = OnlineState.Idle;
                SingletonMono<GameDataManager>.instance.TriggerSave();
                Application.Quit();
            }
            else {
                //Use the local, then send it to the cloud
                mState = OnlineState.SaveToCloud;
            }
        }

        private void SaveHash() {
            try {
                File.WriteAllText(Utility.GetSavePath()+CLOUD_HASH_FILE, mCloudHash);
            }
            catch(Exception) {}
        }

        /// <summary>
        /// Accepted only from Idle. A caller that gets false should try again later, as
        /// SettingManager does every frame.
        /// </summary>
        public bool RequestSaveToCloud() {
            if (mState == OnlineState.Idle) {
                // Request to Save to Cloud
                mState = OnlineState.SaveToCloud;
                return true;
            }
            return false;
        }
    }
}
