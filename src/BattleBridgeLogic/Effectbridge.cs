namespace BattleBridgeLogic
{
    /// <summary>
    /// The effect bridge as the singleton the logic reaches (LSSingleton&lt;Effectbridge&gt;); its
    /// work is done by the client implementation it derives from.
    /// </summary>
    public class Effectbridge : UDGame.EffectBridgeImpl
    {
    }
}
