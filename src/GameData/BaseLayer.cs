namespace GameData
{
    /// <summary>
    /// One layer of the world (data, models, managers, stage). WorldManager creates each layer
    /// once, calls Initialize, runs Update and LateUpdate every frame and Finalized at the end.
    /// </summary>
    public class BaseLayer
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
