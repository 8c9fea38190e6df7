namespace GameModel
{
    /// <summary>
    /// Demon spirit system model; LoginProtocolData fetches it once the demon spirit info arrived
    /// and tells the views through INIT_DEMON_SPIRIT_MODEL.
    /// </summary>
    public class DemonSpiritModel : ModelData
    {
    }
}
