// Stand-in for the Unity engine: renderers, materials, shaders, textures, meshes, lights and render settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool useLightProbes;
        public int lightmapIndex = -1;
        Material[] m_mats = new Material[0];

        /// <summary>
        /// Unity computes these bounds from the rendered mesh in world space. This stub returns a
        /// box centred on the transform position, sized by lossyScale, whatever the mesh is.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial
        {
            get { return m_mats.Length > 0 ? m_mats[0] : null; }
            set { var a = m_mats.Length > 0 ? (Material[])m_mats.Clone() : new Material[1]; a[0] = value; m_mats = a; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_mats.Clone(); }
            set { m_mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // First get gives this renderer its own copy of the shared material (a fresh one when none is set).
        public Material material { get { return Own(0); } set { sharedMaterial = value; } }
        public Material[] materials
        {
            get { for (int i = 0; i < m_mats.Length; i++) Own(i); return (Material[])m_mats.Clone(); }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            var m = i < m_mats.Length ? m_mats[i] : null;
            if (m != null && m.owner == this) return m;
            var c = m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material((Shader)null);
            c.owner = this;
            var a = (Material[])m_mats.Clone();
            if (a.Length <= i) Array.Resize(ref a, i + 1);
            a[i] = c;
            m_mats = a;
            return c;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position)
        {
            var a = (Vector3[])m_positions.Clone();
            a[index] = position;
            m_positions = a;
        }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    public class Material : Object
    {
        internal Renderer owner;
        public Shader shader;
        Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetTexture(string propertyName, Texture value) { m_textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it cannot find. This stub always returns a new
        /// Shader carrying the given name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        internal int m_width = 1, m_height = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { m_width = Math.Max(1, width); m_height = Math.Max(1, height); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            if (m_pixels == null) { m_pixels = new Color[m_width * m_height]; for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white; }
            m_pixels[y * m_width + x] = color;
        }

        // Nearest pixel to (u, v), clamped; white where nothing was set.
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_pixels == null) return Color.white;
            int x = Math.Min(m_width - 1, Math.Max(0, (int)(u * m_width)));
            int y = Math.Min(m_height - 1, Math.Max(0, (int)(v * m_height)));
            return m_pixels[y * m_width + x];
        }
    }

    public class Cubemap : Texture { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector4[] tangents = new Vector4[0];
        public int[] triangles = new int[0];
        /// <summary>
        /// Both recalculation calls do nothing here, while Unity rebuilds the normals and the
        /// bounds from the vertices and triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Projector : Behaviour { }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance = 0f;
        public static float fogEndDistance = 300f;
        public static float fogDensity = 0.01f;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox;
        public static float flareStrength = 1f;
    }

    public static class QualitySettings
    {
        // Unity's six default levels, Fastest (0) to Fantastic (5).
        static int s_level = 3;
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_level = Math.Min(5, Math.Max(0, index)); }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    public class LightmapData
    {
        public Texture2D lightmapFar;
        public Texture2D lightmapNear;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        /// <summary>
        /// Every Gizmos draw call is empty in this stub, while Unity draws these shapes in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
