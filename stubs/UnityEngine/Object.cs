// Stand-in for UnityEngine (Unity engine): Object, the base of every engine object, with Unity's null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's base object. Its equality and bool conversion treat a destroyed object as
    /// null by checking IsLive. Instantiate clones a GameObject tree in two passes: the first
    /// builds the copies and maps each source to its copy, and the second copies fields through
    /// reflection, so references inside the tree point to the new objects. Destroy only queues
    /// objects, and they are destroyed when FlushDestroyQueue runs. FindObjectsOfType searches only
    /// live GameObjects that are active in the hierarchy, and their components.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    // Marks engine bookkeeping fields that Instantiate must not copy.
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class EngineStateAttribute : Attribute
    {
    }

    public class Object
    {
        private static int s_NextInstanceId = 0;
        private static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();

        [EngineState] internal int m_InstanceId;
        [EngineState] internal bool m_Destroyed;
        [EngineState] internal bool m_DestroyPending;
        [EngineState] internal bool m_DontDestroyOnLoad;
        [EngineState] private string m_Name = string.Empty;

        public Object()
        {
            m_InstanceId = ++s_NextInstanceId;
        }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetObjectName()
        {
            return m_Name;
        }

        internal virtual void SetObjectName(string value)
        {
            m_Name = value ?? string.Empty;
        }

        internal virtual bool IsLive
        {
            get { return !m_Destroyed; }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null);
            bool yNull = ReferenceEquals(y, null);
            if (xNull && yNull)
            {
                return true;
            }
            if (xNull)
            {
                return !y.IsLive;
            }
            if (yNull)
            {
                return !x.IsLive;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && exists.IsLive;
        }

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return CloneObject(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return CloneObject(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return CloneObject(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return CloneObject(original, null, false, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return CloneObject(original, parent, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)CloneObject(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)CloneObject(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, null, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent, false, true, position, rotation);
        }

        private static Object CloneObject(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            if (srcGo == null)
            {
                Object copy = CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTreeShape(srcGo, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component src = pair.Key as Component;
                if (src != null)
                {
                    CopyFields(src, (Component)pair.Value, map);
                }
            }
            root.name = srcGo.name + "(Clone)";
            Transform t = root.transform;
            if (placed)
            {
                t.SetParentRaw(parent);
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null)
            {
                if (worldStays)
                {
                    Vector3 p = srcGo.transform.position;
                    Quaternion r = srcGo.transform.rotation;
                    t.SetParentRaw(parent);
                    t.position = p;
                    t.rotation = r;
                }
                else
                {
                    t.SetParentRaw(parent);
                }
            }
            GameObject.RegisterTree(root);
            if (root.activeInHierarchy)
            {
                GameObject.ActivateTree(root);
            }
            if (srcComp != null)
            {
                return (Object)map[srcComp];
            }
            return root;
        }

        private static GameObject CloneTreeShape(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src, true);
            map[src] = dst;
            foreach (Component c in src.m_Components)
            {
                Component copy;
                if (c is Transform)
                {
                    copy = dst.transform;
                }
                else
                {
                    copy = (Component)NewInstance(c.GetType());
                    copy.m_GameObject = dst;
                    dst.m_Components.Add(copy);
                    MonoBehaviour mb = copy as MonoBehaviour;
                    if (mb != null)
                    {
                        MonoBehaviour.RegisterBehaviour(mb);
                    }
                }
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childCopy = CloneTreeShape(child.gameObject, map);
                childCopy.transform.SetParentRaw(dst.transform);
            }
            return dst;
        }

        internal static object NewInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                return ctor.Invoke(null);
            }
            object o = RuntimeHelpers.GetUninitializedObject(type);
            Object uo = o as Object;
            if (uo != null)
            {
                uo.m_InstanceId = ++s_NextInstanceId;
                uo.m_Name = string.Empty;
            }
            return o;
        }

        private static Object CloneAsset(Object original)
        {
            Material material = original as Material;
            if (material != null)
            {
                return new Material(material);
            }
            Object copy = (Object)NewInstance(original.GetType());
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            return copy;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_FieldPlans = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        private static FieldInfo[] GetFieldPlan(Type type)
        {
            FieldInfo[] plan;
            if (s_FieldPlans.TryGetValue(type, out plan))
            {
                return plan;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(EngineStateAttribute), false) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            plan = list.ToArray();
            s_FieldPlans[type] = plan;
            return plan;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in GetFieldPlan(src.GetType()))
            {
                object value = f.GetValue(src);
                bool keep;
                object copy = CopyValue(value, map, 0, out keep);
                if (keep)
                {
                    f.SetValue(dst, copy);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth, out bool keep)
        {
            keep = true;
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            if (value is Delegate || depth > 8)
            {
                keep = false;
                return null;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array newArray = (Array)array.Clone();
                if (!type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < newArray.Length; i++)
                    {
                        bool k;
                        object item = CopyValue(array.GetValue(i), map, depth + 1, out k);
                        newArray.SetValue(k ? item : null, i);
                    }
                }
                map[value] = newArray;
                return newArray;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList newList = (IList)Activator.CreateInstance(type);
                map[value] = newList;
                foreach (object item in list)
                {
                    bool k;
                    object copy = CopyValue(item, map, depth + 1, out k);
                    if (k)
                    {
                        newList.Add(copy);
                    }
                }
                return newList;
            }
            bool systemType = type.Assembly == typeof(object).Assembly;
            if (!systemType && (type.Assembly == s_EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false)) && !(value is IEnumerable)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = NewInstance(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // Like Unity, a field of a type it does not serialize keeps the clone's own value.
            keep = false;
            return null;
        }

        #endregion

        #region Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (t > 0f)
            {
                s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
                return;
            }
            if (!obj.m_DestroyPending)
            {
                obj.m_DestroyPending = true;
                s_DestroyQueue.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys any object passed in, whereas Unity
        /// refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null)
            {
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        // Runs the deferred Destroy calls that are due (end of frame).
        internal static void FlushDestroyQueue()
        {
            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_TimedDestroy[i].Key <= Time.time)
                {
                    Object o = s_TimedDestroy[i].Value;
                    s_TimedDestroy.RemoveAt(i);
                    Destroy(o);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] pending = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in pending)
                {
                    if (!o.m_Destroyed)
                    {
                        o.DestroyNow();
                    }
                }
            }
        }

        internal static void ClearDestroyQueues()
        {
            s_TimedDestroy.Clear();
            s_DestroyQueue.Clear();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target == null)
            {
                return;
            }
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
            else
            {
                target.m_DontDestroyOnLoad = true;
            }
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in GameObject.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c) && c.IsLive)
                    {
                        result.Add(c);
                    }
                }
            }
            return result.ToArray();
        }

        #endregion
    }
}
