using GameFramework;

namespace JalreRia
{
    /// <summary>
    /// Services the engine-independent code asks of the game (network reachability).
    /// CAbstractUtils answers them for this client.
    /// </summary>
    public abstract class AbstractUtils
    {
        public abstract bool IsNetworkReachable();
    }

    /// <summary>
    /// Layer of the game-wide services: the loader of data files and the engine services
    /// (ManagerLayer.Instance, made by WorldManager.InitManagerLayer).
    /// </summary>
    public class ManagerLayer : BaseLayer
    {
        public static ManagerLayer Instance = null;

        public GameDataLoader dataLoader;
        public AbstractUtils abstractUtils;

        public override void Finalized()
        {
            dataLoader = null;
            abstractUtils = null;
            if (Instance == this)
                Instance = null;
        }
    }
}
