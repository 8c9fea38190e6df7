/*
 * Use environments numbered by declared order from InBattle at 0, which is also the default value.
 */
namespace GameData
{
    public enum eUseEnvir
    {
        InBattle = 0,
        InCity,
        InRole,
        VisualBattle,
        OUTSINGLEBATTLE,
        OUTBATTLE,
        lobby,
        Client,
        PVM,
        ActiveEnvir,
        nonQualifying,
        qualifying,
        Update_Combat,
        ECT_OTHER,
        Loading,
        /// <summary>
        /// enuseEnvir_Role (15) and enuseEnvir_City (17) are separate values from InRole (2) and
        /// InCity (1).
        /// </summary>
        enuseEnvir_Role,
        enuseEnvir_FireFinish,
        enuseEnvir_City,
        enuseEnvir_FireFirst,
    }
}
