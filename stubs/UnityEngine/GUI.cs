// Stand-in for the Unity engine: immediate-mode GUI and drawing calls that draw nothing; buttons answer what the host set.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
        }
    }

    public static class GUILayout
    {
        /// Labels of the buttons that the host has pressed; a press is taken by the first Button call with that label.
        public static readonly HashSet<string> pressed = new HashSet<string>();
        public static bool Button(string text) { return pressed.Remove(text); }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void LoadPixelMatrix() { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture2D texture) { }
        public static void SetRenderTarget(RenderTexture target) { }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
