/*
 * Base for components owned by an IBase, which fills m_Parent and Parent when adding one. The add,
 * get and remove helpers here delegate to that owner so a component can reach its siblings; with
 * no owner they return null or do nothing. The remaining lifecycle methods are empty virtual
 * hooks.
 */
namespace JalreRia
{
    public class IComponent : IMsgPipe
    {
        public CityEntity Parent;
        public IBase m_Parent = null;
        public bool bEnable = false;
        public bool bReady = false;

        public virtual void SetParent<T>(T t) { }
        public virtual void Init(object obj) { }
        public virtual void Update() { }
        public virtual void LateUpdate() { }

        public override void Destroy()
        {
            base.Destroy();
        }

        public T AddComponent<T>(object obj = null) where T : IComponent, new()
        {
            if (m_Parent == null)
                return default(T);
            return m_Parent.AddComponent<T>(obj);
        }

        public T GetComponent<T>() where T : IComponent
        {
            if (m_Parent == null)
                return default(T);
            return m_Parent.GetComponent<T>();
        }

        public void RemoveComponent<T>() where T : IComponent
        {
            if (m_Parent != null)
                m_Parent.RemoveComponent<T>();
        }

        public void SetEnable(bool bEnable)
        {
            this.bEnable = bEnable;
            // The flag is set before the hook runs, so _SetEnable overrides already see the new
            // value.
            _SetEnable(bEnable);
        }

        public bool GetEnable()
        {
            return bEnable;
        }

        public virtual void _SetEnable(bool bEnable) { }
        public virtual void PreloadPostInit() { }
        public virtual void AttachToWorld() { }
        public virtual void DetachFromWorld() { }
        public virtual void PostInit() { }
    }
}
