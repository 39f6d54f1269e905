/*
 * Drives a background quad whose shader blends from the current texture to the next and can fade
 * in or out. Awake takes the renderer's material. Start adds the quad mesh and writes starting
 * values, with _SliceAmount at 1.1 so no blend is running. ChangeBG moves the old target into
 * _MainTex, sets the new target and resets the slice to 0; Update then raises the slice by frame
 * time until it passes 1. Fade tweens Alpha over 0.5 s, and Update pushes it while the fade flag
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using RalraLia;
using UnityEngine;
using DG.Tweening;

namespace TormeRix.Manager
{
    public class BackgoundManager : SingletonMono<BackgoundManager>
    {
        float mChangeBGEffectTime = 1.1f;
        Material EffectMaterial;
        float Alpha = 1.0f;
        bool mOnFadeEffect = false;

        void Awake()
        {
            EffectMaterial = gameObject.GetComponent<Renderer>().material;
        }

        void Start()
        {
            gameObject.AddComponent<MeshFilter>().mesh = MeshSetup();
            EffectMaterial.SetFloat("_SliceAmount", mChangeBGEffectTime);
            EffectMaterial.SetFloat("_Alpha", Alpha);
        }

        IEnumerator TestChangeBG(string next)
        {
            yield return new WaitForSeconds(10f);

            ChangeBG(Resources.Load<Texture2D>(next));

            StartCoroutine(TestChangeBG("BG/Sea/2"));
        }

        void Update()
        {
            // At 60 frames a second the blend takes about 61 frames and stops on the first value
            // above 1.
            if (EffectMaterial != null && mChangeBGEffectTime <= 1)
            {
                mChangeBGEffectTime += Time.deltaTime;
                EffectMaterial.SetFloat("_SliceAmount", mChangeBGEffectTime);
            }

            if(mOnFadeEffect)
            {
                EffectMaterial.SetFloat("_Alpha", Alpha);
            }
        }
        public void ChangeBG(Texture2D nextBG)
        {
            if (EffectMaterial == null) return;
            mChangeBGEffectTime = 0;

            // The previous target becomes the shown texture, so back-to-back changes chain from
            // whatever was last requested.
            EffectMaterial.SetTexture("_MainTex", EffectMaterial.GetTexture("_TargetTex"));
            EffectMaterial.SetTexture("_TargetTex", nextBG);
            EffectMaterial.SetFloat("_SliceAmount", mChangeBGEffectTime);
        }

        Mesh MeshSetup()
        {
            Mesh mesh = new Mesh();
            // A 19.6 by 14.7 rectangle (4:3) centred on the origin, with UVs covering the whole
            // texture.
            Vector3[] vertices =
            {
                new Vector3(-9.8f, 7.35f, 0),
                new Vector3(9.8f, 7.35f, 0),
                new Vector3(9.8f, -7.35f, 0),
                new Vector3(-9.8f, -7.35f, 0),                
            };

            Vector2[] uvs =
            {
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(1,0),
                new Vector2(0,0),
            };

            int[] triangles =
            {
                0,1,2,
                0,2,3,
            };

            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.triangles = triangles;

            return mesh;
        }

        public void Fade(bool fadeOut)
        {
            // A running fade ignores new requests until the 0.5 s coroutine clears the flag;
            // OnComplete writes the final Alpha in case Update stopped pushing first.
            if(mOnFadeEffect) return;
            mOnFadeEffect = true;

            DOTween.To(() =>
            {
                return Alpha;
            }, x =>
            {
                Alpha = x;
            }, fadeOut ? 0 : 1, 0.5f).OnComplete(() => EffectMaterial.SetFloat("_Alpha", Alpha));

            StartCoroutine(CRWaitForFadeDone());
        }

        IEnumerator CRWaitForFadeDone()
        {
            yield return new WaitForSeconds(0.5f);
            mOnFadeEffect = false;
        }
    }
}
