// Stand-in for the Unity engine's immediate-mode GUI (no renderer): each OnGUI pass records what it
// draws, with its text and screen rect, and that record is the screen. A click (press and release
// inside) is taken by the first button drawn under it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIEntry
    {
        public string kind;
        public string text;
        public Rect rect;
        public override string ToString() { return kind + " \"" + text.Replace("\n", "\\n") + "\" " + rect; }
    }

    public static class GUI
    {
        private static List<GUIEntry> drawing = new List<GUIEntry>();
        /// <summary>What the last frame drew.</summary>
        public static List<GUIEntry> record = new List<GUIEntry>();
        internal static Vector2 pressAt;
        internal static Vector2? clickAt;
        /// <summary>Text typed for the next text field.</summary>
        public static string typed;
        private static Stack<Rect> clips = new Stack<Rect>();
        private static Stack<Vector2> offsets = new Stack<Vector2>();
        private static Rect clip;
        private static Vector2 offset;

        internal static void Clear()
        {
            record = new List<GUIEntry>();
            clickAt = null;
            typed = null;
        }

        internal static void BeginFrame()
        {
            drawing = new List<GUIEntry>();
            clips.Clear();
            offsets.Clear();
            clip = new Rect(0, 0, Screen.width, Screen.height);
            offset = Vector2.zero;
        }

        internal static void EndFrame()
        {
            record = drawing;
            clickAt = null;
        }

        private static Rect Add(string kind, string text, Rect r)
        {
            Rect shown = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
            if (shown.x < clip.xMax && shown.xMax > clip.x && shown.y < clip.yMax && shown.yMax > clip.y)
                drawing.Add(new GUIEntry { kind = kind, text = text ?? "", rect = shown });
            return shown;
        }

        private static bool Clicked(Rect shown)
        {
            if (clickAt == null || !shown.Contains(pressAt) || !shown.Contains(clickAt.Value)
                || !clip.Contains(pressAt) || !clip.Contains(clickAt.Value)) return false;
            clickAt = null;
            return true;
        }

        private static string Name(Texture t) { return t == null ? "" : t.name; }

        public static void Label(Rect position, string text) { Add("label", text, position); }

        /// <summary>
        /// The style is ignored here and only kind, text and rect are recorded, while Unity draws
        /// the text with the style's font, size, colour and alignment.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Add("label", text, position); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Add(content.image != null ? "texture" : "label", content.image != null ? Name(content.image) : content.text, position);
        }

        public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(Add("button", text, position)); }

        public static bool Button(Rect position, Texture image, GUIStyle style) { return Clicked(Add("button", Name(image), position)); }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Clicked(Add("button", content.image != null ? Name(content.image) : content.text, position));
        }

        public static void DrawTexture(Rect position, Texture image) { Add("texture", Name(image), position); }

        /// <summary>
        /// The scale mode is ignored and only the rect is recorded, while in Unity it decides how
        /// the image is stretched, cropped or fitted into the rect.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

        /// <summary>A click inside sets the value by x.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Rect shown = Add("slider", value.ToString("0.##"), position);
            if (Clicked(shown)) return leftValue + (pressAt.x - shown.x) / shown.width * (rightValue - leftValue);
            return value;
        }

        /// <summary>Returns the typed text, if any, in place of the old one.</summary>
        public static string TextField(Rect position, string text, int maxLength)
        {
            if (typed != null)
            {
                text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
                typed = null;
            }
            Add("textfield", text, position);
            return text;
        }

        /// <summary>Shifts the content by the scroll position, clamped to the view.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontal, GUIStyle vertical)
        {
            scrollPosition.x = Mathf.Max(0, Mathf.Min(scrollPosition.x, viewRect.width - position.width));
            scrollPosition.y = Mathf.Max(0, Mathf.Min(scrollPosition.y, viewRect.height - position.height));
            clips.Push(clip);
            offsets.Push(offset);
            Rect shown = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
            clip = shown;
            offset = new Vector2(shown.x - scrollPosition.x - viewRect.x, shown.y - scrollPosition.y - viewRect.y);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            clip = clips.Pop();
            offset = offsets.Pop();
        }
    }

    public static class GUIUtility
    {
        /// <summary>No renderer: rects are left as they are.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivot) { }
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent("");
        public string text;
        public Texture image;
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public int fontSize = 12;
        public TextAnchor alignment;
        public bool wordWrap;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }

        /// <summary>Half the font size a character, one font size high.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            return new Vector2((content.text ?? "").Length * fontSize * 0.5f, fontSize);
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            minWidth = maxWidth = CalcSize(content).x;
        }
    }
}
