// Stand-in for the Unity engine: immediate-mode GUI and Gizmos (nothing is drawn), GUIStyle, the clipboard (GUIUtility.systemCopyBuffer) and TextEditor.
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
    }

    public class GUIUtility
    {
        /// <summary>
        /// A plain static string that starts empty, not the system clipboard that Unity reads and
        /// writes; it changes only through this property and TextEditor.Copy.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        string m_Text = "";
        int m_Cursor, m_Select;
        public string text { get { return m_Text; } set { m_Text = value ?? ""; m_Cursor = Math.Min(m_Cursor, m_Text.Length); m_Select = Math.Min(m_Select, m_Text.Length); } }
        public void SelectAll() { m_Cursor = 0; m_Select = m_Text.Length; }
        public void Copy() { if (m_Cursor != m_Select) GUIUtility.systemCopyBuffer = m_Text.Substring(Math.Min(m_Cursor, m_Select), Math.Abs(m_Cursor - m_Select)); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
