// Stand-in for the Unity engine: plain rendering (cameras, renderers, meshes, materials, textures). Written from the game scripts' calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>
        /// Unlike Unity, which gives null when no enabled camera is tagged MainCamera, main (below)
        /// falls back to the first enabled camera.
        /// </summary>
        static IEnumerable<Camera> Enabled => Engine.AllActiveComponents<Camera>().Where(c => c.enabled);
        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main => Enabled.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? Enabled.FirstOrDefault();

        /// <summary>Viewport point (0..1, 0..1, distance) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local;
            if (orthographic) local = new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
            else
            {
                float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                local = new Vector3((v.x * 2f - 1f) * h * aspect * v.z, (v.y * 2f - 1f) * h * v.z, v.z);
            }
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(local.x / (z * h * aspect) * 0.5f + 0.5f, local.y / (z * h) * 0.5f + 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            // Unlike Unity, which starts the ray on the near clip plane, a perspective ray here
            // starts at the camera position; the direction is the same.
            return new Ray(orthographic ? near : transform.position, (far - near).normalized);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));

        /// <summary>In front of the camera and inside its field of view.</summary>
        internal bool Sees(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return v.z > nearClipPlane && v.z < farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
    }

    #region Renderers
    public class Renderer : Component
    {
        internal Material[] m_shared = new Material[0];
        bool m_instanced;
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => m_shared.FirstOrDefault(); set { m_shared = new[] { value }; m_instanced = false; } }
        /// <summary>This renderer's own copy of its material (made on first use).</summary>
        public Material material
        {
            get { Instance(); return m_shared.FirstOrDefault(); }
            set { m_shared = new[] { value }; m_instanced = true; }
        }
        void Instance()
        {
            if (m_instanced) return;
            m_instanced = true;
            m_shared = m_shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
        }
        internal override void OnCloned(Component original) { m_instanced = false; m_shared = ((Renderer)original).m_shared.ToArray(); }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>True when the renderer's position is in front of an enabled camera, within its field of view.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Engine.AllActiveComponents<Camera>().Any(c => c.enabled && c.Sees(transform.position));
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null) return base.bounds;
                Bounds local = mesh.bounds;
                // Only the centre, min and max corners are transformed, so a rotated mesh gets a
                // smaller box here than in Unity, which encloses all eight transformed corners.
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(local.min));
                b.Encapsulate(transform.TransformPoint(local.max));
                return b;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> m_positions = new List<Vector3>();
        public void SetPositions(Vector3[] positions) { m_positions = positions.ToList(); }
        internal override void OnCloned(Component original) { base.OnCloned(original); m_positions = ((LineRenderer)original).m_positions.ToList(); }
    }

    public class MeshFilter : Component, IDumpable
    {
        public Mesh sharedMesh { get; set; }
        public string DumpText() => sharedMesh == null || sharedMesh.vertexCount == 0 ? null : $"mesh: {sharedMesh.vertexCount} vertices, {sharedMesh.triangles.Length / 3} triangles, {sharedMesh.colors.Length} colours";
        /// <summary>
        /// The getter returns the shared mesh itself and makes a new one only when none is set,
        /// whereas Unity duplicates a shared mesh on first access.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }
    #endregion

    #region Meshes, materials, textures
    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set { m_vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }
        public int vertexCount => m_vertices.Length;

        public Mesh() { name = ""; }
        public void Clear() { m_vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; normals = new Vector3[0]; uv = new Vector2[0]; bounds = default; }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// The submesh argument is ignored and the single triangle list is replaced, whereas Unity
        /// sets the triangles of that submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(Color[] inColors) => colors = (Color[])inColors.Clone();
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>Per-vertex normals: the sum of the adjacent triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_vertices.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 face = Vector3.Cross(m_vertices[t[i + 1]] - m_vertices[t[i]], m_vertices[t[i + 2]] - m_vertices[t[i]]);
                n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
        internal override Object CloneAsset()
        {
            var m = new Mesh { name = name, m_vertices = vertices, triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone() };
            m.bounds = bounds;
            return m;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
                return id;
            }
        }
        /// <summary>
        /// An unknown name makes and caches a new Shader here, while Unity's Shader.Find returns
        /// null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) { if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name }; return s; }
    }

    /// <summary>Keeps every property set on it (by property id).</summary>
    public class Material : Object
    {
        readonly Dictionary<int, object> m_properties = new Dictionary<int, object>();
        readonly HashSet<string> m_keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var p in source.m_properties) m_properties[p.Key] = p.Value is Array a ? a.Clone() : p.Value;
            m_keywords.UnionWith(source.m_keywords);
        }
        internal override Object CloneAsset() => new Material(this);

        T Get<T>(int id, T fallback) => m_properties.TryGetValue(id, out object v) && v is T t ? t : fallback;
        /// <summary>
        /// True only once a value has been set for the id, whereas Unity answers from the
        /// properties the shader declares.
        /// </summary>
        public bool HasProperty(int nameID) => m_properties.ContainsKey(nameID);
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(int nameID, Color value) => m_properties[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public Color GetColor(int nameID) => Get(nameID, Color.white);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public void SetInt(int nameID, int value) => m_properties[nameID] = value;
        public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
        public int GetInt(int nameID) => m_properties.TryGetValue(nameID, out object v) ? Convert.ToInt32(v) : 0;
        public int GetInt(string name) => GetInt(Shader.PropertyToID(name));
        public void SetVector(int nameID, Vector4 value) => m_properties[nameID] = value;
        public void SetTexture(int nameID, Texture value) => m_properties[nameID] = value;
        public void SetVectorArray(int nameID, Vector4[] values) => m_properties[nameID] = (Vector4[])values.Clone();
        public Vector4[] GetVectorArray(int nameID) => Get<Vector4[]>(nameID, null);
        public Vector4[] GetVectorArray(string name) => GetVectorArray(Shader.PropertyToID(name));
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A blank placeholder texture with its pixels kept.</summary>
    public class Texture2D : Texture { }

    /// <summary>A placeholder: keeps its size only.</summary>
    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    #endregion
}
