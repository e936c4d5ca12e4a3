// Stand-in for the Unity engine: Resources.Load from the "Resources" folder beside the program, and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".bytes", ".csv" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A text file becomes a TextAsset; a picture asked for is a blank placeholder; anything else missing is null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string name = Path.GetFileName(path);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in TextExtensions)
                    if (File.Exists(baseName + ext)) return new TextAsset(File.ReadAllBytes(baseName + ext)) { name = name };
            if (typeof(Texture).IsAssignableFrom(systemTypeInstance) && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                return new Texture2D(2, 2) { name = name };
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }
}
