namespace JalreRia
{
    /// <summary>
    /// The asset layer of the world: it owns the game's AssetManager (made and initialised in
    /// Initialize), drives its loading every frame and releases it in Finalized.
    /// </summary>
    public class AssetLayer : BaseLayer
    {
        private AssetManager m_assetManager = null;

        public override bool Initialize()
        {
            if (m_assetManager == null)
            {
                m_assetManager = new AssetManager();
                if (!m_assetManager.Initialized())
                {
                    LSLog.LogError("AssetLayer: AssetManager failed to initialise");
                    return false;
                }
            }
            return base.Initialize();
        }

        public AssetManager GetManager()
        {
            return m_assetManager;
        }

        public override void Update()
        {
            base.Update();
            if (m_assetManager != null)
            {
                m_assetManager.OnUpdate();
            }
        }

        public override void Finalized()
        {
            if (m_assetManager != null)
            {
                m_assetManager.Destroy();
                m_assetManager = null;
            }
            base.Finalized();
        }
    }
}
