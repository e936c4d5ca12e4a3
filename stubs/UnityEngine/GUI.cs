// Stand-in for the Unity engine: immediate-mode GUI (draws nothing, records this frame's labels), GUI elements, canvas and text meshes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        // What OnGUI drew this frame, for a host to read back.
        public static readonly List<(Rect rect, string text)> drawn = new List<(Rect rect, string text)>();

        internal static void BeginFrame() { drawn.Clear(); }
        public static void Label(Rect position, string text) { drawn.Add((position, text)); }
    }

    [Serializable]
    public class GUIStyle { }

    public class GUISkin : Object { }

    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float planeDistance = 100f;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
