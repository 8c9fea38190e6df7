namespace JalreRia
{
    /// <summary>
    /// A manager updated by WorldManager each frame (WorldManager keeps them in its manager
    /// list). It is a message pipe, so a layer can plug it in and pass messages to it.
    /// </summary>
    public class Manager : IMsgPipe
    {
        public virtual bool Initialized()
        {
            return true;
        }

        public virtual void Finalized()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void LateUpdate()
        {
        }
    }

    /// <summary>
    /// A layer of the world (data, models, managers, stage, assets). WorldManager keeps one layer
    /// per type, finds it with GetLayer&lt;T&gt;(), updates it each frame and passes messages to
    /// it through its pipe.
    /// </summary>
    public class BaseLayer : IMsgPipe
    {
        public virtual bool Initialize()
        {
            return true;
        }

        public virtual void Update()
        {
        }

        public virtual void LateUpdate()
        {
        }

        public virtual void Finalized()
        {
        }
    }
}
