using System;
using System.Collections.Generic;
using BattleLogic;

namespace AbstractVisual
{
    /// <summary>
    /// Base of the visual parts of a battle entity (visual, hud, shadow, effects...). The class
    /// factory creates the engine-side subclass; the entity calls Init once, then
    /// AttachToWorld/DetachFromWorld as it enters and leaves the scene, Update/LateUpdate each
    /// engine frame and Destroy at the end. Pooled parts get InitOnGetFromPool and
    /// ResetOnRecycleByPool instead of a new instance.
    /// </summary>
    public class LSVisualComponent : IMsgPipe
    {
        protected LSGame game;
        private LSEntity m_parent;
        private bool m_bAttached;
        private bool m_bEnable = true;
        private readonly List<LSVisualComponent> m_listChildren = new List<LSVisualComponent>();

        /// <summary>The entity this part belongs to (null for scene-level parts).</summary>
        public LSEntity Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public LSGame Game
        {
            get { return game; }
        }

        public bool IsAttached
        {
            get { return m_bAttached; }
        }

        public bool IsEnable
        {
            get { return m_bEnable; }
        }

        /// <summary>obj is the entity (LSEntity) when the part belongs to one, else a part-specific parameter.</summary>
        public virtual void Init(LSGame _game, object obj)
        {
            game = _game;
            LSEntity entity = obj as LSEntity;
            if (entity != null)
            {
                m_parent = entity;
            }
        }

        public virtual void InitOnGetFromPool(object param)
        {
            m_bEnable = true;
        }

        public virtual void ResetOnRecycleByPool()
        {
            m_bAttached = false;
            m_parent = null;
            m_listChildren.Clear();
        }

        public virtual void PostInit()
        {
        }

        public virtual void PreloadPostInit()
        {
        }

        public virtual void Update()
        {
            for (int i = 0; i < m_listChildren.Count; i++)
            {
                m_listChildren[i].Update();
            }
        }

        public virtual void LateUpdate()
        {
            for (int i = 0; i < m_listChildren.Count; i++)
            {
                m_listChildren[i].LateUpdate();
            }
        }

        public virtual void AttachToWorld()
        {
            m_bAttached = true;
        }

        public virtual void DetachFromWorld()
        {
            m_bAttached = false;
        }

        public virtual void OnEnable(bool bEnable)
        {
            m_bEnable = bEnable;
        }

        public override void Destroy()
        {
            for (int i = 0; i < m_listChildren.Count; i++)
            {
                m_listChildren[i].Destroy();
            }
            m_listChildren.Clear();
            base.Destroy();
        }

        #region 子组件
        /// <summary>Adds a child part; it is updated and destroyed with this one.</summary>
        public T AddComponent<T>(T comp) where T : LSVisualComponent
        {
            if (comp != null && !m_listChildren.Contains(comp))
            {
                m_listChildren.Add(comp);
            }
            return comp;
        }

        /// <summary>First child part of type T, or null.</summary>
        public T GetComponent<T>() where T : LSVisualComponent
        {
            for (int i = 0; i < m_listChildren.Count; i++)
            {
                T comp = m_listChildren[i] as T;
                if (comp != null)
                {
                    return comp;
                }
            }
            return null;
        }

        public void RemoveComponent(LSVisualComponent comp)
        {
            m_listChildren.Remove(comp);
        }
        #endregion
    }
}
