// Stand-in for UnityEngine (Unity engine): asset types (ScriptableObject, textures, sprites, materials, shaders, fonts, clips, text).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)NewInstance(type);
            MethodMessages.Call(so, "Awake");
            MethodMessages.Call(so, "OnEnable");
            return so;
        }
    }

    internal static class MethodMessages
    {
        internal static void Call(object target, string name)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                System.Reflection.MethodInfo m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(target, null);
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    return;
                }
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Internal here, while Unity's Texture2D(width, height) constructor is public and
        /// allocates pixel storage; this one records only the two sizes.
        /// </summary>
        internal Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        private static readonly HashSet<string> s_Keywords = new HashSet<string>();

        /// <summary>
        /// Every name gives a fresh Shader carrying that name, unlike Unity, which gives null when
        /// no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                int id;
                if (!s_PropertyIds.TryGetValue(name, out id))
                {
                    id = s_PropertyIds.Count + 1;
                    s_PropertyIds[name] = id;
                }
                return id;
            }
        }

        /// <summary>
        /// These are fixed answers for every shader, always supported and queue 2000, where Unity
        /// reads both from the loaded shader.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int renderQueue { get { return 2000; } }
        public int maximumLOD { get; set; }
        public static int globalMaximumLOD { get; set; }

        public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();
        private Shader m_Shader;
        /// <summary>
        /// The getter gives -1 for a material whose queue was never set, where Unity's getter gives
        /// the shader's queue in that case.
        /// </summary>
        private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            if (source != null)
            {
                m_Shader = source.m_Shader;
                m_RenderQueue = source.m_RenderQueue;
                foreach (KeyValuePair<string, object> pair in source.m_Values)
                {
                    m_Values[pair.Key] = pair.Value;
                }
                m_Keywords.UnionWith(source.m_Keywords);
                name = source.name;
            }
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        // Properties set by name and by id share one store: an id is the property's name id.
        private static string Key(int nameID)
        {
            return "#" + nameID;
        }

        private static string Key(string name)
        {
            return Key(Shader.PropertyToID(name));
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return m_Values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        /// <summary>
        /// This is true for any name whenever a shader is set, and otherwise only for names already
        /// given a value; Unity asks whether the shader declares the property.
        /// </summary>
        public bool HasProperty(string name) { return m_Shader != null || m_Values.ContainsKey(Key(name)); }
        public bool HasProperty(int nameID) { return m_Shader != null || m_Values.ContainsKey(Key(nameID)); }
        public void SetFloat(string name, float value) { m_Values[Key(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Values[Key(nameID)] = value; }
        public float GetFloat(string name) { return Get(Key(name), 0f); }
        public float GetFloat(int nameID) { return Get(Key(nameID), 0f); }
        public void SetInt(string name, int value) { m_Values[Key(name)] = (float)value; }
        public void SetInt(int nameID, int value) { m_Values[Key(nameID)] = (float)value; }
        public int GetInt(string name) { return (int)Get(Key(name), 0f); }
        public int GetInt(int nameID) { return (int)Get(Key(nameID), 0f); }
        public void SetColor(string name, Color value) { m_Values[Key(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Values[Key(nameID)] = value; }
        public Color GetColor(string name) { return Get(Key(name), Color.white); }
        public Color GetColor(int nameID) { return Get(Key(nameID), Color.white); }
        public void SetVector(string name, Vector4 value) { m_Values[Key(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Values[Key(nameID)] = value; }
        public Vector4 GetVector(string name) { return Get(Key(name), Vector4.zero); }
        public Vector4 GetVector(int nameID) { return Get(Key(nameID), Vector4.zero); }
        public void SetTexture(string name, Texture value) { m_Values[Key(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Values[Key(nameID)] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Key(name), null); }
        public Texture GetTexture(int nameID) { return Get<Texture>(Key(nameID), null); }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        RGB565 = 4,
        Default = 7,
        DefaultHDR = 9,
        ARGBFloat = 11,
        BGRA32 = 20,
        R8 = 16,
        RG16 = 25
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            base.width = width;
            base.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public static RenderTexture active { get; set; }

        /// <summary>
        /// Allocates nothing and always reports success, and Release below frees nothing, unlike
        /// Unity, where these create and free GPU memory.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        /// <summary>
        /// Always builds a new texture and never reuses one, unlike Unity's pool of temporaries;
        /// ReleaseTemporary does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height)
        {
            return new RenderTexture(width, height, 0);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public sealed class Font : Object
    {
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip Create(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes ?? new byte[0];
            this.name = name;
        }

        public string text
        {
            get
            {
                int offset = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, offset, m_Bytes.Length - offset);
            }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
