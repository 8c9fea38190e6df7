using GameData;

namespace GameModel
{
    /// <summary>
    /// A fight soul item of the master (the one chosen in the bag view).
    /// </summary>
    public class MasterFightSoulData : ItemData
    {
    }
}
