/*
 * Shows a pooled particle burst where the screen was tapped. CreateTapEffect turns the touch into
 * a world position, takes an instance from the pool, places it and starts a coroutine. Every 0.5 s
 * the coroutine checks whether the particle system, children included, is still alive, and returns
 * the instance to the pool once it is not.
 */
using System.Collections;
using UnityEngine;
using RalraLia;
using TormeRix.Gameplay;
using TormeRix.Manager;
using DG.Tweening;
using Path = DG.Tweening.Plugins.Core.PathCore.Path;
namespace TormeRix.Gameplay
{
    public class TapEffect : PooledObject
    {
        private ParticleSystem mParticle;

        private void Awake()
        {
            mParticle = GetComponent<ParticleSystem>();
        }


        private IEnumerator CheckIfAlive()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                if (mParticle.IsAlive(true) == false)
                {
                   this.ReturnToPool();
                }
            }
        }

        private void OnStart()
        {
            this.StartCoroutine(CheckIfAlive());
        }

        public static void CreateTapEffect(Vector3 touchPos)
        {
            touchPos.z = -30;
            touchPos = Camera.main.ScreenToWorldPoint(touchPos)
                       + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
            // The prefab at this path must carry a TapEffect component, or the cast yields null
            // and the next line throws.
            var tapEffect = ObjectPool.GetPool(Resources.Load<PooledObject>("Prefabs/Effects/Tap/CFXM3_Hit_Light_A_Air"))
                .GetObject() as TapEffect;
            tapEffect.transform.position = touchPos;
            tapEffect.OnStart();
        }
    }
}
