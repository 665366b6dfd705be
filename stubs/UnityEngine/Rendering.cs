// Stand-in for the Unity engine: materials, shaders, textures, Graphics, GUI and quality settings (plain data, nothing is drawn).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal Shader() { }
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // Any non-null name gives a shader here, made on its first request and reused after,
            // unlike Unity, which returns null for a shader it cannot find.
            if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        // Immutable containers: a shallow copy of a Material never shares later changes.
        ImmutableDictionary<string, object> props = ImmutableDictionary<string, object>.Empty;
        string[] keywords = new string[0];
        internal Renderer owner;

        internal Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string n, T d) { object o; return props.TryGetValue(n, out o) && o is T ? (T)o : d; }
        void Set(string n, object v) { props = props.SetItem(n, v); }

        /// <summary>
        /// True only for properties already set on this material, unlike Unity, which answers from
        /// the properties the material's shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetInt(string propertyName, int value) { Set(propertyName, (float)value); }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, new Vector4(0, 0, 0, 0)); }
        public void SetVector(string propertyName, Vector4 vector) { Set(propertyName, vector); }
        public Color GetColor(string propertyName) { Vector4 v = GetVector(propertyName); return new Color(v.x, v.y, v.z, v.w); }
        public void SetColor(string propertyName, Color color) { Set(propertyName, new Vector4(color.r, color.g, color.b, color.a)); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { Set(propertyName, texture); }
        public Matrix4x4 GetMatrix(string propertyName) { return Get(propertyName, default(Matrix4x4)); }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { Set(propertyName, matrix); }

        // Texture offset/scale live in "<name>_ST" = (scale.x, scale.y, offset.x, offset.y), as in Unity's shaders.
        Vector4 ST(string n) { return Get(n + "_ST", new Vector4(1, 1, 0, 0)); }
        public Vector2 GetTextureOffset(string propertyName) { Vector4 s = ST(propertyName); return new Vector2(s.z, s.w); }
        public Vector2 GetTextureScale(string propertyName) { Vector4 s = ST(propertyName); return new Vector2(s.x, s.y); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { Vector4 s = ST(propertyName); Set(propertyName + "_ST", new Vector4(s.x, s.y, offset.x, offset.y)); }
        public void SetTextureScale(string propertyName, Vector2 scale) { Vector4 s = ST(propertyName); Set(propertyName + "_ST", new Vector4(scale.x, scale.y, s.z, s.w)); }

        public string[] shaderKeywords
        {
            get { return (string[])keywords.Clone(); }
            set { keywords = value == null ? new string[0] : value.Distinct().ToArray(); }
        }
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords = keywords.Append(keyword).ToArray(); }
        public void DisableKeyword(string keyword) { keywords = keywords.Where(k => k != keyword).ToArray(); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

        public void CopyPropertiesFromMaterial(Material mat) { props = mat.props; keywords = mat.keywords; }
        /// <summary>
        /// Always returns true and does nothing, unlike Unity, which activates the pass for
        /// rendering and can return false when it should not be drawn.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    public class Texture : Object
    {
        int w, h;
        protected Texture() { }
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels = new Color[0];
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int px = x + i, py = y + j, k = py * width + px;
                    if (px < width && py < height && k < pixels.Length) r[j * blockWidth + i] = pixels[k];
                }
            return r;
        }
    }

    public class RenderTexture : Texture
    {
        bool created;
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public override int width { get { return base.width; } set { base.width = value; } }
        public override int height { get { return base.height; } set { base.height = value; } }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() { return created = true; }
        public bool IsCreated() { return created; }
        public void Release() { created = false; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            // A new texture on every call, where Unity may hand back a pooled texture released
            // earlier.
            RenderTexture temp = new RenderTexture(width, height, depthBuffer, format, readWrite);
            temp.Create();
            return temp;
        }
        /// <summary>
        /// Only clears the created flag; nothing is pooled for later calls.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }

    public class Graphics
    {
        /// <summary>
        /// Empty body: nothing is copied into dest, unlike Unity, which draws the source into the
        /// destination texture.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        /// <summary>
        /// Empty body: the material is not run, so dest keeps its contents, unlike Unity's blit
        /// through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public class GUI
    {
        // Stand-in only: every label drawn in this frame's GUI pass, in order.
        public static readonly List<string> drawn = new List<string>();
        public static void Label(Rect position, string text) { drawn.Add(text); }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
