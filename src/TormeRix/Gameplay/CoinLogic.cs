/*
 * A pooled reward pickup that arcs from a spawn point to a target and, after a countdown, credits
 * gold or gems before returning to the pool. CreateCoin takes an object from one shared prefab
 * pool and swaps in the reward sprite. It sizes the object so every sprite matches the reference
 * size measured by the first Awake, then starts DOTween moves. Update counts mTime down; the two
 * recognised reward paths credit GameDataManager and show floating text. Other rewards are
 * returned to the pool without crediting.
 */
using DG.Tweening;
using RalraLia;
using UnityEngine;
using System.Collections.Generic;
using TormeRix.Manager;
using System;

namespace TormeRix.Gameplay
{
    public class CoinLogic : PooledObject
    {
        private SpriteRenderer mRenderer;
        private BigInteger mValue;
        private string mRewardName;
        private GameObject mItemEffect;
        private Vector3 mFlyPos;
        private bool mIsFlyItem;

        private float mTime = 1.0f;
        /// <summary>
        /// Reference world size (local scale × sprite bounds), measured once by the first Awake and
        /// boxed as a Vector3; CreateCoin needs it to be set.
        /// </summary>
        public static object sScaleBase = null;

        private const float LIVE_TIME = 2.0f;
        private const float MAX_HEIGHT = 10;
        private const float AVERAGE_LENGTH = 20;

        void Awake()
        {
            mItemEffect = transform.FindChild("ItemEffect").gameObject;
            mRenderer = GetComponent<SpriteRenderer>();
            if (sScaleBase == null)
            {
                var t_BasedScale = this.transform.localScale;
                t_BasedScale.x *= this.mRenderer.sprite.bounds.size.x;
                t_BasedScale.y *= this.mRenderer.sprite.bounds.size.y;
                sScaleBase = t_BasedScale;
            }
        }
        void Update()
        {
            mTime -= Time.deltaTime;
            if (mTime < 0)
            {

                // Reward type is chosen by comparing the sprite resource path passed to
                // CreateCoin.
                if (mRewardName == "Image/Item/Coin")
                {
                    FloatingText.CreateFloatingText(this.transform.position, "CarterOne", mValue.ToDisplayString(), Color.yellow, FloatingText.TextEffect.Float);
                    SingletonMono<GameDataManager>.instance.AddGold(mValue);
                    // The static timestamp is shared by all coins, so the collect sound plays only
                    // when more than 50 ticks have passed since it last played.
                    if (DateTime.Now.Ticks - sLastCoinSFXTime > 50)
                    {
                        sLastCoinSFXTime = DateTime.Now.Ticks;
                        SingletonMono<SoundManager>.instance.PlaySFX("Sound/SFX/CollectCoin");
                    }
                }
                else if (mRewardName == "Image/Item/diamon")
                {
                    FloatingText.CreateFloatingText(this.transform.position, "CarterOne", mValue.ToDisplayString(), Color.blue, FloatingText.TextEffect.Float);
                    SingletonMono<GameDataManager>.instance.AddGem(mValue);
                    if (DateTime.Now.Ticks - sLastCoinSFXTime > 50)
                    {
                        sLastCoinSFXTime = DateTime.Now.Ticks;
                        SingletonMono<SoundManager>.instance.PlaySFX("Sound/SFX/CollectCoin");
                    }
                }
                ReturnToPool();

            }

        }

        /// <summary>
        /// Caches loaded prefabs by path; CreateCoin only ever uses the gold prefab path.
        /// </summary>
        static Dictionary<string, CoinLogic> sCoinPrefabs = new Dictionary<string, CoinLogic>();
        public static void CreateFlyItem(string reward_name, BigInteger value, Vector3 currentPos, Vector3 targetPos, Vector3 flyPos)
        {
            CoinLogic t_Coin = CreateCoin(reward_name, value, currentPos, targetPos);
            t_Coin.mFlyPos = flyPos;
            t_Coin.mIsFlyItem = true;
        }

        static long sLastCoinSFXTime = 0;
        public static CoinLogic CreateCoin(string reward_name, BigInteger value, Vector3 currentPos, Vector3 targetPos)
        {
            string path = "Prefabs/Item/Gold";

            if (!sCoinPrefabs.ContainsKey(path))
            {
                sCoinPrefabs[path] = Resources.Load<CoinLogic>(path);
            }

            CoinLogic t_Coin = ObjectPool.GetPool(sCoinPrefabs[path]).GetObject() as CoinLogic;

            Sprite t_Sprite = Resources.Load<Sprite>(reward_name);
            Vector3 t_Scale = t_Coin.transform.localScale;
            // Dividing the reference size by the sprite's size gives equal on-screen size. For
            // example, a reference width of 1 with a sprite width of 0.5 gives a scale of 2, which
            // is halved to 1 for coins.
            t_Scale.x = ((Vector3)sScaleBase).x / t_Sprite.bounds.size.x;
            t_Scale.y = ((Vector3)sScaleBase).y / t_Sprite.bounds.size.y;
            if (reward_name == "Image/Item/Coin")
            {
                t_Coin.mTime = LIVE_TIME;
                t_Coin.mItemEffect.SetActive(false);
                t_Scale.x *= 0.5f;
                t_Scale.y *= 0.5f;

            }
            else
            {
                // Non-coin rewards live for 4 s and show the item effect child; names containing
                // "Piece" are shrunk further.
                t_Coin.mTime = 4;
                t_Coin.mItemEffect.SetActive(true);
            }

            if (reward_name.Contains("Piece"))
            {
                t_Scale.x *= 0.6f;
                t_Scale.y *= 0.6f;
            }
            t_Coin.mIsFlyItem = false;
            t_Coin.mRenderer.sprite = t_Sprite;
            t_Coin.transform.position = currentPos;
            t_Coin.transform.localScale = t_Scale;
            t_Coin.mValue = value;
            t_Coin.mRewardName = reward_name;


            Vector3 t_Dis = targetPos - currentPos;

            float t_Height = UnityEngine.Random.Range(5.5f, MAX_HEIGHT);
            // The arc's peak sits a third of the way to the target, raised by a random 5.5 to 10.
            // For a 30-unit horizontal trip with height 8, the legs measure about 12.8 and 21.5,
            // giving a total of about 34.3 and a move time of about 1.72 s at 20 units/s.
            Vector3 t_CenterPos = currentPos + t_Height * Vector3.up + t_Dis * 1.0f / 3.0f;
            float t_Length = (t_CenterPos - currentPos).magnitude + (targetPos - t_CenterPos).magnitude;
            float t_MoveTime = t_Length / AVERAGE_LENGTH;

            // X moves linearly over the whole time, while Y splits that time by leg length into an
            // eased rise and a bouncing fall.
            t_Coin.transform.DOMoveX(targetPos.x, t_MoveTime);
            Sequence t_Seq = DOTween.Sequence();
            t_Seq.Append(t_Coin.transform.DOMoveY(t_CenterPos.y, (t_CenterPos - currentPos).magnitude / t_Length * t_MoveTime).SetEase(Ease.OutQuad));
            t_Seq.Append(t_Coin.transform.DOMoveY(targetPos.y, (targetPos - t_CenterPos).magnitude / t_Length * t_MoveTime).SetEase(Ease.OutBounce));

            Vector3 t_OriginScale = t_Coin.transform.localScale;
            // The coin pops in from 1% of its size to its computed scale over 0.1 s.
            t_Coin.transform.localScale *= 0.01f;
            t_Coin.transform.DOScale(t_OriginScale, 0.1f);

            return t_Coin;
        }
    }
}
