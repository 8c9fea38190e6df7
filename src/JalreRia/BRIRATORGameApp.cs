namespace JalreRia
{
    /// <summary>
    /// The game application that BRIRATORGameAppComp drives: it creates the world, starts its main
    /// state, and forwards Unity's frames and destruction to WorldManager.
    /// </summary>
    public class BRIRATORGameApp : IGameApp
    {
        private WorldManager m_World = null;

        public override bool Initialize()
        {
            m_World = WorldManager.CreateInstance();
            return m_World.CreateWorld();
        }

        public void StartGame()
        {
            m_World.StartGameState();
        }

        public override void Update()
        {
            m_World.Update();
        }

        public override void LateUpdate()
        {
            m_World.LateUpdate();
        }

        public override void Destroy()
        {
            m_World.Destroy();
        }
    }
}
