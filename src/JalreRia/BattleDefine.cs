/*
 * Battle kinds and secret-area member notices, all with explicit values from 0.
 */
namespace JalreRia
{
    #region Defines

    public enum EnBattleType
    {
        /// <summary>
        /// ENBT_Invaild is 0, the default of any unset EnBattleType field.
        /// </summary>
        ENBT_Invaild         = 0,
        ENBT_Copy            = 1,   // PvE
        ENBT_PVR             = 2,
        ENBT_PVP             = 3,   // PvP
        ENBT_Team            = 4,
        ENBT_OfflinePk       = 5,
        ENBT_AysncHeroWar    = 6,
    }


    public enum EnSecretAreaMemberNtf
    {
        ESAM_Ntf_None = 0,
        ESAM_Ntf_Add = 1,
        ESAM_Ntf_Remove = 2,
    }

    #endregion
}
