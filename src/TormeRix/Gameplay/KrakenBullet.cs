/*
 * Places this bullet just in front of its target point and deals damage as soon as it starts.
 */
using UnityEngine;
using TormeRix;
using TormeRix.Util;
using RalraLia;

namespace TormeRix.Gameplay
{
    public class KrakenBullet : Bullet
    {
        private void Start()
        {
            transform.position = mTargetPos + new Vector3(0, 0, -0.1f);
            DealDamage();
        }
    }
}
