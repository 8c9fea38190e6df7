/*
 * Seven condition kinds, numbered 0 (grade) to 6 (achieve).
 */
namespace GameData
{
    public enum JiHuoConditionType
    {
        grade = 0,
        copy,
        teamLevel,
        vip,
        fight,
        item,
        achieve,
    }
}
