/*
 * Spawns a text label that rises or bounces, then destroys itself. CreateFloatingText makes an
 * empty GameObject at the given position and calls Init. Init starts the motion tween and places
 * an instance of a TextMeshPro prefab, loaded from Resources, at the object's origin.
 */
using TormeRix.Utility;
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Linq;

namespace TormeRix.Gameplay
{
    public class FloatingText : MonoBehaviour
    {
        public enum TextEffect
        {
            Float,
            Bounce
        }
        float mLifeTime = 0.4f;
        float mFadeTime = 0.2f;
        float mYMoveDistance = 3.0f;

        public void Init(string fontName,string content,Color color,TextEffect effect = TextEffect.Float)
        {
            switch(effect)
            {
                case TextEffect.Float:
                    mLifeTime = 0.4f;
                    // Float rises 3 units over 0.6 seconds (0.4 life plus 0.2 fade) and destroys
                    // the object when done.
                    transform.DOMoveY(transform.position.y + mYMoveDistance, mLifeTime + mFadeTime).OnComplete(OnDone);
                    break;
                case TextEffect.Bounce:
                    float power = 1.5f;
                    mLifeTime = mFadeTime * 9.0f;
                    Vector3 jumpPos = transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0, 0);
                    var seq = DOTween.Sequence();
                    // Three jumps of height 1.5, 0.75 and 0.375 over 0.3, 0.2 and 0.1 seconds land
                    // within half a unit on x; the object is destroyed 0.2 seconds after the last
                    // jump.
                    seq.Append(transform.DOJump(jumpPos, power, 1, 0.3f));
                    seq.Append(transform.DOJump(jumpPos, power / 2, 1, 0.2f));
                    seq.Append(transform.DOJump(jumpPos, power / 4, 1, 0.1f).OnComplete(() => {
                        Destroy(gameObject, mFadeTime);
                    }));
                    break;
                default:
                    break;
            }

            // The label is a child, so destroying this object also removes the text.
            GameObject InText = GameObject.Instantiate(Resources.Load<GameObject>("Font/pre_CarterOne_SDF"));
            if (InText != null) {
                var textMesh = InText.GetComponent<TextMeshPro>();
                textMesh.color = color;
                textMesh.text = content;
                InText.transform.SetParent(transform);
                InText.transform.localPosition = Vector3.zero;
            }
            else {
                Debug.LogError("Empty resouce font pre_CarterOne_SDF ");
            }
        }

        public static FloatingText CreateFloatingText(Vector3 beginPos,string fontName, string content, Color color, TextEffect effect = TextEffect.Float)
        {
            GameObject InText = null;
            InText = new GameObject("FloatingText");
            
            InText.transform.position = beginPos;
            FloatingText CurText = InText.AddComponent<FloatingText>();
            CurText.Init(fontName, content, color, effect);
            return CurText;
        }

        void OnDone()
        {
            Destroy(gameObject);
        }
    }
}
