// Stand-in for the engine: assets (textures, materials, meshes, fonts, clips) as plain holders of their values.
using System;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { ARGB32, RGB24, RGBA32 }
    public enum RenderTextureFormat { ARGB32, Default }
    public enum HideFlags { None, HideInInspector, HideAndDontSave }

    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public Texture2D() : this(64, 64) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; this.m_Pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public Color GetPixel(int x, int y) { return this.m_Pixels[Index(x, y)]; }
        int Index(int x, int y) { return Mathf.Clamp(y, 0, this.height - 1) * this.width + Mathf.Clamp(x, 0, this.width - 1); }
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() : this(64, 64, 0) { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { }
        public bool useMipMap;
        public static RenderTexture active;
        public bool Create() { return true; }
        public void Release() { }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { this.color = source.color; this.mainTexture = source.mainTexture; this.shader = source.shader; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        public void SetColor(string name, Color value) { if (name == "_Color") this.color = value; }
        public Color GetColor(string name) { return this.color; }
        readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();
        public void SetFloat(string name, float value) { this.m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return this.m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTexture(string name, Texture value) { if (name == "_MainTex") this.mainTexture = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public void Clear() { this.vertices = new Vector3[0]; this.triangles = new int[0]; this.uv = new Vector2[0]; this.colors = new Color[0]; }
        public void RecalculateNormals() { }
    }

    public class Font : Object { }
    public class AudioClip : Object { public float length; }
    public class AnimationClip : Object
    {
        public float length;
    }
}
