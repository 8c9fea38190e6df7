// Stand-in for UnityEngine (Unity engine): Renderer family, Mesh, Camera, Canvas and Screen (state holders, no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_MaterialsInstanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// True whenever the renderer is enabled and its object active; Unity's isVisible is true
        /// only while some camera, the scene view included, actually renders it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        // World bounds of the mesh on this object (a point at the object when it has none).
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return mesh != null ? WorldBounds(mesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }

        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Bounds result = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                result.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            }
            return result;
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set { m_SharedMaterials = new Material[] { value }; m_MaterialsInstanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; m_MaterialsInstanced = false; }
        }

        // Like Unity: reading material(s) gives this renderer its own copies.
        public Material material
        {
            get
            {
                InstanceMaterials();
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_MaterialsInstanced = true; }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return sharedMaterials;
            }
            set { sharedMaterials = value; m_MaterialsInstanced = true; }
        }

        private void InstanceMaterials()
        {
            if (m_MaterialsInstanced)
            {
                return;
            }
            m_MaterialsInstanced = true;
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                if (m_SharedMaterials[i] != null)
                {
                    Material copy = new Material(m_SharedMaterials[i]);
                    copy.name = m_SharedMaterials[i].name + " (Instance)";
                    m_SharedMaterials[i] = copy;
                }
            }
        }

        private MaterialPropertyBlock m_Block;

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            // Keeps the block itself, so later changes to it show through; Unity copies the
            // block's values at this call.
            m_Block = properties;
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (dest != null && m_Block != null)
            {
                dest.CopyFrom(m_Block);
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            m_Values.Clear();
            foreach (KeyValuePair<string, object> pair in other.m_Values)
            {
                m_Values[pair.Key] = pair.Value;
            }
        }

        private static string Key(string name)
        {
            return "#" + Shader.PropertyToID(name);
        }

        private static string Key(int nameID)
        {
            return "#" + nameID;
        }

        public void Clear() { m_Values.Clear(); }
        public void SetFloat(string name, float value) { m_Values[Key(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Values[Key(nameID)] = value; }
        public void SetColor(string name, Color value) { m_Values[Key(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Values[Key(nameID)] = value; }
        public void SetVector(string name, Vector4 value) { m_Values[Key(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Values[Key(nameID)] = value; }
        public void SetTexture(string name, Texture value) { m_Values[Key(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Values[Key(nameID)] = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public SkinQuality quality { get; set; }

        public void BakeMesh(Mesh mesh)
        {
            // Copies the rest-pose vertices and triangles without any bone deformation, whereas
            // Unity bakes the skinned, posed vertices.
            if (mesh != null && sharedMesh != null)
            {
                mesh.vertices = sharedMesh.vertices;
                mesh.triangles = sharedMesh.triangles;
            }
        }
    }

    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// Returns the stored mesh itself, making one only when none is set; Unity's mesh getter
        /// gives the filter its own copy of the shared mesh on first access.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; } }
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine, mergeSubMeshes, true);
        }

        // Appends the vertices and triangles of every part (moved by its matrix when useMatrices).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<int> tris = new List<int>();
            foreach (CombineInstance part in combine)
            {
                if (part.mesh == null)
                {
                    continue;
                }
                int offset = verts.Count;
                foreach (Vector3 v in part.mesh.m_Vertices)
                {
                    verts.Add(useMatrices ? part.transform.MultiplyPoint3x4(v) : v);
                }
                foreach (int t in part.mesh.m_Triangles)
                {
                    tris.Add(t + offset);
                }
            }
            m_Vertices = verts.ToArray();
            m_Triangles = tris.ToArray();
            // Triangles of all parts go into one list either way. When not merging, only the count
            // changes, and parts with no mesh are counted too, whereas Unity keeps each part as
            // its own submesh.
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
            RecalculateBounds();
        }

        public void MarkDynamic()
        {
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        public Camera()
        {
            s_Cameras.Add(this);
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool allowMSAA { get; set; } = true;

        public int pixelWidth
        {
            get { return (int)(Screen.width * rect.width); }
        }

        public int pixelHeight
        {
            get { return (int)(Screen.height * rect.height); }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
            // The value set is ignored and aspect is always worked out from the pixel size, unlike
            // Unity, which keeps a set aspect until ResetAspect.
            set { }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera c in s_Cameras.ToArray())
                {
                    if (c.m_Destroyed)
                    {
                        s_Cameras.Remove(c);
                        continue;
                    }
                    if (c.m_GameObject != null && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in s_Cameras)
                {
                    if (c.IsLive && c.m_GameObject != null && c.enabled && c.gameObject.activeInHierarchy)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        // Half extents of the view at distance 1 (perspective) or absolute (orthographic).
        private Vector2 HalfExtents(float depth)
        {
            if (orthographic)
            {
                return new Vector2(orthographicSize * aspect, orthographicSize);
            }
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * depth;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float vx = Math.Abs(half.x) > 1e-12f ? local.x / half.x : 0f;
            float vy = Math.Abs(half.y) > 1e-12f ? local.y / half.y : 0f;
            return new Vector3((vx + 1f) * 0.5f, (vy + 1f) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / Math.Max(1f, r.width), (position.y - r.y) / Math.Max(1f, r.height), position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate);
        }
    }

    public sealed class Screen
    {
        private static int s_Width = 1280;
        private static int s_Height = 720;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = -2;

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = s_Width;
                r.height = s_Height;
                r.refreshRate = 60;
                return r;
            }
        }

        /// <summary>
        /// Only the current resolution is listed, whereas Unity lists every mode the display
        /// supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get { return new Resolution[] { currentResolution }; }
        }

        /// <summary>
        /// The new size takes effect at once, whereas Unity applies a resolution change only after
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = Math.Max(1, width);
            s_Height = Math.Max(1, height);
            fullScreen = fullscreen;
        }

        /// <summary>
        /// The refresh rate is ignored; currentResolution always reports 60 Hz.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }
}
