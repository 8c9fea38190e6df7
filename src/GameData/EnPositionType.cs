/*
 * Position types 0 to 6; Invalid is 1, not 0, so a default-initialised value reads as
 * enPosType_SoliderNormal.
 */
namespace GameData
{
    public enum EnPositionType
    {
        enPosType_SoliderNormal = 0,
        Invalid,
        EGPT_MEMBER,
        EGPT_VICE_MASTER,
        EGPT_MASTER,
        enPosType_ArmyLeader,
        enPosType_ArmySecondary,
    }
}
