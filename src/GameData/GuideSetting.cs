/*
 * Setting keys; unassigned members follow the first, so Guide_Mode is 1 and RealNameAuth is 8.
 */
namespace GameData
{
    public enum GuideSetting
    {
        HasSelectGuide_Mode = 0,
        Guide_Mode,
        ZaozuoMode,
        FightSoulDecompose_Quality0,
        FightSoulDecompose_Quality1,
        FightSoulDecompose_Quality2,
        FightSoulDecompose_Quality3,
        ChangeName,
        RealNameAuth,
    }
}
