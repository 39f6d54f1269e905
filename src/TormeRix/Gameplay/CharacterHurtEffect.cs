/*
 * Flashes a character red and back when added as a component. Start builds a DOTween sequence that
 * tweens a private colour from white to red and back to white, 0.2 s each way. Update copies that
 * colour to the CharacterGraphic every frame. The completion callback restores white and removes
 * the component.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace TormeRix.Gameplay
{
    public class CharacterHurtEffect : MonoBehaviour
    {
        private CharacterGraphic mCharacterGraphic;

        private Sequence mColorTween;

        private Color mTintColor = Color.white;
        private void Start()
        {
            mCharacterGraphic = this.GetComponent<CharacterGraphic>();
            mColorTween = DOTween.Sequence();
            mColorTween
                .Append(DOTween.To(() => mTintColor, x => mTintColor = x, Color.red, 0.2f).SetOptions(false))
                .Append(DOTween.To(() => mTintColor, x => mTintColor = x, Color.white, 0.2f).SetOptions(false))
                .OnComplete(OnDoneEffect);
        }

        private void Update()
        {
            mCharacterGraphic.SetTintColor(mTintColor);
        }

        private void OnDoneEffect()
        {
            mCharacterGraphic.SetTintColor(Color.white);
            Object.Destroy(this);

        }
    }
}
