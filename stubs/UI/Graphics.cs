// Stand-in for the Unity engine's uGUI graphics (UnityEngine.UI Graphic, MaskableGraphic, Text, Image, Shadow, Outline; UnityEngine.TextGenerator): data only, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class TextGenerator
    {
        // No layout runs: lines are the text's line breaks, not wrapping to a width.
        internal TextGenerator(string text) { lineCount = text.Split('\n').Length; }
        public int lineCount { get; private set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        Material m_material;

        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        // Without a material of its own a graphic shares the default UI material, as in Unity.
        public virtual Material material
        {
            get { return m_material != null ? m_material : s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); }
            set { m_material = value; }
        }
        public virtual void SetMaterialDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public TextGenerator cachedTextGenerator { get { return new TextGenerator(m_text); } }
    }

    public class Image : MaskableGraphic
    {
        float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }

        public void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height) * (100f / sprite.pixelsPerUnit);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }
}
