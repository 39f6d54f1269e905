// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshPro): headless stand-in written for this project, not Unity's code.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
    }

    /// <summary>World-space text (kept, not drawn).</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
