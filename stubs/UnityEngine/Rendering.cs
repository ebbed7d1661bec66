// Stand-in for UnityEngine: cameras, materials, meshes and renderers as plain state; Render fills
// and runs image effects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>No shaders exist here (missing art): Find gives null.</summary>
    public class Shader : Object
    {
        /// <summary>
        /// Every name gives null here, while Unity returns the shader of that name when one is
        /// included in the build.
        /// </summary>
        public static Shader Find(string name) => null;
    }

    /// <summary>A shader and its named properties.</summary>
    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            Copy(source, this);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public int renderQueue { get => m_RenderQueue < 0 ? 2000 : m_RenderQueue; set => m_RenderQueue = value; }

        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public int GetInt(string name) => (int)Get<float>(name);
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);

        T Get<T>(string name) => m_Props.TryGetValue(name, out object v) && v is T t ? t : default;

        internal override Object CloneObject()
        {
            var clone = (Material)base.CloneObject();
            Copy(this, clone);
            return clone;
        }

        static void Copy(Material from, Material to)
        {
            to.shader = from.shader;
            to.m_RenderQueue = from.m_RenderQueue;
            to.m_Props = new Dictionary<string, object>(from.m_Props);
        }
    }

    /// <summary>
    /// Renders into its target texture: a clear with the background colour, then the image effects.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] Color m_BackGroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;

        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public Color backgroundColor { get => m_BackGroundColor; set => m_BackGroundColor = value; }
        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }

        public static Camera main
        {
            get
            {
                foreach (GameObject root in Runtime.Roots)
                    foreach (Camera cam in root.GetComponentsInChildren<Camera>())
                        if (cam.enabled && cam.CompareTag("MainCamera"))
                            return cam;
                return null;
            }
        }

        public void Render()
        {
            RenderTexture target = m_TargetTexture;
            if (target == null)
                return;
            if (m_ClearFlags == CameraClearFlags.Skybox || m_ClearFlags == CameraClearFlags.SolidColor)
                target.Fill(m_BackGroundColor);
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = null;
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                if (m == null || !mb.enabled)
                    continue;
                var source = new RenderTexture(target.width, target.height, 0);
                source.CopyFrom(target);
                try
                {
                    m.Invoke(mb, new object[] { source, target });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    /// <summary>Copies textures (nearest scaling); materials have no effect here.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null && source != null)
                dest.CopyFrom(source);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);
    }

    /// <summary>Draws a mesh with a material (state only).</summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        bool m_Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Instanced = false; } }

        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Holds the mesh a renderer draws.</summary>
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        /// <summary>
        /// The held mesh itself is returned, or a new empty one when none is set; Unity's getter
        /// instead returns a copy made from the shared mesh the first time it is read.
        /// </summary>
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }

    /// <summary>Vertex and triangle arrays (no geometry work).</summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }
    }

    /// <summary>Projects a material (state only).</summary>
    public class Projector : Behaviour
    {
        [SerializeField] Material m_Material;

        public Material material { get => m_Material; set => m_Material = value; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1366 by 768 here, while Unity reports the current size of
        /// the window or display.
        /// </summary>
        public static int width => 1366;
        public static int height => 768;
    }

    public static class SystemInfo
    {
        static string s_Id;

        public static bool supportsImageEffects => true;

        public static string deviceUniqueIdentifier => s_Id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName))).ToLowerInvariant();
    }

    public static class QualitySettings
    {
        static int s_Level;

        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// Only the index is stored, and the settings of that level are never applied, unlike
        /// Unity, which switches to that level's quality settings.
        /// </summary>
        public static void SetQualityLevel(int index) => s_Level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
    }
}
