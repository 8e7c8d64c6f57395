// Stand-in for TextMeshPro (TMPro): UI and world-space texts that hold their text, colour and size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (drawn by a MeshRenderer in Unity).</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
