/*
 * Freezes a character's animation briefly when added as a component. The coroutine pauses the
 * CharacterGraphic, waits 0.8 s, resumes it and removes the component. Both calls are skipped when
 * there is no CharacterGraphic.
 */
using System.Collections;
using UnityEngine;

namespace TormeRix.Gameplay
{
    public class EnemyHurtEffect : MonoBehaviour
    {
        private CharacterGraphic mCharacterGraphic;
        private void Start()
        {
            mCharacterGraphic = this.GetComponent<CharacterGraphic>();
            this.StartCoroutine(this.CRPauseAnimation());
        }

        private IEnumerator CRPauseAnimation()
        {
            if (mCharacterGraphic != null)
            {
                mCharacterGraphic.Pause();
            }
            yield return new WaitForSeconds(0.8f);
            if (mCharacterGraphic != null)
            {
                mCharacterGraphic.Unpause();
            }
            Object.Destroy(this);
        }
    }
}
