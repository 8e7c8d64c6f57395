// Stand-in for TextMeshPro (TMPro): UI and world-space texts that hold their text, colour and size.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight, Midline }
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, UpperCase = 16 }

    public class TMP_FontAsset : Object { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize = 36f;
        public bool enableAutoSizing;
        public TextAlignmentOptions alignment;
        public FontStyles fontStyle;
        public TMP_FontAsset font;
        public bool richText = true;
        public Color faceColor { get => color; set => color = value; }
        public void SetText(string value) => text = value;
        public void SetText(string format, float arg0) => text = format.Replace("{0}", arg0.ToString());
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (drawn by a MeshRenderer in Unity).</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder;
    }
}
