// Stand-in for TextMesh Pro (TMPro TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset): text data on a graphic, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize { get; set; } = 36f;
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
    public class TMP_FontAsset : ScriptableObject { }
}
