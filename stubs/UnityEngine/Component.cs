// Stand-in for UnityEngine (Unity engine): Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [EngineState] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject != null ? m_GameObject.transform : null; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetObjectName()
        {
            return m_GameObject != null ? m_GameObject.name : base.GetObjectName();
        }

        internal override void SetObjectName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                base.SetObjectName(value);
            }
        }

        internal override bool IsLive
        {
            get { return !m_Destroyed && m_GameObject != null && !m_GameObject.m_Destroyed; }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                mb.OnBecameInactive();
                mb.OnDestroyed();
            }
            m_Destroyed = true;
            if (m_GameObject != null)
            {
                m_GameObject.RemoveComponent(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_GameObject.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return m_GameObject.TryGetComponent(out component);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            m_GameObject.GetComponents(results);
        }

        public Component[] GetComponents(Type type)
        {
            return m_GameObject.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_GameObject.GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            m_GameObject.GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            m_GameObject.GetComponentsInChildren(includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public Component GetComponentInParent(Type type)
        {
            return m_GameObject.GetComponentInParent(type);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
                {
                    return;
                }
                mb.OnEnabledChanged(value);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}
