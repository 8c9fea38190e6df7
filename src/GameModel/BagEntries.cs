using GameData;

namespace GameModel
{
    /// <summary>
    /// A fragment in the bag (BagModelData.dictAllFrag).
    /// </summary>
    public class FragData : ItemData
    {
    }

    /// <summary>
    /// An eternal item in the bag (BagModelData.dictAllEternal).
    /// </summary>
    public class EternalData : ItemData
    {
    }
}
