/*
 * On start, moves the object to a random offset from its local position, then glides it over 0.8 s
 * to a random point near the local origin.
 */
using DG.Tweening;
using UnityEngine;

namespace TormeRix.Gameplay
{
    public class RatOnBulletController : MonoBehaviour
    {   

        private void Start()
        {
            this.transform.localPosition = new Vector3(
                this.transform.localPosition.x - Random.Range(0, 3.0f),
                Random.Range(-1.5f, 1.5f), 0);

            transform.DOLocalMove(new Vector3(Random.Range(0, -1.0f), Random.Range(-0.8f,0.8f), 0), 0.8f);
        }
    }
}
