/*
 * A bullet that appears at its target instead of flying there. It plays its thunder animation
 * after 0.2 seconds and deals damage 0.2 seconds after that.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

namespace TormeRix.Gameplay
{
    public class ThunderBullet : Bullet
    {
        public SkeletonAnimation ThunderAni;

        void Start()
        {
            // mTargetPos comes from Bullet and must be set before Start; the z offset of -0.1 puts
            // the bolt just in front of the target on that axis.
            transform.position = mTargetPos + new Vector3(0, 0, -0.1f);
            StartCoroutine(CRPlayThunderAni());
        }

        IEnumerator CRPlayThunderAni()
        {
            yield return new WaitForSeconds(0.2f);
            ThunderAni.gameObject.SetActive(true);
            ThunderAni.timeScale = 1f;
            yield return new WaitForSeconds(0.2f);
            DealDamage();
        }
    }
}
