// Stand-in for UnityEngine (Unity engine): Resources and AssetBundle. Assets come from the game's data folder; a prefab
// with a plain layout file (NAME.prefab, format at AssetFactory.CreateFromLayout) is built from it; other art comes back
// as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class AssetFactory
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".lua" };

        internal static bool IsTextType(Type type)
        {
            return type == typeof(TextAsset);
        }

        // Asset names are case-insensitive in Unity; the data folder's file system may not be.
        internal static string FindFile(string folder, string path)
        {
            if (string.IsNullOrEmpty(folder) || path == null || !Directory.Exists(folder))
            {
                return null;
            }
            string dir = folder;
            string[] parts = path.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = FindEntry(Directory.GetDirectories(dir), parts[i]);
                if (dir == null)
                {
                    return null;
                }
            }
            if (parts.Length == 0)
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir);
            string found = FindEntry(files, parts[parts.Length - 1]);
            if (found != null)
            {
                return found;
            }
            foreach (string ext in s_TextExtensions)
            {
                found = FindEntry(files, parts[parts.Length - 1] + ext);
                if (found != null)
                {
                    return found;
                }
            }
            return FindEntry(files, parts[parts.Length - 1] + LayoutExtension);
        }

        internal const string LayoutExtension = ".prefab";

        private static bool IsLayout(string file)
        {
            return file != null && file.EndsWith(LayoutExtension, StringComparison.OrdinalIgnoreCase);
        }

        private static readonly string[] s_Namespaces = { "", "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems.", "TMPro." };

        private static Type FindComponentType(string name)
        {
            foreach (string ns in s_Namespaces)
            {
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(ns + name);
                    if (type != null && typeof(Component).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A prefab from its plain layout: one line per object, its path below the root ("." is
        /// the root itself; missing parents are made on the way), a colon, and the types of its
        /// components (full names, or names in UnityEngine, UnityEngine.UI, UnityEngine.EventSystems
        /// or TMPro), tag=TAG for the object's tag, or euler=X,Y,Z for its local rotation (degrees); blank
        /// lines and lines starting with # are skipped:
        /// <code>
        /// .: RectTransform
        /// bottomleft: RectTransform EventTrigger
        /// hero_1/Dummy_01/Bip001/Bip001 Head:
        /// .: Camera tag=MainCamera euler=0,180,0
        /// </code>
        /// </summary>
        internal static GameObject CreateFromLayout(string name, string file)
        {
            GameObject root = GameObject.CreateAsset(name);
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string text = lines[i].Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                {
                    continue;
                }
                int colon = text.IndexOf(':');
                string path = (colon < 0 ? text : text.Substring(0, colon)).Trim();
                string[] words = colon < 0 ? new string[0] : text.Substring(colon + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                GameObject go = root;
                if (path != ".")
                {
                    Transform t = root.transform;
                    foreach (string part in path.Split('/'))
                    {
                        Transform child = t.Find(part);
                        if (child == null)
                        {
                            child = GameObject.CreateAsset(part).transform;
                            child.SetParent(t, false);
                        }
                        t = child;
                    }
                    go = t.gameObject;
                }
                for (int c = 0; c < words.Length; c++)
                {
                    if (words[c].StartsWith("tag="))
                    {
                        go.tag = words[c].Substring(4);
                        continue;
                    }
                    if (words[c].StartsWith("euler="))
                    {
                        string[] e = words[c].Substring(6).Split(',');
                        go.transform.localEulerAngles = new Vector3(float.Parse(e[0], System.Globalization.CultureInfo.InvariantCulture),
                            float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(e[2], System.Globalization.CultureInfo.InvariantCulture));
                        continue;
                    }
                    Type type = FindComponentType(words[c]);
                    if (type == null)
                    {
                        Debug.LogError(file + ":" + (i + 1) + ": no component type " + words[c]);
                    }
                    else if (go.GetComponent(type) == null || type == typeof(RectTransform))
                    {
                        go.AddComponent(type);
                    }
                }
            }
            return root;
        }

        private static string FindEntry(string[] entries, string name)
        {
            string match = null;
            foreach (string e in entries)
            {
                string n = Path.GetFileName(e);
                if (n == name)
                {
                    return e;
                }
                if (match == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                {
                    match = e;
                }
            }
            return match;
        }

        // An asset of the asked type: text from a file when there is one, otherwise a blank placeholder for art.
        internal static Object Create(Type type, string path, string file)
        {
            string name = Path.GetFileNameWithoutExtension(path ?? string.Empty);
            if (type == null || type == typeof(Object))
            {
                type = file != null && !IsLayout(file) ? typeof(TextAsset) : typeof(GameObject);
            }
            if (type == typeof(TextAsset))
            {
                return file != null ? new TextAsset(File.ReadAllBytes(file), name) : null;
            }
            Object asset;
            if (type == typeof(GameObject))
            {
                // An empty GameObject comes back even when no file was found, while Unity's
                // Resources.Load returns null for a missing asset.
                asset = IsLayout(file) ? CreateFromLayout(name, file) : GameObject.CreateAsset(name);
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                // Art types get blank placeholders whether or not a file exists, so a missing
                // texture, sprite, material or clip is never null here, unlike Unity.
                asset = new Texture2D(2, 2);
            }
            else if (type == typeof(Sprite))
            {
                asset = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Material))
            {
                asset = new Material((Shader)null);
            }
            else if (type == typeof(AudioClip))
            {
                asset = AudioClip.Create(name, 0f);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = ScriptableObject.CreateInstance(type);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = IsLayout(file) ? CreateFromLayout(name, file) : GameObject.CreateAsset(name);
                if (type != typeof(Transform) && go.GetComponent(type) != null)
                {
                    return go.GetComponent(type);
                }
                // A component type missing from the object is added to it, while Unity returns
                // null when the loaded object does not carry that component.
                asset = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                return asset;
            }
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = (Object)Object.NewInstance(type);
            }
            else
            {
                return null;
            }
            asset.name = name;
            return asset;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    public static class Resources
    {
        private static string Folder
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetFactory.Create(systemTypeInstance, path, AssetFactory.FindFile(Folder, path));
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            // isDone is already true when this returns, unlike Unity, whose request completes over
            // later frames.
            request.m_Asset = Load(path, type);
            request.SetDone();
            return request;
        }

        /// <summary>
        /// Does nothing here, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        public Object[] allAssets
        {
            get { return m_Asset != null ? new Object[] { m_Asset } : new Object[0]; }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;

        public AssetBundle assetBundle
        {
            get { return m_Bundle; }
        }
    }

    public class AssetBundleManifest : Object
    {
        internal string m_Folder;
        internal string m_Self;

        // Every bundle beside the manifest's own bundle; dependencies are not recorded, so there are none.
        public string[] GetAllAssetBundles()
        {
            List<string> names = new List<string>();
            if (m_Folder != null && Directory.Exists(m_Folder))
            {
                foreach (string entry in Directory.GetFileSystemEntries(m_Folder))
                {
                    string n = Path.GetFileName(entry);
                    if (n != m_Self && !n.EndsWith(".manifest", StringComparison.OrdinalIgnoreCase))
                    {
                        names.Add(n);
                    }
                }
            }
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }

    }

    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        private string m_Path;
        private bool m_IsFolder;

        private AssetBundle()
        {
        }

        public Object mainAsset
        {
            get { return null; }
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return false; }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return LoadFromFile(path, 0u, 0ul);
        }

        public static AssetBundle LoadFromFile(string path, uint crc)
        {
            return LoadFromFile(path, crc, 0ul);
        }

        // A bundle is a folder (its assets are the files in it) or a single file; a missing one loads as an empty bundle.
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            // The crc and offset are ignored, and a path already loaded loads again; Unity checks
            // the crc, reads from the offset and refuses a second load of the same bundle.
            AssetBundle bundle = new AssetBundle();
            bundle.m_Path = path;
            bundle.m_IsFolder = Directory.Exists(path);
            bundle.name = Path.GetFileName(path ?? string.Empty);
            // Unity returns null for a missing file, but the caller gets a bundle here.
            if (!bundle.m_IsFolder && !File.Exists(path))
            {
                Debug.LogWarning("AssetBundle not found, its assets load as placeholders: " + path);
            }
            s_Loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return LoadFromFileAsync(path, 0u, 0ul);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
        {
            return LoadFromFileAsync(path, crc, 0ul);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.m_Bundle = LoadFromFile(path, crc, offset);
            request.SetDone();
            return request;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return LoadFromMemory(binary, 0u);
        }

        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            // The bytes are ignored, so the bundle has no path: every asset it gives is a
            // placeholder and it lists no names.
            AssetBundle bundle = new AssetBundle();
            s_Loaded.Add(bundle);
            return bundle;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in s_Loaded.ToArray())
            {
                b.Unload(unloadAllObjects);
            }
        }

        private string FileFor(string name)
        {
            if (m_Path == null)
            {
                return null;
            }
            if (!m_IsFolder)
            {
                // A bundle that is one file hands that same file to every asset name.
                return File.Exists(m_Path) ? m_Path : null;
            }
            return AssetFactory.FindFile(m_Path, name);
        }

        public bool Contains(string name)
        {
            // A single-file bundle reports false for every name here.
            if (!m_IsFolder || name == null)
            {
                return false;
            }
            return AssetFactory.FindFile(m_Path, name) != null;
        }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            if (m_IsFolder)
            {
                foreach (string f in Directory.GetFiles(m_Path, "*", SearchOption.AllDirectories))
                {
                    // Names are paths below the bundle folder in lower case; Unity's names carry
                    // the project path instead, such as assets/ followed by the folder and file.
                    names.Add(Path.GetRelativePath(m_Path, f).Replace('\\', '/').ToLowerInvariant());
                }
                names.Sort(StringComparer.Ordinal);
            }
            return names.ToArray();
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            // Any name yields a manifest here, even in a bundle that holds none, while Unity
            // returns null then.
            if (type == typeof(AssetBundleManifest))
            {
                AssetBundleManifest manifest = new AssetBundleManifest();
                manifest.name = name;
                manifest.m_Folder = m_Path != null ? Path.GetDirectoryName(Path.GetFullPath(m_Path)) : null;
                manifest.m_Self = m_Path != null ? Path.GetFileName(m_Path) : null;
                return manifest;
            }
            return AssetFactory.Create(type, name, FileFor(name));
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.m_Asset = LoadAsset(name, type);
            request.SetDone();
            return request;
        }

        public Object[] LoadAllAssets()
        {
            return LoadAllAssets(typeof(Object));
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T)))
            {
                T t = o as T;
                if (t != null)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (string n in GetAllAssetNames())
            {
                Object o = LoadAsset(n, type);
                if (o != null)
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // The flag is ignored, so objects already loaded from the bundle stay alive, where
            // Unity destroys them when it is true.
            s_Loaded.Remove(this);
            m_Destroyed = true;
        }

        public AsyncOperation UnloadAsync(bool unloadAllLoadedObjects)
        {
            Unload(unloadAllLoadedObjects);
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
