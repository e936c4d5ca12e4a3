// Stand-in for the Unity engine: Application (levels, platform, quit), Screen and SystemInfo.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        /// <summary>
        /// Always false here; Unity reports true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;

        // The level is cleared and built at the end of the current frame.
        public static void LoadLevel(string name)
        {
            if (Known(name)) EngineHost.pendingLevel = name;
        }

        public static void LoadLevel(int index)
        {
            if (index >= 0 && index < EngineHost.levelNames.Count) EngineHost.pendingLevel = EngineHost.levelNames[index];
            else Debug.LogError("Level index " + index + " couldn't be loaded because it has not been added to the build settings.");
        }

        // Progress holds at 0.9 while allowSceneActivation is false.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { level = name };
            if (Known(name)) EngineHost.pendingAsync = op;
            else { op.isDone = true; op.progress = 1f; }
            return op;
        }

        static bool Known(string name)
        {
            if (name != null && EngineHost.HasLevel(name)) return true;
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        public static void Quit()
        {
            foreach (Component c in EngineHost.components.ToArray())
                if (!c.destroyed && c.go.activeInHierarchy) Messages.Call(c, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool lockCursor { get; set; }

        /// <summary>
        /// Applies at once and ignores fullscreen; Unity switches after the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static Resolution[] resolutions
        {
            // Only the current size; Unity lists the display's supported modes.
            get { return new[] { new Resolution { width = width, height = height } }; }
        }
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName { get { return EngineHost.GraphicsDeviceName; } }
        /// <summary>
        /// Fixed values here; Unity reads vendor and shader level from the device.
        /// </summary>
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsShaderLevel { get { return 30; } }
    }
}
