/*
 * Jitters a character while shake requests are recent. AddShakeEffect timestamps each request, and
 * Update drops requests older than 0.5 s and moves the transform to a random local offset, three
 * times larger while any remaining request is a crit. A coroutine waits for the list to empty,
 * then resets the local position to zero and removes the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace TormeRix.Gameplay
{
    public class CharacterShakeEffect : MonoBehaviour
    {
        private List<ShakeData> mShakeList = new List<ShakeData>();
        private class ShakeData
        {
            public bool IsCrit;
            public float StartTime;

            public ShakeData(bool _isCrit, float _time)
            {
                this.IsCrit = _isCrit;
                this.StartTime = _time;
            }
        }
        
        private Vector3 mBackupLocalPostion;
        public void AddShakeEffect(bool isCrit)
        {
            mShakeList.Add(new ShakeData(isCrit, Time.timeSinceLevelLoad));
        }

        private void Start()
        {
            mBackupLocalPostion = Vector3.zero;
            this.StartCoroutine(this.WaitForEffectDone());
        }

        private void Update()
        {
            mShakeList.RemoveAll(x => Time.timeSinceLevelLoad - x.StartTime >= 0.5f);
            var shakeRadius = mShakeList.Find(x => x.IsCrit == true) != null ? 3.0f : 1f;
            // Normally x is in [0.1, 0.5] and y in [-0.1, 0.1]; with a crit, x is in [0.3, 1.5]
            // and y in [-0.3, 0.3].
            this.transform.localPosition = new Vector3 (Random.Range (0.1f * shakeRadius, 0.5f * shakeRadius), Random.Range (-0.1f * shakeRadius, 0.1f * shakeRadius),0f);
        }

        private IEnumerator WaitForEffectDone()
        {
            // Add a request right after adding the component: if the list is empty when this wait
            // first checks it, the component resets and removes itself at once.
            yield return new WaitUntil(() => mShakeList.Count == 0);
            this.transform.localPosition = mBackupLocalPostion;

            Object.Destroy(this);
        }
    }
}
