/*
 * Base for game apps: empty virtual lifecycle hooks, with Initialize returning true.
 */
namespace JalreRia
{
    public class IGameApp : IMsgPipe
    {
        public virtual bool Initialize() { return true; }
        public virtual void Update() { }
        public virtual void LateUpdate() { }
        public virtual void Destroy() { }
    }
}
