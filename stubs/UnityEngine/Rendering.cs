// Stand-in for UnityEngine (renderers, materials, meshes, sprites, textures, text assets): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Nothing is drawn: a renderer keeps its materials and reports bounds from its transform.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] bool mInstanced;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; mInstanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); mInstanced = false; }
        }

        /// <summary>This renderer's own copy of its first material (made on first use, as Unity does).</summary>
        public Material material
        {
            get { Instance(); return m_Materials[0]; }
            set { m_Materials = new[] { value }; mInstanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); mInstanced = true; }
        }

        void Instance()
        {
            if (mInstanced) return;
            if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            mInstanced = true;
        }

        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Local bounds placed in the world through the transform (scale per axis, no rotation).</summary>
        internal Bounds WorldBounds(Bounds local)
        {
            var s = transform.lossyScale;
            var size = Vector3.Scale(local.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(local.center), size);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;

        public override Bounds bounds => sprite == null ? base.bounds : WorldBounds(sprite.bounds);
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh == null ? base.bounds : WorldBounds(mesh.bounds);
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds();
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (var v in vertices) b.Encapsulate(v);
                return b;
            }
        }

        public void RecalculateBounds() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!sShaders.TryGetValue(name, out var s)) sShaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A shader name and a table of named properties (floats, ints, colours, vectors, textures).</summary>
    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> mProps = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.mProps) mProps[kv.Key] = kv.Value;
        }

        T Get<T>(string n, T fallback) => mProps.TryGetValue(n, out var v) && v is T t ? t : fallback;

        public bool HasProperty(string n) => mProps.ContainsKey(n);
        public void SetFloat(string n, float v) => mProps[n] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int v) => mProps[n] = (float)v;
        public int GetInt(string n) => (int)Get(n, 0f);
        public void SetColor(string n, Color v) => mProps[n] = v;
        public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : Color.clear);
        public void SetVector(string n, Vector4 v) => mProps[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture v) => mProps[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    }

    public class Texture : Object
    {
        public int width = 100, height = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A texture region; pivot in pixels. Bounds are in world units (pixels / pixelsPerUnit).</summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public Bounds bounds
        {
            get
            {
                float ppu = pixelsPerUnit;
                return new Bounds(new Vector3((rect.width / 2f - pivot.x) / ppu, (rect.height / 2f - pivot.y) / ppu, 0f),
                    new Vector3(rect.width / ppu, rect.height / ppu, 0f));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }

    public class TextAsset : Object
    {
        readonly string mText;

        public TextAsset() : this("") { }
        public TextAsset(string text) { mText = text; }

        public string text => mText;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(mText);
        public override string ToString() => mText;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
