// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle): the controls answer a click and typed
// text that the host passes at a GUI point through Engine, and keep what was drawn in the last
// frame so that the host can print it. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public struct Control
        {
            public string m_kind;
            public Rect m_rect;
            public string m_text;
        }

        public static readonly List<Control> Drawn = new List<Control>();
        internal static Vector2? s_click;
        internal static Vector2? s_typeAt;
        internal static string s_typed;

        private static void Draw(string a_kind, Rect a_rect, string a_text) => Drawn.Add(new Control { m_kind = a_kind, m_rect = a_rect, m_text = a_text });
        private static bool Clicked(Rect a_rect) => s_click.HasValue && a_rect.Contains(s_click.Value);

        public static void Label(Rect a_rect, string a_text, GUIStyle a_style) => Draw("label", a_rect, a_text);

        public static string TextField(Rect a_rect, string a_text)
        {
            if (s_typeAt.HasValue && a_rect.Contains(s_typeAt.Value))
                a_text = s_typed;

            Draw("field", a_rect, a_text);
            return a_text;
        }

        public static bool Button(Rect a_rect, string a_text)
        {
            Draw("button", a_rect, a_text);
            return Clicked(a_rect);
        }

        /// <summary>
        /// A click on the slider sets the value at that point of its width.
        /// </summary>
        public static float HorizontalSlider(Rect a_rect, float a_value, float a_leftValue, float a_rightValue)
        {
            if (Clicked(a_rect))
                a_value = a_leftValue + (s_click.Value.x - a_rect.x) / a_rect.width * (a_rightValue - a_leftValue);

            Draw("slider", a_rect, a_value.ToString("0.##"));
            return a_value;
        }
    }
}
