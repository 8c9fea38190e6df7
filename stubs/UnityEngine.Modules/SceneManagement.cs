// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>
    /// A loaded scene. The first loaded scene owns the root objects of the running game (those
    /// not kept with DontDestroyOnLoad); a scene added to it has no content of its own here,
    /// because no scene files are built in.
    /// </summary>
    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get
            {
                SceneManager.SceneInfo info = SceneManager.Info(m_Handle);
                return info != null ? info.Name : null;
            }
        }

        public int buildIndex
        {
            get
            {
                SceneManager.SceneInfo info = SceneManager.Info(m_Handle);
                return info != null ? info.BuildIndex : -1;
            }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(m_Handle) != null; }
        }

        public bool IsValid()
        {
            return isLoaded;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (!SceneManager.IsFirst(m_Handle))
            {
                return roots.ToArray();
            }
            foreach (GameObject go in GameObject.LiveObjects())
            {
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public bool Equals(Scene other)
        {
            return m_Handle == other.m_Handle;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene && Equals((Scene)obj);
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Handle == b.m_Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Handle != b.m_Handle;
        }
    }

    /// <summary>
    /// Keeps the loaded scenes in load order and which one is active. Loading a scene alone
    /// destroys the objects of the scenes it replaces, except those kept with DontDestroyOnLoad.
    /// </summary>
    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
        }

        private static readonly List<SceneInfo> s_Loaded = new List<SceneInfo>();
        private static int s_NextHandle = 1;
        private static int s_Active;

        static SceneManager()
        {
            s_Active = Add("Main", 0);
        }

        private static int Add(string name, int buildIndex)
        {
            SceneInfo info = new SceneInfo();
            info.Handle = s_NextHandle++;
            info.Name = name;
            info.BuildIndex = buildIndex;
            s_Loaded.Add(info);
            return info.Handle;
        }

        // The first loaded scene holds the objects of the running game.
        internal static bool IsFirst(int handle)
        {
            return s_Loaded.Count > 0 && s_Loaded[0].Handle == handle;
        }

        internal static SceneInfo Info(int handle)
        {
            return s_Loaded.Find(s => s.Handle == handle);
        }

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene is not loaded and therefore cannot be set active");
            }
            s_Active = scene.handle;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count)
            {
                throw new ArgumentException("Invalid scene index " + index);
            }
            return new Scene(s_Loaded[index].Handle);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The scene is in place when this returns, unlike Unity, where LoadScene finishes in
            // the next frame.
            Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            // The load is finished before the operation is returned, unlike Unity, where it runs
            // over later frames.
            Load(sceneName, mode);
            op.SetDone();
            return op;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.LiveSnapshot())
                {
                    if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad)
                    {
                        Object.Destroy(go);
                    }
                }
                s_Loaded.Clear();
            }
            // Any name loads, with build index -1, unlike Unity, which refuses a scene missing
            // from the build settings and gives a listed scene its build index.
            int handle = Add(sceneName, -1);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = handle;
            }
        }
    }
}
