// Stand-in for UnityEngine (Unity engine): SystemInfo, QualitySettings, Graphics, GUI, batching, lightmaps, UI geometry helpers, Android bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class SystemInfo
    {
        private static string s_DeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    s_DeviceId = Guid.NewGuid().ToString("N");
                    string key = "__deviceUniqueIdentifier";
                    if (PlayerPrefs.HasKey(key))
                    {
                        s_DeviceId = PlayerPrefs.GetString(key);
                    }
                    else
                    {
                        PlayerPrefs.SetString(key, s_DeviceId);
                        PlayerPrefs.Save();
                    }
                }
                return s_DeviceId;
            }
        }

        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int processorFrequency { get { return 0; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Unlike Unity, which copies the source texture into the render target, optionally through
        /// a material's shader pass, each Blit overload here has an empty body and draws nothing,
        /// so the destination texture keeps its old contents.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
        }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public Font font { get; set; }
    }

    public static class GUI
    {
        /// <summary>
        /// Both Label overloads have empty bodies, so no text is drawn, unlike Unity's
        /// immediate-mode GUI, which renders the label in the given rectangle.
        /// </summary>
        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Unlike Unity, which merges the children's meshes into static batches, this stub combines
        /// no geometry; it only sets isStatic on the root and on every descendant, including
        /// inactive ones, and a null root does nothing.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
            if (staticBatchRoot == null)
            {
                return;
            }
            foreach (Transform t in staticBatchRoot.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isStatic = true;
            }
        }
    }

    public sealed class LightProbes : Object
    {
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }
    }

    public sealed class ShaderVariantCollection : Object
    {

        /// <summary>
        /// The body is empty, unlike Unity, where WarmUp compiles the collection's shader variants
        /// ahead of use.
        /// </summary>
        public void WarmUp()
        {
        }
    }

    public static class RectTransformUtility
    {
        // Overlay canvases (no camera) use screen pixels as world space; otherwise the camera ray meets the rect's plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null)
            {
                return false;
            }
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
                float enter;
                if (!plane.Raycast(ray, out enter))
                {
                    return false;
                }
                world = ray.GetPoint(enter);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool loop { get; set; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // A sprite is 100 pixels per unit, centred on its pivot.
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Rect r = sprite.rect;
                Vector3 size = new Vector3(r.width / 100f, r.height / 100f, 0f);
                Vector3 center = new Vector3((r.width / 2f - sprite.pivot.x) / 100f, (r.height / 2f - sprite.pivot.y) / 100f, 0f);
                return WorldBounds(new Bounds(center, size));
            }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        protected string ClassName
        {
            get { return m_ClassName; }
        }

        // There is no Java VM in this player: calls are logged and return defaults.
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + m_ClassName + "." + methodName + " (no Java VM)");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + m_ClassName + "." + methodName + " (no Java VM)");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
