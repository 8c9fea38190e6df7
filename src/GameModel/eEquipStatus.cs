/*
 * Equipment status: package is -1, matrix0 to matrix2 take 0 to 2.
 */
namespace GameModel
{
    /// <summary>
    /// 装备状态。
    /// </summary>
    public enum eEquipStatus
    {
        package = -1,
        matrix0,
        matrix1,
        matrix2
    }
}
