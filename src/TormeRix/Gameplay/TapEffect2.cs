/*
 * Shows a pooled light ball at a tap and flies it toward the leader hero. CreateTapEffect
 * positions a pooled instance, and OnStart starts the 0.5 s liveness check plus a curved path. On
 * arrival, MoveToLeader attaches the ball to the leader and settles it above the hero.
 */
using System;
using System.Collections;
using DG.Tweening;
using TormeRix.Manager;
using UnityEngine;
using RalraLia;
using Path = DG.Tweening.Plugins.Core.PathCore.Path;

namespace TormeRix.Gameplay
{
    public class TapEffect2 : PooledObject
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
            var start = this.transform.position;
            var end = Singleton<HeroesManager>.instance.GetLeaderHero().transform.position;
            // The path ends 80% of the way to the leader: start (0,0,0) and leader (10,0,0) give
            // an end of (8,0,0).
            end = start * 0.2f + end * 0.8f;
            // The control point sits 2 units from the end in a random direction in the XY plane,
            // so each curve bends differently.
            Vector3 mid = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            mid.Normalize();
            mid = end + 2 * mid;
            Vector3[] markers = new Vector3[3]{start, mid , end};

            this.transform.DOPath(markers, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(this.MoveToLeader);
        }

        public static void CreateTapEffect(Vector3 touchPos)
        {
            touchPos.z = -30;
            touchPos = Camera.main.ScreenToWorldPoint(touchPos)
                       + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0);
            var tapEffect = ObjectPool.GetPool(Resources.Load<PooledObject>("Prefabs/Effects/Tap2/CFXM3_LightBall_A"))
                .GetObject() as TapEffect2;
            tapEffect.transform.position = touchPos;
            tapEffect.OnStart();
        }

        private void MoveToLeader(){
            var hero = Singleton<HeroesManager>.instance.GetLeaderHero().transform;
            // Parenting keeps the world position, so the local move starts where the path ended
            // and then follows the hero. Its target is x in [-2,2], y in [3,7] and z -1 relative
            // to the hero.
            this.transform.SetParent(hero, true);
            this.transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-2.0f, 2.0f), 5f + UnityEngine.Random.Range(-2f, 2f), -1f), 0.2f);
        }
    }
}
