// Stand-in for the Unity engine: immediate-mode GUI (draws nothing), GUI elements, canvas and text meshes.
using System;

namespace UnityEngine
{
    public class GUI
    {
        /// <summary>
        /// Draws nothing here, unlike Unity, which draws the text at position.
        /// </summary>
        public static void Label(Rect position, string text) { }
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
