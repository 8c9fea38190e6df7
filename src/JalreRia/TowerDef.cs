/*
 * Hero load scope, weapon facing changes and movement pace, each numbered from 0.
 */
namespace JalreRia
{
    public enum LoadHeroBattleType
    {
        Load_None,
        Load_Main,
        Load_All,
    }

    public enum WeaponChange
    {
        WeaponCha_LtoR, //左转右
        WeaponCha_RtoL, //右转左
        WeaponCha_LtoF, //左转前
        WeaponCha_FtoL, //前转左
        WeaponCha_RtoF, //右转前
        WeaponCha_FtoR, //前转右
    }

    public enum Pace
    {
        /// <summary>
        /// Undefined is 0, the default of an unset Pace.
        /// </summary>
        Undefined,
        Walk,
        Run
    }
}
