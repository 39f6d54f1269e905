using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay
{
    /// <summary>
    /// Sits on the main camera. ShakeCamera jolts the camera around its rest position for a while,
    /// weaker as the shake runs out, then puts it back exactly.
    /// </summary>
    public class CameraScale : MonoBehaviour
    {
        /// <summary>
        /// World units of offset per unit of strength at the start of a shake.
        /// </summary>
        public float ShakeAmplitude = 0.1f;

        private Vector3 mRestPosition;
        private Coroutine mShake;

        /// <summary>
        /// A new shake replaces a running one; the rest position is the one from before the first.
        /// </summary>
        public void ShakeCamera(float duration, float strength)
        {
            if (mShake != null)
                StopCoroutine(mShake);
            else
                mRestPosition = transform.localPosition;
            mShake = StartCoroutine(CRShake(duration, strength));
        }

        IEnumerator CRShake(float duration, float strength)
        {
            float time = 0f;
            while (time < duration)
            {
                float amount = ShakeAmplitude * strength * (1f - time / duration);
                Vector2 offset = Random.insideUnitCircle * amount;
                transform.localPosition = mRestPosition + new Vector3(offset.x, offset.y, 0f);
                yield return null;
                time += Time.deltaTime;
            }
            transform.localPosition = mRestPosition;
            mShake = null;
        }

        void OnDisable()
        {
            if (mShake == null)
                return;
            StopCoroutine(mShake);
            transform.localPosition = mRestPosition;
            mShake = null;
        }
    }
}
