/*
 * Holds an object's components in a dictionary keyed by Type, at most one per key, and forwards
 * Update, LateUpdate and PreloadPostInit to each non-null one. Adding a component sets its owner
 * links, plugs it into this object's message pipe, calls Init with the given object and marks it
 * enabled. Removing a component unplugs it before Destroy. Lookups use the key type, which may be
 * a base type the component was registered under rather than its own class.
 */
using System;
using System.Collections.Generic;

namespace JalreRia
{
    public class IBase : IMsgPipe
    {
        /// <summary>
        /// Created on the first add; while it is null, every loop and lookup returns at once.
        /// </summary>
        protected Dictionary<Type, IComponent> m_dictCom = null;

        public virtual UnityEngine.Object GetMainObj()
        {
            return null;
        }

        public virtual void Update()
        {
            if (m_dictCom == null) return;
            // Adding or removing a component inside a component's Update changes the dictionary
            // during this enumeration, which makes it throw.
            foreach (IComponent comp in m_dictCom.Values)
            {
                if (comp != null)
                    comp.Update();
            }
        }

        public virtual void LateUpdate()
        {
            if (m_dictCom == null) return;
            foreach (IComponent comp in m_dictCom.Values)
            {
                if (comp != null)
                    comp.LateUpdate();
            }
        }

        public T AddComponent<T>(object obj = null) where T : IComponent, new()
        {
            return AddComponentByKey<T>(typeof(T), obj);
        }

        /// <summary>
        /// Stores the new T under Tbase's key, so after AddComponent&lt;Walk, Move&gt;() the
        /// instance is found by GetComponent&lt;Move&gt;() but GetComponent&lt;Walk&gt;() returns
        /// null.
        /// </summary>
        public T AddComponent<T, Tbase>(object obj = null) where T : IComponent, new() where Tbase : IComponent, new()
        {
            return AddComponentByKey<T>(typeof(Tbase), obj);
        }

        private T AddComponentByKey<T>(Type key, object obj) where T : IComponent, new()
        {
            if (m_dictCom == null)
                m_dictCom = new Dictionary<Type, IComponent>();
            // A key already in use returns null without creating anything, leaving the existing
            // component in place.
            if (m_dictCom.ContainsKey(key))
                return default(T);

            T comp = new T();
            // Registered before Init runs, so a GetComponent called inside Init already finds it;
            // Parent is null when this object is not a CityEntity.
            m_dictCom.Add(key, comp);
            comp.m_Parent = this;
            comp.Parent = this as CityEntity;
            PlugInMsgPipe(comp);
            comp.Init(obj);
            comp.bEnable = true;
            return comp;
        }

        public IComponent AddComponent<Tbase>(Type Comp, object obj = null) where Tbase : IComponent, new()
        {
            if (m_dictCom == null)
                m_dictCom = new Dictionary<Type, IComponent>();
            Type key = typeof(Tbase);
            if (m_dictCom.ContainsKey(key))
                return null;

            // Comp's class may differ from Tbase; the instance is stored under Tbase's key
            // whatever class it is.
            IComponent comp = Activator.CreateInstance(Comp) as IComponent;
            m_dictCom.Add(key, comp);
            comp.m_Parent = this;
            comp.Parent = this as CityEntity;
            PlugInMsgPipe(comp);
            comp.Init(obj);
            comp.bEnable = true;
            return comp;
        }

        /// <summary>
        /// Takes an already built instance. On a duplicate key it returns without touching the
        /// instance. Unlike the other adders, it registers the component only after Init, so a
        /// throwing Init leaves it unregistered.
        /// </summary>
        public void AddComponent<T>(IComponent Comp, object obj = null)
        {
            if (m_dictCom == null)
                m_dictCom = new Dictionary<Type, IComponent>();
            Type key = typeof(T);
            if (m_dictCom.ContainsKey(key))
                return;

            Comp.m_Parent = this;
            Comp.Parent = this as CityEntity;
            PlugInMsgPipe(Comp);
            Comp.Init(obj);
            Comp.bEnable = true;
            m_dictCom.Add(key, Comp);
        }

        public T GetComponent<T>() where T : IComponent
        {
            if (m_dictCom == null)
                return default(T);
            IComponent comp;
            if (m_dictCom.TryGetValue(typeof(T), out comp))
                return comp as T;
            return default(T);
        }

        public void RemoveComponent<T>() where T : IComponent
        {
            if (m_dictCom == null) return;
            Type key = typeof(T);
            IComponent comp;
            if (m_dictCom.TryGetValue(key, out comp))
            {
                // Unplugged from the message pipe before Destroy, then the key is freed for a
                // later add.
                PullOutMsgPipe(comp);
                comp.Destroy();
                m_dictCom.Remove(key);
            }
        }

        public void RemoveAllComp()
        {
            if (m_dictCom == null) return;
            foreach (IComponent comp in m_dictCom.Values)
            {
                PullOutMsgPipe(comp);
                comp.Destroy();
            }
            // The dictionary is kept but emptied, so later adds reuse it.
            m_dictCom.Clear();
        }

        protected void SetAllCompEnable(bool bEnable)
        {
            if (m_dictCom == null) return;
            foreach (IComponent comp in m_dictCom.Values)
            {
                comp.SetEnable(bEnable);
            }
        }

        public void PreloadPostInit()
        {
            if (m_dictCom == null) return;
            foreach (IComponent comp in m_dictCom.Values)
            {
                if (comp != null)
                    comp.PreloadPostInit();
            }
        }
    }
}
