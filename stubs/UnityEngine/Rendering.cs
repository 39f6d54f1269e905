// Stand-in for UnityEngine (renderers, materials, meshes, sprites, textures, text assets): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Nothing is drawn: a renderer keeps its materials and reports bounds from its transform.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] bool mInstanced;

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

        void Instance()
        {
            if (mInstanced) return;
            if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            mInstanced = true;
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Local bounds placed in the world through the transform (scale per axis, no rotation).</summary>
        internal Bounds WorldBounds(Bounds local)
        {
            var s = transform.lossyScale;
            // Only the scale is applied to the size. Unity's renderer bounds enclose the rotated
            // shape, so a rotated renderer reports larger bounds there than here.
            var size = Vector3.Scale(local.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(local.center), size);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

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
        /// <summary>
        /// Here mesh and sharedMesh are one object. In Unity, reading mesh gives the filter its own
        /// copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh => mesh;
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
        }    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // Any name yields a shader, created and cached on first request, unlike Unity, where
            // Shader.Find returns null for a shader it cannot find.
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

        public void SetFloat(string n, float v) => mProps[n] = v;
        public void SetColor(string n, Color v) => mProps[n] = v;
        public void SetTexture(string n, Texture v) => mProps[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    /// <summary>A texture region; pivot in pixels. Bounds are in world units (pixels / pixelsPerUnit).</summary>
    public class Sprite : Object
    {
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
                rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }

    public class TextAsset : Object
    {
        readonly string mText;

        public TextAsset(string text) { mText = text; }

        public string text => mText;
        public override string ToString() => mText;
    }

    public class Font : Object { }
}
