/*
 * Plays a squash-and-stretch on the Y scale when added as a component, then removes itself.
 */
using DG.Tweening;
using UnityEngine;


namespace TormeRix.Gameplay
{
    public class EnemyMeleAttackEffect : MonoBehaviour
    {
        private CharacterGraphic mCharacterGraphic;
        
        private Sequence mTween;
        private float mInitScaleY;
        private void Start()
        {
            mCharacterGraphic = this.GetComponent<CharacterGraphic>();
            mInitScaleY = this.transform.localScale.y;
            // Runs three 0.1 s steps relative to the starting Y scale, 0.3 s in all: a Y scale of
            // 2 goes to 1.6, then 2.2, then back to 2.
            mTween = DOTween.Sequence();
            mTween
                .Append(this.transform.DOScaleY(mInitScaleY*0.8f, 0.1f))
                .Append(this.transform.DOScaleY(mInitScaleY * 1.1f, 0.1f))
                .Append(this.transform.DOScaleY(mInitScaleY, 0.1f))
                .OnComplete(OnDone);
        }

        private void OnDone()
        {
            Object.Destroy(this);
        }

     
    }
}
